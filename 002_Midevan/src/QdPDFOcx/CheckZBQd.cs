/*
 * Checks a tender bill XML for missing project fields, bill items that lack a title group,
 * duplicate item codes and empty cost items. CheckXML walks each Gcxx node under JingJiBiao and
 * runs the node checks on it. Every problem becomes one row in a DataTable. The table is shared
 * with AddError through a field only while CheckXML runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

namespace QdPDFOcx
{
    public class CheckZBQd
    {
        /// <summary>
        /// This field is set only during CheckXML, so AddError called at any other time has no
        /// table to write into.
        /// </summary>
        DataTable errorDataTable;
        XmlDocument xmldoc = new XmlDocument();
        /// <summary>
        /// 构造函数，传入xml文件
        /// </summary>
        /// <param name="AXmlFile">xml文件</param>
        public CheckZBQd(string AXmlFile)
        {
            // The whole file is parsed once here, and every later check reads from this in-memory
            // document.
            xmldoc.Load(AXmlFile);
        }

        /// <summary>
        /// 检查清单是否合法
        /// </summary>
        /// <param name="node">单位工程节点</param>
        /// <param name="dwgc">单位工程名称</param>
        private void CheckQd(XmlNode node, string dwgc)
        {
            XmlNodeList nodeList = null;

            // Qdmx items sitting directly under the node have no QdBt title group, and each of
            // them is reported on its own.
            nodeList = node.SelectNodes("Qdmx");
            if (nodeList.Count > 0)
            {
                foreach (XmlNode n in nodeList)
                {
                    AddError("单位工程 [" + dwgc + "] 中清单编码 [" + n.Attributes["Qdbm"].Value + "] 名称 [" + n.Attributes["Mc"].Value + "] 没有清单标题！");
                }
            }
            else
            {
                // Otherwise the duplicate check runs over the items grouped under the QdBt titles.
                nodeList = node.SelectNodes("QdBt/Qdmx");
                if (nodeList.Count == 0)
                {
                    nodeList = node.SelectNodes("Qdmx");
                }
                List<string> listBM = new List<string>();
                foreach (XmlNode n in nodeList)
                {
                    string qdbm = n.Attributes["Qdbm"].Value.ToString();

                    int count = 0;
                    // Each code is counted against the full list after trimming, so codes A, B, A
                    // give a count of 2 for A and 1 for B.
                    foreach (XmlNode childN in nodeList)
                    {
                        if (childN.Attributes["Qdbm"].Value.ToString().Trim().Equals(qdbm.Trim()))
                        {
                            count++;
                        }
                    }

                    // listBM stops a repeated code from being reported once per occurrence: in A,
                    // B, A, only the first A adds an error, with a count of 2.
                    if ((count != 1) && !listBM.Contains(qdbm))
                    {
                        AddError("单位工程 [" + dwgc + "] 中分部分项项目编码 [" + qdbm + "]重复！重复个数：" + count);
                        listBM.Add(qdbm);
                    }                   
                }
                listBM.Clear();
            }
        }

        /// <summary>
        /// 检查单项工程
        /// </summary>
        /// <param name="node">单项工程节点</param>
        /// <param name="dxgc">单项工程名称</param>
        private void CheckDxgc(XmlNode node, string dxgc)
        {
            XmlNode childNode = node.SelectSingleNode("Qdxm");
            CheckQd(childNode, dxgc);
        }

        /// <summary>
        /// 检查成本项目
        /// </summary>
        /// <param name="node">成本项目节点</param>
        /// <param name="dwgc">单位工程名称</param>
        private void CheckCbxm(XmlNode node, string dwgc)
        {
            // Each child of Csxm2 with no child nodes of its own counts as an empty cost item, and
            // the error names it by its Mc attribute.
            XmlNode childNode = node.SelectSingleNode("Csxm2");
            for (int i = 0; i < childNode.ChildNodes.Count; i++)
            {
                XmlNode newNode = childNode.ChildNodes[i];
                if (newNode.ChildNodes.Count == 0)
                {
                    AddError(dwgc + newNode.Attributes["Mc"].Value + "不能为空！");
                }
            }
        }

        /// <summary>
        /// 创建验证结果的记录集
        /// </summary>
        /// <returns>返回验证结果记录集</returns>
        private DataTable CreateResultTable()
        {
            // The single Cause column holds one message per row, and it is the table CheckZBBill
            // writes out as XML.
            DataTable table = new DataTable("MyTable");
            table.Columns.Add("Cause").Caption = "原因";
            return table;
        }

        /// <summary>
        /// 添加错误记录
        /// </summary>
        /// <param name="cause">原因</param>
        private void AddError(string cause)
        {
            InnerAddError(cause);
        }

        /// <summary>
        /// 添加错误记录
        /// </summary>
        /// <param name="cause">原因</param>
        private void InnerAddError(string cause)
        {
            // All errors go through this method into the table that CheckXML set on the field.
            DataRow row = errorDataTable.NewRow();
            row["Cause"] = cause;
            errorDataTable.Rows.Add(row);
        }

        /// <summary>
        /// 检查xml文件
        /// </summary>
        /// <param name="errorDataTable">返回检查结果</param>
        /// <returns>返回值表示结果是否正确</returns>
        public bool CheckXML(ref DataTable errorDataTable)
        {
            // The same table is handed back to the caller through ref and stored for AddError.
            errorDataTable = CreateResultTable();
            this.errorDataTable = errorDataTable;

            XmlNode jingji = xmldoc.DocumentElement.SelectSingleNode("JingJiBiao");

            for (int i = 0; i < jingji.ChildNodes.Count; i++)
            {
                XmlNode node = jingji.ChildNodes[i];

                if (jingji.ChildNodes[i].Name == "Gcxx")
                {
                    // Attributes["..."] yields null for a missing attribute, so reading Value
                    // throws instead of reporting an error.
                    if (string.IsNullOrEmpty(jingji.ChildNodes[i].Attributes["Dwgcbh"].Value))
                    {
                        AddError("单位工程编号不能为空！");
                    }

                    if (string.IsNullOrEmpty(jingji.ChildNodes[i].Attributes["Dwgcmc"].Value))
                    {
                        AddError("单位工程名称不能为空！");
                    }

                    if (string.IsNullOrEmpty(jingji.ChildNodes[i].Attributes["Gcmc"].Value))
                    {
                        AddError("工程名称不能为空！");
                    }

                    // The unit label used in messages joins the unit number and project name with
                    // no separator.
                    string dwgc = jingji.ChildNodes[i].Attributes["Dwgcbh"].Value + jingji.ChildNodes[i].Attributes["Gcmc"].Value;
                
                    CheckDxgc(node, dwgc);
                    CheckCbxm(node.SelectSingleNode("Csxm"), dwgc);
                }
            }

            // The field is cleared, but the caller still holds the table through the ref
            // parameter.
            this.errorDataTable = null;

            // The check passes only when no error row was added.
            return errorDataTable.Rows.Count == 0;
        }
    }
}
