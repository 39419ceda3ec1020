/*
 * Compares a checked bill-of-quantities pricing XML, either a bid file or a control-price file,
 * against a reference file for the same section, and records discrepancies as rows in an error
 * DataTable. CheckXML and CheckkzjQdXML are the entry points. Each creates the table and checks
 * the XiangMuInfo roots and BiaoDuanBM. It then walks the Gcxx unit projects, pairs each with the
 * reference unit of the same Dwgcbh, and runs conformity checks that match items by key and
 * compare their attributes; CheckXML then runs arithmetic checks while isLoad is still true.
 * Errors go straight into errorTable through AddError, or onto the pendingErrors stack through
 * PushError until FlushPendingErrors moves them in. FindNode marks matched reference nodes with
 * used="true", which later passes read to report reference items that nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Midevan.Sys.Log;
using Midevan.Sys.Common.Util;

namespace NORMERIX.QdBusiness.NanJing
{
    /// <summary>
    /// 清单计价文件检查
    /// </summary>
    public class CheckImpl
    {
        #region 属性
        /****页面设定后保存的检查参数变量****/
        //工程类型
        private int checkType = 1;
        //误差值
        private double diffValue = 0.1;
        //错误项目的分类
        private string errorCatalog;

        //错误信息表
        private DataTable errorTable;
        //暂存的错误信息
        private Stack<string[]> pendingErrors = new Stack<string[]>();
        //当前单位工程
        private string projectName = "";

        //分部分项相关的汇总金额字段
        // 人工费   材料费  机械费   主材费   辅材费 管理费    利润
        private string[] feeFields = new string[] { "Rgf", "Clf", "Jxf", "Zcf", "Fcf", "Glf", "Lr" };
        // 人工费   材料费  机械费   主材费   辅材费 管理费    利润
        private string[] feeNames = new string[] { "人工费", "材料费", "机械费", "主材费", "辅材费", "管理费", "利润" };

        /// <summary>
        /// itemTitle and itemKey build the label of a leaf row in CheckGroupTotals and
        /// CheckResourceTentative: itemTitle followed by the value of the leaf's itemKey attribute.
        /// The defaults are the bill-item values that CheckBillItemTotals also sets, and
        /// CheckMeasureTotals switches them to measure values, so a total check has to set them
        /// before it pushes errors.
        /// </summary>
        private string itemTitle = "清单";
        private string itemKey = "Qdbm";

        /// <summary>
        /// groupTitle only feeds the prefix handed to the recursive CheckGroupTotals call; a
        /// sub-group with Xh 1 and Mc A gets the prefix 分部[1 A] under the default value.
        /// </summary>
        private string groupTitle = "分部";
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckImpl(int checkType, double diffValue)
        {
            // checkType selects the mode of IsWithinTolerance: 1 compares the absolute difference
            // with diffValue, 2 compares the difference relative to the first value, and any other
            // value makes every tolerance comparison fail.
            this.checkType = checkType;
            // diffValue is the tolerance for both modes: an amount in mode 1 (0.1 accepts 100.05
            // against 100.00) and a fraction in mode 2 (0.01 accepts 199 against 200). The
            // exact-equality sum checks in this class do not use it.
            this.diffValue = diffValue;
        }

        /// <summary>
        /// 检查子目合价及明细合价
        /// </summary>
        private void CheckSubItemTotals(XmlNode node, string nodePath, string prefix)
        {
            // Checks a priced item against its sub-item rows under the child reached by nodePath +
            // "xdezj". Each fee attribute named in feeFields must equal the sum over sub-items of
            // Sl × that fee, and Zhdj must equal the sum of the sub-items' Hj. Mismatches are
            // pushed with the current errorCatalog and the caller's prefix, so they reach the
            // table only at the next FlushPendingErrors.
            int i = 0;

            // Zhdj must be present and numeric on node; a missing attribute throws before any
            // check runs.
            double zhdj = Convert.ToDouble(node.Attributes["Zhdj"].Value);

            // hjTotal runs parallel to feeFields and feeNames: index j accumulates the total for
            // feeFields[j], and the same index later picks the label from feeNames.
            double[] hjTotal = new double[this.feeFields.Length];
            for (i = 0; i < hjTotal.Length; i++)
            {
                hjTotal[i] = 0;
            }

            double zhhjTotal = 0;

            // nodePath is prepended verbatim, so it has to be empty or end with '/' for the path
            // to reach the xdezj child. Without that child both totals stay 0, and any non-zero
            // fee or Zhdj on node is then reported.
            XmlNode xdeNode = node.SelectSingleNode(nodePath + "xdezj");
            
            if (xdeNode != null)
            {
                // Sub-items are walked from last to first; the errors CheckUnitPrice pushes for
                // them land on the stack in reverse document order, and FlushPendingErrors pops
                // them back into document order.
                for (i = xdeNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    double sl = Convert.ToDouble(xdeNode.ChildNodes[i].Attributes["Sl"].Value);
                    
                    for (int j = 0; j < this.feeFields.Length; j++)
                    {
                        // Example: a sub-item with Sl 2 and Rgf 10 plus one with Sl 0.5 and Rgf 4
                        // give an Rgf total of 22, which node's Rgf must match.
                        hjTotal[j] += sl * Convert.ToDouble(xdeNode.ChildNodes[i].Attributes[this.feeFields[j]].Value);
                    }

                    // Hj is summed as stored, not multiplied by Sl, so each sub-item's Hj must
                    // already be its own line total.
                    zhhjTotal += Convert.ToDouble(xdeNode.ChildNodes[i].Attributes["Hj"].Value);

                    //综合单价=人工费+材料费+机械费+管理费+利润
                    this.CheckUnitPrice(xdeNode.ChildNodes[i], "Dj", 
                        string.Format("子目{0} {1}", xdeNode.ChildNodes[i].Attributes["Debm"].Value,
                        xdeNode.ChildNodes[i].Attributes["Mc"].Value));
                }
            }


            double sl1 = Convert.ToDouble(node.Attributes["Sl"].Value);
            for (i = feeFields.Length - 1; i >= 0; i--)
            {
                // The stored fee is rounded to two places while the computed sum is not; the
                // tolerance absorbs the rest. In relative mode hjTotal[i] is the divisor, so a
                // zero computed total against a non-zero stored fee always fails.
                double compVal = RoundValue(Convert.ToDouble(node.Attributes[feeFields[i]].Value), 2);
                if (!this.IsWithinTolerance(hjTotal[i], compVal))
                {
                    PushError(errorCatalog, "计算错误", prefix, string.Format("{0}({1})不等于子目{2}之和({3})", feeNames[i], compVal,feeNames[i],hjTotal[i]));
                }
            }
            // Zhdj is compared with the summed Hj of the sub-items, not with a per-unit figure
            // derived from Sl.
            if (!this.IsWithinTolerance(zhdj, zhhjTotal))
            {
                PushError(errorCatalog, "计算错误", prefix, string.Format("综合单价({0})不等于子目之和({1})", zhdj, zhhjTotal));
            }
         }

        /// <summary>
        /// 检查分部及子分部汇总金额
        /// </summary>
        private bool CheckGroupTotals(XmlNode unitNode, XmlNode groupNode, XmlNode modelNode, XmlNode clzgNode, string headSx, double zhhj, double zgj, string prefix, double extraTotal)
        {
            // Recursively checks one group of a priced tree. zhhj must equal the summed leaf Zhhj
            // and sub-group Je plus extraTotal, and zgj the summed Zgj of all children. Leaves
            // (Qdmx or Csxm2Mx) also get CheckUnitPrice and, when clzgNode is given,
            // CheckResourceTentative. Other children recurse with their own Je and Zgj as expected
            // totals. Returns false if this level or any sub-group fails its totals; leaf price
            // and resource errors do not change the result.
            bool retVal = true;

            //分部下的清单合价
            double qdhjTotal = 0;
            //暂估合价
            double zghjTotal = 0;

            // Children are visited from last to first, matching the LIFO order of pendingErrors.
            // Every child must carry Zgj, and Qdbm for Qdmx or Mc otherwise, or the attribute
            // access throws.
            for (int i = groupNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                //清单位清单编码，分部位名称
                string compAttr = groupNode.ChildNodes[i].Name == "Qdmx" ? "Qdbm" : "Mc";
                // FindChild returns null when modelNode is null or has no match, and marks a
                // matched reference node used="true" even for leaves, where the result is not read
                // further. For sub-groups the result becomes modelNode of the recursive call.
                XmlNode tmpNode = FindChild(modelNode, groupNode.ChildNodes[i].Name, compAttr, groupNode.ChildNodes[i].Attributes[compAttr].Value);

                if (groupNode.ChildNodes[i].Name == "Qdmx" || groupNode.ChildNodes[i].Name == "Csxm2Mx")
                {
                    qdhjTotal += Convert.ToDouble(groupNode.ChildNodes[i].Attributes["Zhhj"].Value);
                    zghjTotal += Convert.ToDouble(groupNode.ChildNodes[i].Attributes["Zgj"].Value);

                    // The label is itemTitle followed by the itemKey attribute of the leaf, e.g.
                    // 清单 followed by the Qdbm under the bill-item settings; every leaf must carry
                    // itemKey.
                    string treeStr = string.Format("{0}{1}", itemTitle, groupNode.ChildNodes[i].Attributes[itemKey].Value);
                    CheckUnitPrice(groupNode.ChildNodes[i], "Zhdj", treeStr);
                    if (clzgNode != null)
                    {
                        // Resource checks write through AddError directly, so their rows enter the
                        // table before any pushed total errors of the same pass are flushed.
                        CheckResourceTentative(groupNode.ChildNodes[i], clzgNode, unitNode);
                    }
                }
                else
                {
                    // A sub-group contributes its stored Je, not the recomputed sum of its
                    // children. The recursive call below checks that Je on its own, so one wrong
                    // sub-group yields an error at its level instead of at every ancestor.
                    double subQdhj = Convert.ToDouble(groupNode.ChildNodes[i].Attributes["Je"].Value);
                    double subZgj = Convert.ToDouble(groupNode.ChildNodes[i].Attributes["Zgj"].Value);

                    qdhjTotal += subQdhj;
                    zghjTotal += subZgj;

                    // extraTotal is 0 for sub-groups; only the top-level caller can add an outside
                    // amount.
                    if (!CheckGroupTotals(unitNode, groupNode.ChildNodes[i], tmpNode, clzgNode, headSx, subQdhj, subZgj,
                        string.Format("{0}[{1} {2}]", groupTitle,
                        groupNode.ChildNodes[i].Attributes["Xh"].Value,
                        groupNode.ChildNodes[i].Attributes["Mc"].Value), 0))
                    {
                        retVal = false;
                    }
                }
            }

            // The Zgj check runs before extraTotal is added, so the extra amount only affects the
            // Zhhj comparison.
            if (!IsWithinTolerance(zgj, zghjTotal))
            {
                PushError(errorCatalog, "计算错误", prefix, string.Format("暂估价{0}不等于其子项暂估价之和{1}", zgj, zghjTotal));
                retVal = false;
            }

            // Example: leaves with Zhhj 120 and 180 plus an extraTotal of 50 give 350, which must
            // match zhhj within tolerance.
            qdhjTotal += extraTotal;
            if (!IsWithinTolerance(zhhj, qdhjTotal))
            {
                PushError(errorCatalog, "计算错误", prefix, string.Format("合价{0}不等于其子项合价之和{1}", zhhj, qdhjTotal));
                retVal = false;
            }

            return retVal;


        }

        /// <summary>
        /// 检查材料暂估结构 编码和名称，这两个字段理论要求唯一对应关系且不能为空
        /// 各种材料都在这两个结构里
        /// </summary>
        private bool CheckTentativeMaterials(XmlNode tentativeNode, XmlNode zbQdNode, string bidSectionName)
        {
            // Two-pass set comparison of Clzg entries keyed by Clbh. The first pass reports
            // checked entries absent from the reference ("多" plus Clbh) and compares Mc, Ggxh and
            // Dw on matched pairs. The second reports reference entries absent from the checked
            // unit ("少"). Any finding clears the result. FindTentativeMaterial returns the first
            // Clbh match and marks nothing, so a duplicated Clbh is compared only against its
            // first reference entry.
            bool retVal = true;
            for (int i = 0; i < tentativeNode.ChildNodes.Count; i++)
            {
                if (tentativeNode.ChildNodes[i].Name == "Clzg")
                {
                    XmlNode clzgNode = tentativeNode.ChildNodes[i];

                    for (int j = 0; j < clzgNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = clzgNode.ChildNodes[j];
                        // Every Clzg child must carry Clbh; a missing attribute throws here.
                        XmlNode zbNode = FindTentativeMaterial(zbQdNode, tmpNode.Attributes["Clbh"].Value);
                        if (zbNode == null)
                        {
                            //Clbh  材料暂估价格
                            AddError(bidSectionName, "材料暂估价格", "符合性错误", "多" + tmpNode.Attributes["Clbh"].Value, string.Format("材料暂估价格：{0}", tmpNode.Attributes["Mc"].Value));
                            retVal = false;
                        }
                        else if (zbNode != null)
                        {
                            //名称,型号规格,单位必须相等
                            string[] tmpMod = { "Mc", "Ggxh", "Dw" };
                            string[] forErr = { "名称", "型号规格", "单位" };
                            string valStr = string.Empty;
                            for (int k = 0; k < tmpMod.Length; k++)
                            {
                                // GetAttr turns a missing attribute into "", so an attribute
                                // missing on one side and empty on the other counts as equal. The
                                // comparison is exact text, so letter case and surrounding spaces
                                // matter.
                                if (GetAttr(tmpNode, tmpMod[k]) != GetAttr(zbNode, tmpMod[k]))
                                {
                                    // Each mismatch appends "label错误(reference->checked) ", so a
                                    // single row lists every differing field of the material,
                                    // reference value first.
                                    valStr += string.Format("{0}错误({1}->{2}) ",
                                        forErr[k],
                                        GetAttr(zbNode, tmpMod[k]),
                                        GetAttr(tmpNode, tmpMod[k]));
                                    retVal = false;
                                }
                            }

                            // At most one row is added per material, and only when at least one
                            // field differed.
                            if (valStr != string.Empty)
                            {
                                AddError(bidSectionName, "材料暂估价格", "符合性错误",
                                    "材料编码：" + tmpNode.Attributes["Clbh"].Value, valStr);
                            }
                        }
                    }
                }
            }

            //检查zbQdNode是否有多余
            for (int i = 0; i < zbQdNode.ChildNodes.Count; i++)
            {
                if (zbQdNode.ChildNodes[i].Name == "Clzg")
                {
                    XmlNode clzgNode = zbQdNode.ChildNodes[i];

                    for (int j = 0; j < clzgNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = clzgNode.ChildNodes[j];
                        // The reverse pass tests presence only; field differences of matched pairs
                        // were already reported by the first pass.
                        XmlNode zbNode = FindTentativeMaterial(tentativeNode, tmpNode.Attributes["Clbh"].Value);
                        if (zbNode == null)
                        {
                            //Clbh  材料暂估价格
                            AddError(bidSectionName, "材料暂估价格", "符合性错误", "少" + tmpNode.Attributes["Clbh"].Value, string.Format("材料暂估价格：{0}", tmpNode.Attributes["Mc"].Value));
                            retVal = false;
                        }

                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// 检查暂估明细结构
        /// </summary>
        private bool CheckTentativeMaterialPrices(XmlNode tempNode, string bidSectionName)
        {
            // Verifies each resource row flagged Zgjbz="true" (any letter case) under bill items
            // and measure-list-two items. Its Rcjhj must equal Rcjhl × the Dj of the Clzg entry
            // with the same RcjId, rounded to two places and compared exactly. The Clzg entries
            // are first copied into a local DataTable so that the later lookups can use
            // DataTable.Select on RcjId.
            bool blResult = true;

            // The lookup table holds RcjId, Clbh and Dj as strings; Dj is parsed with double.Parse
            // only when a row is selected.
            DataTable dt = new DataTable();
            string strQdbm = string.Empty;
            string stXh = string.Empty;
            double dblRcjhl = 0;
            double dblRcjdj = 0;
            double dblRcjhj = 0;
            double dblJsrcjhj = 0;
            string expr = string.Empty;

            // This first pass fills the lookup table and has to finish before the Qdxm and Csxm
            // passes below, which read it.
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Clzg")
                {
                    // Columns are added only when a Clzg child exists. Without one the table has
                    // no RcjId column, Select throws, and the catch blocks below turn that into
                    // the missing-ID row.
                    dt.Columns.Add("RcjId", typeof(string));
                    dt.Columns.Add("Clbh", typeof(string));
                    dt.Columns.Add("Dj", typeof(string));
                    XmlNode clzgNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < clzgNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = clzgNode.ChildNodes[j];
                        DataRow dr = dt.NewRow();
                        dr["RcjId"] = GetAttr(tmpNode, "RcjId").ToString();
                        dr["Clbh"] = GetAttr(tmpNode, "Clbh").ToString();
                        dr["Dj"] = GetAttr(tmpNode, "Dj").ToString();
                        dt.Rows.Add(dr);
                        dt.AcceptChanges();
                    }
                }
            }

            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode qdxmNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < qdxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = qdxmNode.ChildNodes[j];

                        // Bill items appear either grouped under QdBt or directly as Qdmx children
                        // of Qdxm; both shapes are read, and only the QdBt branch reads Xh for the
                        // message.
                        if (tmpNode.Name == "QdBt")
                        {
                            for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode subTmpNode = tmpNode.ChildNodes[k];
                                strQdbm = GetAttr(subTmpNode, "Qdbm").ToString();
                                stXh = GetAttr(subTmpNode, "Xh").ToString();
                                for (int m = 0; m < subTmpNode.ChildNodes.Count; m++)
                                {
                                    if (subTmpNode.ChildNodes[m].Name == "Qdxrcjhl")
                                    {
                                        XmlNode subClzgNode = subTmpNode.ChildNodes[m];
                                        for (int n = 0; n < subClzgNode.ChildNodes.Count; n++)
                                        {
                                            XmlNode clzgNode = subClzgNode.ChildNodes[n];
                                            // Only resources flagged as tentative are priced;
                                            // unflagged rows are skipped even when their RcjId is
                                            // in Clzg.
                                            if (GetAttr(clzgNode, "Zgjbz").ToLower() == "true")
                                            {
                                                dblRcjhl = Convert.ToDouble(GetAttr(clzgNode, "Rcjhl").ToString());
                                                // Single quotes are doubled because the RcjId sits
                                                // inside a quoted literal of a DataTable filter
                                                // expression; an id a'b becomes the literal 'a''b'.
                                                expr = "RcjId='" + GetAttr(clzgNode, "RcjId").ToString().Replace("'", "''") + "'";
                                                try
                                                {
                                                    // No matching row makes the [0] index throw, and
                                                    // non-numeric Dj text makes double.Parse throw; both
                                                    // cases land in the catch.
                                                    dblRcjdj = double.Parse(dt.Select(expr)[0]["Dj"].ToString());
                                                }
                                                catch (Exception)
                                                {
                                                    // With the price set to 0 the product below is 0, so
                                                    // a non-zero Rcjhj also gets the price mismatch row
                                                    // after the missing-ID row.
                                                    dblRcjdj = 0;
                                                    AddError(bidSectionName, "暂估材料", "计算错误", "序号：" + stXh + " | 清单编码：" + strQdbm + " | 人材机ID：" + GetAttr(clzgNode, "RcjId").ToString(), string.Format("不存在此ID的暂估材料", dblRcjhj, dblJsrcjhj));
                                                    blResult = false;
                                                }
                                                dblRcjhj = Convert.ToDouble(GetAttr(clzgNode, "Rcjhj").ToString());
                                                // Example: Rcjhl 4 and Dj 2.5 give 10, so a stored
                                                // Rcjhj of 10 or 10.00 passes and 10.01 is reported.
                                                dblJsrcjhj = dblRcjhl * dblRcjdj;
                                                // The product is re-parsed from its default text
                                                // form before rounding, so RoundValue works on the
                                                // digits that text shows.
                                                dblJsrcjhj = Convert.ToDouble(dblJsrcjhj.ToString());
                                                dblJsrcjhj = RoundValue(dblJsrcjhj, 2);
                                                // This is an exact double comparison without
                                                // diffValue, so the stored Rcjhj has to equal the
                                                // rounded product exactly.
                                                if (dblRcjhj != dblJsrcjhj)
                                                {
                                                    AddError(bidSectionName, "暂估材料价格", "计算错误", "序号：" + stXh + " | 清单编码：" + strQdbm + " | 人材机ID：" + GetAttr(clzgNode, "RcjId").ToString(), string.Format("分部分项人材机含量明细合价({0})不等于暂估材料单价×人材机含量的值({1})", dblRcjhj, dblJsrcjhj));
                                                    blResult = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (tmpNode.Name == "Qdmx")
                        {
                            // For direct Qdmx items the message names the item by its own Qdbm and
                            // omits Xh.
                            strQdbm = GetAttr(tmpNode, "Qdbm").ToString();
                            for (int m = 0; m < tmpNode.ChildNodes.Count; m++)
                            {
                                if (tmpNode.ChildNodes[m].Name == "Qdxrcjhl")
                                {
                                    XmlNode subClzgNode = tmpNode.ChildNodes[m];
                                    for (int n = 0; n < subClzgNode.ChildNodes.Count; n++)
                                    {
                                        XmlNode clzgNode = subClzgNode.ChildNodes[n];
                                        if (GetAttr(clzgNode, "Zgjbz").ToLower() == "true")
                                        {
                                            dblRcjhl = Convert.ToDouble(GetAttr(clzgNode, "Rcjhl").ToString());
                                            expr = "RcjId='" + GetAttr(clzgNode, "RcjId").ToString().Replace("'", "''") + "'";
                                            try
                                            {
                                                dblRcjdj = double.Parse(dt.Select(expr)[0]["Dj"].ToString());
                                            }
                                            catch (Exception)
                                            {
                                                dblRcjdj = 0;
                                                AddError(bidSectionName, "暂估材料", "计算错误", "清单编码：" + strQdbm + "|人材机ID：" + GetAttr(clzgNode, "RcjId").ToString(), "不存在此ID的暂估材料");
                                                blResult = false;
                                            }
                                            dblRcjhj = Convert.ToDouble(GetAttr(clzgNode, "Rcjhj").ToString());
                                            dblJsrcjhj = dblRcjhl * dblRcjdj;
                                            dblJsrcjhj = Convert.ToDouble(dblJsrcjhj.ToString());
                                            dblJsrcjhj = RoundValue(dblJsrcjhj, 2);
                                            if (dblRcjhj != dblJsrcjhj)
                                            {
                                                AddError(bidSectionName, "暂估材料价格", "计算错误", "清单编码：" + strQdbm + "|人材机ID：" + GetAttr(clzgNode, "RcjId").ToString(), string.Format("分部分项人材机含量明细合价({0})不等于暂估材料单价×人材机含量的值({1})", dblRcjhj, dblJsrcjhj));
                                                blResult = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Measure resources sit under Csxm, Csxm2, a group, an item and its Csxrcjhl child;
            // messages name the item by its Xh.
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode csxmNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < csxmNode.ChildNodes.Count; j++)
                    {

                        if (csxmNode.ChildNodes[j].Name == "Csxm2")
                        {

                            for (int k = 0; k < csxmNode.ChildNodes[j].ChildNodes.Count; k++)
                            {
                                XmlNode tmpNode = csxmNode.ChildNodes[j].ChildNodes[k];

                                for (int m = 0; m < tmpNode.ChildNodes.Count; m++)
                                {
                                    // Every child of a Csxm2 group is treated as an item, and its
                                    // children are scanned for Csxrcjhl.
                                    XmlNode itemNode = tmpNode.ChildNodes[m];
                                    stXh = GetAttr(itemNode, "Xh").ToString();

                                    for (int n = 0; n < itemNode.ChildNodes.Count; n++)
                                    {
                                        XmlNode subTmpNode = itemNode.ChildNodes[n];
                                        if (subTmpNode.Name == "Csxrcjhl")
                                        {
                                            XmlNode subClzgNode = subTmpNode;
                                            for (int x = 0; x < subClzgNode.ChildNodes.Count; x++)
                                            {
                                                XmlNode clzgNode = subClzgNode.ChildNodes[x];
                                                if (GetAttr(clzgNode, "Zgjbz").ToLower() == "true")
                                                {
                                                    dblRcjhl = Convert.ToDouble(GetAttr(clzgNode, "Rcjhl").ToString());
                                                    expr = "RcjId='" + GetAttr(clzgNode, "RcjId").ToString().Replace("'", "''") + "'";
                                                    try
                                                    {
                                                        dblRcjdj = double.Parse(dt.Select(expr)[0]["Dj"].ToString());
                                                    }
                                                    catch (Exception)
                                                    {
                                                        dblRcjdj = 0;
                                                        AddError(bidSectionName, "暂估材料", "计算错误", "序号：" + stXh + "|人材机ID：" + GetAttr(clzgNode, "RcjId").ToString(), "不存在此ID的暂估材料");
                                                        blResult = false;
                                                    }
                                                    dblRcjhj = Convert.ToDouble(GetAttr(clzgNode, "Rcjhj").ToString());
                                                    dblJsrcjhj = dblRcjhl * dblRcjdj;
                                                    dblJsrcjhj = Convert.ToDouble(dblJsrcjhj.ToString());
                                                    dblJsrcjhj = RoundValue(dblJsrcjhj, 2);
                                                    if (dblRcjhj != dblJsrcjhj)
                                                    {
                                                        AddError(bidSectionName, "暂估材料价格", "计算错误", "序号：" + stXh + "|人材机ID：" + GetAttr(clzgNode, "RcjId").ToString(), string.Format("措施项人材机含量明细明细合价({0})不等于暂估材料单价×人材机含量的值({1})", dblRcjhj, dblJsrcjhj));
                                                        blResult = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }

                        }

                    }
                }
            }

            // The lookup table is local to this call and is released before returning.
            dt.Clear();
            dt.Dispose();

            return blResult;
        }

        /// <summary>
        /// 检查暂估材料的名称、型号规格、单位
        /// </summary>
        private bool CheckMaterialConsistency(XmlNode unitNode, XmlNode zbQdNode, string bidSectionName)
        {
            // Compares Mc, Ggxh and Dw of each Clzg entry with the reference entry of the same
            // Clbh. Unlike CheckTentativeMaterials, entries missing on either side are not
            // reported. CheckkzjQdXML uses this variant.
            bool retVal = true;
            for (int i = 0; i < unitNode.ChildNodes.Count; i++)
            {
                if (unitNode.ChildNodes[i].Name == "Clzg")
                {
                    XmlNode clzgNode = unitNode.ChildNodes[i];
                    for (int j = 0; j < clzgNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = clzgNode.ChildNodes[j];
                        XmlNode zbNode = FindTentativeMaterial(zbQdNode, tmpNode.Attributes["Clbh"].Value);
                        if (zbNode != null)
                        {
                            //名称,型号规格,单位必须相等
                            string[] tmpMod = { "Mc", "Ggxh", "Dw" };
                            string[] forErr = { "名称", "型号规格", "单位" };
                            string valStr = string.Empty;
                            for (int k = 0; k < tmpMod.Length; k++)
                            {
                                // Same exact text rule as in CheckTentativeMaterials: a missing
                                // attribute reads as "", and a single row per material lists all
                                // differing fields.
                                if (GetAttr(tmpNode, tmpMod[k]) != GetAttr(zbNode, tmpMod[k]))
                                {
                                    valStr += string.Format("{0}错误({1}->{2}) ",
                                        forErr[k],
                                        GetAttr(zbNode, tmpMod[k]),
                                        GetAttr(tmpNode, tmpMod[k]));
                                    retVal = false;
                                }
                            }

                            if (!string.IsNullOrEmpty(valStr))
                            {
                                AddError(bidSectionName, "材料暂估价格", "符合性错误",
                                    "材料编码：" + tmpNode.Attributes["Clbh"].Value, valStr);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// 检查措施
        /// </summary>
        private bool CheckMeasures(XmlNode tmpNode, XmlNode zbQdNode, string bidSectionName)
        {
            // Conformity check of measure lists against the reference. In Csxm1, only rows whose
            // Xmlb is 1.1, 1.2 or 1.3 are matched by Xh and compared on Mc and Fl. In Csxm2, only
            // rows whose Xh is 1.1, 1.2 or 1.3 are matched by Xh and compared on Mc, Xmtz, Dw and
            // Sl. A second pass reports reference rows with those codes that the checked unit
            // lacks; other rows are ignored in both directions.
            bool retVal = true;
            for (int i = 0; i < tmpNode.ChildNodes.Count; i++)
            {
                if (tmpNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode csxmNode = tmpNode.ChildNodes[i];

                    //先检查tmpNode是否有错误
                    for (int j = 0; j < csxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode subTmpNode = csxmNode.ChildNodes[j];
                        // Csxm1 is read as Csxm1, then group, then row; every row must carry Xmlb
                        // and Xh.
                        if (subTmpNode.Name == "Csxm1")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode treeNode = subTmpNode.ChildNodes[k];
                                for (int m = 0; m < treeNode.ChildNodes.Count; m++)
                                {
                                    XmlNode valNode = treeNode.ChildNodes[m];
                                    string xmlb = valNode.Attributes["Xmlb"].Value;
                                    switch (xmlb)
                                    {
                                        case "1.1":
                                        case "1.2":
                                        case "1.3":
                                            // FindMeasure1 matches on Xh alone, across all Csxm1
                                            // rows of the reference, whatever their Xmlb.
                                            XmlNode zbNode = FindMeasure1(zbQdNode, valNode.Attributes["Xh"].Value);
                                            if (zbNode == null)
                                            {
                                                AddError(bidSectionName, "措施项目清单一", "符合性错误", "多" + valNode.Attributes["Xh"].Value, string.Format("措施项目清单一：{0}", valNode.Attributes["Mc"].Value));
                                                retVal = false;
                                            }
                                            else if (zbNode != null)
                                            {
                                                //名称, 费率
                                                string[] tmpMod = { "Mc", "Fl" };
                                                string[] forErr = { "名称", "费率" };
                                                string valStr = string.Empty;
                                                for (int n = 0; n < tmpMod.Length; n++)
                                                {
                                                    // Fl (index 1) is compared through
                                                    // CommonUtils.CompareDecimalValue, and a non-zero
                                                    // result counts as a mismatch; Mc uses exact text.
                                                    if (n == 1)
                                                    {
                                                        if (CommonUtils.CompareDecimalValue(GetAttr(valNode, tmpMod[n]),
                                                            GetAttr(zbNode, tmpMod[n])) != 0)
                                                        {
                                                            valStr += string.Format("{0}错误({1}->{2}) ",
                                                                forErr[n],
                                                                GetAttr(zbNode, tmpMod[n]),
                                                                GetAttr(valNode, tmpMod[n]));
                                                            retVal = false;
                                                        }
                                                    }
                                                    else if (GetAttr(valNode, tmpMod[n]) != GetAttr(zbNode, tmpMod[n]))
                                                    {
                                                        valStr += string.Format("{0}错误({1}->{2}) ",
                                                            forErr[n],
                                                            GetAttr(zbNode, tmpMod[n]),
                                                            GetAttr(valNode, tmpMod[n]));
                                                        retVal = false;
                                                    }
                                                }

                                                if (valStr != string.Empty)
                                                {
                                                    AddError(bidSectionName, "措施项目清单一", "符合性错误",
                                                        "序号：" + valNode.Attributes["Xh"].Value, valStr);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        else if (subTmpNode.Name == "Csxm2")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode treeNode = subTmpNode.ChildNodes[k];
                                for (int m = 0; m < treeNode.ChildNodes.Count; m++)
                                {
                                    XmlNode valNode = treeNode.ChildNodes[m];
                                    // The Csxm2 switch keys on Xh, not Xmlb, so only rows numbered
                                    // exactly 1.1, 1.2 or 1.3 are compared; the lookup result is
                                    // read only for those rows.
                                    XmlNode zbNode = FindMeasure2(zbQdNode, valNode.Attributes["Xh"].Value);
                                    switch (valNode.Attributes["Xh"].Value)
                                    {
                                        case "1.1":
                                        case "1.2":
                                        case "1.3":
                                            if (zbNode == null)
                                            {
                                                AddError(bidSectionName, "措施项目清单二", "符合性错误", "多" + valNode.Attributes["Xh"].Value, string.Format("措施项目清单二：{0}", valNode.Attributes["Mc"].Value));
                                                retVal = false;
                                            }
                                            else if (zbNode != null)
                                            {
                                                //名称, 项目特征, 单位, 数量
                                                string[] tmpMod = { "Mc", "Xmtz", "Dw", "Sl" };
                                                string[] forErr = { "名称", "项目特征", "单位", "数量" };
                                                string valStr = string.Empty;
                                                for (int n = 0; n < tmpMod.Length; n++)
                                                {
                                                    // All four fields, Sl included, are compared as
                                                    // text, so 10 and 10.00 count as different
                                                    // quantities.
                                                    if (GetAttr(valNode, tmpMod[n]) != GetAttr(zbNode, tmpMod[n]))
                                                    {
                                                        valStr += string.Format("{0}错误({1}->{2}) ",
                                                            forErr[n],
                                                            GetAttr(zbNode, tmpMod[n]),
                                                            GetAttr(valNode, tmpMod[n]));
                                                        retVal = false;
                                                    }
                                                }

                                                if (valStr != string.Empty)
                                                {
                                                    AddError(bidSectionName, "措施项目清单二", "符合性错误",
                                                        "序号：" + valNode.Attributes["Xh"].Value, valStr);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                    }
                }
            }


            //检查zbQdNode是否有多余
            for (int i = 0; i < zbQdNode.ChildNodes.Count; i++)
            {
                if (zbQdNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode csxmNode = zbQdNode.ChildNodes[i];

                    for (int j = 0; j < csxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode subTmpNode = csxmNode.ChildNodes[j];
                        if (subTmpNode.Name == "Csxm1")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode treeNode = subTmpNode.ChildNodes[k];
                                for (int m = 0; m < treeNode.ChildNodes.Count; m++)
                                {
                                    XmlNode valNode = treeNode.ChildNodes[m];
                                    string xmlb = valNode.Attributes["Xmlb"].Value;
                                    switch (xmlb)
                                    {
                                        case "1.1":
                                        case "1.2":
                                        case "1.3":
                                            // The reverse pass needs only presence; differences of
                                            // matched pairs were reported in the first pass.
                                            if (FindMeasure1(tmpNode, valNode.Attributes["Xh"].Value) == null)
                                            {
                                                AddError(bidSectionName, "措施项目清单一", "符合性错误", "少" + valNode.Attributes["Xh"].Value, string.Format("措施项目清单一：{0}", valNode.Attributes["Mc"].Value));
                                                retVal = false;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        else if (subTmpNode.Name == "Csxm2")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode treeNode = subTmpNode.ChildNodes[k];
                                for (int m = 0; m < treeNode.ChildNodes.Count; m++)
                                {
                                    XmlNode valNode = treeNode.ChildNodes[m];
                                    XmlNode zbNode = FindMeasure2(tmpNode, valNode.Attributes["Xh"].Value);
                                    switch (valNode.Attributes["Xh"].Value)
                                    {
                                        case "1.1":
                                        case "1.2":
                                        case "1.3":
                                            if (zbNode == null)
                                            {
                                                AddError(bidSectionName, "措施项目清单二", "符合性错误", "少" + valNode.Attributes["Xh"].Value, string.Format("措施项目清单二：{0}", valNode.Attributes["Mc"].Value));
                                                retVal = false;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// 检查措施项目合计
        /// </summary>
        private bool CheckMeasureTotals(XmlNode tempNode, XmlNode zbQdNode, XmlNode zlNode)
        {
            // Runs the measure total checks for one unit. First the Csxm1 organisation-measure
            // tree goes through CheckOrganizationMeasures, which also yields csTotal. Then the
            // Csxm2 group tree goes through CheckGroupTotals against the first Fyxlb 2 row of
            // zlNode. Only the first check clears the result; group-total mismatches show up only
            // as flushed rows.
            bool retVal = true;
            double csTotal = 0;

            XmlNode tmpNode = null;
            if (zbQdNode != null)
            {
                // When a reference node is given it must contain Csxm, because the chained
                // SelectSingleNode call dereferences that result.
                tmpNode = zbQdNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm1");
            }

            // The checked unit must contain Csxm for the same reason; a Csxm without Csxm1 reaches
            // CheckOrganizationMeasures as null and is reported there.
            if (!this.CheckOrganizationMeasures(tempNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm1"), tmpNode, ref csTotal))
            {
                retVal = false;
            }

            // The organisation-measure pass uses fixed labels, so these fields only need to be set
            // before CheckGroupTotals. CheckGroupTotals, CheckUnitPrice and CheckResourceTentative
            // read them.
            errorCatalog = "措施项目";
            groupTitle = "技术措施标题";
            itemTitle = "技术措施";
            itemKey = "Xh";

            //获得清单总费用信息
            double qdje = 0;
            double qdzgj = 0;
            if (zlNode != null)
            {
                // GetCostTotals takes the first row with Fyxlb 2; without zlNode both expected
                // totals stay 0.
                this.GetCostTotals(zlNode, "2", ref qdje, ref qdzgj);
            }

            tmpNode = null;
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm2");
            }

            XmlNode clzgNode = null;
            if (zbQdNode != null)
            {
                clzgNode = zbQdNode.SelectSingleNode("Clzg");
            }

            // csTotal, the organisation-measure sum, goes in as extraTotal, so the measure grand
            // total covers both lists.
            this.CheckGroupTotals(tempNode, tempNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm2"), tmpNode, clzgNode, "Cs", qdje, qdzgj, "措施项目清单计价合计", csTotal);

            // One flush covers both passes. Errors pushed by the organisation pass were pushed
            // first, so they come out after the group errors.
            this.FlushPendingErrors();

            return retVal;
        }
        /// <summary>
        /// 计算措施清单合价
        /// </summary>
        private bool CheckMeasureSum(XmlNode tempNode, XmlNode zlNode, string bidSectionName)
        {
            // Checks that the Je of the Fyxlb 2 row in Fywj equals the summed measure rows. Csxm1
            // rows with Xmlb 0 or 1 contribute Je, and every Csxm2 item contributes Zhhj. The sum
            // is rounded to two places and compared exactly. The Fywj rows are read from
            // tempNode's own children; zlNode is not read.
            bool retVal = true;

            //计算措施项合价
            double qdhj_CS = 0;
            //从费用汇总中找出措施项目合价
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Fywj")
                {
                    XmlNode fywjNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < fywjNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = fywjNode.ChildNodes[j];
                        // If several rows have Fyxlb 2 the last one wins, whereas GetCostTotals
                        // takes the first.
                        if (GetAttr(tmpNode, "Fyxlb").ToString() == "2")
                        {
                            qdhj_CS = Convert.ToDouble(GetAttr(tmpNode, "Je").ToString());
                        }
                    }
                }
            }

            double qdhj = 0;
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode csxmNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < csxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = csxmNode.ChildNodes[j];
                        if (tmpNode.Name == "Csxm1")
                        {
                            for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode subTmpNode = tmpNode.ChildNodes[k];
                                for (int m = 0; m < subTmpNode.ChildNodes.Count; m++)
                                {
                                    XmlNode subXmNode = subTmpNode.ChildNodes[m];
                                    // Sub-rows such as 1.1 are left out, so they are not added on
                                    // top of the parent row whose Je CheckOrganizationMeasures
                                    // checks against their sum.
                                    switch (GetAttr(subXmNode, "Xmlb").ToString())
                                    {
                                        case "0":
                                        case "1":
                                            qdhj += Convert.ToDouble(GetAttr(subXmNode, "Je").ToString());
                                            break;
                                        default:
                                            break;

                                    }
                                }
                            }
                        }
                        else if (tmpNode.Name == "Csxm2")
                        {
                            for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode subTmpNode = tmpNode.ChildNodes[k];
                                for (int m = 0; m < subTmpNode.ChildNodes.Count; m++)
                                {
                                    XmlNode subXmNode = subTmpNode.ChildNodes[m];
                                    qdhj += Convert.ToDouble(GetAttr(subXmNode, "Zhhj").ToString());
                                }
                            }
                        }
                    }
                }
            }
            qdhj = Convert.ToDouble(qdhj.ToString());
            // Example: Csxm1 rows of 1000 and 200 plus a Csxm2 item of 300.5 sum to 1500.5; a Fywj
            // Je of 1500.50 passes and 1500.49 is reported.
            qdhj = RoundValue(qdhj, 2);
            if (qdhj_CS != qdhj)
            {
                AddError(bidSectionName, "措施清单合价", "计算错误", bidSectionName, string.Format("措施清单合价({0})不等于所有措施清单明细之和({1})", qdhj_CS, qdhj));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// 校验技术措施项目清单一合价
        /// </summary>
        private bool CheckMeasureList1Totals(XmlNode tmpNode,string bidSectionName)
        {
            // Walks Csxm1 rows with Xmlb 0, 1, 1.1, 1.2 or 1.3 and computes Fl percent of Js,
            // rounded to two places. The result is kept only in a local, and retVal is never
            // cleared, so the method returns true unless a conversion throws.
            bool retVal = true;

            double zhhjFl = 0.00;
            double zhhjJs = 0.00;
            double zhhjJe = 0.00;

            for (int i = 0; i < tmpNode.ChildNodes.Count; i++)
            {
                if (tmpNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode csxmNode = tmpNode.ChildNodes[i];
                    for (int j = 0; j < csxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode subTmpNode = csxmNode.ChildNodes[j];
                        if (subTmpNode.Name == "Csxm1")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode subTmpNodek = subTmpNode.ChildNodes[k];
                                for (int m = 0; m < subTmpNodek.ChildNodes.Count; m++)
                                {
                                    XmlNode subTmpNodem = subTmpNodek.ChildNodes[m];
                                    string xmlb = GetAttr(subTmpNodem, "Xmlb");
                                    switch (xmlb)
                                    {
                                        case "0":
                                        case "1":
                                        case "1.1":
                                        case "1.2":
                                        case "1.3":
                                            string strXh = GetAttr(subTmpNodem, "Xh");
                                            // Fl is a percentage and is divided by 100 first: Fl 3
                                            // and Js 10000 give 300.00.
                                            zhhjFl = Convert.ToDouble(GetAttr(subTmpNodem, "Fl").ToString()) / 100.00;
                                            zhhjJs = Convert.ToDouble(GetAttr(subTmpNodem, "Js").ToString());
                                            zhhjJe = Convert.ToDouble(GetAttr(subTmpNodem, "Je").ToString());
                                            double jsCsje = zhhjFl * zhhjJs;
                                            jsCsje = Convert.ToDouble(jsCsje.ToString());
                                            jsCsje = RoundValue(jsCsje, 2);
                                            break;
                                        default:
                                            break;

                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// 校验技术措施项目清单二明细合价
        /// </summary>
        private bool CheckMeasureList2Totals(XmlNode tmpNode, string bidSectionName)
        {
            // Checks each Csxm2 item: Zhhj must equal Sl × Zhdj rounded to two places, compared
            // exactly without tolerance.
            bool retVal = true;

            string xh = "";
            double sl = 0.00;
            double zhdj = 0.00;
            double zhhj = 0.00;
            double zhhjkx = 0.00;

            for (int i = 0; i < tmpNode.ChildNodes.Count; i++)
            {
                if (tmpNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode csxmNode = tmpNode.ChildNodes[i];
                    for (int j = 0; j < csxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode subTmpNode = csxmNode.ChildNodes[j];
                        if (subTmpNode.Name == "Csxm2")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode subTmpNodek = subTmpNode.ChildNodes[k];
                                for (int m = 0; m < subTmpNodek.ChildNodes.Count; m++)
                                {
                                    XmlNode subTmpNodem = subTmpNodek.ChildNodes[m];
                                    xh = GetAttr(subTmpNodem, "Xh");
                                    sl = Convert.ToDouble(GetAttr(subTmpNodem, "Sl").ToString());
                                    zhdj = Convert.ToDouble(GetAttr(subTmpNodem, "Zhdj").ToString());
                                    zhhj = Convert.ToDouble(GetAttr(subTmpNodem, "Zhhj").ToString());
                                    // Example: Sl 2 and Zhdj 7.125 give 14.25; a Zhhj of 14.25
                                    // passes and 14.26 is reported.
                                    zhhjkx = sl * zhdj;
                                    zhhjkx = Convert.ToDouble(zhhjkx.ToString());
                                    zhhjkx = RoundValue(zhhjkx, 2);
                                    if (zhhj != zhhjkx)
                                    {
                                        AddError(bidSectionName, "措施清单二明细合价", "计算错误", "序号：" + xh, string.Format("措施清单二明细合价({0})不等于单价×数量的值({1})", zhhj, zhhjkx));
                                        retVal = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// 检查分部分项
        /// </summary>
        private bool CheckBillItems(XmlNode tempNode, XmlNode zbQdNode, string bidSectionName)
        {
            // Conformity check of bill items by Qdbm, reading both QdBt groups and direct Qdmx
            // items on each side. Checked items missing from the reference are reported as "多"
            // plus Qdbm, and matched items are compared on Mc, Xmtz, Dw and Sl. A second pass
            // reports reference items missing from the checked unit as "少".
            bool retVal = true;

            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode qdxmNode = tempNode.ChildNodes[i];

                    //先检查tmpNode是否有错误
                    for (int j = 0; j < qdxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = qdxmNode.ChildNodes[j];
                        if (tmpNode.Name == "QdBt")
                        {
                            for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode valNode = tmpNode.ChildNodes[k];
                                // FindBillItem returns the first reference item with this Qdbm, so
                                // a Qdbm used twice is compared against the same reference item
                                // both times. Each QdBt child must carry Qdbm, Mc and Xh.
                                XmlNode zbNode = FindBillItem(zbQdNode, valNode.Attributes["Qdbm"].Value);
                                if (zbNode == null)
                                {
                                    AddError(bidSectionName, "分部分项清单", "符合性错误", "多" + valNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", valNode.Attributes["Mc"].Value));
                                    retVal = false;
                                }
                                else if (zbNode != null)
                                {
                                    //名称, 项目特征, 单位, 数量
                                    string[] tmpMod = { "Mc", "Xmtz", "Dw", "Sl" };
                                    string[] forErr = { "名称", "项目特征", "单位", "数量" };
                                    string valStr = string.Empty;
                                    for (int n = 0; n < tmpMod.Length; n++)
                                    {
                                        // Text comparison: Sl "10" against "10.00" is a mismatch,
                                        // and the message shows the reference value before the
                                        // arrow.
                                        if (GetAttr(valNode, tmpMod[n]) != GetAttr(zbNode, tmpMod[n]))
                                        {
                                            valStr += string.Format("{0}错误({1}->{2}) ",
                                                forErr[n],
                                                GetAttr(zbNode, tmpMod[n]),
                                                GetAttr(valNode, tmpMod[n]));
                                            retVal = false;
                                        }
                                    }

                                    if (valStr != string.Empty)
                                    {
                                        AddError(bidSectionName, "分部分项清单", "符合性错误",
                                            "清单编码：" + valNode.Attributes["Qdbm"].Value + " | 序号：" + valNode.Attributes["Xh"].Value, valStr);
                                    }
                                }
                            }
                        }
                        else if (tmpNode.Name == "Qdmx")
                        {
                            XmlNode valNode = tmpNode;
                            XmlNode zbNode = FindBillItem(zbQdNode, valNode.Attributes["Qdbm"].Value);
                            if (zbNode == null)
                            {
                                //Qdbm
                                AddError(bidSectionName, "分部分项清单", "符合性错误", "多" + valNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", valNode.Attributes["Mc"].Value));
                                retVal = false;
                            }
                            else if (zbNode != null)
                            {
                                //名称, 项目特征, 单位, 数量
                                string[] tmpMod = { "Mc", "Xmtz", "Dw", "Sl" };
                                string[] forErr = { "名称", "项目特征", "单位", "数量" };
                                string valStr = string.Empty;
                                for (int n = 0; n < tmpMod.Length; n++)
                                {
                                    if (GetAttr(valNode, tmpMod[n]) != GetAttr(zbNode, tmpMod[n]))
                                    {
                                        valStr += string.Format("{0}错误({1}->{2}) ",
                                            forErr[n],
                                            GetAttr(zbNode, tmpMod[n]),
                                            GetAttr(valNode, tmpMod[n]));
                                        retVal = false;
                                    }
                                }

                                if (valStr != string.Empty)
                                {
                                    AddError(bidSectionName, "分部分项清单", "符合性错误",
                                        "清单编码：" + valNode.Attributes["Qdbm"].Value, valStr);
                                }
                            }
                        }

                    }
                }
            }


            //检查zbQdNode是否有多余
            for (int i = 0; i < zbQdNode.ChildNodes.Count; i++)
            {
                if (zbQdNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode qdxmNode = zbQdNode.ChildNodes[i];

                    for (int j = 0; j < qdxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = qdxmNode.ChildNodes[j];
                        if (tmpNode.Name == "QdBt")
                        {
                            for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode valNode = tmpNode.ChildNodes[k];
                                XmlNode zbNode = FindBillItem(tempNode, valNode.Attributes["Qdbm"].Value);
                                if (zbNode == null)
                                {
                                    AddError(bidSectionName, "分部分项清单", "符合性错误", "少" + valNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", valNode.Attributes["Mc"].Value));
                                    retVal = false;
                                }
                            }

                        }
                        else if (tmpNode.Name == "Qdmx")
                        {
                            XmlNode valNode = tmpNode;
                            XmlNode zbNode = FindBillItem(tempNode, valNode.Attributes["Qdbm"].Value);
                            if (zbNode == null)
                            {
                                AddError(bidSectionName, "分部分项清单", "符合性错误", "少" + valNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", valNode.Attributes["Mc"].Value));
                                retVal = false;
                            }
                        }
                    }
                }
            }
                 
            return retVal;
        }

        /// <summary>
        /// 检查分部分项合计
        /// </summary>
        private bool CheckBillItemTotals(XmlNode unitNode, XmlNode zbQdNode, XmlNode zlNode)
        {
            // Sets the shared labels for bill items and reads the expected totals from the first
            // Fyxlb 1 row of zlNode. It then checks the unit's Qdxm tree with CheckGroupTotals
            // against the reference Qdxm and Clzg, and flushes pushed errors before returning.
            bool retVal = true;

            // These four fields are read by CheckGroupTotals, CheckUnitPrice and
            // CheckResourceTentative; setting them here replaces whatever a measure check left.
            errorCatalog = "分部分项";
            groupTitle = "分部";
            itemTitle = "清单";
            itemKey = "Qdbm";

            //获得清单总费用信息
            double qdje = 0;
            double qdzgj = 0;
            if (zlNode != null)
            {
                this.GetCostTotals(zlNode, "1", ref qdje, ref qdzgj);
            }

            XmlNode tmpNode = null;
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Qdxm");
            }

            XmlNode clzgNode = null;
            if (zbQdNode != null)
            {
                clzgNode = zbQdNode.SelectSingleNode("Clzg");
            }

            // extraTotal is 0 for bill items. The checked unit must contain Qdxm, or
            // CheckGroupTotals throws on the null group node.
            if (!this.CheckGroupTotals(unitNode, unitNode.SelectSingleNode("Qdxm"), tmpNode, clzgNode, "Qd", qdje, qdzgj, "分部分项工程量清单计价合计", 0))
            {
                retVal = false;
            }

            this.FlushPendingErrors();

            return retVal;
        }

        /// <summary>
        /// 校验分部分项清单明细合价
        /// </summary>
        private bool CheckBillItemDetailTotals(XmlNode tmpNode, string bidSectionName)
        {
            bool retVal = true;

            string xh = "";
            string qdbm = "";
            double sl = 0.00;
            double zhdj = 0.00;
            double zhhj = 0.00;
            double zhhjkx = 0.00;

            for (int i = 0; i < tmpNode.ChildNodes.Count; i++)
            {
                if (tmpNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode qdxmNode = tmpNode.ChildNodes[i];
                    for (int j = 0; j < qdxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode subTmpNode = qdxmNode.ChildNodes[j];
                        if (subTmpNode.Name == "QdBt")
                        {
                            for (int k = 0; k < subTmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode valNode = subTmpNode.ChildNodes[k];
                                xh = GetAttr(valNode, "Xh");
                                qdbm = GetAttr(valNode, "Qdbm");
                                sl = Convert.ToDouble(GetAttr(valNode, "Sl"));
                                zhdj = Convert.ToDouble(GetAttr(valNode, "Zhdj"));
                                zhhj = Convert.ToDouble(GetAttr(valNode, "Zhhj"));
                                // Example: Sl 1.5 and Zhdj 20.25 give 30.375, which RoundValue
                                // turns into 30.38; a stored Zhhj of 30.37 is reported.
                                zhhjkx = sl * zhdj;
                                zhhjkx = Convert.ToDouble(zhhjkx.ToString());
                                zhhjkx = RoundValue(zhhjkx, 2);
                                if (zhhj != zhhjkx)
                                {
                                    AddError(bidSectionName, "分部分项清单明细合价", "计算错误", "序号：" + xh + " | 清单编码：" + qdbm, string.Format("分部分项清单明细合价({0})不等于单价×数量的值({1})", zhhj, zhhjkx));
                                    retVal = false;
                                }
                            }
                        }
                        else if (subTmpNode.Name == "Qdmx")
                        {
                            XmlNode valNode = subTmpNode;
                            qdbm = GetAttr(valNode, "Qdbm");
                            sl = Convert.ToDouble(GetAttr(valNode, "Sl"));
                            zhdj = Convert.ToDouble(GetAttr(valNode, "Zhdj"));
                            zhhj = Convert.ToDouble(GetAttr(valNode, "Zhhj"));
                            zhhjkx = sl * zhdj;
                            zhhjkx = Convert.ToDouble(zhhjkx.ToString());
                            zhhjkx = RoundValue(zhhjkx, 2);
                            if (zhhj != zhhjkx)
                            {
                                AddError(bidSectionName, "分部分项清单明细合价", "计算错误", "清单编码：" + qdbm, string.Format("分部分项清单明细合价({0})不等于单价×数量的值({1})", zhhj, zhhjkx));
                                retVal = false;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// 计算分部分项清单合价
        /// </summary>
        private bool CheckBillItemSum(XmlNode unitNode, XmlNode zlNode, string bidSectionName)
        {
            // Checks that the Je of the Fyxlb 1 row in Fywj equals the summed Zhhj of all bill
            // items, rounded to two places and compared exactly. As in CheckMeasureSum, the last
            // Fyxlb 1 row wins and zlNode is not read.
            bool retVal = true;

            //计算分部分项合价
            double qdhj_FB = 0;
            //从费用汇总中找出分部分项合价
            for (int i = 0; i < unitNode.ChildNodes.Count; i++)
            {
                if (unitNode.ChildNodes[i].Name == "Fywj")
                {
                    XmlNode fywjNode = unitNode.ChildNodes[i];
                    for (int j = 0; j < fywjNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = fywjNode.ChildNodes[j];
                        if (GetAttr(tmpNode, "Fyxlb").ToString() == "1")
                        {
                            qdhj_FB = Convert.ToDouble(GetAttr(tmpNode, "Je").ToString());
                        }
                    }
                }
            }

            double qdhj = 0;
            for (int i = 0; i < unitNode.ChildNodes.Count; i++)
            {
                if (unitNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode qdxmNode = unitNode.ChildNodes[i];
                    for (int j = 0; j < qdxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = qdxmNode.ChildNodes[j];
                        if (tmpNode.Name == "QdBt")
                        {
                            for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                            {
                                XmlNode subXmNode = tmpNode.ChildNodes[k];
                                // Grouped items contribute one by one; no amount is read from the
                                // QdBt node itself.
                                qdhj += Convert.ToDouble(GetAttr(subXmNode, "Zhhj").ToString());
                            }
                        }
                        else if (tmpNode.Name == "Qdmx")
                        {
                            qdhj += Convert.ToDouble(GetAttr(tmpNode, "Zhhj").ToString());
                        }
                    }
                }
            }
            qdhj = Convert.ToDouble(qdhj.ToString());
            qdhj = RoundValue(qdhj, 2);
            if (qdhj_FB != qdhj)
            {
                AddError(bidSectionName, "分部分项清单合价", "计算错误", bidSectionName, string.Format("分部分项清单合价({0})不等于所有分部分项清单明细之和({1})", qdhj_FB, qdhj));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// 检查发包人材料供应一览表 
        /// </summary>
        private void CheckEmployerMaterials(XmlNode tempNode, XmlNode zbQdNode, string bidSectionName)
        {


            // Two-pass comparison of Fbrgycl entries keyed by Clbh; matched pairs are compared on
            // Mc, Ggxh, Dw and Dj as text. The method adds rows but returns nothing, so its
            // findings never clear isLoad in CheckXML.
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Fbrgycl")
                {
                    XmlNode fbrgyclNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < fbrgyclNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = fbrgyclNode.ChildNodes[j];
                        XmlNode zbNode = FindEmployerMaterial(zbQdNode, tmpNode.Attributes["Clbh"].Value);
                        if (zbNode == null)
                        {
                            //Clbh
                            AddError(bidSectionName, "发包人材料供应一览表", "符合性错误", "多" + tmpNode.Attributes["Clbh"].Value, string.Format("发包人材料供应一览表：{0}", tmpNode.Attributes["Mc"].Value));
                        }
                        else if (zbNode != null)
                        {
                            //名称,规格型号,单位,单价必须相等
                            string[] tmpMod = { "Mc", "Ggxh", "Dw", "Dj" };
                            string[] forErr = { "名称", "规格型号", "单位", "单价" };
                            string valStr = string.Empty;
                            for (int k = 0; k < tmpMod.Length; k++)
                            {
                                // Dj is compared as text too, so 12.5 and 12.50 are reported as
                                // different prices.
                                if (GetAttr(tmpNode, tmpMod[k]) != GetAttr(zbNode, tmpMod[k]))
                                {
                                    valStr += string.Format("{0}错误({1}->{2}) ",
                                        forErr[k],
                                        GetAttr(zbNode, tmpMod[k]),
                                        GetAttr(tmpNode, tmpMod[k]));
                                }
                            }

                            if (valStr != string.Empty)
                            {
                                AddError(bidSectionName, "发包人材料供应一览表", "符合性错误",
                                    "材料编码：" + tmpNode.Attributes["Clbh"].Value, valStr);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < zbQdNode.ChildNodes.Count; i++)
            {
                if (zbQdNode.ChildNodes[i].Name == "Fbrgycl")
                {
                    XmlNode fbrgyclNode = zbQdNode.ChildNodes[i];
                    for (int j = 0; j < fbrgyclNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = fbrgyclNode.ChildNodes[j];
                        XmlNode zbNode = FindEmployerMaterial(tempNode, tmpNode.Attributes["Clbh"].Value);
                        if (zbNode == null)
                        {
                            //Clbh
                            AddError(bidSectionName, "发包人材料供应一览表", "符合性错误", "少" + tmpNode.Attributes["Clbh"].Value, string.Format("发包人材料供应一览表：{0}", tmpNode.Attributes["Mc"].Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查单位工程费汇总表情况
        /// </summary>
        private bool CheckCostSummaryExists(XmlNode zlNode, string bidSectionName)
        {
            // Only presence is checked; row amounts are read later by the sum checks. A false
            // result makes CheckXML skip the remaining checks of that unit.
            if (zlNode == null)
            {
                AddError(bidSectionName, "单位工程费汇总表", "符合错误", "单位工程费汇总表", "单位工程费汇总表节点为空");
                return false;
            }


            return true;
        }

        /// <summary>
        /// 检查费用明细
        /// </summary>
        private void CheckCostDetails(XmlNode tempNode, XmlNode tableprintInfoNode, XmlNode tableprintMxNode)
        {
            // Runs only when both nodes are given and the info node has a Fywj child; otherwise
            // nothing is reported. Rows are matched by Xh and compared on Mc and Fyxlb, and every
            // row is labelled with projectName.
            if (tableprintMxNode != null && tableprintInfoNode != null && tableprintInfoNode.SelectSingleNode("Fywj") != null)
            {
                for (int j = 0; j < tableprintMxNode.ChildNodes.Count; j++)
                {
                    XmlNode childNode = tableprintMxNode.ChildNodes[j];

                    // The row is looked up in the tender's fee summary.
                    XmlNode tmpNode = FindChild(tableprintInfoNode.SelectSingleNode("Fywj"), "FywjMx", "Xh", childNode.Attributes["Xh"].Value);
                    // An unmatched row is reported by its Mc rather than its Xh.
                    if (tmpNode == null)
                    {//Xh
                        AddError(projectName, "单位工程费汇总表", "符合性错误", "多" + childNode.Attributes["Mc"].Value, "招标文件中不存在该项");
                    }
                    else
                    {
                        //名称, 费用类别
                        string[] tmpMod = { "Mc", "Fyxlb" };
                        string[] forErr = { "名称", "费用类别" };
                        string valStr = string.Empty;
                        for (int k = 0; k < tmpMod.Length; k++)
                        {
                            if (GetAttr(childNode, tmpMod[k]) != GetAttr(tmpNode, tmpMod[k]))
                            {
                                valStr += string.Format("{0}错误({1}->{2}) ",
                                    forErr[k],
                                    GetAttr(tmpNode, tmpMod[k]),
                                    GetAttr(childNode, tmpMod[k]));
                            }
                        }

                        if (valStr != string.Empty)
                        {
                            AddError(projectName, "单位工程费汇总表", "符合性错误",
                                childNode.Attributes["Mc"].Value, valStr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查规费税金内容
        /// </summary>
        private bool CheckFeesAndTaxes(XmlNode tempNode, XmlNode modelNode, string bidSectionName)
        {
            // Compares Gfsj fee and tax rows with the reference in both directions. Only ten
            // combinations of Fyxlb and Mc are handled, each with an alternate Xh (1.x paired with
            // 4.x, 5 with 2). A row numbered one way therefore still matches a reference row
            // numbered the other way if the names agree. Mc and Fl are compared through
            // CommonUtils.CampareDecimalAndStringValue; any non-zero result counts as a mismatch.
            bool retVal = true;

            //以招标文件的为模板
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Gfsj")
                {
                    XmlNode gfsjNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < gfsjNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = gfsjNode.ChildNodes[j];

                        //处理关于规费税金的Xmlb更改的情况
                        string altXh;
                        string altMc;
                        // The key joins Fyxlb and Mc without a separator; Fyxlb 1.3 with Mc 社会保障费
                        // gives the key 1.3社会保障费 and the alternate Xh 4.3.
                        switch (tmpNode.Attributes["Fyxlb"].Value + tmpNode.Attributes["Mc"].Value)
                        {
                            case "1.1工程排污费":
                                altXh = "4.1";
                                altMc = "工程排污费";
                                break;
                            case "1.2安全生产监督费":
                                altXh = "4.2";
                                altMc = "安全生产监督费";
                                break;
                            case "1.3社会保障费":
                                altXh = "4.3";
                                altMc = "社会保障费";
                                break;
                            case "1.4住房公积金":
                                altXh = "4.4";
                                altMc = "住房公积金";
                                break;
                            case "4.1工程排污费":
                                altXh = "1.1";
                                altMc = "工程排污费";
                                break;
                            case "4.2安全生产监督费":
                                altXh = "1.2";
                                altMc = "安全生产监督费";
                                break;
                            case "4.3社会保障费":
                                altXh = "1.3";
                                altMc = "社会保障费";
                                break;
                            case "4.4住房公积金":
                                altXh = "1.4";
                                altMc = "住房公积金";
                                break;
                            case "5税金":
                                altXh = "2";
                                altMc = "税金";
                                break;
                            case "2税金":
                                altXh = "5";
                                altMc = "税金";
                                break;
                            default:
                                // Inside the switch, continue moves on to the next Gfsj row, so
                                // rows with any other key are skipped unchecked.
                                continue;
                        }

                        // The first lookup uses Xh, not the key; a reference row with the same Xh
                        // but a different name still matches, and the name difference is reported
                        // below.
                        XmlNode modelSubNode = FindFeeTax(modelNode, tmpNode.Attributes["Xh"].Value);
                        if (modelSubNode == null)
                        {
                            modelSubNode = FindFeeTax(modelNode, altXh);
                            // The alternate row is accepted only when its Mc equals the expected
                            // name, so a different row that happens to carry the alternate Xh is
                            // not paired.
                            if (modelSubNode != null && modelSubNode.Attributes["Mc"].Value != altMc)
                            {
                                modelSubNode = null;                            
                            }
                        }

                        if (modelSubNode == null)
                        {
                            //Xh
                            AddError(bidSectionName, "规费、税金明细", "符合性错误", "多" + tmpNode.Attributes["Xh"].Value, string.Format("规费、税金明细：{0}", tmpNode.Attributes["Mc"].Value));
                            retVal = false;
                        }
                        else if (modelSubNode != null)
                        {
                            //名称, 费率
                            string[] tmpMod = { "Mc", "Fl" };
                            string[] forErr = { "名称", "费率" };
                            string valStr = string.Empty;
                            for (int k = 0; k < tmpMod.Length; k++)
                            {
                                if (CommonUtils.CampareDecimalAndStringValue(GetAttr(tmpNode, tmpMod[k]),
                                    GetAttr(modelSubNode, tmpMod[k])) != 0)
                                {
                                    valStr += string.Format("{0}错误({1}->{2}) ",
                                        forErr[k],
                                        GetAttr(modelSubNode, tmpMod[k]),
                                        GetAttr(tmpNode, tmpMod[k]));
                                    retVal = false;
                                }
                            }

                            if (valStr != string.Empty)
                            {
                                AddError(bidSectionName, "规费、税金明细", "符合性错误",
                                    "序号：" + tmpNode.Attributes["Xh"].Value, valStr);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < modelNode.ChildNodes.Count; i++)
            {
                if (modelNode.ChildNodes[i].Name == "Gfsj")
                {
                    XmlNode gfsjNode = modelNode.ChildNodes[i];
                    for (int j = 0; j < gfsjNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = gfsjNode.ChildNodes[j];

                        // The reverse pass walks reference rows with the same ten keys and looks
                        // each up in the checked unit, first by its own Xh, then by the alternate.
                        string feeKey = tmpNode.Attributes["Fyxlb"].Value + tmpNode.Attributes["Mc"].Value;
                        switch (feeKey)
                        {
                            case "1.1工程排污费":
                            case "1.2安全生产监督费":
                            case "1.3社会保障费":
                            case "1.4住房公积金":
                            case "4.1工程排污费":
                            case "4.2安全生产监督费":
                            case "4.3社会保障费":
                            case "4.4住房公积金":
                            case "5税金":
                            case "2税金":
                                {
                                    XmlNode zbNode = FindFeeTax(tempNode, tmpNode.Attributes["Xh"].Value);
                                    // Each case below sets the alternate when the direct lookup
                                    // failed, and the alternate is read only then, so these
                                    // initial values are never read.
                                    string altXh = "1.1";
                                    string altMc = "工程排污费";
                                    switch (feeKey)
                                    {
                                        case "1.1工程排污费":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "4.1";
                                            altMc = "工程排污费";
                                            break;
                                        case "1.2安全生产监督费":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "4.2";
                                            altMc = "安全生产监督费";
                                            break;
                                        case "1.3社会保障费":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "4.3";
                                            altMc = "社会保障费";
                                            break;
                                        case "1.4住房公积金":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "4.4";
                                            altMc = "住房公积金";
                                            break;
                                        case "4.1工程排污费":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "1.1";
                                            altMc = "工程排污费";
                                            break;
                                        case "4.2安全生产监督费":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "1.2";
                                            altMc = "安全生产监督费";
                                            break;
                                        case "4.3社会保障费":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "1.3";
                                            altMc = "社会保障费";
                                            break;
                                        case "4.4住房公积金":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "1.4";
                                            altMc = "住房公积金";
                                            break;
                                        case "5税金":
                                            if (zbNode != null)
                                            {
                                                break;
                                            }
                                            altXh = "2";
                                            altMc = "税金";
                                            break;
                                        // The 2税金 key has no case of its own and is handled here.
                                        default:
                                            if (feeKey == "2税金" && zbNode == null)
                                            {
                                                altXh = "5";
                                                altMc = "税金";
                                            }
                                            break;
                                    }

                                    //处理关于规费税金的Xmlb更改的情况
                                    if (zbNode == null)
                                    {
                                        zbNode = FindFeeTax(tempNode, altXh);
                                        if (zbNode != null && zbNode.Attributes["Mc"].Value != altMc)
                                        {
                                            zbNode = null;
                                        }
                                    }

                                    if (zbNode == null)
                                    {
                                        //Xh
                                        AddError(bidSectionName, "规费、税金明细", "符合性错误", "少" + tmpNode.Attributes["Xh"].Value, string.Format("规费、税金明细：{0}", tmpNode.Attributes["Mc"].Value));
                                        retVal = false;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// 检查单位汇总表内容
        /// </summary>
        private void CheckFeeSummary(XmlNode tmpNode, XmlNode zbQdNode, XmlNode zlNode)
        {
            // Compares the checked Gfsj rows with the reference Gfsj through CheckFeeTaxItems and
            // flushes the pushed errors. Without a reference Gfsj the checked rows are walked but
            // nothing is reported.
            XmlNode gfsjNode = null;
            if (zbQdNode != null)
            {
                gfsjNode = zbQdNode.SelectSingleNode("Gfsj");
            }
            this.CheckFeeTaxItems(tmpNode.SelectSingleNode("Gfsj"), gfsjNode);
            this.FlushPendingErrors();
        }

        /// <summary>
        /// 校验计日工明细项合价
        /// </summary>
        private bool CheckDayworkTotals(XmlNode tmpNode, string bidSectionName)
        {

            // Checks each Jrg item, two levels below Jrg: Zhhj must equal Zdsl × Zhdj rounded to
            // two places, compared exactly. The quantity is Zdsl, not Sl.
            bool retVal = true;
            string xh = "";
            double sl = 0.00;
            double zhdj = 0.00;
            double zhhj = 0.00;
            double zhhjkx = 0.00;

            for (int i = 0; i < tmpNode.ChildNodes.Count; i++)
            {
                if (tmpNode.ChildNodes[i].Name == "Jrg")
                {
                    XmlNode jrgNode = tmpNode.ChildNodes[i];
                    for (int m = 0; m < jrgNode.ChildNodes.Count; m++)
                    {
                        XmlNode subTmpNodek = jrgNode.ChildNodes[m];
                        for (int j = 0; j < subTmpNodek.ChildNodes.Count; j++)
                        {
                            XmlNode subTmpNodem = subTmpNodek.ChildNodes[j];
                            xh = GetAttr(subTmpNodem, "Xh");
                            sl = Convert.ToDouble(GetAttr(subTmpNodem, "Zdsl").ToString());
                            zhdj = Convert.ToDouble(GetAttr(subTmpNodem, "Zhdj").ToString());
                            zhhj = Convert.ToDouble(GetAttr(subTmpNodem, "Zhhj").ToString());
                            // Example: Zdsl 4 and Zhdj 12.5 give 50, so a stored Zhhj of 50 or
                            // 50.00 passes, since both parse to the same double.
                            zhhjkx = sl * zhdj;
                            zhhjkx = Convert.ToDouble(zhhjkx.ToString());
                            zhhjkx = RoundValue(zhhjkx, 2);
                            if (zhhj != zhhjkx)
                            {
                                AddError(bidSectionName, "计日工明细合价", "计算错误", "序号：" + xh, string.Format("计日工明细合价({0})不等于单价×暂定数量的值({1})", zhhj, zhhjkx));
                                retVal = false;
                            }
                        }
                    }
                }

            }
               

            return retVal;
        }

        /// <summary>
        /// 计算计日工合价
        /// </summary>
        private bool CheckDayworkSum(XmlNode tempNode, XmlNode zlNode, string bidSectionName)
        {
            // Checks that the Je of the Qtxm row with Xmlb 3 equals the summed Zhhj of all Jrg
            // items, rounded to two places and compared exactly. CheckXML passes the Qtxm node as
            // zlNode, but the method searches tempNode's children itself and does not read it.
            bool retVal = true;
            //计算计日工合价
            double qdhj_QT = 0;
            //从其他项目中找出计日工合价
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Qtxm")
                {
                    XmlNode qtxmNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < qtxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = qtxmNode.ChildNodes[j];
                        if (GetAttr(tmpNode, "Xmlb").ToString() == "3")
                        {
                            // The last Xmlb 3 row wins; without one the expected amount stays 0,
                            // so any non-zero Jrg sum is reported.
                            qdhj_QT = Convert.ToDouble(GetAttr(tmpNode, "Je").ToString());
                        }
                    }
                }
            }

            double qdhj = 0;
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Jrg")
                {
                    XmlNode jrgNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < jrgNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = jrgNode.ChildNodes[j];
                        for (int k = 0; k < tmpNode.ChildNodes.Count; k++)
                        {
                            XmlNode subTmpNode = tmpNode.ChildNodes[k];
                            qdhj += Convert.ToDouble(GetAttr(subTmpNode, "Zhhj").ToString());
                        }

                    }
                }
            }

            qdhj = Convert.ToDouble(qdhj.ToString());
            qdhj = RoundValue(qdhj, 2);
            if (qdhj_QT != qdhj)
            {
                AddError(bidSectionName, "计日工合价", "计算错误", bidSectionName, string.Format("计日工合价({0})不等于所有计日工明细之和({1})", qdhj_QT, qdhj));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// 检查报表
        /// </summary>
        /// <param name="xmlkzjQdFile"></param>
        /// <param name="xmlzbQdFile"></param>
        /// <param name="errorDataTable"></param>
        public void CheckkzjQdXML(XmlDocument xmlkzjQdFile, XmlDocument xmlzbQdFile, ref DataTable errorDataTable)
        {
            // The caller's table is replaced by a new one, which is also stored in errorTable for
            // AddError; no AddError may run before this assignment.
            errorDataTable = CreateErrorTable();
            errorTable = errorDataTable;

            //检查格式
            //招标文件
            XmlNode tenderRootNode = xmlzbQdFile.DocumentElement;
            // A wrong root name ends the check with this single row in the table.
            if (tenderRootNode.Name != "XiangMuInfo")
            {
                AddError("", "招标清单文件", "符合性错误", "", "招标清单接口文件根节点应为 [XiangMuInfo]");
                return;
            }

            //控制价文件
            XmlNode checkRootNode = xmlkzjQdFile.DocumentElement;
            if (checkRootNode.Name != "XiangMuInfo")
            {
                AddError("", "控制价清单文件", "符合性错误", "", "控制价清单接口文件根节点应为 [XiangMuInfo]");
                return;
            }

            //判断标段是否一致
            string checkSection = GetAttr(checkRootNode, "BiaoDuanBM").Trim();
            string tenderSection = GetAttr(tenderRootNode, "BiaoDuanBM").Trim();
            // Both codes are trimmed, so surrounding spaces do not matter, but the comparison is
            // case-sensitive.
            if (checkSection != tenderSection)
            {
                AddError("", "控制价清单文件", "符合性错误", "", "控制价清单文件标段编号应为 [" + tenderSection + " ]");
                return;
            }

            string zylb = "";

            // The checked JingJiBiao must exist and carry Xmmc, which labels the unit-level rows.
            XmlNode childNode = xmlkzjQdFile.DocumentElement.SelectSingleNode("JingJiBiao");
            string specName = childNode.Attributes["Xmmc"].Value;
            {
                for (int i = 0; i < childNode.ChildNodes.Count; i++)
                {
                    if (childNode.ChildNodes[i].Name == "Gcxx")
                    {
                        XmlNode tmpNode = childNode.ChildNodes[i];

                        string strDwgcbh = GetAttr(tmpNode, "Dwgcbh");
                        string strDwgcmc = GetAttr(tmpNode, "Dwgcmc");
                        string strGcmc = GetAttr(tmpNode, "Gcmc");
                        strGcmc = !string.IsNullOrEmpty(strGcmc) ? strGcmc : strDwgcmc;

                        zylb = string.Empty;

                        // projectName is shared state that PushError and the unit checks stamp on
                        // their rows, so it is set for each Gcxx before that unit's checks.
                        // Example: Dwgcbh 01 and Dwgcmc A give "01 A".
                        projectName = (!string.IsNullOrEmpty(strDwgcbh) ? strDwgcbh + " " : string.Empty) + strDwgcmc;

                        string strZylb = GetAttr(tmpNode, "Zylb");
                        // Codes outside 1 to 5 leave zylb empty; it appears only in the message
                        // for an empty Dwgcbh.
                        switch (strZylb)
                        {
                            case "1":
                                zylb = "建筑工程";
                                break;
                            case "2":
                                zylb = "装饰工程";
                                break;
                            case "3":
                                zylb = "安装工程";
                                break;
                            case "4":
                                zylb = "市政工程";
                                break;
                            case "5":
                                zylb = "园林绿化工程";
                                break;
                        }

                        if (string.IsNullOrEmpty(strDwgcbh))
                        {
                            AddError(specName, "单位工程名称[" + strGcmc + "]|专业类别[" + zylb + "]", "符合性错误", "", "单位工程编号不能为空");
                            // An empty Dwgcbh stops the whole check, including the remaining units
                            // and the reverse pass.
                            return;
                        }

                        // FindUnitProject pairs units by exact Dwgcbh and does not set the used
                        // mark.
                        XmlNode subNode = FindUnitProject(xmlzbQdFile, tmpNode.Attributes["Dwgcbh"].Value);
                        if (xmlzbQdFile != null && subNode == null)
                        {
                            AddError(specName, "单位工程", "符合性错误", "多" + tmpNode.Attributes["Dwgcbh"].Value, string.Format("工程名称：{0}", tmpNode.Attributes["Dwgcmc"].Value));
                        }
                        else if (subNode != null)
                        {
                            string[] tmpMod = { "Dwgcmc", "Gcmc", "SoftName" };
                            string[] forErr = { "单位工程名称", "工程名称", "软件公司" };
                            string valStr = string.Empty;
                            //只比较2个属性，最后个是备注属性
                            for (int k = 0; k < tmpMod.Length; k++)
                            {
                                if (k == tmpMod.Length - 1)
                                {
                                    break;
                                }
                                // Example: Gcmc A in the reference and B in the checked file add
                                // "工程名称错误(A->B) " to the message.
                                if (GetAttr(tmpNode, tmpMod[k]) != GetAttr(subNode, tmpMod[k]))
                                {
                                    valStr += string.Format("{0}错误({1}->{2}) ",
                                        forErr[k],
                                        GetAttr(subNode, tmpMod[k]),
                                        GetAttr(tmpNode, tmpMod[k]));
                                }
                            }

                            if (valStr != string.Empty)
                            {
                                AddError(projectName, "单位工程", "符合性错误", "工程信息", valStr);
                            }


                            //分部分项清单符合性检查
                            this.CheckBillItems(tmpNode, subNode, projectName);

                            //措施项目清单符合性检查
                            this.CheckMeasures(tmpNode, subNode, projectName);
                            //暂估材料符合性检查
                            this.CheckMaterialConsistency(tmpNode, subNode, projectName);

                            //规费，税金检查
                            this.CheckFeesAndTaxes(tmpNode, subNode, projectName);

                            //发包人材料供应检查
                            this.CheckEmployerMaterials(tmpNode, subNode, projectName);
                        }
                    }
                }
            }

            // The reverse pass reports reference units with no checked counterpart, labelled with
            // specName from the checked file.
            childNode = xmlzbQdFile.DocumentElement.SelectSingleNode("JingJiBiao");
            for (int i = 0; i < childNode.ChildNodes.Count; i++)
            {
                if (childNode.ChildNodes[i].Name == "Gcxx")
                {
                    XmlNode tmpNode = childNode.ChildNodes[i];

                    XmlNode subNode = FindUnitProject(xmlkzjQdFile, tmpNode.Attributes["Dwgcbh"].Value);
                    if (xmlkzjQdFile != null && subNode == null)
                    {
                        AddError(specName, "单位工程", "符合性错误", "少" + tmpNode.Attributes["Dwgcbh"].Value, string.Format("工程名称：{0}", tmpNode.Attributes["Dwgcmc"].Value));
                    }
                }
            }
            // After this, AddError throws until the next public check sets errorTable again; the
            // caller still holds the table through errorDataTable.
            errorTable = null;
        }

        /// <summary>
        /// 检查组织措施
        /// </summary>
        private bool CheckOrganizationMeasures(XmlNode tempNode, XmlNode zbQdNode, ref double total)
        {
            // Recursively checks the organisation-measure tree under Csxm1. For each row except
            // those with Xmlb exactly 1, Je must match Fl × Js / 100. A top-level row (Xmlb
            // without a dot) reached after sub-rows in the backward walk must match their sum. A
            // title node's Je must match the total of its top-level rows and nested titles, and
            // that total is returned to the caller through total.
            double subTotal = 0;
            string itemText = null;
            bool retVal = true;

            if (tempNode == null)
            {
                AddError(projectName, "组织措施", "符合错误", "组织措施", "组织措施节点为空");
                return false;
            }

            // total is reset although it is passed by ref, so the caller's earlier value is
            // discarded.
            total = 0;
            double childTotal = 0;
            string parentXmlb = "0";

            // Rows are walked from last to first, so sub-rows such as 1.1 and 1.2, which follow
            // their parent 1 in the document, are summed before the parent is reached.
            for (int i = tempNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                // The matched reference row serves only as the reference subtree for a nested
                // title; the lookup also marks it used.
                XmlNode subNode = FindChild(zbQdNode, tempNode.ChildNodes[i].Name, "Mc", tempNode.ChildNodes[i].Attributes["Mc"].Value);
                itemText = null;
                if (tempNode.ChildNodes[i].Name == "Csxm1Bt")
                {
                    itemText = string.Format("组织措施标题{0} {1}",
                        tempNode.ChildNodes[i].Attributes["Xh"].Value,
                        tempNode.ChildNodes[i].Attributes["Mc"].Value);

                    // The nested call checks the title's own Je against its children; here only
                    // the title's stored Je is added to total, and childTotal is not read.
                    if (!this.CheckOrganizationMeasures(tempNode.ChildNodes[i], subNode, ref childTotal))
                    {
                        retVal = false;
                    }
                    total = total + Convert.ToDouble(tempNode.ChildNodes[i].Attributes["Je"].Value);
                }
                else
                {
                    string strXmlb = tempNode.ChildNodes[i].Attributes["Xmlb"].Value;
                    double qdhj = Convert.ToDouble(tempNode.ChildNodes[i].Attributes["Je"].Value);
                    // The product is rounded before dividing by 100. Example: Fl 3 and Js 10000.5
                    // give 30001.5, kept as 30001.50, then 300.015; a Je of 300.02 passes with
                    // tolerance 0.1.
                    double calcAmount = RoundValue(Convert.ToDouble(tempNode.ChildNodes[i].Attributes["Fl"].Value)
                        * Convert.ToDouble(tempNode.ChildNodes[i].Attributes["Js"].Value), 2) / 100.0;

                    //计算基数 * 费率 = 金额
                    itemText = string.Format("组织措施{0} {1}",
                        tempNode.ChildNodes[i].Attributes["Xh"].Value,
                        tempNode.ChildNodes[i].Attributes["Mc"].Value);
                    // Rows with Xmlb exactly 1 skip this check; when sub-rows precede them in the
                    // walk, their amount is checked against the sub-row sum below.
                    if (strXmlb != "1" && !IsWithinTolerance(qdhj, calcAmount))
                    {
                        PushError("措施项目", "计算错误", itemText, string.Format("金额({0})不等于计算基数*费率({1})", qdhj, calcAmount));
                        retVal = false;
                    }

                    //小于一级统计金额，是二级目录内容，或者一级目录无子项
                    if (strXmlb.IndexOf('.') == -1)
                    {
                        //合计金额
                        total = total + qdhj;
                        //一级目录
                        if (parentXmlb != "0")
                        {
                            //比较二级目录汇总金额和一级目录金额
                            if (!IsWithinTolerance(qdhj, subTotal))
                            {
                                // Any top-level row closes the pending sub-rows; parentXmlb is not
                                // compared with the row's own number.
                                PushError("措施项目", "计算错误", itemText, string.Format("金额({0})不等于其子项金额之和{1}", qdhj, subTotal));
                                retVal = false;
                            }

                            // Example in document order 1 (Je 500), 1.1 (200), 1.2 (300): the
                            // backward walk adds 300 and 200 to subTotal, then row 1 adds 500 to
                            // total, matches subTotal 500, and both markers are reset for the next
                            // group.
                            parentXmlb = "0";
                            subTotal = 0;
                        }
                    }
                    else
                    {
                        //二级目录共有选项
                        subTotal += qdhj;
                        //第一条二级目录记录
                        if (parentXmlb == "0")
                        {
                            // parentXmlb holds the part before the first dot of the first sub-row
                            // met, e.g. 2 for 2.3; it only marks that sub-rows are pending.
                            parentXmlb = strXmlb.Substring(0, strXmlb.IndexOf('.'));
                        }
                    }
                }
            }//endfor

            //检查合计结构
            if (tempNode.Name != "Csxm1")
            {
                // Csxm1 itself has no Je to check; every title below it must carry Je, Xh and Mc.
                double titleAmount = Convert.ToDouble(tempNode.Attributes["Je"].Value);
                if (!IsWithinTolerance(titleAmount, total))
                {
                    itemText = string.Format("组织措施标题{0} {1}", tempNode.Attributes["Xh"].Value, tempNode.Attributes["Mc"].Value);
                    PushError("措施项目", "计算错误", itemText, string.Format("金额{0}不等于其子项金额之和{1}", titleAmount, total));
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// 检查其他项目列表
        /// </summary>
        /// <param name="checkNode">被检查文件结构</param>
        /// <param name="zbNode">招标文件结构</param>
        private void CheckOtherItemList(XmlNode checkNode, XmlNode zbNode, string strTitle, string sKey, string[] sAttr, string[] sAttrNames)
        {

            //检查是否存在多余项目

            if (checkNode != null)
            {
                // Two-way comparison of one list. Each checked child is matched in zbNode by
                // element name and the trimmed sKey value. The attributes in sAttr are compared as
                // text and labelled by sAttrNames at the same index. Reference children left
                // without used="true" are reported as missing, which depends on FindChild marking
                // matches in the first loop, so the loops must stay in this order. Nothing happens
                // when checkNode is null.
                int i = checkNode.ChildNodes.Count - 1;
                string itemText;
                for (; i >= 0; i--)
                {
                    XmlNode subVal = FindChild(zbNode, checkNode.ChildNodes[i].Name, sKey, checkNode.ChildNodes[i].Attributes[sKey].Value);
                    itemText = string.Format("{0} {1}", strTitle, checkNode.ChildNodes[i].Attributes[sKey].Value);

                    // Without a reference list nothing is reported as extra, and no pair can be
                    // matched.
                    if (zbNode != null && subVal == null)
                    {
                        PushError("其他项目", "符合性错误", strTitle + " 多 " + checkNode.ChildNodes[i].Attributes[sKey].Value, "招标文件中不存在该项目");
                    }
                    else if (subVal != null)
                    {
                        string errText = string.Empty;
                        for (int j = 0; j < sAttr.Length; j++)
                        {
                            if (GetAttr(checkNode.ChildNodes[i], sAttr[j]) != GetAttr(subVal, sAttr[j]))
                            {
                                errText += string.Format("{0}错误({1}->{2}) ",
                                    sAttrNames[j],
                                    GetAttr(subVal, sAttr[j]),
                                    GetAttr(checkNode.ChildNodes[i], sAttr[j]));
                            }
                        }

                        if (errText != string.Empty)
                        {
                            PushError("其他项目", "符合性错误",
                                itemText, errText);
                        }
                    }
                }

                //检查是否缺少
                if (zbNode != null)
                {
                    i = zbNode.ChildNodes.Count - 1;
                    for (; i >= 0; i--)
                    {
                        // A reference child matched by an earlier check on the same document also
                        // carries used="true", so it is not reported here.
                        if (GetAttr(zbNode.ChildNodes[i], "used") != "true")
                        {
                            itemText = string.Format("{0} 少 {1}", strTitle,  zbNode.ChildNodes[i].Attributes[sKey].Value);
                            PushError("其他项目", "符合性错误",
                                itemText, "");
                        }
                    }
                }
            }//endif
        }

        /// <summary>
        /// 检查其他项目
        /// </summary>
        private void CheckOtherItems(XmlNode tempNode, XmlNode zbQdNode, ref double total)
        {

            //检查招标文件是否存在多余项目
            if (tempNode != null)
            {
                // Compares Qtxm rows with the reference by element name and Mc, adds the Je of
                // top-level rows (Xmlb without a dot) into total, and reports unmatched reference
                // rows through the used mark. total is reset only when tempNode is given.
                total = 0;
                //计算发现金额  //判断一级目录是否在招标文件中有相应的名称 否：提示错误  结束
                int j = tempNode.ChildNodes.Count - 1;
                for (; j >= 0; j--)
                {
                    //清单外其他费用
                    XmlNode subVal = FindChild(zbQdNode, tempNode.ChildNodes[j].Name, "Mc", tempNode.ChildNodes[j].Attributes["Mc"].Value);
                    string itemText = string.Format("其他项目{0} {1}",
                        tempNode.ChildNodes[j].Attributes["Xh"].Value,
                        tempNode.ChildNodes[j].Attributes["Mc"].Value);
                    string strXmlb = tempNode.ChildNodes[j].Attributes["Xmlb"].Value;
                    double je = Convert.ToDouble(tempNode.ChildNodes[j].Attributes["Je"].Value);

                    //小于一级统计金额
                    if (strXmlb.IndexOf('.') == -1)
                    {
                        total = total + je;
                    }

                    // Only QtxmMx rows are compared field by field; other element names are
                    // checked for presence only.
                    if (zbQdNode != null && subVal == null)
                    {
                        PushError("其他项目", "符合性错误", "多" + itemText, "招标文件中不存在该其他项目");
                    }
                    else if (subVal != null && tempNode.ChildNodes[j].Name == "QtxmMx")
                    {
                        string errText = string.Empty;
                        if (GetAttr(tempNode.ChildNodes[j], "Dw") != GetAttr(subVal, "Dw"))
                        {
                            errText = string.Format("单位错误({0}->{1}) ",
                                GetAttr(subVal, "Dw"),
                                GetAttr(tempNode.ChildNodes[j], "Dw"));
                        }

                        string strMc = tempNode.ChildNodes[j].Attributes["Mc"].Value;
                        // Rows named 计日工 or 总承包服务费 are compared on Dw only; for all others Je must
                        // also match as text.
                        if (strMc != "计日工" && strMc != "总承包服务费")
                        {
                            if (GetAttr(tempNode.ChildNodes[j], "Je") != GetAttr(subVal, "Je"))
                            {
                                errText += string.Format("金额错误({0}->{1}) ",
                                    GetAttr(subVal, "Je"),
                                    GetAttr(tempNode.ChildNodes[j], "Je"));
                            }
                        }

                        if (errText != string.Empty)
                        {
                            PushError("其他项目", "符合性错误", itemText, errText);
                        }
                    }
                }


                //检查招标文件是否存在缺少
                if (zbQdNode != null)//判断一级目录是否缺少 //判断二级目录是否缺少   否：结束
                {
                    j = zbQdNode.ChildNodes.Count - 1;
                    for (; j >= 0; j--)
                    {
                        // This pass relies on the used marks FindChild set in the loop above.
                        if (GetAttr(zbQdNode.ChildNodes[j], "used") != "true")
                        {
                            PushError("其他项目", "符合性错误", "少" + zbQdNode.ChildNodes[j].Attributes["Xh"].Value + " " + zbQdNode.ChildNodes[j].Attributes["Mc"].Value, "");
                        }
                    }
                }
            }//endif
        }

        /// <summary>
        /// 检查投标总价
        /// </summary>
        private bool CheckBidTotal(XmlNode tempNode, string bidSectionName)
        {
            // Requires a TouBiaoXx child with Tbzj and a Fywj under every Gcxx, adding a row and
            // returning false at the first one missing; otherwise each unit's Fywj is summed with
            // SumCosts. Only these missing-node cases clear the result.
            bool retVal = true;

            //投标总价
            XmlNode bidInfoNode = tempNode.SelectSingleNode("TouBiaoXx");
            if (bidInfoNode == null)
            {
                AddError(bidSectionName, "投标总价", "符合错误", "投标总价", "投标总价节点为空");
                return false;
            }
            double bidTotal = Convert.ToDouble(bidInfoNode.Attributes["Tbzj"].Value);

            //计算单位工程 + 组织措施 + 其他项目 = 投标总价
            double unitTotal = 0;
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Gcxx")
                {
                    string dwgcbh = GetAttr(tempNode.ChildNodes[i], "Dwgcbh");
                    string Dwgcmc = GetAttr(tempNode.ChildNodes[i], "Dwgcmc");
                    string gcmc = GetAttr(tempNode.ChildNodes[i], "Gcmc");
                    gcmc = gcmc != "" ? gcmc : Dwgcmc;
                    string specName = (dwgcbh != "" ? dwgcbh + " " : string.Empty) + Dwgcmc;
                    if (tempNode.ChildNodes[i].SelectSingleNode("Fywj") == null)
                    {
                        AddError(specName, "单位工程费汇总表", "符合错误", "单位工程费汇总表", "单位工程费汇总表节点为空");
                        // The first unit without Fywj ends the method, so later units are not
                        // looked at here.
                        return false;
                    }

                    unitTotal += this.SumCosts(tempNode.ChildNodes[i].SelectSingleNode("Fywj"));
                }
            }
            return retVal;
        }

        /// <summary>
        /// 检查其他项目清单
        /// </summary>
        private bool CheckOtherItemsList(XmlNode unitNode, XmlNode zbQdNode, XmlNode zlNode)
        {

            //清单

            XmlNode tmpNode = null;
            // Runs the other-item checks in a fixed order, flushing after each so every list's
            // rows stay together: Qtxm, then Zlje, Clzg, Zygczg, each Jrg group and Zcbfwf, each
            // with its own key and fields. Always returns true.
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Qtxm");
            }

            double otherTotal = 0;
            CheckOtherItems(unitNode.SelectSingleNode("Qtxm"), tmpNode, ref otherTotal);

            this.FlushPendingErrors();

            tmpNode = null;
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Zlje");
            }
            this.CheckOtherItemList(unitNode.SelectSingleNode("Zlje"), tmpNode, "暂列金额", "Xh", new string[] { "Mc", "Dw", "Zdje", "Bz" },
                new string[] { "名称", "单位", "暂定金额", "备注" });
            this.FlushPendingErrors();

            tmpNode = null;
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Clzg");
            }
            // Clzg rows are matched by Clbh through FindChild here, so, unlike
            // FindTentativeMaterial, this lookup sets the used mark that the missing pass reads.
            this.CheckOtherItemList(unitNode.SelectSingleNode("Clzg"), tmpNode, "材料暂估", "Clbh", new string[] { "Mc", "Dw", "Dj" },
                new string[] { "名称", "单位", "单价" });
            this.FlushPendingErrors();

            tmpNode = null;
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Zygczg");
            }
            this.CheckOtherItemList(unitNode.SelectSingleNode("Zygczg"), tmpNode, "专业工程暂估", "Xh", new string[] { "Mc", "Gcnr", "Je" },
                new string[] { "名称", "工程内容", "金额" });
            this.FlushPendingErrors();

            XmlNode zbJrgNode = null;
            if (zbQdNode != null)
            {
                zbJrgNode = zbQdNode.SelectSingleNode("Jrg");
            }
            // The checked unit must have a Jrg child. Each checked group is paired with the
            // reference JrgBt of the same Mc, and its items are compared by Xh.
            for (int j = unitNode.SelectSingleNode("Jrg").ChildNodes.Count - 1; j >= 0; j--)
            {
                XmlNode tmpXmlNode = unitNode.SelectSingleNode("Jrg").ChildNodes[j];
                tmpNode = null;
                if (zbJrgNode != null)
                {
                    tmpNode = FindChild(zbJrgNode, "JrgBt", "Mc", tmpXmlNode.Attributes["Mc"].Value);
                }
                this.CheckOtherItemList(tmpXmlNode, tmpNode, "计日工", "Xh", new string[] { "Mc", "Dw", "Sl" },
                    new string[] { "名称", "单位", "数量" });
            }
            this.FlushPendingErrors();


            tmpNode = null;
            if (zbQdNode != null)
            {
                tmpNode = zbQdNode.SelectSingleNode("Zcbfwf");
            }

            // Zcbfwf rows are keyed by Mc, so a renamed row shows up as one extra and one missing
            // row.
            this.CheckOtherItemList(unitNode.SelectSingleNode("Zcbfwf"), tmpNode, "总承包服务费", "Mc", new string[] { "Fwnr", "Fl" },
                new string[] { "范围内容", "费率" });
            this.FlushPendingErrors();

            return true;

        }

        /// <summary>
        /// 计算其他项目清单合价
        /// </summary>
        private bool CheckOtherItemSum(XmlNode tempNode, XmlNode zlNode, string bidSectionName)
        {
            // Checks that the Je of the Fyxlb 3 row in Fywj equals the summed Je of Qtxm rows
            // whose Xmlb is 0 to 4, rounded to two places and compared exactly. Rows with a dotted
            // Xmlb such as 1.1 are left out.
            bool retVal = true;
            //计算其他项目合价
            double qdhj_QT = 0;
            //从费用汇总中找出其他项目合价
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Fywj")
                {
                    XmlNode fywjNode = tempNode.ChildNodes[i];
                    for (int j = 0; j < fywjNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = fywjNode.ChildNodes[j];
                        if (GetAttr(tmpNode, "Fyxlb").ToString() == "3")
                        {
                            qdhj_QT = Convert.ToDouble(GetAttr(tmpNode, "Je").ToString());
                        }
                    }
                }
            }

            double qdhj = 0;
            for (int i = 0; i < tempNode.ChildNodes.Count; i++)
            {
                if (tempNode.ChildNodes[i].Name == "Qtxm")
                {
                    XmlNode qtxmNode = tempNode.ChildNodes[i];

                    //计算清单项目里所有项目
                    for (int j = 0; j < qtxmNode.ChildNodes.Count; j++)
                    {
                        XmlNode tmpNode = qtxmNode.ChildNodes[j];

                        switch (GetAttr(tmpNode, "Xmlb"))
                        {
                            case "0":
                            case "1":
                            case "2":
                            case "3":
                            case "4":
                                qdhj += Convert.ToDouble(GetAttr(tmpNode, "Je").ToString());
                                break;
                        }
                    }

                }
            }

            qdhj = Convert.ToDouble(qdhj.ToString());
            qdhj = RoundValue(qdhj, 2);
            if (qdhj_QT != qdhj)
            {
                AddError(bidSectionName, "其他项目清单合价", "计算错误", bidSectionName, string.Format("其他项目清单合价({0})不等于所有其他项目清单明细之和({1})", qdhj_QT, qdhj));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// 检查综合单价及材料费
        /// </summary>
        private void CheckUnitPrice(XmlNode tmpnode, string srcName, string itemText)
        {
            // Pushes up to two errors for one priced row. The attribute named by srcName (Zhdj for
            // items, Dj for sub-items) must match Rgf + Clf + Jxf + Glf + Lr. Clf must match Zcf +
            // Fcf. Both comparisons allow the tolerance.
            double srcValue = 0;
            //综合单价=人工费+材料费+机械费+管理费+利润
            srcValue = Convert.ToDouble(tmpnode.Attributes[srcName].Value);
            // Example: Rgf 10, Clf 25, Jxf 5, Glf 3 and Lr 2 give 45; with Zcf 20 and Fcf 5 the
            // Clf of 25 also passes.
            double value = Convert.ToDouble(tmpnode.Attributes["Rgf"].Value)
                + Convert.ToDouble(tmpnode.Attributes["Clf"].Value)
                + Convert.ToDouble(tmpnode.Attributes["Jxf"].Value)
                + Convert.ToDouble(tmpnode.Attributes["Glf"].Value)
                + Convert.ToDouble(tmpnode.Attributes["Lr"].Value);
            if (!IsWithinTolerance(srcValue, value))
            {
                // Errors carry the current errorCatalog, so the calling total check must have set
                // it; CheckSubItemTotals and CheckGroupTotals pass it on unchanged.
                PushError(errorCatalog, "计算错误", itemText, string.Format("综合单价({0})不等于人、材、机、管理、利润之和({1})", srcValue, value));
            }

            //材料费=主材费+辅材费
            srcValue = Convert.ToDouble(tmpnode.Attributes["Clf"].Value);
            value = Convert.ToDouble(tmpnode.Attributes["Zcf"].Value)
                + Convert.ToDouble(tmpnode.Attributes["Fcf"].Value);
            if (!IsWithinTolerance(srcValue, value))
            {
                PushError(errorCatalog, "计算错误", itemText, string.Format("材料费({0})不等于主材费、辅材费之和({1})", srcValue, value));
            }
        }

        /// <summary>
        /// 检查规费税金项
        /// </summary>
        private void CheckFeeTaxItems(XmlNode tmpNode, XmlNode zbQdNode)
        {

            //检查招标文件是否存在多余项目
            if (tmpNode != null)
            {
                //判断一级目录是否在招标文件中有相应的名称 否：提示错误  结束
                int i = tmpNode.ChildNodes.Count - 1;
                // Compares Gfsj rows with the reference by element name and Mc, skipping rows with
                // Fyxlb 3 and rows named 合计. GfsjMx rows are also compared on Fl as text. The
                // missing pass below relies on the used marks FindChild sets in this loop.
                for (; i >= 0; i--)
                {
                    string strFyxlb = GetAttr(tmpNode.ChildNodes[i], "Fyxlb");
                    string strMc = GetAttr(tmpNode.ChildNodes[i], "Mc");

                    if (strFyxlb != "3" && strMc != "合计")
                    {
                        XmlNode subVal = FindChild(zbQdNode, tmpNode.ChildNodes[i].Name, "Mc", tmpNode.ChildNodes[i].Attributes["Mc"].Value);
                        string itemText = string.Format("规费税金项[{0} {1}]",
                            tmpNode.ChildNodes[i].Attributes["Xh"].Value,
                            tmpNode.ChildNodes[i].Attributes["Mc"].Value);
                        string feeType = tmpNode.ChildNodes[i].Attributes["Fyxlb"].Value;
                        double amount = Convert.ToDouble(tmpNode.ChildNodes[i].Attributes["Je"].Value);
                        // Every compared row must carry Fyxlb, Xh and a numeric Je, since they are
                        // read here.
                        if (zbQdNode != null && subVal == null)
                        {
                            PushError("规费税金", "符合性错误", "多" + itemText, "招标文件中不存在该项");
                        }
                        else if (subVal != null && tmpNode.ChildNodes[i].Name == "GfsjMx")
                        {
                            if (GetAttr(tmpNode.ChildNodes[i], "Fl") != GetAttr(subVal, "Fl"))
                            {
                                PushError("规费税金", "符合性错误", itemText,
                                    string.Format("费率错误({0}->{1}) ",
                                    GetAttr(subVal, "Fl"),
                                    GetAttr(tmpNode.ChildNodes[i], "Fl")));
                            }
                        }
                    }
                }


                //检查招标文件是否存在缺少
                if (zbQdNode != null)
                {
                    i = zbQdNode.ChildNodes.Count - 1;
                    for (; i >= 0; i--)
                    {
                        // Same filters as the first pass, so reference rows with Fyxlb 3 or named
                        // 合计 are never reported as missing.
                        if (GetAttr(zbQdNode.ChildNodes[i], "Fyxlb") != "3")
                        {
                            if (GetAttr(zbQdNode.ChildNodes[i], "Mc") != "合计")
                            {
                                if (GetAttr(zbQdNode.ChildNodes[i], "used") != "true")
                                {
                                    PushError("规费税金", "符合性错误", "少" + zbQdNode.ChildNodes[i].Attributes["Xh"].Value + " " + zbQdNode.ChildNodes[i].Attributes["Mc"].Value, "");
                                }
                            }
                        }
                    }
                }

            }//endif
        }

        /// <summary>
        /// 检查清单下资源的暂估材料
        /// </summary>
        private void CheckResourceTentative(XmlNode subTmpNode, XmlNode clzgNode, XmlNode unitNode)
        {
            // Checks each resource row of one priced leaf against the reference Clzg by RcjId. A
            // resource in Clzg must have Zgjbz true, and one outside it must not. For a resource
            // in Clzg, Rcjhj / Rcjhl must match the reference Dj within tolerance. Rows go
            // straight in through AddError, labelled with itemTitle, the leaf's key and the
            // resource's code and name from the unit's Rcjhz.
            string compStr = subTmpNode.Name == "Qdmx" ? "Qdbm" : "Mc";
            // Qdmx leaves use Qdbm and Qdxrcjhl; any other leaf, such as Csxm2Mx, uses Mc and
            // Csxrcjhl.
            string resNodeName = subTmpNode.Name == "Qdmx" ? "Qdxrcjhl" : "Csxrcjhl";
            XmlNode resNode = subTmpNode.SelectSingleNode(resNodeName);

            if (resNode != null)
            {
                for (int i = 0; i < resNode.ChildNodes.Count; i++)
                {
                    bool isRes = false;
                    XmlNode tmpXmlNode = null;
                    // Linear search for each resource; the first Clzg entry with the same RcjId
                    // wins. Every Clzg entry must carry RcjId.
                    for (int j = 0; j < clzgNode.ChildNodes.Count; j++)
                    {
                        if (clzgNode.ChildNodes[j].Attributes["RcjId"].Value == resNode.ChildNodes[i].Attributes["RcjId"].Value)
                        {
                            isRes = true;
                            tmpXmlNode = clzgNode.ChildNodes[j];
                            break;
                        }
                    }

                    // The unit must have an Rcjhz child; GetResourceName falls back to the bare
                    // RcjId when no entry matches.
                    string itemText = string.Format("{0}{1}下资源{2}",
                        itemTitle,
                        subTmpNode.Attributes[compStr].Value,
                        GetResourceName(resNode.ChildNodes[i].Attributes["RcjId"].Value, unitNode.SelectSingleNode("Rcjhz")));

                    // Convert.ToBoolean accepts true and false in any letter case; other text
                    // throws.
                    if (isRes && !Convert.ToBoolean(resNode.ChildNodes[i].Attributes["Zgjbz"].Value))
                    {
                        AddError(projectName, "工料机暂估材料分析", "符合性检查", itemText, "该材料应该为暂估材料");
                    }

                    if (!isRes && Convert.ToBoolean(resNode.ChildNodes[i].Attributes["Zgjbz"].Value))
                    {
                        AddError(projectName, "工料机暂估材料分析", "符合性检查", itemText, "该材料不应该为暂估材料");
                    }

                    if (tmpXmlNode != null)
                    {
                        double unitPrice = 0;
                        try
                        {
                            // Quantities below 0.00001 in absolute value skip the price check
                            // instead of being divided by; continue moves on to the next resource.
                            if (Math.Abs(Convert.ToDouble(resNode.ChildNodes[i].Attributes["Rcjhl"].Value)) < 0.00001)
                            {
                                continue;
                            }

                            // Example: Rcjhj 50 and Rcjhl 2.5 give 20, which passes against a
                            // reference Dj of 20.05 in absolute mode with tolerance 0.1.
                            unitPrice = Convert.ToDouble(resNode.ChildNodes[i].Attributes["Rcjhj"].Value) / Convert.ToDouble(resNode.ChildNodes[i].Attributes["Rcjhl"].Value);
                        }
                        catch
                        {
                            // Unparseable Rcjhj or Rcjhl text skips the price check without adding
                            // a row.
                            unitPrice = 0;
                            continue;
                        }
                        double tentativePrice = Convert.ToDouble(tmpXmlNode.Attributes["Dj"].Value);
                        if (!this.IsWithinTolerance(unitPrice, tentativePrice))
                        {
                            AddError(projectName, "工料机暂估材料分析", "符合性检查", itemText, string.Format("该暂估材料的单价应该为{0}，而不是{1}", tentativePrice, unitPrice));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查文件
        /// </summary>
        /// <param name="xmlFile">投标文件</param>
        /// <param name="xmlPreFile">招标文件</param>
        /// <param name="errorDataTable"></param>
        /// <param name="isLoad"></param>
        public void CheckXML(XmlDocument xmlFile, XmlDocument xmlPreFile, ref DataTable errorDataTable, ref bool isLoad)
        {
            // isLoad starts true and is cleared by any failing conformity or calculation check;
            // the calculation stage runs only if conformity left it true.
            isLoad = true;

            // As in CheckkzjQdXML, errorTable has to be set before the first AddError.
            errorDataTable = CreateErrorTable();
            errorTable = errorDataTable;

            //检查格式
            //招标文件
            XmlNode tenderRootNode = xmlPreFile.DocumentElement;
            if (tenderRootNode.Name != "XiangMuInfo")
            {
                AddError("", "招标清单文件", "符合性错误", "", "招标接口文件根节点应为 [XiangMuInfo]");
                isLoad = false;
                return;
            }

            //投标文件
            XmlNode checkRootNode = xmlFile.DocumentElement;
            if (checkRootNode.Name != "XiangMuInfo")
            {
                AddError("", "投标清单文件", "符合性错误", "", "投标接口文件根节点应为 [XiangMuInfo]");
                isLoad = false;
                return;
            }

            //判断标段是否一致
            string checkSection = GetAttr(checkRootNode, "BiaoDuanBM").Trim();
            string tenderSection = GetAttr(tenderRootNode, "BiaoDuanBM").Trim();
            if (checkSection != tenderSection)
            {
                AddError("", "投标清单文件", "符合性错误", "", "投标标段编号应为 [" + tenderSection + " ]");
                // Each early return sets isLoad false, with only this row added.
                isLoad = false;
                return;
            }

            XmlNode childNode = xmlFile.DocumentElement.SelectSingleNode("JingJiBiao");
            string specName = childNode.Attributes["Xmmc"].Value;
            {
                for (int i = 0; i < childNode.ChildNodes.Count; i++)
                {
                    if (childNode.ChildNodes[i].Name == "Gcxx")
                    {

                        XmlNode tmpNode = childNode.ChildNodes[i];

                        string strDwgcbh = GetAttr(tmpNode, "Dwgcbh");
                        string strDwgcmc = GetAttr(tmpNode, "Dwgcmc");
                        string strGcmc = GetAttr(tmpNode, "Gcmc");
                        strGcmc = strGcmc != "" ? strGcmc : strDwgcmc;

                        string zylb = string.Empty;

                        projectName = (strDwgcbh != "" ? strDwgcbh + " " : string.Empty) + strDwgcmc;

                        switch (GetAttr(tmpNode, "Zylb"))
                        {
                            case "1":
                                zylb = "建筑工程";
                                break;
                            case "2":
                                zylb = "装饰工程";
                                break;
                            case "3":
                                zylb = "安装工程";
                                break;
                            case "4":
                                zylb = "市政工程";
                                break;
                            case "5":
                                zylb = "园林绿化工程";
                                break;
                        }

                        if (strDwgcbh == "")
                        {
                            AddError(specName, "单位工程名称[" + strGcmc + "]|专业类别[" + zylb + "]", "符合性错误", "", "单位工程编号不能为空");
                            isLoad = false;
                            return;
                        }

                        // Units are paired by exact Dwgcbh; an extra or missing unit adds a row
                        // but does not clear isLoad.
                        XmlNode subVal = FindUnitProject(xmlPreFile, tmpNode.Attributes["Dwgcbh"].Value);
                        if (xmlPreFile != null && subVal == null)
                        {
                            AddError(specName, "单位工程", "符合性错误", "多" + tmpNode.Attributes["Dwgcbh"].Value, string.Format("工程名称：{0}", tmpNode.Attributes["Dwgcmc"].Value));
                        }
                        else if (subVal != null)
                        {
                            string[] tmpMod = { "Dwgcmc", "Gcmc", "SoftName" };
                            string[] forErr = { "单位工程名称", "工程名称", "软件公司" };
                            string valStr = string.Empty;
                            //只比较2个属性，最后个是备注属性
                            for (int k = 0; k < tmpMod.Length; k++)
                            {
                                if (k == tmpMod.Length - 1)
                                {
                                    break;
                                }
                                if (GetAttr(tmpNode, tmpMod[k]) != GetAttr(subVal, tmpMod[k]))
                                {
                                    valStr += string.Format("{0}错误({1}->{2}) ",
                                        forErr[k],
                                        GetAttr(subVal, tmpMod[k]),
                                        GetAttr(tmpNode, tmpMod[k]));
                                }
                            }

                            if (valStr != string.Empty)
                            {
                                AddError(projectName, "单位工程", "符合性错误", "工程信息", valStr);
                            }


                            //分部分项清单符合性检查
                            if (!this.CheckBillItems(tmpNode, subVal, projectName))
                            {
                                isLoad = false;
                            }

                            //措施项目清单符合性检查
                            if (!this.CheckMeasures(tmpNode, subVal, projectName))
                            {
                                isLoad = false;
                            }

                            //暂估材料价格填写检查
                            if (!this.CheckTentativeMaterials(tmpNode, subVal, projectName))
                            {
                                // The bid check uses the two-way CheckTentativeMaterials, so extra
                                // or missing Clzg entries clear isLoad; CheckkzjQdXML uses
                                // CheckMaterialConsistency, which ignores them.
                                isLoad = false;
                            }

                            //规费，税金检查
                            if (!this.CheckFeesAndTaxes(tmpNode, subVal, projectName))
                            {
                                isLoad = false;
                            }

                            //发包人材料供应检查
                            this.CheckEmployerMaterials(tmpNode, subVal, projectName);
                        }
                    }
                }
            }

            XmlNode preChildNode = xmlPreFile.DocumentElement.SelectSingleNode("JingJiBiao");
            for (int i = 0; i < preChildNode.ChildNodes.Count; i++)
            {
                if (preChildNode.ChildNodes[i].Name == "Gcxx")
                {
                    XmlNode tmpNode = preChildNode.ChildNodes[i];

                    XmlNode subVal = FindUnitProject(xmlFile, tmpNode.Attributes["Dwgcbh"].Value);
                    if (xmlFile != null && subVal == null)
                    {
                        AddError(specName, "单位工程", "符合性错误", "少" + tmpNode.Attributes["Dwgcbh"].Value, string.Format("工程名称：{0}", tmpNode.Attributes["Dwgcmc"].Value));
                    }
                }
            }

            // The calculation stage runs only when every conformity check above passed.
            if (isLoad)
            {
                // CheckBidTotal receives the checked JingJiBiao node and walks its Gcxx children
                // itself.
                if (!CheckBidTotal(childNode, specName))
                {
                    isLoad = false;
                }

                //处理每个单位工程
                for (int i = 0; i < childNode.ChildNodes.Count; i++)
                {
                    if (childNode.ChildNodes[i].Name == "Gcxx")
                    {

                        XmlNode tmpNode = childNode.ChildNodes[i];

                        //工程编号
                        string strDwgcbh = GetAttr(tmpNode, "Dwgcbh");
                        //工程名称
                        string strDwgcmc = GetAttr(tmpNode, "Dwgcmc");
                        //项目名称
                        string strGcmc = GetAttr(tmpNode, "Gcmc");
                        strGcmc = strGcmc != "" ? strGcmc : strDwgcmc;

                        // projectName is set again per unit, because the first loop left it at the
                        // last unit and the calculation checks below label their rows with it.
                        projectName = (strDwgcbh != "" ? strDwgcbh + " " : string.Empty) + strDwgcmc;

                        XmlNode subVal = FindUnitProject(xmlPreFile, tmpNode.Attributes["Dwgcbh"].Value);

                        //单位工程费汇总表
                        XmlNode feiyhzb = tmpNode.SelectSingleNode("Fywj");

                        //检查费用汇总表
                        if (!CheckCostSummaryExists(feiyhzb, projectName))
                        {
                            isLoad = false;
                            // Without Fywj the sum checks have no stored totals to compare, so the
                            // rest of this unit is skipped and the loop moves to the next Gcxx.
                            continue;
                        }

                        //检查分部分项清单合价是否正确
                        if (!CheckBillItemSum(tmpNode, feiyhzb, projectName))
                        {
                            // Each check below runs whatever the earlier ones returned, so one
                            // pass collects all calculation errors of the unit.
                            isLoad = false;
                        }

                        //检查措施清单合价是否正确
                        if (!CheckMeasureSum(tmpNode, feiyhzb, projectName))
                        {
                            isLoad = false;
                        }

                        //检查其他项目合价是否正确
                        if (!CheckOtherItemSum(tmpNode, feiyhzb, projectName))
                        {
                            isLoad = false;
                        }

                        //其他项目，计日工合价
                        XmlNode qtxmNode = tmpNode.SelectSingleNode("Qtxm");
                        //检查计日工合价
                        if (!CheckDayworkSum(tmpNode, qtxmNode, projectName))
                        {
                            isLoad = false;
                        }

                        //分部分项清单明细合价校验
                        if (!CheckBillItemDetailTotals(tmpNode, projectName))
                        {
                            isLoad = false;
                        }
                        //措施清单一合价校验
                        if (!CheckMeasureList1Totals(tmpNode, projectName))
                        {
                            isLoad = false;
                        }
                        //措施清单二明细合价校验
                        if (!CheckMeasureList2Totals(tmpNode, projectName))
                        {
                            isLoad = false;
                        }
                        //计日工明细合价校验
                        if (!CheckDayworkTotals(tmpNode, projectName))
                        {
                            isLoad = false;
                        }
                        //暂估材料明细合价校验
                        if (!CheckTentativeMaterialPrices(tmpNode, projectName))
                        {
                            isLoad = false;
                        }

                    }
                }
            }

            errorTable = null;
        }

        /// <summary>
        /// 检查分部资源的暂估材料
        /// </summary>
        private void CheckGroupResources(XmlNode fbfbNode, XmlNode zbQdNode)
        {
            // Checks a node's Rcjhz resource list against the reference Clzg by RcjId: the Zgjbz
            // flag must agree with membership, and for members Dj must agree through IsSameValue.
            // When both nodes are given, fbfbNode needs Rcjhz and zbQdNode needs Clzg, or the
            // loops throw on null.
            if (zbQdNode != null && fbfbNode != null)
            {
                XmlNode resNode = fbfbNode.SelectSingleNode("Rcjhz");
                XmlNode tempNode = zbQdNode.SelectSingleNode("Clzg");

                for (int i = 0; i < resNode.ChildNodes.Count; i++)
                {
                    bool isRes = false;
                    XmlNode subNode = null;
                    for (int j = 0; j < tempNode.ChildNodes.Count; j++)
                    {
                        if (tempNode.ChildNodes[j].Attributes["RcjId"].Value == resNode.ChildNodes[i].Attributes["RcjId"].Value)
                        {
                            isRes = true;
                            subNode = tempNode.ChildNodes[j];
                            break;
                        }
                    }

                    string resName = resNode.ChildNodes[i].Attributes["RcjBm"].Value + " " + resNode.ChildNodes[i].Attributes["Mc"].Value;

                    if (isRes && !Convert.ToBoolean(resNode.ChildNodes[i].Attributes["Zgjbz"].Value))
                    {
                        AddError(projectName, "材料暂估分析", "符合性检查", string.Format("资源{0}", resName), "该材料应该为暂估材料");
                    }

                    if (!isRes && Convert.ToBoolean(resNode.ChildNodes[i].Attributes["Zgjbz"].Value) == true)
                    {
                        AddError(projectName, "材料暂估分析", "符合性检查", string.Format("资源{0}", resName), "该材料不应该为暂估材料");
                    }

                    if (subNode != null && !IsSameValue(subNode.Attributes["Dj"].Value, resNode.ChildNodes[i].Attributes["Dj"].Value))
                    {
                        AddError(projectName, "材料暂估分析", "符合性检查", string.Format("资源{0}", resName),
                            string.Format("该暂估材料的单价应该为{0}，而不是{1}", subNode.Attributes["Dj"].Value, resNode.ChildNodes[i].Attributes["Dj"].Value));
                    }
                }
            }
        }

        /// <summary>
        /// 四舍五入保留指定小数位
        /// </summary>
        private double RoundValue(double a, int b)
        {
            // Rounds half away from zero to b decimals by adding half a unit of the next place,
            // then cutting the text after b decimal digits. Example for b = 2: 1.125 becomes 1.13,
            // and -2.375 becomes -2.38, then the text is kept as -2.38.
            if (a >= 0)
            {
                a += 5 * Math.Pow(10, -(b + 1));
            }
            else
            {
                a += -5 * Math.Pow(10, -(b + 1));
            }
            // The cut relies on ToString writing '.' as the decimal separator; text without '.' is
            // parsed back as it is.
            string valueStr = a.ToString();
            string[] parts = valueStr.Split('.');
            int dotIndex = valueStr.IndexOf('.');
            if (dotIndex > 0)
            {
                string intPart = parts[0];
                string decPart = parts[1];
                // A decimal part with b digits or fewer is kept unchanged; only longer ones are
                // cut, never rounded again.
                if (decPart.Length > b)
                {
                    decPart = valueStr.Substring(dotIndex + 1, b);
                }
                a = double.Parse(intPart + "." + decPart);
                return a;
            }
            else
            {
                a = double.Parse(valueStr);
                return a;
            }
        }

        /// <summary>
        /// 创建表格
        /// </summary>
        /// <returns></returns>
        private DataTable CreateErrorTable()
        {
            // The column names are what AddError writes, and the captions are display headers;
            // PushError's five-element arrays follow the same column order.
            DataTable dt = new DataTable("MyTable");
            dt.Columns.Add("Project").Caption = "工程名称";
            dt.Columns.Add("Catalog").Caption = "分类";
            dt.Columns.Add("Cause").Caption = "原因";
            dt.Columns.Add("Item").Caption = "项目";
            dt.Columns.Add("Prompt").Caption = "错误提示";
            return dt;
        }

        /// <summary>
        /// 比较两个数值是否相等
        /// </summary>
        private bool IsSameValue(string firstValue, string secondValue)
        {
            return ((firstValue == "0" || firstValue == "")
                && (secondValue == "0" || secondValue == ""))
                || (0.0001 > Math.Abs(Convert.ToDouble(firstValue)
                - Convert.ToDouble(secondValue)));
        }

        /// <summary>
        /// 获取
        /// </summary>
        private XmlNode FindChild(XmlNode node, string nodeName, string keyAttr, string keyValue)
        {
            // A null parent gives null, so callers can pass a missing reference node and get a
            // plain not-found result.
            if (node == null)
            {
                return null;
            }

            return FindNode(node.ChildNodes, nodeName, keyAttr, keyValue);
        }

        /// <summary>
        /// 获取节点
        /// </summary>
        private XmlNode FindNode(XmlNodeList nodeList, string nodeName, string keyAttr, string keyValue)
        {
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    // Returns the first child with this element name whose keyAttr value, trimmed,
                    // equals the trimmed keyValue; every child with that name must carry keyAttr.
                    // The match is given used="true" on the reference document itself, and the
                    // mark stays there after the check; the missing passes of CheckOtherItemList,
                    // CheckOtherItems and CheckFeeTaxItems read it.
                    if (nodeList[i].Name == nodeName && nodeList[i].Attributes[keyAttr].Value.Trim() == keyValue.Trim())
                    {
                        ((XmlElement)nodeList[i]).SetAttribute("used", "true");
                        return nodeList[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取节点的子节点
        /// </summary>
        private XmlNodeList FindChildNodes(XmlNodeList nodeList, string nodeName, string keyAttr, string keyValue)
        {
            // Same lookup and used mark as FindNode; a failed match gives null rather than an
            // empty list.
            XmlNode tmpNode = FindNode(nodeList, nodeName, keyAttr, keyValue);
            if (tmpNode != null)
            {
                return tmpNode.ChildNodes;
            }
            return null;
        }

        /// <summary>
        /// 查找单位工程节点
        /// </summary>
        private XmlNode FindUnitProject(XmlDocument xmlFile, string key)
        {
            // Returns the first Gcxx under JingJiBiao whose Dwgcbh equals key exactly, without
            // trimming or setting the used mark; a null document or empty key gives null. Every
            // Gcxx must carry Dwgcbh.
            if (xmlFile != null && key != "")
            {
                XmlNode node = xmlFile.DocumentElement.SelectSingleNode("JingJiBiao");
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Name == "Gcxx" && node.ChildNodes[i].Attributes["Dwgcbh"].Value == key)
                    {
                        return node.ChildNodes[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找暂估材料
        /// </summary>
        private XmlNode FindTentativeMaterial(XmlNode parentNode, string key)
        {
            // Searches every Clzg child of parentNode and returns the first entry with an exactly
            // equal Clbh; a null parent or no match gives null, and no used mark is set.
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    if (parentNode.ChildNodes[i].Name == "Clzg")
                    {
                        XmlNode node = parentNode.ChildNodes[i];
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            XmlNode childNode = node.ChildNodes[j];
                            if (childNode.Attributes["Clbh"].Value == key)
                            {
                                return childNode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找措施项目清单一
        /// </summary>
        private XmlNode FindMeasure1(XmlNode parentNode, string key)
        {
            // Walks Csxm, Csxm1, group and row, and returns the first row with an exactly equal
            // Xh, whatever its Xmlb; every row must carry Xh.
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    if (parentNode.ChildNodes[i].Name == "Csxm")
                    {
                        XmlNode node = parentNode.ChildNodes[i];
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            XmlNode childNode = node.ChildNodes[j];
                            if (childNode.Name == "Csxm1")
                            {
                                for (int k = 0; k < childNode.ChildNodes.Count; k++)
                                {
                                    XmlNode groupNode = childNode.ChildNodes[k];
                                    for (int m = 0; m < groupNode.ChildNodes.Count; m++)
                                    {
                                        XmlNode xmlNode = groupNode.ChildNodes[m];
                                        if (xmlNode.Attributes["Xh"].Value == key)
                                        {
                                            return xmlNode;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找措施项目清单二
        /// </summary>
        private XmlNode FindMeasure2(XmlNode parentNode, string key)
        {
            // Same walk as FindMeasure1 over Csxm2; an Xh repeated across groups resolves to its
            // first occurrence in document order.
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    if (parentNode.ChildNodes[i].Name == "Csxm")
                    {
                        XmlNode node = parentNode.ChildNodes[i];
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            XmlNode childNode = node.ChildNodes[j];
                            if (childNode.Name == "Csxm2")
                            {
                                for (int k = 0; k < childNode.ChildNodes.Count; k++)
                                {
                                    XmlNode groupNode = childNode.ChildNodes[k];
                                    for (int m = 0; m < groupNode.ChildNodes.Count; m++)
                                    {
                                        XmlNode xmlNode = groupNode.ChildNodes[m];
                                        if (xmlNode.Attributes["Xh"].Value == key)
                                        {
                                            return xmlNode;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找发包人供应材料
        /// </summary>
        private XmlNode FindEmployerMaterial(XmlNode parentNode, string key)
        {
            // First Fbrgycl entry with an exactly equal Clbh, or null; no used mark is set.
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    if (parentNode.ChildNodes[i].Name == "Fbrgycl")
                    {
                        XmlNode node = parentNode.ChildNodes[i];
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            XmlNode childNode = node.ChildNodes[j];
                            if (childNode.Attributes["Clbh"].Value == key)
                            {
                                return childNode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找规费税金项
        /// </summary>
        private XmlNode FindFeeTax(XmlNode parentNode, string key)
        {
            // First Gfsj row with an exactly equal Xh, or null; CheckFeesAndTaxes calls it again
            // with the alternate Xh when this fails.
            if (parentNode != null)
            {
                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    if (parentNode.ChildNodes[i].Name == "Gfsj")
                    {
                        XmlNode node = parentNode.ChildNodes[i];
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            XmlNode childNode = node.ChildNodes[j];
                            if (childNode.Attributes["Xh"].Value == key)
                            {
                                return childNode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取清单节点
        /// </summary>
        private XmlNode FindBillItem(XmlNode parentNode, string key)
        {
            // Searches QdBt groups and direct Qdmx items under Qdxm and returns the first with an
            // exactly equal Qdbm; no used mark is set.
            try
            {
                if (parentNode == null)
                {
                    return null;
                }

                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    if (parentNode.ChildNodes[i].Name == "Qdxm")
                    {
                        XmlNode node = parentNode.ChildNodes[i];
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            XmlNode childNode = node.ChildNodes[j];
                            if (childNode.Name == "QdBt")
                            {
                                for (int k = 0; k < childNode.ChildNodes.Count; k++)
                                {
                                    XmlNode xmlNode = childNode.ChildNodes[k];
                                    if (xmlNode.Attributes["Qdbm"].Value == key)
                                    {
                                        return xmlNode;
                                    }
                                }
                            }
                            else if (childNode.Name == "Qdmx")
                            {
                                XmlNode xmlNode = childNode;
                                if (xmlNode.Attributes["Qdbm"].Value == key)
                                {
                                    return xmlNode;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an item without Qdbm met before the match, is logged and
                // the lookup returns null, so the caller reports the item as not found.
                OutputLog.WriteErrorMessage("", "", ex);
            }
            return null;
        }

        /// <summary>
        /// 按编号查找单位工程节点
        /// </summary>
        private XmlNode FindUnitProjectByCode(XmlDocument xmlFile, string key)
        {
            // Same search as FindUnitProject: the first Gcxx with an exactly equal Dwgcbh, or null
            // for a null document or empty key.
            if (xmlFile != null && key != "")
            {
                XmlNode node = xmlFile.DocumentElement.SelectSingleNode("JingJiBiao");
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Name == "Gcxx" && node.ChildNodes[i].Attributes["Dwgcbh"].Value == key)
                    {
                        return node.ChildNodes[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 汇总费用金额
        /// </summary>
        private double SumCosts(XmlNode tmpNode)
        {
            // Adds the Je of rows whose Fyxlb is 1 to 5; rows with other codes are left out. Every
            // row must carry Fyxlb.
            double total = 0;

            for (int i = 0; i < tmpNode.ChildNodes.Count; i++)
            {
                switch (tmpNode.ChildNodes[i].Attributes["Fyxlb"].Value)
                {
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                    case "5":
                        total += Convert.ToDouble(tmpNode.ChildNodes[i].Attributes["Je"].Value);
                        break;
                }
            }

            return total;
        }

        /// <summary>
        /// 获取清单合计
        /// </summary>
        private void GetCostTotals(XmlNode costNode, string feeType, ref double amount, ref double tentativeAmount)
        {
            // Both outputs are reset first, so a missing row yields 0 and 0. The first row with
            // the requested Fyxlb supplies Je and Zgj and ends the search; that row must carry
            // both.
            amount = 0;
            tentativeAmount = 0;
            for (int i = 0; i < costNode.ChildNodes.Count; i++)
            {
                if (costNode.ChildNodes[i].Attributes["Fyxlb"].Value == feeType)
                {
                    amount = Convert.ToDouble(costNode.ChildNodes[i].Attributes["Je"].Value);
                    tentativeAmount = Convert.ToDouble(costNode.ChildNodes[i].Attributes["Zgj"].Value);
                    return;
                }
            }
        }

        /// <summary>
        /// 获取资源里的编号加名称
        /// </summary>
        private string GetResourceName(string resourceId, XmlNode resourceNode)
        {
            // Returns "RcjBm Mc" of the first Rcjhz entry with this RcjId, or the id itself when
            // none matches; every entry must carry RcjId.
            string result = resourceId;
            for (int i = 0; i < resourceNode.ChildNodes.Count; i++)
            {
                if (resourceNode.ChildNodes[i].Attributes["RcjId"].Value == resourceId)
                {
                    return resourceNode.ChildNodes[i].Attributes["RcjBm"].Value
                        + " " + resourceNode.ChildNodes[i].Attributes["Mc"].Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取XML指定属性（已处理空值问题）
        /// </summary>
        private string GetAttr(XmlNode node, string attrName)
        {
            string value = "";
            XmlAttribute xmlAttribute = node.Attributes[attrName];
            if (xmlAttribute != null)
            {
                value = xmlAttribute.Value;
            }
            return value;
        }

        /// <summary>
        /// 加载XML文件
        /// </summary>
        private XmlDocument LoadXml(string filePath)
        {
            // Returns null for an empty path or a missing file; an existing file that is not
            // well-formed XML throws from Load.
            XmlDocument xmlDocument = null;
            if (filePath != "" && File.Exists(filePath))
            {
                xmlDocument = new XmlDocument();
                xmlDocument.Load(filePath);
            }
            return xmlDocument;
        }

        /// <summary>
        /// 添加错误信息
        /// </summary>
        private void AddError(string project, string catalog, string cause, string item, string prompt)
        {
            // Writes one row straight into errorTable, which CheckXML or CheckkzjQdXML must have
            // set; while it is null this throws.
            DataRow row = errorTable.NewRow();
            row["Project"] = project;
            row["Catalog"] = catalog;
            row["Cause"] = cause;
            row["Item"] = item;
            row["Prompt"] = prompt;
            errorTable.Rows.Add(row);
        }

        /// <summary>
        /// 自定义误差检查
        /// </summary>
        private bool IsWithinTolerance(double a, double b)
        {
            // Mode 1: the absolute difference must be below diffValue, so 100.05 against 100.00
            // passes with 0.1.
            if (checkType == 1)
            {
                return Math.Abs(a - b) < diffValue;
            }
            else if (checkType == 2)
            {
                // Mode 2: two values both within 0.0001 of zero pass; otherwise the difference is
                // divided by a, so argument order matters. With diffValue 0.01, a = 200 and b =
                // 199 give 0.005 and pass; a = 0 with b non-zero divides by zero, gives infinity
                // and fails.
                return (Math.Abs(a) <= 0.0001 && Math.Abs(b) <= 0.0001)
                    || (Math.Abs((a - b) / a) < diffValue);
            }
            // Any other checkType fails every comparison, so each tolerance check reports an
            // error.
            return false;
        }
        
        /// <summary>
        /// 输出暂存的错误信息
        /// </summary>
        private void FlushPendingErrors()
        {
            // The count is taken first and the stack is popped that many times, emptying it.
            // Popping reverses push order, so errors pushed while walking children from last to
            // first come out in document order.
            int count = pendingErrors.Count;
            for (int i = 0; i < count; i++)
            {
                string[] strs = pendingErrors.Pop();
                AddError(strs[0], strs[1], strs[2], strs[3], strs[4]);
            }
        }

        /// <summary>
        /// 暂存错误信息
        /// </summary>
        private void PushError(string catalog, string cause, string item, string prompt)
        {
            // projectName is captured at push time, so a row keeps the unit that was current when
            // the error was found, even if it is flushed later.
            pendingErrors.Push(new string[] { projectName, catalog, cause, item, prompt });
        }

        /// <summary>
        /// 换为绝对值
        /// </summary>
        private double AbsValue(string strTmpVal)
        {
            // "0" and "" both give 0 without parsing; other text is parsed and made non-negative,
            // and non-numeric text throws.
            if (strTmpVal == "0" || strTmpVal == "")
            {
                return 0;
            }

            return Math.Abs(Convert.ToDouble(strTmpVal));
        }
    }
}
