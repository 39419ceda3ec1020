/*
 * Checks a submitted bid price XML document against the tender XML document and against its own
 * arithmetic, writing one row per finding into a five-column DataTable. CheckXML is the entry
 * point: it first pairs each Gcxx unit with the tender by Dwgcbh and runs the conformity checks,
 * then, only if isLoad is still true, runs the totals and row-arithmetic checks for each paired
 * unit. Findings reach the table either at once through addDataTable or are first pushed onto the
 * parentMsg stack and later flushed by the parameterless addSingelMessageMsg. Lookups through
 * GetNodeFromDataEntity mark matched tender nodes with a used attribute, which later passes read
 * to find missing items, and IsEQ applies the tolerance chosen in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Midevan.Sys.Common.UI; 

namespace NORMERIX.QdBusiness.NanJing
{
    /// <summary>
    /// Keeps the per-run state that all checks share: the result table, the wording fields the tree
    /// checks put into messages, the pending-message stack and the unit label LocalMsg. These
    /// instance fields are rewritten while CheckXML runs, so one instance serves one check at a
    /// time.
    /// </summary>
    public class CheckQdImpl
    {
        #region  全局静态变量
        /// <summary>  
        /// 当前检查的门类
        /// </summary>  
        private string gcmc;
        /// <summary>  
        /// 表格1的数据
        /// </summary>  
        private System.Data.DataTable dataTable = null;
        /// <summary>  
        /// 直接费类型：人材机
        /// </summary>  
        private string[] rcjArray = new string[] { "Rgf", "Clf", "Jxf", "Zcf", "Fcf", "Glf", "Lr" };
        /// <summary>  
        /// 直接费显示名称
        /// </summary>  
        private string[] rcjHeadArray = new string[] { "人工费", "材料费", "机械费", "主材费", "辅材费", "管理费", "利润" };
        /// <summary>  
        /// 明细项名称
        /// </summary>  
        private string MxMsg = "清单";
        /// <summary>  
        /// 明细项编码属性
        /// </summary>  
        private string MxMsgBm = "Qdbm";
        /// <summary>  
        /// 父节点
        /// </summary>  
        private System.Collections.Generic.Stack<string[]> parentMsg = new System.Collections.Generic.Stack<string[]>();
        /// <summary>  
        /// 文件位置，在工程造价文件下的哪个文件，这个用于展示
        /// </summary>  
        private string LocalMsg = "";

        /// <summary>
        /// Label put in front of a title row's Xh and Mc when QdSingleCheck recurses into it.
        /// FbfxCalcCheck and CsxmCalcCheck overwrite it together with gcmc, MxMsg and MxMsgBm, so
        /// all four must be set before QdSingleCheck runs.
        /// </summary>
        private string gclbMsg = "分部";
        /// <summary>
        /// 误差计算方式 1:使用绝对误差；2:使用相对误差
        /// </summary>
        private int differenceCalculateType = 1;
        /// <summary>  
        /// 比较误差的大小
        /// </summary> 
        private double differenceValue = 0.1;

        #endregion 
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkType"></param>
        public CheckQdImpl(int checkType, double diffValue)
        {
            // Type 1 makes IsEQ compare the absolute difference with diffValue, type 2 compares
            // the difference relative to the first value; any other number makes every IsEQ call
            // return false.
            this.differenceCalculateType = checkType;
            this.differenceValue = diffValue;
        }
        /// <summary>
        /// 判断人材机是否出现误差
        /// </summary>
        /// <param name="gljItemNode"></param>
        /// <param name="namePrefix"></param>
        /// <param name="itemTitle"></param>
        private void YanZhengGldyJS(XmlNode gljItemNode, string namePrefix, string itemTitle)
        {
            // Reconciles one priced item with its sub-item children under namePrefix + "xdezj":
            // each of the seven cost parts in rcjArray is summed as child Sl × child part, the
            // child Hj values are summed against the item's Zhdj, and each child is itself checked
            // by YanZhengZhdj on its Dj. Mismatches are queued on the message stack, so a flush
            // must follow before they show in the table.
            double allMoney = Convert.ToDouble(gljItemNode.Attributes["Zhdj"].Value);
            // One running sum per entry of rcjArray, kept in the same index order, so
            // rcjHeadArray[i] names rcj_money[i] in the messages.
            double[] rcj_money = new double[rcjArray.Length];
            for (int i = 0; i < rcj_money.Length; i++)
                rcj_money[i] = 0.0;
            double qdmx_money = 0.0;
            XmlNode gljqd = gljItemNode.SelectSingleNode(namePrefix + "xdezj");
            if (gljqd != null)
            {
                // Children are visited from last to first; with the LIFO stack, the later flush
                // lists their messages roughly in document order.
                for (int i = gljqd.ChildNodes.Count - 1; i >= 0; i--)
                {
                    double sl = Convert.ToDouble(gljqd.ChildNodes[i].Attributes["Sl"].Value);
                    for (int j = 0; j < rcjArray.Length; j++)
                    {
                        // Example: children with Sl 2, Rgf 3 and Sl 1, Rgf 4 give rcj_money[0] =
                        // 2×3 + 1×4 = 10, which is then compared with the item's own Rgf.
                        rcj_money[j] += sl * Convert.ToDouble(gljqd.ChildNodes[i].Attributes[rcjArray[j]].Value);
                    }
                    // Hj is added without multiplying by Sl, unlike the cost parts above; this sum
                    // is what must match the item's Zhdj.
                    qdmx_money += Convert.ToDouble(gljqd.ChildNodes[i].Attributes["Hj"].Value);
                    string Msg = string.Format("子目{0} {1}", gljqd.ChildNodes[i].Attributes["Debm"].Value, gljqd.ChildNodes[i].Attributes["Mc"].Value);
                    YanZhengZhdj(gljqd.ChildNodes[i], "Dj", Msg);
                }
            }
            double sl2 = Convert.ToDouble(gljItemNode.Attributes["Sl"].Value);
            for (int i = rcjArray.Length - 1; i >= 0; i--)
            {
                // The item's own part is rounded to two places by Round before the comparison
                // while the summed side is not, and IsEQ's tolerance decides whether the leftover
                // difference counts.
                double rcj = Round(Convert.ToDouble(gljItemNode.Attributes[rcjArray[i]].Value), 2);
                if (!IsEQ(rcj_money[i], rcj))
                {
                    addSingelMessageMsg(gcmc, "计算错误", itemTitle, string.Format("{0}({1})不等于子目{2}之和({3})", rcjHeadArray[i], rcj, rcjHeadArray[i], rcj_money[i]));
                }
            }
            // With no xdezj child both sides of the earlier checks are 0 on the summed side, so
            // any non-zero Zhdj is reported here.
            if (!IsEQ(allMoney, qdmx_money))
            {
                addSingelMessageMsg(gcmc, "计算错误", itemTitle, string.Format("综合单价({0})不等于子目之和({1})", allMoney, qdmx_money));
            }
        }
        /// <summary>
        /// 检查单个节点清单合价
        /// </summary>
        /// <param name="gcxxNode">单位工程节点</param>
        /// <param name="Qdmx">支持Qds和Qd</param>
        /// <returns></returns>
        private bool QdSingleCheck(XmlNode gcxxNode, XmlNode Qdmx, XmlNode preQdMx, XmlNode rcjhParent, string itemTitle, double qdSinglePrice, double qdSingleTotal, string promptMsg, double innerPrice)
        {
            // Walks one price-list subtree and checks that the expected amount and
            // provisional-price total given for this level equal the sums of its children. Leaf
            // rows named Qdmx or Csxm2Mx add their Zhhj and Zgj and get a unit-price check; any
            // other child is treated as a title that adds its Je and Zgj and is checked
            // recursively with those two values as its own targets. Messages are queued, and the
            // result is false when any level fails.
            bool successFlag = true;
            double hejiDouble = 0.0;
            double zgjHeji = 0.0;
            for (int i = Qdmx.ChildNodes.Count - 1; i >= 0; i--)
            {
                // Qdmx rows are paired with the tender by Qdbm, all other rows by Mc; the lookup
                // also sets used="true" on the matched tender node.
                string nodeName = Qdmx.ChildNodes[i].Name == "Qdmx" ? "Qdbm" : "Mc";
                XmlNode preChildNode = GetNodeFromDataEntity(preQdMx, Qdmx.ChildNodes[i].Name, nodeName, Qdmx.ChildNodes[i].Attributes[nodeName].Value);
                if (Qdmx.ChildNodes[i].Name == "Qdmx" || Qdmx.ChildNodes[i].Name == "Csxm2Mx")
                {
                    // Leaf row: its Zhhj and Zgj feed this level's sums directly.
                    hejiDouble += Convert.ToDouble(Qdmx.ChildNodes[i].Attributes["Zhhj"].Value);
                    zgjHeji += Convert.ToDouble(Qdmx.ChildNodes[i].Attributes["Zgj"].Value);
                    // MxMsgBm picks the attribute shown in the message: Qdbm for bill items, or Xh
                    // once CsxmCalcCheck has switched the labels for measure items.
                    string Msg = string.Format("{0}{1}", MxMsg, Qdmx.ChildNodes[i].Attributes[MxMsgBm].Value);
                    YanZhengZhdj(Qdmx.ChildNodes[i], "Zhdj", Msg);
                    // rcjhParent is the tender's Clzg node; when it is null the
                    // provisional-material checks on this row's resources are skipped.
                    if (rcjhParent != null)
                    {
                        GljZgclCheck(Qdmx.ChildNodes[i], rcjhParent, gcxxNode);
                    }
                }
                else
                {
                    // Title row: its Je and Zgj count toward this level and then become the
                    // targets its own children must add up to in the recursive call, which gets 0
                    // as inner amount.
                    double hjTemp = Convert.ToDouble(Qdmx.ChildNodes[i].Attributes["Je"].Value);
                    double zgjTemp = Convert.ToDouble(Qdmx.ChildNodes[i].Attributes["Zgj"].Value);
                    hejiDouble += hjTemp;
                    zgjHeji += zgjTemp;
                    if (!QdSingleCheck(gcxxNode, Qdmx.ChildNodes[i], preChildNode, rcjhParent, itemTitle, hjTemp, zgjTemp, string.Format("{0}[{1} {2}]", gclbMsg, Qdmx.ChildNodes[i].Attributes["Xh"].Value, Qdmx.ChildNodes[i].Attributes["Mc"].Value), 0.0))
                        successFlag = false;
                }
            }
            // The provisional-price check comes first; both checks use IsEQ, so with absolute
            // tolerance 0.1 a title Zgj of 300 against children 100 and 199.95 (sum 299.95)
            // passes.
            if (!IsEQ(qdSingleTotal, zgjHeji))
            {
                addSingelMessageMsg(gcmc, "计算错误", promptMsg, string.Format("暂估价{0}不等于其子项暂估价之和{1}", qdSingleTotal, zgjHeji));
                successFlag = false;
            }
            // innerPrice joins only the amount sum, not the Zgj sum; CsxmCalcCheck uses it to fold
            // the Csxm1 total into the Csxm2 comparison.
            hejiDouble += innerPrice;
            if (!IsEQ(qdSinglePrice, hejiDouble))
            {
                addSingelMessageMsg(gcmc, "计算错误", promptMsg, string.Format("合价{0}不等于其子项合价之和{1}", qdSinglePrice, hejiDouble));
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// 材料暂估价格检测
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool ClzgCheck(XmlNode checkRootNode, XmlNode midderNode, string rootName)
        {
            // Compares the Clzg provisional-material lists of the submitted and the tender unit in
            // both directions, keyed by Clbh. A submitted entry absent from the tender is reported
            // with the 多 prefix, a tender entry absent from the submission with 少, and a matched
            // entry whose Mc, Ggxh or Dw text differs gets one row listing each differing field as
            // tender->submitted.
            bool successFlag = true;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Clzg")
                {
                    XmlNode tempNode = checkRootNode.ChildNodes[i];
                    for (int q = 0; q < tempNode.ChildNodes.Count; q++)
                    {
                        XmlNode tempNode2 = tempNode.ChildNodes[q];
                        // The lookup returns the first Clzg child with exactly equal Clbh, with no
                        // trimming and without setting the used mark.
                        XmlNode preChildNode = GetCclcFromDataEntity(midderNode, tempNode2.Attributes["Clbh"].Value);
                        if (preChildNode == null)
                        {
                            addDataTable(rootName, "材料暂估价格", "符合性错误", "多" + tempNode2.Attributes["Clbh"].Value, string.Format("材料暂估价格：{0}", tempNode2.Attributes["Mc"].Value));
                            successFlag = false;
                        }
                        else if (preChildNode != null)
                        {
                            // The two arrays are parallel: tempKeyNameArr[l] is the attribute and
                            // tempKeyNameArr2[l] its display name.
                            string[] tempKeyNameArr = new string[]
                            {
                                "Mc","Ggxh","Dw"
                            };
                            string[] tempKeyNameArr2 = new string[]
                            {
                                "名称","型号规格","单位"
                            };
                            string tempPropt = string.Empty;
                            for (int l = 0; l < tempKeyNameArr.Length; l++)
                            {
                                // Plain string comparison, so 10 against 10.0 or a trailing space
                                // counts as different; a missing attribute reads as empty text.
                                if (GetAttributeValue(tempNode2, tempKeyNameArr[l]) != GetAttributeValue(preChildNode, tempKeyNameArr[l]))
                                {
                                    tempPropt += string.Format("{0}错误({1}->{2}) ", tempKeyNameArr2[l], GetAttributeValue(preChildNode, tempKeyNameArr[l]), GetAttributeValue(tempNode2, tempKeyNameArr[l]));
                                    successFlag = false;
                                }
                            }
                            if (tempPropt != string.Empty)
                            {
                                addDataTable(rootName, "材料暂估价格", "符合性错误", "材料编码：" + tempNode2.Attributes["Clbh"].Value, tempPropt);
                            }
                        }
                    }
                }
            }
            // Reverse pass: tender entries whose Clbh has no match in the submission are reported
            // as missing.
            for (int i = 0; i < midderNode.ChildNodes.Count; i++)
            {
                if (midderNode.ChildNodes[i].Name == "Clzg")
                {
                    XmlNode tempNode = midderNode.ChildNodes[i];
                    for (int q = 0; q < tempNode.ChildNodes.Count; q++)
                    {
                        XmlNode tempNode2 = tempNode.ChildNodes[q];
                        if (GetCclcFromDataEntity(checkRootNode, tempNode2.Attributes["Clbh"].Value) == null)
                        {
                            addDataTable(rootName, "材料暂估价格", "符合性错误", "少" + tempNode2.Attributes["Clbh"].Value, string.Format("材料暂估价格：{0}", tempNode2.Attributes["Mc"].Value));
                            successFlag = false;
                        }
                    }
                }
            }
            return successFlag;
        }


        /// <summary>
        /// 暂估材料价格合价检测
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool ZgclHjCheck(XmlNode checkRootNode, string rootName)
        {
            // Checks, for each resource row flagged Zgjbz true, that its Rcjhj equals Rcjhl × the
            // unit price of the provisional material with the same RcjId, rounded to two places.
            // Prices come from the unit's own Clzg list, copied first into the temporary DataTable
            // lsb so that DataTable.Select can find them. Later passes cover bill items directly
            // under Qdxm or inside QdBt groups, and measure items inside Csxm/Csxm2 groups.
            bool successFlag = true;
            System.Data.DataTable lsb = new System.Data.DataTable();
            DataColumn dataColumn;
            DataColumn dataColumn1;
            DataColumn dataColumn2;
            string Qdbm = "";
            string Xh = "";
            double Rcjhl = 0.0;
            double Dj = 0.0;
            double Rcjhj = 0.0;
            double CalcRcjhj = 0.0;
            string where = "";
            // First pass: copy each Clzg entry into lsb as strings; the pricing passes below read
            // lsb, so it must be filled before they run.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Clzg")
                {
                    dataColumn = new DataColumn("RcjId", typeof(System.String));
                    dataColumn1 = new DataColumn("Clbh", typeof(System.String));
                    dataColumn2 = new DataColumn("Dj", typeof(System.String));
                    lsb.Columns.Add(dataColumn);
                    lsb.Columns.Add(dataColumn1);
                    lsb.Columns.Add(dataColumn2);
                    XmlNode Clzg = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Clzg.ChildNodes.Count; j++)
                    {
                        XmlNode rcj = Clzg.ChildNodes[j];
                        DataRow dr = lsb.NewRow();
                        // GetAttributeValue turns a missing attribute into empty text, so an entry
                        // without Dj stores an empty price, which double.Parse later rejects and
                        // the catch then treats as 0.
                        dr["RcjId"] = GetAttributeValue(rcj, "RcjId").ToString();
                        dr["Clbh"] = GetAttributeValue(rcj, "Clbh").ToString();
                        dr["Dj"] = GetAttributeValue(rcj, "Dj").ToString();

                        lsb.Rows.Add(dr);
                        lsb.AcceptChanges();
                    }
                }
            }
            // Second pass: bill items, which may sit inside a QdBt title group or directly under
            // Qdxm; Qdbm and Xh label each message.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if (QdNode.Name == "QdBt")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode Qdmx = QdNode.ChildNodes[q];
                                Qdbm = GetAttributeValue(Qdmx, "Qdbm").ToString();
                                Xh = GetAttributeValue(Qdmx, "Xh").ToString();
                      
                                for (int z = 0; z < Qdmx.ChildNodes.Count; z++)
                                {
                                    if (Qdmx.ChildNodes[z].Name == "Qdxrcjhl")
                                    {
                                        XmlNode Qdxrcjhl = Qdmx.ChildNodes[z];
                                        for (int k = 0; k < Qdxrcjhl.ChildNodes.Count; k++)
                                        {
                                            XmlNode i_Qdxrcjhl = Qdxrcjhl.ChildNodes[k];
                                            // ToLower makes the test case-insensitive, so True and
                                            // TRUE also select the row; rows with any other Zgjbz
                                            // value are not priced.
                                            if (GetAttributeValue(i_Qdxrcjhl, "Zgjbz").ToLower() == "true")//存在  
                                            {
                                                // Rcjhl is read first; the RcjId then goes into a
                                                // DataTable filter expression, where single quotes
                                                // are doubled so the quoted literal stays valid, and
                                                // Select compares with the table's default
                                                // case-insensitive setting.
                                                Rcjhl = System.Convert.ToDouble(GetAttributeValue(i_Qdxrcjhl, "Rcjhl").ToString());
                                                where = "RcjId='" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString().Replace("'", "''") + "'";
                                                // With no lsb row for this RcjId, Select returns an
                                                // empty array and indexing it throws; the catch
                                                // reports the missing material and prices it at 0,
                                                // so the check below then expects an Rcjhj of 0.
                                                try
                                                {
                                                    Dj = double.Parse(lsb.Select(where)[0]["Dj"].ToString());
                                                }
                                                catch
                                                {
                                                    Dj = 0.0;
                                                    addDataTable(rootName, "暂估材料", "计算错误", "序号：" + Xh + " | 清单编码：" + Qdbm + " | 人材机ID：" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString(), string.Format("不存在此ID的暂估材料", Rcjhj, CalcRcjhj));
                                                    successFlag = false;
                                                }
                                                Rcjhj = System.Convert.ToDouble(GetAttributeValue(i_Qdxrcjhl, "Rcjhj").ToString());
                                                // Example: Rcjhl 2.5 and Dj 12.34 give 30.85; Round
                                                // adds 0.005 to get 30.855 and cuts it to two
                                                // decimals, 30.85, which must equal Rcjhj exactly
                                                // because != is used here, not IsEQ.
                                                CalcRcjhj = Rcjhl * Dj;
                                                // The product goes through its default string form
                                                // and back before Round, so the rounding works on
                                                // the digits that ToString shows.
                                                CalcRcjhj = System.Convert.ToDouble(CalcRcjhj.ToString());
                                                CalcRcjhj = Round(CalcRcjhj, 2);
                                                if (Rcjhj != CalcRcjhj)
                                                {
                                                    addDataTable(rootName, "暂估材料价格", "计算错误", "序号：" + Xh + " | 清单编码：" + Qdbm + " | 人材机ID：" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString(), string.Format("分部分项人材机含量明细合价({0})不等于暂估材料单价×人材机含量的值({1})", Rcjhj, CalcRcjhj));
                                                    successFlag = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (QdNode.Name == "Qdmx")
                        {
                            XmlNode Qdmx = QdNode;
                            // Bill item standing directly under Qdxm: the same test as inside a
                            // QdBt group, with only Qdbm identifying the row.
                            Qdbm = GetAttributeValue(Qdmx, "Qdbm").ToString();
                            for (int z = 0; z < Qdmx.ChildNodes.Count; z++)
                            {
                                if (Qdmx.ChildNodes[z].Name == "Qdxrcjhl")
                                {
                                    XmlNode Qdxrcjhl = Qdmx.ChildNodes[z];
                                    for (int k = 0; k < Qdxrcjhl.ChildNodes.Count; k++)
                                    {
                                        XmlNode i_Qdxrcjhl = Qdxrcjhl.ChildNodes[k];
                                        // Same flag rule as the grouped case: only rows whose
                                        // Zgjbz reads true in any letter case are priced.
                                        if (GetAttributeValue(i_Qdxrcjhl, "Zgjbz").ToLower() == "true")//存在  
                                        {
                                            Rcjhl = System.Convert.ToDouble(GetAttributeValue(i_Qdxrcjhl, "Rcjhl").ToString());
                                            where = "RcjId='" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString().Replace("'", "''") + "'";
                                            try
                                            {
                                                Dj = double.Parse(lsb.Select(where)[0]["Dj"].ToString());
                                            }
                                            catch
                                            {
                                                Dj = 0.0;
                                                addDataTable(rootName, "暂估材料", "计算错误", "清单编码：" + Qdbm + "|人材机ID：" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString(), "不存在此ID的暂估材料");
                                                successFlag = false;
                                            }
                                            Rcjhj = System.Convert.ToDouble(GetAttributeValue(i_Qdxrcjhl, "Rcjhj").ToString());
                                            CalcRcjhj = Rcjhl * Dj;
                                            CalcRcjhj = System.Convert.ToDouble(CalcRcjhj.ToString());
                                            CalcRcjhj = Round(CalcRcjhj, 2);
                                            if (Rcjhj != CalcRcjhj)
                                            {
                                                addDataTable(rootName, "暂估材料价格", "计算错误", "清单编码：" + Qdbm + "|人材机ID：" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString(), string.Format("分部分项人材机含量明细合价({0})不等于暂估材料单价×人材机含量的值({1})", Rcjhj, CalcRcjhj));
                                                successFlag = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Third pass: measure items, nested Csxm → Csxm2 → group → row, whose resource rows
            // sit under Csxrcjhl instead of Qdxrcjhl.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode     Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if ( QdNode.Name == "Csxm2"  )
                        {
                            for (int d = 0; d < QdNode.ChildNodes.Count; d++)
                            {
                                XmlNode QdBt = QdNode.ChildNodes[d];

                                for (int q = 0; q < QdBt.ChildNodes.Count; q++)
                                {
                                    XmlNode Qdmx = QdBt.ChildNodes[q];
                                    // Measure rows are identified by Xh only, since they are not
                                    // read for Qdbm here.
                                    Xh = GetAttributeValue(Qdmx, "Xh").ToString();
                                    for (int z = 0; z < Qdmx.ChildNodes.Count; z++)
                                    {
                                        if (Qdmx.ChildNodes[z].Name == "Csxrcjhl")
                                        {
                                            XmlNode Qdxrcjhl = Qdmx.ChildNodes[z];
                                            for (int k = 0; k < Qdxrcjhl.ChildNodes.Count; k++)
                                            {
                                                XmlNode i_Qdxrcjhl = Qdxrcjhl.ChildNodes[k];
                                                // The same Zgjbz, lookup and rounding rules as for
                                                // bill items apply; only the message wording
                                                // differs.
                                                if (GetAttributeValue(i_Qdxrcjhl, "Zgjbz").ToLower() == "true")//存在  
                                                {
                                                    Rcjhl = System.Convert.ToDouble(GetAttributeValue(i_Qdxrcjhl, "Rcjhl").ToString());
                                                    where = "RcjId='" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString().Replace("'", "''") + "'";
                                                    try
                                                    {
                                                        Dj = double.Parse(lsb.Select(where)[0]["Dj"].ToString());
                                                    }
                                                    catch
                                                    {
                                                        Dj = 0.0;
                                                        addDataTable(rootName, "暂估材料", "计算错误", "序号：" + Xh + "|人材机ID：" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString(), "不存在此ID的暂估材料");
                                                        successFlag = false;
                                                    }
                                                    Rcjhj = System.Convert.ToDouble(GetAttributeValue(i_Qdxrcjhl, "Rcjhj").ToString());
                                                    CalcRcjhj = Rcjhl * Dj;
                                                    CalcRcjhj = System.Convert.ToDouble(CalcRcjhj.ToString());
                                                    CalcRcjhj = Round(CalcRcjhj, 2);
                                                    if (Rcjhj != CalcRcjhj)
                                                    {
                                                        addDataTable(rootName, "暂估材料价格", "计算错误", "序号：" + Xh + "|人材机ID：" + GetAttributeValue(i_Qdxrcjhl, "RcjId").ToString(), string.Format("措施项人材机含量明细明细合价({0})不等于暂估材料单价×人材机含量的值({1})", Rcjhj, CalcRcjhj));
                                                        successFlag = false;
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

            // lsb lives only for this call and is emptied and disposed before returning.
            lsb.Clear();
            lsb.Dispose(); 
            return successFlag;
        }

        /// <summary>
        /// 检查措施项目清单与招标清单是否符合
        /// </summary>
        /// <param name="xn_qd"></param>
        /// <param name="xn_preQd"></param>
        /// <returns></returns>
        private bool CheckQdMXAsPreQd(XmlNode xn_qd, XmlNode xn_preQd, string promptFileName)
        {
            // Checks that the measure lists Csxm1 and Csxm2 of the submitted unit match the tender
            // unit, pairing rows by Xh in both directions. Only Csxm1 rows whose Xmlb is 1.1, 1.2
            // or 1.3 and Csxm2 rows whose Xh is 1.1, 1.2 or 1.3 take part; each other row is
            // neither compared nor reported. Findings go straight to the result table.
            bool successFlag = true;
            //遍历整个清单
            for (int i = 0; i < xn_qd.ChildNodes.Count; i++)
            {
                if (xn_qd.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode prcXmlNode = xn_qd.ChildNodes[i];
                    //遍历措施项目，分为col1,col2
                    for (int j = 0; j < prcXmlNode.ChildNodes.Count; j++)
                    {
                        XmlNode curXmlNode = prcXmlNode.ChildNodes[j];
                        if (curXmlNode.Name == "Csxm1")
                        {
                            for (int k = 0; k < curXmlNode.ChildNodes.Count; k++)
                            {
                                XmlNode itemNode = curXmlNode.ChildNodes[k];
                                for (int m = 0; m < itemNode.ChildNodes.Count; m++)
                                {
                                    XmlNode tempXmlNode = itemNode.ChildNodes[m];
                                    // The Csxm1 filter is on Xmlb, while the Csxm2 branch below
                                    // filters on Xh.
                                    string xmlb = tempXmlNode.Attributes["Xmlb"].Value;
                                    if (xmlb == "1.1" || xmlb == "1.2" || xmlb == "1.3")
                                    {
                                        XmlNode yusuan = GetCsxm1FromDataEntity(xn_preQd, tempXmlNode.Attributes["Xh"].Value);
                                        if (yusuan == null)
                                        {
                                            addDataTable(promptFileName, "措施项目清单一", "符合性错误", "多" + tempXmlNode.Attributes["Xh"].Value, string.Format("措施项目清单一：{0}", tempXmlNode.Attributes["Mc"].Value));
                                            successFlag = false;
                                        }
                                        else if (yusuan != null)
                                        {
                                            string[] checkColumnNameArr = new string[] { "Mc", "Fl" };
                                            string[] checkColumnName = new string[] { "名称", "费率" };
                                            string proptStr = string.Empty;
                                            for (int n = 0; n < checkColumnNameArr.Length; n++)
                                            {
                                                // Index 1 is Fl, compared through
                                                // CompareDecimalValue with any non-zero result
                                                // counting as a difference; Mc at index 0 is
                                                // compared as exact text.
                                                if (n==1)
                                                {
                                                    if (Midevan.Sys.Common.Util.CommonUtils.CompareDecimalValue(GetAttributeValue(tempXmlNode, checkColumnNameArr[n]), GetAttributeValue(yusuan, checkColumnNameArr[n]))!=0)
                                                    {
                                                        proptStr += string.Format("{0}错误({1}->{2}) ", checkColumnName[n], GetAttributeValue(yusuan, checkColumnNameArr[n]), GetAttributeValue(tempXmlNode, checkColumnNameArr[n]));
                                                        successFlag = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // Exact text comparison of Mc; an attribute missing
                                                    // on both sides compares equal as empty text.
                                                    if (GetAttributeValue(tempXmlNode, checkColumnNameArr[n]) != GetAttributeValue(yusuan, checkColumnNameArr[n]))
                                                    {
                                                        proptStr += string.Format("{0}错误({1}->{2}) ", checkColumnName[n], GetAttributeValue(yusuan, checkColumnNameArr[n]), GetAttributeValue(tempXmlNode, checkColumnNameArr[n]));
                                                        successFlag = false;
                                                    }
                                                }
                                            }
                                            if (proptStr != string.Empty)
                                            {
                                                addDataTable(promptFileName, "措施项目清单一", "符合性错误", "序号：" + tempXmlNode.Attributes["Xh"].Value, proptStr);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (curXmlNode.Name == "Csxm2")
                        {
                            for (int k = 0; k < curXmlNode.ChildNodes.Count; k++)
                            {
                                XmlNode itemNode = curXmlNode.ChildNodes[k];
                                for (int m = 0; m < itemNode.ChildNodes.Count; m++)
                                {
                                    // An exception while checking one Csxm2 row is caught and
                                    // dropped, so that row yields no finding and the loop
                                    // continues with the next row.
                                    try
                                    {
                                        XmlNode tempXmlNode = itemNode.ChildNodes[m];
                                        // The tender lookup runs for each row before the Xh filter
                                        // is applied.
                                        XmlNode yusuan = GetCsxm2FromDataEntity(xn_preQd, tempXmlNode.Attributes["Xh"].Value);
                                        string xh = tempXmlNode.Attributes["Xh"].Value;
                                        if (xh == "1.1" || xh == "1.2" || xh == "1.3")
                                        {
                                            if (yusuan == null)
                                            {
                                                addDataTable(promptFileName, "措施项目清单二", "符合性错误", "多" + tempXmlNode.Attributes["Xh"].Value, string.Format("措施项目清单二：{0}", tempXmlNode.Attributes["Mc"].Value));
                                                successFlag = false;
                                            }
                                            else if (yusuan != null)
                                            {
                                                // Mc, Xmtz, Dw and Sl are all compared as exact
                                                // text, so a quantity of 10 against 10.00 is
                                                // reported.
                                                string[] checkColumnNameArr = new string[] { "Mc", "Xmtz", "Dw", "Sl" };
                                                string[] checkColumnName = new string[] { "名称", "项目特征", "单位", "数量" };
                                                string proptStr = string.Empty;
                                                for (int n = 0; n < checkColumnNameArr.Length; n++)
                                                {
                                                    if (GetAttributeValue(tempXmlNode, checkColumnNameArr[n]) != GetAttributeValue(yusuan, checkColumnNameArr[n]))
                                                    {
                                                        proptStr += string.Format("{0}错误({1}->{2}) ", checkColumnName[n], GetAttributeValue(yusuan, checkColumnNameArr[n]), GetAttributeValue(tempXmlNode, checkColumnNameArr[n]));
                                                        successFlag = false;
                                                    }
                                                }
                                                if (proptStr != string.Empty)
                                                {
                                                    addDataTable(promptFileName, "措施项目清单二", "符合性错误", "序号：" + tempXmlNode.Attributes["Xh"].Value, proptStr);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    { 
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //遍历整个招标清单
            for (int i = 0; i < xn_preQd.ChildNodes.Count; i++)
            {
                // Reverse pass over the tender with the same filters: rows that cannot be found in
                // the submission are reported with the 少 prefix.
                if (xn_preQd.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode prcXmlNode = xn_preQd.ChildNodes[i];
                    for (int j = 0; j < prcXmlNode.ChildNodes.Count; j++)
                    {
                        XmlNode curXmlNode = prcXmlNode.ChildNodes[j];
                        if (curXmlNode.Name == "Csxm1")
                        {
                            for (int k = 0; k < curXmlNode.ChildNodes.Count; k++)
                            {
                                XmlNode itemNode = curXmlNode.ChildNodes[k];
                                for (int m = 0; m < itemNode.ChildNodes.Count; m++)
                                {
                                    XmlNode tempXmlNode = itemNode.ChildNodes[m];
                                    string xmlb = tempXmlNode.Attributes["Xmlb"].Value;
                                    if (xmlb == "1.1" || xmlb == "1.2" || xmlb == "1.3")
                                    {
                                        // The Csxm1 lookup searches every Csxm → Csxm1 group of
                                        // the submitted unit for the same Xh.
                                        if (GetCsxm1FromDataEntity(xn_qd, tempXmlNode.Attributes["Xh"].Value) == null)
                                        {
                                            addDataTable(promptFileName, "措施项目清单一", "符合性错误", "少" + tempXmlNode.Attributes["Xh"].Value, string.Format("措施项目清单一：{0}", tempXmlNode.Attributes["Mc"].Value));
                                            successFlag = false;
                                        }
                                    }
                                }
                            }
                        }
                        else if (curXmlNode.Name == "Csxm2")
                        {
                            for (int k = 0; k < curXmlNode.ChildNodes.Count; k++)
                            {
                                XmlNode itemNode = curXmlNode.ChildNodes[k];
                                for (int m = 0; m < itemNode.ChildNodes.Count; m++)
                                {
                                    XmlNode tempXmlNode = itemNode.ChildNodes[m];
                                    XmlNode yusuan = GetCsxm2FromDataEntity(xn_qd, tempXmlNode.Attributes["Xh"].Value);
                                    string xh = tempXmlNode.Attributes["Xh"].Value;
                                    if (xh == "1.1" || xh == "1.2" || xh == "1.3")
                                    {
                                        if (yusuan == null)
                                        {
                                            addDataTable(promptFileName, "措施项目清单二", "符合性错误", "少" + tempXmlNode.Attributes["Xh"].Value, string.Format("措施项目清单二：{0}", tempXmlNode.Attributes["Mc"].Value));
                                            successFlag = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 措施项目计价检查
        /// </summary>
        /// <param name="gcxxNode"></param>
        /// <param name="preGcxxNode"></param>
        /// <param name="fywjNode"></param>
        /// <returns></returns>
        private bool CsxmCalcCheck(XmlNode gcxxNode, XmlNode preGcxxNode, XmlNode fywjNode)
        {
            // Checks measure pricing in two steps: the Csxm1 tree through
            // zzcsxmSingleCheckTreeNode, whose total comes back in csxm1Total, then Csxm2 through
            // QdSingleCheck against the fee-summary row with Fyxlb 2. Because csxm1Total is passed
            // as innerPrice, the summary amount must equal the Csxm2 sum plus the Csxm1 total. The
            // queued messages are flushed at the end.
            bool successFlag = true;
            double csxm1Total = 0.0;
            XmlNode preNode = null;
            if (preGcxxNode != null)
            {
                // SelectSingleNode results are chained, so a tender unit given here must contain
                // Csxm with a Csxm1 child.
                preNode = preGcxxNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm1");
            }
            if (!zzcsxmSingleCheckTreeNode(gcxxNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm1"), preNode, ref csxm1Total))
            {
                successFlag = false;
            }
            // The shared wording fields are switched to measure-item values before QdSingleCheck,
            // which reads them; FbfxCalcCheck switches them back for bill items.
            gcmc = "措施项目";
            gclbMsg = "技术措施标题";
            MxMsg = "技术措施";
            MxMsgBm = "Xh";
            double qdSinglePrice = 0.0;
            double qdSingleTotal = 0.0;
            // Without a fee summary both targets stay 0, so any non-zero Csxm2 sum is then
            // reported.
            if (fywjNode != null)
            {
                GetFywjJeAndZgj(fywjNode, "2", ref qdSinglePrice, ref qdSingleTotal);
            }
            preNode = null;
            if (preGcxxNode != null)
            {
                preNode = preGcxxNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm2");
            }
            // The tender's Clzg list drives the provisional-material checks inside QdSingleCheck;
            // without a tender unit those checks are skipped.
            XmlNode preClzgNode = null;
            if (preGcxxNode != null)
            {
                preClzgNode = preGcxxNode.SelectSingleNode("Clzg");
            }
            // itemTitle "Cs" and the summary prompt are only passed through; messages for this
            // level use the prompt text.
            if (!QdSingleCheck(gcxxNode, gcxxNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm2"), preNode, preClzgNode, "Cs", qdSinglePrice, qdSingleTotal, "措施项目清单计价合计", csxm1Total))
            {
                successFlag = false;
            }
            addSingelMessageMsg();
            return successFlag;
        }

        /// <summary>
        /// 措施项目清单合价
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <returns></returns>
        private bool CsxmHjCheck(XmlNode checkRootNode, XmlNode midderNode, string rootName)
        {
            // Compares the fee-summary amount for Fyxlb 2 with the sum of measure rows: Csxm1 rows
            // whose Xmlb is 0 or 1 contribute Je, and each Csxm2 row contributes Zhhj. The sum is
            // rounded to two places and compared with !=, so any difference left after rounding is
            // reported.
            bool successFlag = true;
            double Fyxlb_Je = 0.0;

            // If several summary rows have Fyxlb 2, the last one read sets the target; with none
            // the target stays 0.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Fywj")
                {
                    XmlNode Fywj = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Fywj.ChildNodes.Count; j++)
                    {
                        XmlNode Fyxlb = Fywj.ChildNodes[j];
                        if (GetAttributeValue(Fyxlb, "Fyxlb").ToString() == "2")
                        {
                            Fyxlb_Je = System.Convert.ToDouble(GetAttributeValue(Fyxlb, "Je").ToString());
                        }
                    }
                }
            }

            double QdFyxlb_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if (QdNode.Name == "Csxm1")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode QdBt = QdNode.ChildNodes[q];
                                for (int z = 0; z < QdBt.ChildNodes.Count; z++)
                                {
                                    XmlNode Qdmx = QdBt.ChildNodes[z];
                                    string Xmlb = GetAttributeValue(Qdmx, "Xmlb").ToString();
                                    // Example: a Csxm1 row with Xmlb 1 and Je 100 and one with
                                    // Xmlb 1.1 and Je 40 contribute only 100.
                                    if (Xmlb == "0"   || Xmlb == "1" )
                                    {
                                        QdFyxlb_Je = QdFyxlb_Je + System.Convert.ToDouble(GetAttributeValue(Qdmx, "Je").ToString());
                                    }
                                }
                            }
                        }
                        else if (QdNode.Name == "Csxm2")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode QdBt = QdNode.ChildNodes[q];
                                for (int z = 0; z < QdBt.ChildNodes.Count; z++)
                                {
                                    XmlNode Qdmx = QdBt.ChildNodes[z];
                                    // Csxm2 rows are taken whatever their Xmlb, one level below
                                    // each group node.
                                    QdFyxlb_Je = QdFyxlb_Je + System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());
                                }
                            }
                        }
                    }
                }
            }
            // Example: a sum of 150.004 becomes 150.009 inside Round and is cut to 150.00, so a
            // summary Je of 150 passes.
            QdFyxlb_Je = System.Convert.ToDouble(QdFyxlb_Je.ToString());
            QdFyxlb_Je = Round(QdFyxlb_Je, 2);

            if (Fyxlb_Je != QdFyxlb_Je)
            {
                addDataTable(rootName, "措施清单合价", "计算错误", rootName, string.Format("措施清单合价({0})不等于所有措施清单明细之和({1})", Fyxlb_Je, QdFyxlb_Je));
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// 措施清单一明细合价
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool Csxm1MxHjCheck(XmlNode checkRootNode, string rootName)
        {
            // Walks Csxm1 rows whose Xmlb is 0, 1, 1.1, 1.2 or 1.3 and works out each row's amount
            // as Fl/100 × Js rounded to two places, holding Xh, Je and the computed value in
            // locals.
            bool successFlag = true;
            string Xh = "";
            string Xmlb = "";
            double Fl = 0.0;
            double Js = 0.0;
            double Je = 0.0;
            double CalcJe = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if (QdNode.Name == "Csxm1")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode QdBt = QdNode.ChildNodes[q];
                                for (int z = 0; z < QdBt.ChildNodes.Count; z++)
                                {
                                    XmlNode Qdmx = QdBt.ChildNodes[z];
                                    Xmlb = GetAttributeValue(Qdmx, "Xmlb").ToString();
                                    if (Xmlb == "0" || Xmlb == "1" || Xmlb == "1.1" || Xmlb == "1.2" || Xmlb == "1.3")
                                    {
                                        Xh = GetAttributeValue(Qdmx, "Xh").ToString();
                                        // Fl is divided by 100 here: Fl 3 and Js 10000 give 0.03 ×
                                        // 10000 = 300.
                                        Fl = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Fl").ToString()) / 100;
                                        Js = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Js").ToString());
                                        Je = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Je").ToString());
                                        // The product is passed through its string form and Round,
                                        // the same rounding the other row checks use.
                                        CalcJe = Fl * Js;
                                        CalcJe = System.Convert.ToDouble(CalcJe.ToString());
                                        CalcJe = Round(CalcJe, 2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 措施清单二明细合价
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="bidSectionName"></param>
        /// <returns></returns>
        private bool Csxm2MxHjCheck(XmlNode checkRootNode, string bidSectionName)
        {
            // Checks each measure row under Csxm → Csxm2 → group: Zhhj must equal Round(Sl × Zhdj,
            // 2) exactly. Example: Sl 2 and Zhdj 12.5 give 25, so Zhhj 25 passes and 25.01 is
            // reported.
            bool successFlag = true;
            string Xh = "";
            double Sl = 0.0;
            double Zhdj = 0.0;
            double Zhhj = 0.0;
            double CalcZhhj = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Csxm")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if (QdNode.Name == "Csxm2")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode QdBt = QdNode.ChildNodes[q];
                                for (int z = 0; z < QdBt.ChildNodes.Count; z++)
                                {
                                    XmlNode Qdmx = QdBt.ChildNodes[z];
                                    Xh = GetAttributeValue(Qdmx, "Xh").ToString();
                                    Sl = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Sl").ToString());
                                    Zhdj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhdj").ToString());
                                    Zhhj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());
                                    CalcZhhj = Sl * Zhdj;
                                    CalcZhhj = System.Convert.ToDouble(CalcZhhj.ToString());
                                    CalcZhhj = Round(CalcZhhj, 2);
                                    if (Zhhj != CalcZhhj)
                                    {
                                        addDataTable(bidSectionName, "措施清单二明细合价", "计算错误", "序号：" + Xh, string.Format("措施清单二明细合价({0})不等于单价×数量的值({1})", Zhhj, CalcZhhj));
                                        successFlag = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 分部分项清单符合性检查
        /// </summary>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool FbfxCheck(string rootName)
        {
            // Checks that the bill items of the submitted unit match the tender unit by Qdbm, in
            // both directions. Both node lists come from QdDataEntityContext, which CheckXML
            // initialises with the two unit nodes just before this call; entries are QdBt groups,
            // whose children are checked, or Qdmx items standing alone. Mc, Xmtz, Dw and Sl are
            // compared after ClearInCorrentChar is applied to both sides.
            bool successFlag = true;
            XmlNodeList qdNodeList = QdDataEntityContext.GetQdBtNodeList();
            XmlNodeList preQdNodeList = QdDataEntityContext.GetQdBtPreNodeList();
            string[] checkColumnNameArr = new string[] { "Mc", "Xmtz", "Dw", "Sl" };
            string[] checkColumnName = new string[] { "名称", "项目特征", "单位", "数量" };
            string proptStr = string.Empty;
            string curValue = "";
            string preValue = "";
            XmlNode preQdNode = null;
            foreach (XmlNode qdNode in qdNodeList)
            {
                if (qdNode.Name == "QdBt")
                {
                    foreach (XmlNode qdmxNode in qdNode.ChildNodes)
                    {
                        if (preQdNodeList != null && preQdNodeList.Count > 0)
                        {
                            // FindQdNode matches cleaned Qdbm values inside QdBt groups and
                            // trimmed ones for standalone items; it does not set the used mark.
                            preQdNode = FindQdNode(preQdNodeList, qdmxNode.Attributes["Qdbm"].Value);
                        }
                        if (preQdNode == null)
                        {
                            addDataTable(rootName, "分部分项清单", "符合性错误", "多" + qdmxNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", qdmxNode.Attributes["Mc"].Value));
                            successFlag = false;
                        }
                        else
                        {
                            proptStr = string.Empty;
                            for (int n = 0; n < checkColumnNameArr.Length; n++)
                            {
                                curValue = GetAttributeValue(qdmxNode, checkColumnNameArr[n]);
                                preValue = GetAttributeValue(preQdNode, checkColumnNameArr[n]);
                                // Both values pass through ClearInCorrentChar before the
                                // comparison, and one row collects every differing field.
                                if (Midevan.Sys.Common.Util.CommonUtils.ClearInCorrentChar(curValue) != Midevan.Sys.Common.Util.CommonUtils.ClearInCorrentChar(preValue))
                                {
                                    // In this method the message shows the submitted value first
                                    // and the tender value second.
                                    proptStr += string.Format("{0}错误({1}->{2}) ", checkColumnName[n], curValue, preValue);
                                    successFlag = false;
                                }
                            }
                            if (proptStr != string.Empty)
                            {
                                addDataTable(rootName, "分部分项清单", "符合性错误", "清单编码：" + qdmxNode.Attributes["Qdbm"].Value + " | 序号：" + qdmxNode.Attributes["Xh"].Value, proptStr);
                            }
                        }
                    }
                    // A QdBt entry is finished here; only standalone Qdmx entries reach the block
                    // below.
                    continue;
                }
                if (qdNode.Name == "Qdmx")
                {
                    if (preQdNodeList != null && preQdNodeList.Count > 0)
                    {
                        // Standalone items use the same lookup against the tender list.
                        preQdNode = FindQdNode(preQdNodeList, qdNode.Attributes["Qdbm"].Value);
                    }
                    if (preQdNode == null)
                    {
                        addDataTable(rootName, "分部分项清单", "符合性错误", "多" + qdNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", qdNode.Attributes["Mc"].Value));
                        successFlag = false;
                    }
                    else
                    {
                        proptStr = string.Empty;
                        for (int n = 0; n < checkColumnNameArr.Length; n++)
                        {
                            curValue = GetAttributeValue(qdNode, checkColumnNameArr[n]);
                            preValue = GetAttributeValue(preQdNode, checkColumnNameArr[n]);
                            if (Midevan.Sys.Common.Util.CommonUtils.ClearInCorrentChar(curValue) != Midevan.Sys.Common.Util.CommonUtils.ClearInCorrentChar(preValue))
                            {
                                proptStr += string.Format("{0}错误({1}->{2}) ", checkColumnName[n], curValue, preValue);
                                successFlag = false;
                            }
                        }
                        if (proptStr != string.Empty)
                        {
                            addDataTable(rootName, "分部分项清单", "符合性错误", "清单编码：" + qdNode.Attributes["Qdbm"].Value, proptStr);
                        }
                    }
                }
            }
            // Reverse pass: each tender item, grouped or standalone, whose Qdbm has no match in
            // the submitted list is reported as missing.
            foreach (XmlNode preNode in preQdNodeList)
            {
                if (preNode.Name == "QdBt")
                {
                    foreach (XmlNode preQdmxNode in preNode.ChildNodes)
                    {
                        if (FindQdNode(qdNodeList, preQdmxNode.Attributes["Qdbm"].Value) == null)
                        {
                            addDataTable(rootName, "分部分项清单", "符合性错误", "少" + preQdmxNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", preQdmxNode.Attributes["Mc"].Value));
                            successFlag = false;
                        }
                    }
                    continue;
                }
                if (preNode.Name == "Qdmx" && FindQdNode(qdNodeList, preNode.Attributes["Qdbm"].Value) == null)
                {
                    addDataTable(rootName, "分部分项清单", "符合性错误", "少" + preNode.Attributes["Qdbm"].Value, string.Format("分部分项清单：{0}", preNode.Attributes["Mc"].Value));
                    successFlag = false;
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 分部分项计价检查
        /// </summary>
        /// <param name="gcxxNode"></param>
        /// <param name="preGcxxNode"></param>
        /// <param name="fywjNode"></param>
        /// <returns></returns>
        private bool FbfxCalcCheck(XmlNode gcxxNode, XmlNode preGcxxNode, XmlNode fywjNode)
        {
            // Checks bill-item pricing: sets the shared wording fields for bill items, reads the
            // Fyxlb 1 amount and provisional total from the fee summary, and runs QdSingleCheck
            // over the Qdxm tree with no inner amount, then flushes the queued messages. With a
            // null fywjNode both targets are 0.
            bool successFlag = true;
            gcmc = "分部分项";
            gclbMsg = "分部";
            MxMsg = "清单";
            MxMsgBm = "Qdbm";
            double qdSinglePrice = 0.0;
            double qdSingleTotal = 0.0;
            if (fywjNode != null)
            {
                GetFywjJeAndZgj(fywjNode, "1", ref qdSinglePrice, ref qdSingleTotal);
            }
            XmlNode preQdxmNode = null;
            if (preGcxxNode != null)
            {
                preQdxmNode = preGcxxNode.SelectSingleNode("Qdxm");
            }
            XmlNode preClzgNode = null;
            if (preGcxxNode != null)
            {
                preClzgNode = preGcxxNode.SelectSingleNode("Clzg");
            }
            // The submitted unit must contain Qdxm; its direct children are the top level whose
            // sums must match the summary row.
            if (!QdSingleCheck(gcxxNode, gcxxNode.SelectSingleNode("Qdxm"), preQdxmNode, preClzgNode, "Qd", qdSinglePrice, qdSingleTotal, "分部分项工程量清单计价合计", 0.0))
            {
                successFlag = false;
            }
            addSingelMessageMsg();
            return successFlag;
        }

        /// <summary>
        /// 分部分项清单明细合价检查
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool FbfxMxHjCheck(XmlNode checkRootNode, string rootName)
        {
            // Checks each bill item, grouped under QdBt or standing alone under Qdxm, for Zhhj =
            // Round(Sl × Zhdj, 2) with exact equality. Example: Sl 4 and Zhdj 25.125 give 100.5;
            // Round yields 100.50, so Zhhj 100.5 passes and 100.51 is reported.
            bool successFlag = true;
            string Xh = "";
            string Qdbm = "";
            double Sl = 0.0;
            double Zhdj = 0.0;
            double Zhhj = 0.0;
            double CalcZhhj = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if (QdNode.Name == "QdBt")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode Qdmx = QdNode.ChildNodes[q];
                                Xh = GetAttributeValue(Qdmx, "Xh").ToString();
                                Qdbm = GetAttributeValue(Qdmx, "Qdbm").ToString();
                                Sl = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Sl").ToString());
                                Zhdj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhdj").ToString());
                                Zhhj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());

                                // Same product, string round-trip and rounding as in the other row
                                // checks.
                                CalcZhhj = Sl * Zhdj;
                                CalcZhhj = System.Convert.ToDouble(CalcZhhj.ToString());
                                CalcZhhj = Round(CalcZhhj, 2);
                                if (Zhhj != CalcZhhj)
                                {
                                    addDataTable(rootName, "分部分项清单明细合价", "计算错误", "序号：" + Xh + " | 清单编码：" + Qdbm, string.Format("分部分项清单明细合价({0})不等于单价×数量的值({1})", Zhhj, CalcZhhj));
                                    successFlag = false;
                                }
                            }
                        }
                        else if (QdNode.Name == "Qdmx")
                        {
                            // A standalone item keeps the Xh from the previous grouped row in its
                            // local and shows only its Qdbm in the message.
                            XmlNode Qdmx = QdNode;
                            Qdbm = GetAttributeValue(Qdmx, "Qdbm").ToString();
                            Sl = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Sl").ToString());
                            Zhdj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhdj").ToString());
                            Zhhj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());
                            CalcZhhj = Sl * Zhdj;
                            CalcZhhj = System.Convert.ToDouble(CalcZhhj.ToString());
                            CalcZhhj = Round(CalcZhhj, 2);
                            if (Zhhj != CalcZhhj)
                            {
                                addDataTable(rootName, "分部分项清单明细合价", "计算错误", "清单编码：" + Qdbm, string.Format("分部分项清单明细合价({0})不等于单价×数量的值({1})", Zhhj, CalcZhhj));
                                successFlag = false;
                            }
                        }
                    }
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 分部分项工程量清单合价
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <returns></returns>
        private bool FbfxHjCheck(XmlNode checkRootNode, XmlNode midderNode, string rootName)
        {
            // Compares the fee-summary amount for Fyxlb 1 with the rounded sum of Zhhj over all
            // bill items, grouped or standalone, using exact equality after Round.
            bool successFlag = true;
            double Fyxlb_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Fywj")
                {
                    XmlNode Fywj = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Fywj.ChildNodes.Count; j++)
                    {
                        XmlNode Fyxlb = Fywj.ChildNodes[j];
                        // The last summary row with Fyxlb 1 sets the target; with none it stays 0.
                        if (GetAttributeValue(Fyxlb, "Fyxlb").ToString() == "1")
                        {
                            Fyxlb_Je = System.Convert.ToDouble(GetAttributeValue(Fyxlb, "Je").ToString());
                        }
                    }
                }
            }
            double QdFyxlb_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Qdxm")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];
                        if (QdNode.Name == "QdBt")
                        {
                            for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                            {
                                XmlNode Qdmx = QdNode.ChildNodes[q];
                                // Grouped items add Zhhj; the QdBt title's own amount is not
                                // added.
                                QdFyxlb_Je = QdFyxlb_Je + System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());
                            }
                        }
                        else if (QdNode.Name == "Qdmx")
                        {
                            XmlNode Qdmx = QdNode;
                            QdFyxlb_Je = QdFyxlb_Je + System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());
                        }
                    }
                }
            }
            QdFyxlb_Je = System.Convert.ToDouble(QdFyxlb_Je.ToString());
            QdFyxlb_Je = Round(QdFyxlb_Je, 2);
            // Example: items summing to 2500.004 round to 2500, so a summary Je of 2500 passes
            // while 2500.01 is reported.
            if (Fyxlb_Je != QdFyxlb_Je)
            {
                addDataTable(rootName, "分部分项清单合价", "计算错误", rootName, string.Format("分部分项清单合价({0})不等于所有分部分项清单明细之和({1})", Fyxlb_Je, QdFyxlb_Je));
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// 发包人材料价格比较
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <returns></returns>
        private void FbrgyclCheck(XmlNode checkRootNode, XmlNode midderNode, string rootName)
        {
            // Compares the Fbrgycl lists of submitted and tender units by Clbh in both directions,
            // and for matched entries compares Mc, Ggxh, Dw and Dj through CompareStringValue. It
            // only writes rows and returns nothing, so its findings do not change isLoad in
            // CheckXML.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Fbrgycl")
                {
                    XmlNode tempNode = checkRootNode.ChildNodes[i];
                    for (int q = 0; q < tempNode.ChildNodes.Count; q++)
                    {
                        XmlNode tempNode2 = tempNode.ChildNodes[q];
                        // First Fbrgycl entry with exactly equal Clbh, no trimming, no used mark.
                        XmlNode preChildNode = GetFbrgyclFromDataEntity(midderNode, tempNode2.Attributes["Clbh"].Value);
                        if (preChildNode == null)
                        {
                            addDataTable(rootName, "发包人材料供应一览表", "符合性错误", "多" + tempNode2.Attributes["Clbh"].Value, string.Format("发包人材料供应一览表：{0}", tempNode2.Attributes["Mc"].Value));
                        }
                        else if (preChildNode != null)
                        {
                            string[] keyColumnNames = new string[] { "Mc", "Ggxh", "Dw", "Dj" };
                            string[] keyColumnShowNames = new string[] { "名称", "规格型号", "单位", "单价" };
                            string tempPropt = string.Empty;
                            for (int n = 0; n < keyColumnNames.Length; n++)
                            {
                                // CompareStringValue returning false counts as a difference; each
                                // difference is shown as tender->submitted.
                                if (!Midevan.Sys.Common.Util.CommonUtils.CompareStringValue(GetAttributeValue(tempNode2, keyColumnNames[n]), GetAttributeValue(preChildNode, keyColumnNames[n])))
                                {
                                    tempPropt += string.Format("{0}错误({1}->{2}) ", keyColumnShowNames[n], GetAttributeValue(preChildNode, keyColumnNames[n]), GetAttributeValue(tempNode2, keyColumnNames[n]));
                                }
                            }
                            if (tempPropt != string.Empty)
                            {
                                addDataTable(rootName, "发包人材料供应一览表", "符合性错误", "材料编码：" + tempNode2.Attributes["Clbh"].Value, tempPropt);
                            }
                        }
                    }
                }
            }
            // Reverse pass: tender entries without a submitted counterpart are reported as
            // missing.
            for (int i = 0; i < midderNode.ChildNodes.Count; i++)
            {
                if (midderNode.ChildNodes[i].Name == "Fbrgycl")
                {
                    XmlNode tempNode = midderNode.ChildNodes[i];
                    for (int q = 0; q < tempNode.ChildNodes.Count; q++)
                    {
                        XmlNode tempNode2 = tempNode.ChildNodes[q];
                        if (GetFbrgyclFromDataEntity(checkRootNode, tempNode2.Attributes["Clbh"].Value) == null)
                        {
                            addDataTable(rootName, "发包人材料供应一览表", "符合性错误", "少" + tempNode2.Attributes["Clbh"].Value, string.Format("发包人材料供应一览表：{0}", tempNode2.Attributes["Mc"].Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 单位工程费汇总表节点检查
        /// </summary>
        /// <param name="fywjNode"></param>
        /// <param name="rootName"></param>
        private bool FywjNodeCheck(XmlNode fywjNode, string rootName)
        {
            // Reports a missing fee summary for the unit and returns false; CheckXML then skips
            // each totals check for that unit.
            if (fywjNode == null)
            {
                addDataTable(rootName, "单位工程费汇总表", "符合错误", "单位工程费汇总表", "单位工程费汇总表节点为空");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 工程费汇总总表检查
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <param name="fywjNode"></param>
        /// <returns></returns>
        private void FywjCheck(XmlNode checkRootNode, XmlNode midderNode, XmlNode fywjNode)
        {
            // Runs only when the submitted summary, the tender unit and the tender's Fywj node all
            // exist. An unmatched row is reported as extra under its Mc, and a matched row has Mc
            // and Fyxlb compared as exact text. Rows go to the table under LocalMsg, so that field
            // must already name the current unit.
            if (fywjNode != null && midderNode != null && midderNode.SelectSingleNode("Fywj") != null)
            {
                for (int i = 0; i < fywjNode.ChildNodes.Count; i++)
                {
                    XmlNode tempNode = fywjNode.ChildNodes[i];
                    // The row is looked up in the tender's fee summary.
                    XmlNode yusuanNode = GetNodeFromDataEntity(midderNode.SelectSingleNode("Fywj"), "FywjMx", "Xh", tempNode.Attributes["Xh"].Value);
                    if (yusuanNode == null)
                    {
                        addDataTable(LocalMsg, "单位工程费汇总表", "符合性错误", "多" + tempNode.Attributes["Mc"].Value, "招标文件中不存在该项");
                    }
                    else
                    {
                        string[] checkColumnNameArr = new string[] { "Mc", "Fyxlb" };
                        string[] checkColumnName = new string[] { "名称", "费用类别" };
                        string proptStr = string.Empty;
                        for (int n = 0; n < checkColumnNameArr.Length; n++)
                        {
                            // Each differing field adds a tender->submitted fragment to one
                            // message for the row.
                            if (GetAttributeValue(tempNode, checkColumnNameArr[n]) != GetAttributeValue(yusuanNode, checkColumnNameArr[n]))
                            {
                                proptStr += string.Format("{0}错误({1}->{2}) ", checkColumnName[n], GetAttributeValue(yusuanNode, checkColumnNameArr[n]), GetAttributeValue(tempNode, checkColumnNameArr[n]));
                            }
                        }
                        if (proptStr != string.Empty)
                        {
                            addDataTable(LocalMsg, "单位工程费汇总表", "符合性错误", tempNode.Attributes["Mc"].Value, proptStr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 规费、税金明细符合性检查
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool GfsjCheck(XmlNode checkRootNode, XmlNode midderNode, string rootName)
        {
            // Compares the fee and tax rows of submitted and tender units in both directions, but
            // only rows whose Fyxlb followed by Mc is a key known to GetGfsjAlternate; other rows
            // are skipped. A row is paired by its own Xh first and, failing that, by the alternate
            // Xh, which counts only when the tender row there has the alternate Mc.
            bool successFlag = true;
            string altXh;
            string altMc;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Gfsj")
                {
                    XmlNode gfsjNode = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < gfsjNode.ChildNodes.Count; j++)
                    {
                        XmlNode curNode = gfsjNode.ChildNodes[j];
                        // Example: Fyxlb 4.1 with Mc 工程排污费 gives the key 4.1工程排污费, whose alternate
                        // Xh is 1.1.
                        string typeAndMc = curNode.Attributes["Fyxlb"].Value + curNode.Attributes["Mc"].Value;
                        if (!GetGfsjAlternate(typeAndMc, out altXh, out altMc))
                        {
                            continue;
                        }
                        XmlNode preChildNode = GetGfsjFromDataEntity(midderNode, curNode.Attributes["Xh"].Value);
                        if (preChildNode == null)
                        {
                            // Fallback: a row numbered 4.1 in one file may sit at 1.1 in the
                            // other, but only a row with the expected name is accepted there.
                            preChildNode = GetGfsjFromDataEntity(midderNode, altXh);
                            // A row found at the alternate Xh with another Mc is dropped, so the
                            // item is then reported as extra.
                            if (preChildNode != null && preChildNode.Attributes["Mc"].Value != altMc)
                            {
                                preChildNode = null;
                            }
                        }
                        if (preChildNode == null)
                        {
                            addDataTable(rootName, "规费、税金明细", "符合性错误", "多" + curNode.Attributes["Xh"].Value, string.Format("规费、税金明细：{0}", curNode.Attributes["Mc"].Value));
                            successFlag = false;
                            continue;
                        }
                        string[] keyColumnNames = new string[] { "Mc", "Fl" };
                        string[] keyColumnShowNames = new string[] { "名称", "费率" };
                        string proptStr = string.Empty;
                        for (int n = 0; n < keyColumnNames.Length; n++)
                        {
                            // Mc and Fl both go through CampareDecimalAndStringValue; a non-zero
                            // result is a difference, shown as tender->submitted.
                            if (Midevan.Sys.Common.Util.CommonUtils.CampareDecimalAndStringValue(GetAttributeValue(curNode, keyColumnNames[n]), GetAttributeValue(preChildNode, keyColumnNames[n])) != 0)
                            {
                                proptStr += string.Format("{0}错误({1}->{2}) ", keyColumnShowNames[n], GetAttributeValue(preChildNode, keyColumnNames[n]), GetAttributeValue(curNode, keyColumnNames[n]));
                                successFlag = false;
                            }
                        }
                        if (proptStr != string.Empty)
                        {
                            addDataTable(rootName, "规费、税金明细", "符合性错误", "序号：" + curNode.Attributes["Xh"].Value, proptStr);
                        }
                    }
                }
            }
            // Reverse pass with the same key filter and fallback lookup, reporting tender rows
            // that have no submitted counterpart.
            for (int i = 0; i < midderNode.ChildNodes.Count; i++)
            {
                if (midderNode.ChildNodes[i].Name == "Gfsj")
                {
                    XmlNode gfsjNode = midderNode.ChildNodes[i];
                    for (int j = 0; j < gfsjNode.ChildNodes.Count; j++)
                    {
                        XmlNode preNode = gfsjNode.ChildNodes[j];
                        string typeAndMc = preNode.Attributes["Fyxlb"].Value + preNode.Attributes["Mc"].Value;
                        if (GetGfsjAlternate(typeAndMc, out altXh, out altMc))
                        {
                            XmlNode curNode = GetGfsjFromDataEntity(checkRootNode, preNode.Attributes["Xh"].Value);
                            if (curNode == null)
                            {
                                curNode = GetGfsjFromDataEntity(checkRootNode, altXh);
                                if (curNode != null && curNode.Attributes["Mc"].Value != altMc)
                                {
                                    curNode = null;
                                }
                            }
                            if (curNode == null)
                            {
                                addDataTable(rootName, "规费、税金明细", "符合性错误", "少" + preNode.Attributes["Xh"].Value, string.Format("规费、税金明细：{0}", preNode.Attributes["Mc"].Value));
                                successFlag = false;
                            }
                        }
                    }
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 获取规费税金项的另一种序号与名称
        /// </summary>
        /// <param name="typeAndMc">费用类别加名称</param>
        /// <param name="altXh">另一种序号</param>
        /// <param name="altMc">名称</param>
        /// <returns>是否为需要检查的规费税金项</returns>
        private bool GetGfsjAlternate(string typeAndMc, out string altXh, out string altMc)
        {
            // Maps a Fyxlb+Mc key to the other numbering of the same fee: 1.1 to 1.4 pair with 4.1
            // to 4.4 by position, and 2 pairs with 5 for 税金. Any other key returns false with both
            // outputs empty, which tells callers to skip the row.
            altXh = "";
            altMc = "";
            switch (typeAndMc)
            {
                case "1.1工程排污费":
                    altXh = "4.1";
                    altMc = "工程排污费";
                    return true;
                case "1.2安全生产监督费":
                    altXh = "4.2";
                    altMc = "安全生产监督费";
                    return true;
                case "1.3社会保障费":
                    altXh = "4.3";
                    altMc = "社会保障费";
                    return true;
                case "1.4住房公积金":
                    altXh = "4.4";
                    altMc = "住房公积金";
                    return true;
                case "4.1工程排污费":
                    altXh = "1.1";
                    altMc = "工程排污费";
                    return true;
                case "4.2安全生产监督费":
                    altXh = "1.2";
                    altMc = "安全生产监督费";
                    return true;
                case "4.3社会保障费":
                    altXh = "1.3";
                    altMc = "社会保障费";
                    return true;
                case "4.4住房公积金":
                    altXh = "1.4";
                    altMc = "住房公积金";
                    return true;
                case "5税金":
                    altXh = "2";
                    altMc = "税金";
                    return true;
                case "2税金":
                    altXh = "5";
                    altMc = "税金";
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 规费税金明细检查
        /// </summary>
        /// <param name="gcxxNode"></param>
        /// <param name="preGcxxNode"></param>
        /// <param name="fywjNode"></param>
        private void GfsjMxCheck(XmlNode gcxxNode, XmlNode preGcxxNode, XmlNode fywjNode)
        {
            // Runs GfsjMxSingleCheck on the submitted and tender Gfsj nodes, then flushes what it
            // queued; a null tender unit leaves the tender side null.
            XmlNode preGfsjNode = null;
            if (preGcxxNode != null)
            {
                preGfsjNode = preGcxxNode.SelectSingleNode("Gfsj");
            }
            GfsjMxSingleCheck(gcxxNode.SelectSingleNode("Gfsj"), preGfsjNode);
            addSingelMessageMsg();
        }

        /// <summary>
        /// 计日工明细合价检查
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="bidSectionName"></param>
        /// <returns></returns>
        private bool JrgMxHjCheck(XmlNode checkRootNode, string bidSectionName)
        {
            // Checks each row under Jrg → group: Zhhj must equal Round(Zdsl × Zhdj, 2) exactly.
            // Example: Zdsl 8 and Zhdj 150 give 1200.
            bool successFlag = true;
            string Xh = "";
            double Sl = 0.0;
            double Zhdj = 0.0;
            double Zhhj = 0.0;
            double CalcZhhj = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Jrg")
                {
                    XmlNode Qdxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qdxm.ChildNodes.Count; j++)
                    {
                        XmlNode QdNode = Qdxm.ChildNodes[j];

                        for (int q = 0; q < QdNode.ChildNodes.Count; q++)
                        {
                            XmlNode Qdmx = QdNode.ChildNodes[q];
                            Xh = GetAttributeValue(Qdmx, "Xh").ToString();
                            // The quantity used here is Zdsl, not Sl.
                            Sl = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zdsl").ToString());
                            Zhdj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhdj").ToString());
                            Zhhj = System.Convert.ToDouble(GetAttributeValue(Qdmx, "Zhhj").ToString());
                            CalcZhhj = Sl * Zhdj;
                            CalcZhhj = System.Convert.ToDouble(CalcZhhj.ToString());
                            CalcZhhj = Round(CalcZhhj, 2);
                            if (Zhhj != CalcZhhj)
                            {
                                addDataTable(bidSectionName, "计日工明细合价", "计算错误", "序号：" + Xh, string.Format("计日工明细合价({0})不等于单价×暂定数量的值({1})", Zhhj, CalcZhhj));
                                successFlag = false;
                            }
                        }
                    }
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 计日工合价检查
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="qtxmNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool JrgHjCheck(XmlNode checkRootNode, XmlNode qtxmNode, string rootName)
        {
            // Compares the Je of the Qtxm row whose Xmlb is 3 with the rounded sum of Zhhj over
            // each row of each Jrg group, using exact equality.
            bool successFlag = true;
            double Xmlb_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Qtxm")
                {
                    XmlNode Qtxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qtxm.ChildNodes.Count; j++)
                    {
                        XmlNode QtxmMx = Qtxm.ChildNodes[j];
                        // If several Qtxm rows have Xmlb 3 the last one read wins; with none the
                        // target stays 0.
                        if (GetAttributeValue(QtxmMx, "Xmlb").ToString() == "3")
                        {
                            Xmlb_Je = System.Convert.ToDouble(GetAttributeValue(QtxmMx, "Je").ToString());
                        }
                    }
                }
            }
            double Jrg_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Jrg")
                {
                    XmlNode Jrg = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Jrg.ChildNodes.Count; j++)
                    {
                        XmlNode JrgBt = Jrg.ChildNodes[j];
                        for (int q = 0; q < JrgBt.ChildNodes.Count; q++)
                        {
                            XmlNode JrgMx = JrgBt.ChildNodes[q];
                            // Rows are read two levels down, Jrg → group → row, whatever the
                            // group's element name.
                            Jrg_Je = Jrg_Je + System.Convert.ToDouble(GetAttributeValue(JrgMx, "Zhhj").ToString());
                        }
                    }
                }
            }
            // Example: rows of 1200 and 350.004 sum to 1550.004, which Round cuts to 1550.
            Jrg_Je = System.Convert.ToDouble(Jrg_Je.ToString());
            Jrg_Je = Round(Jrg_Je, 2);
            if (Xmlb_Je != Jrg_Je)
            {
                addDataTable(rootName, "计日工合价", "计算错误", rootName, string.Format("计日工合价({0})不等于所有计日工明细之和({1})", Xmlb_Je, Jrg_Je));
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// 组织措施项目清单
        /// </summary>
        /// <param name="bidSecionNode"></param>
        /// <param name="preNode"></param>
        /// <param name="qdSingleTotal"></param>
        /// <returns></returns>
        private bool zzcsxmSingleCheckTreeNode(XmlNode bidSecionNode, XmlNode preNode, ref double qdSingleTotal)
        {
            // Recursively checks one Csxm1 node or Csxm1Bt title and returns, through
            // qdSingleTotal, the sum of Je over its titles and over its rows whose Xmlb has no
            // dot. Each row's Je must match Round(Fl × Js, 2)/100 unless Xmlb is 1, a row followed
            // by dotted sub-rows must equal their sum, and a title's Je must equal the total of
            // its children. Findings are queued on the message stack.
            string propertyMsg;
            bool successFlag = true;
            // A null node is reported straight to the table and yields false, with qdSingleTotal
            // left unchanged.
            if (bidSecionNode == null)
            {
                addDataTable(LocalMsg, "组织措施", "符合错误", "组织措施", "组织措施节点为空");
                return false;
            }
            qdSingleTotal = 0.0;

            double csqdhj = 0.0;
            double zxhj = 0.0;

            // ZyXlbPre stays 0 while no sub-row is pending; zxhj accumulates the Je of pending
            // sub-rows.
            string ZyXlbPre = "0";
            // Reverse order matters: sub-rows such as 1.1 and 1.2 that follow their parent row in
            // the file are met first, so their sum is ready when the parent arrives.
            for (int i = bidSecionNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                XmlNode preChildNode = GetNodeFromDataEntity(preNode, bidSecionNode.ChildNodes[i].Name, "Mc", bidSecionNode.ChildNodes[i].Attributes["Mc"].Value);
                // 如果该节点为组织措施标题，而不是具体的组织措施
                propertyMsg = null;
                if (bidSecionNode.ChildNodes[i].Name == "Csxm1Bt")
                {
                    propertyMsg = string.Format("组织措施标题{0} {1}", bidSecionNode.ChildNodes[i].Attributes["Xh"].Value, bidSecionNode.ChildNodes[i].Attributes["Mc"].Value);
                    // The recursive call checks the title's Je against its own children and fills
                    // csqdhj.
                    if (!zzcsxmSingleCheckTreeNode(bidSecionNode.ChildNodes[i], preChildNode, ref csqdhj))
                    {
                        successFlag = false;
                    }
                    // The title's own Je attribute is what counts toward this level's total.
                    qdSingleTotal = qdSingleTotal + Convert.ToDouble(bidSecionNode.ChildNodes[i].Attributes["Je"].Value);
                }
                else
                {
                    string Zydm = bidSecionNode.ChildNodes[i].Attributes["Xmlb"].Value;
                    double findValue = Convert.ToDouble(bidSecionNode.ChildNodes[i].Attributes["Je"].Value);
                    // Example: Fl 3 and Js 10000.5 give Round(30001.5, 2) = 30001.5, divided by
                    // 100 gives 300.015; with tolerance 0.1 a Je of 300.02 passes.
                    double gzzjTemp = Round(Convert.ToDouble(bidSecionNode.ChildNodes[i].Attributes["Fl"].Value) * Convert.ToDouble(bidSecionNode.ChildNodes[i].Attributes["Js"].Value), 2) / 100;
                    propertyMsg = string.Format("组织措施{0} {1}", bidSecionNode.ChildNodes[i].Attributes["Xh"].Value, bidSecionNode.ChildNodes[i].Attributes["Mc"].Value);
                    // Rows whose Xmlb is exactly 1 are exempt from the rate check; they can still
                    // be checked against their sub-rows below.
                    if (Zydm != "1" && !IsEQ(findValue, gzzjTemp))
                    {
                        addSingelMessageMsg("措施项目", "计算错误", propertyMsg, string.Format("金额({0})不等于计算基数*费率({1})", findValue, gzzjTemp));
                        successFlag = false;
                    }

                    // A row whose Xmlb has no dot counts toward the level total and closes any
                    // pending sub-row group.
                    if (Zydm.IndexOf('.') == -1)
                    {
                        qdSingleTotal = qdSingleTotal + findValue;

                        // 前3项都是单项组织措施，需要与下级做个检测。
                        if (ZyXlbPre != "0")
                        {
                            // Example, file order Xmlb 1 Je 60, 1.1 Je 20, 1.2 Je 40: visited as
                            // 1.2, 1.1, 1, so zxhj is 60 when row 1 is reached and 60 = 60 passes.
                            if (!IsEQ(findValue, zxhj))
                            {
                                addSingelMessageMsg("措施项目", "计算错误", propertyMsg, string.Format("金额({0})不等于其子项金额之和{1}", findValue, zxhj));
                                successFlag = false;
                            }
                            ZyXlbPre = "0";
                            zxhj = 0.0;
                        }
                    }
                    else
                    {
                        // Sub-row: its Je adds to zxhj, and the part of Xmlb before the dot is
                        // recorded only for the first sub-row met.
                        zxhj = zxhj + findValue;
                        if (ZyXlbPre == "0")
                        {
                            ZyXlbPre = Zydm.Substring(0, Zydm.IndexOf('.'));
                        }
                    }
                }
            }
            // The Csxm1 root carries no Je of its own here; only title nodes compare their Je with
            // qdSingleTotal.
            if (bidSecionNode.Name != "Csxm1")
            {
                double Je = Convert.ToDouble(bidSecionNode.Attributes["Je"].Value);
                if (!IsEQ(Je, qdSingleTotal))
                {
                    propertyMsg = string.Format("组织措施标题{0} {1}", bidSecionNode.Attributes["Xh"].Value, bidSecionNode.Attributes["Mc"].Value);
                    addSingelMessageMsg("措施项目", "计算错误", propertyMsg, string.Format("金额{0}不等于其子项金额之和{1}", Je, qdSingleTotal));
                    successFlag = false;
                }
            }
            return successFlag;
        }

        /// <summary>
        /// 检查其他项目费用和清单的一致性
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="preNode"></param>
        /// <param name="queryName"></param>
        /// <param name="checkName"></param>
        /// <param name="checkColumumNames"></param>
        /// <param name="displayColumansNames"></param>
        private void QtxmItemCheck(XmlNode rootNode, XmlNode preNode
            , string queryName, string checkName,
            string[] checkColumumNames, string[] displayColumansNames)
        {
            // Pairs each child of rootNode with the tender child of the same element name whose
            // checkName attribute has the same trimmed value, then reports extras, field
            // differences and unmatched tender children. Missing tender rows are found through the
            // used mark set by the lookup, so the reverse pass must follow the forward pass, and a
            // node marked in an earlier call stays marked. All findings are queued; a null
            // rootNode does nothing.
            if (rootNode != null)
            {
                string itemTitle;
                for (int i = rootNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    // The lookup sets used="true" on the matched tender child; the title uses
                    // queryName plus the key value.
                    XmlNode preChildNode = GetNodeFromDataEntity(preNode, rootNode.ChildNodes[i].Name, checkName, rootNode.ChildNodes[i].Attributes[checkName].Value);
                    itemTitle = string.Format("{0} {1}", queryName, rootNode.ChildNodes[i].Attributes[checkName].Value);
                    // Extras are reported only when a tender list exists; with preNode null no
                    // comparison runs at all.
                    if (preNode != null && preChildNode == null)
                    {
                        addSingelMessageMsg("其他项目", "符合性错误", queryName + " 多 " + rootNode.ChildNodes[i].Attributes[checkName].Value, "招标文件中不存在该项目");
                    }
                    else if (preChildNode != null)
                    {
                        string tempPropt = string.Empty;
                        for (int n = 0; n < checkColumumNames.Length; n++)
                        {
                            // Columns are compared as exact text; each difference adds
                            // tender->submitted to one message for the row.
                            if (GetAttributeValue(rootNode.ChildNodes[i], checkColumumNames[n]) != GetAttributeValue(preChildNode, checkColumumNames[n]))
                            {
                                tempPropt += string.Format("{0}错误({1}->{2}) ", displayColumansNames[n], GetAttributeValue(preChildNode, checkColumumNames[n]), GetAttributeValue(rootNode.ChildNodes[i], checkColumumNames[n]));
                            }
                        }
                        if (tempPropt != string.Empty)
                        {
                            addSingelMessageMsg("其他项目", "符合性错误", itemTitle, tempPropt);
                        }
                    }
                }

                // Reverse pass: tender children never matched, meaning without used="true", are
                // reported as missing with an empty prompt.
                if (preNode != null)
                {
                    for (int i = preNode.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (GetAttributeValue(preNode.ChildNodes[i], "used") != "true")
                        {
                            itemTitle = string.Format("{0} 少 {1}", queryName, preNode.ChildNodes[i].Attributes[checkName].Value);
                            addSingelMessageMsg("其他项目", "符合性错误", itemTitle, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算其他项目计价表中节点相关值的指标是否正确
        /// </summary>
        /// <param name="xn_itemMthXm"></param>
        /// <param name="preDataMainNode"></param>
        /// <param name="zj2"></param>
        private void QtxmMxCheck(XmlNode xn_itemMthXm, XmlNode preDataMainNode, ref double zj2)
        {
            // Checks the Qtxm rows of a unit against the tender by Mc, reporting extra and missing
            // rows and, for QtxmMx rows, differences in Dw and Je; rows named 计日工 or 总承包服务费 skip
            // the Je comparison. It also returns in zj2 the sum of Je over rows whose Xmlb has no
            // dot. With a null node zj2 is left unchanged.
            if (xn_itemMthXm != null)
            {
                zj2 = 0.0;
                for (int i = xn_itemMthXm.ChildNodes.Count - 1; i >= 0; i--)
                {
                    // Pairing is by element name and Mc, and sets the used mark on the tender row.
                    XmlNode preChildNode = GetNodeFromDataEntity(preDataMainNode, xn_itemMthXm.ChildNodes[i].Name, "Mc", xn_itemMthXm.ChildNodes[i].Attributes["Mc"].Value);

                    string msgTag = string.Format("其他项目{0} {1}", xn_itemMthXm.ChildNodes[i].Attributes["Xh"].Value, xn_itemMthXm.ChildNodes[i].Attributes["Mc"].Value);
                    string xmlb = xn_itemMthXm.ChildNodes[i].Attributes["Xmlb"].Value;
                    double je2 = Convert.ToDouble(xn_itemMthXm.ChildNodes[i].Attributes["Je"].Value);
                    // Example: Xmlb 1 with Je 500 and Xmlb 1.1 with Je 200 add only 500 to zj2.
                    if (xmlb.IndexOf('.') == -1)
                        zj2 = zj2 + je2;
                    // An unmatched row counts as extra only when a tender Qtxm exists.
                    if (preDataMainNode != null && preChildNode == null)
                    {
                        addSingelMessageMsg("其他项目", "符合性错误", "多" + msgTag, "招标文件中不存在该其他项目");
                    }
                    else if (preChildNode != null && xn_itemMthXm.ChildNodes[i].Name == "QtxmMx")
                    {
                        string tempPropt = string.Empty;
                        if (GetAttributeValue(xn_itemMthXm.ChildNodes[i], "Dw") != GetAttributeValue(preChildNode, "Dw"))
                        {
                            tempPropt = string.Format("单位错误({0}->{1}) ", GetAttributeValue(preChildNode, "Dw"), GetAttributeValue(xn_itemMthXm.ChildNodes[i], "Dw"));
                        }
                        string mc = xn_itemMthXm.ChildNodes[i].Attributes["Mc"].Value;
                        // Je is compared as text, so 500 against 500.00 is reported.
                        if (mc != "计日工" && mc != "总承包服务费" && GetAttributeValue(xn_itemMthXm.ChildNodes[i], "Je") != GetAttributeValue(preChildNode, "Je"))
                        {
                            tempPropt += string.Format("金额错误({0}->{1}) ", GetAttributeValue(preChildNode, "Je"), GetAttributeValue(xn_itemMthXm.ChildNodes[i], "Je"));
                        }

                        if (tempPropt != string.Empty)
                        {
                            addSingelMessageMsg("其他项目", "符合性错误", msgTag, tempPropt);
                        }
                    }
                }

                // Tender rows not marked used by the lookups above are reported as missing.
                if (preDataMainNode != null)
                {
                    for (int i = preDataMainNode.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (GetAttributeValue(preDataMainNode.ChildNodes[i], "used") != "true")
                        {
                            addSingelMessageMsg("其他项目", "符合性错误",
                                "少" + preDataMainNode.ChildNodes[i].Attributes["Xh"].Value + " " + preDataMainNode.ChildNodes[i].Attributes["Mc"].Value, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 投标总价检查
        /// </summary>
        /// <param name="mainNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool TbzjCheck(XmlNode mainNode, string rootName)
        {
            // Checks that Tbzj equals the sum, over each Gcxx unit, of its fee-summary rows with
            // Fyxlb 1 to 5, plus Zbdlf, rounded to two places and compared exactly. A unit without
            // Fywj is reported and ends the check with false before the comparison.
            bool successFlag = true;
            XmlNode touBiaoNode = mainNode.SelectSingleNode("TouBiaoXx");
            if (touBiaoNode == null)
            {
                addDataTable(rootName, "投标总价", "符合错误", "投标总价", "投标总价节点为空");
                return false;
            }
            double tbzj = Convert.ToDouble(touBiaoNode.Attributes["Tbzj"].Value);
            double zbdlf = Convert.ToDouble(touBiaoNode.Attributes["Zbdlf"].Value);
            double dwgczj = 0.0;
            for (int i = 0; i < mainNode.ChildNodes.Count; i++)
            {
                if (mainNode.ChildNodes[i].Name == "Gcxx")
                {
                    string dwgcbh = GetAttributeValue(mainNode.ChildNodes[i], "Dwgcbh");
                    string dwgcmc = GetAttributeValue(mainNode.ChildNodes[i], "Dwgcmc");
                    // The unit label is Dwgcbh and Dwgcmc separated by a space, or Dwgcmc alone
                    // when the code is empty.
                    string localMsg = (dwgcbh != "" ? dwgcbh + " " : string.Empty) + dwgcmc;
                    // The first unit lacking Fywj stops the whole total check.
                    if (mainNode.ChildNodes[i].SelectSingleNode("Fywj") == null)
                    {
                        addDataTable(localMsg, "单位工程费汇总表", "符合错误", "单位工程费汇总表", "单位工程费汇总表节点为空");
                        return false;
                    }
                    dwgczj += SumFywjJe(mainNode.ChildNodes[i].SelectSingleNode("Fywj"));
                }
            }
            // Example: units summing to 1000.004 and 2000 plus Zbdlf 5 give 3005.004; Round makes
            // it 3005.00, so Tbzj 3005 passes.
            dwgczj = Convert.ToDouble(dwgczj.ToString()) + zbdlf;
            dwgczj = Round(dwgczj, 2);
            if (tbzj != dwgczj)
            {
                addDataTable(rootName, "投标总价", "计算错误", "投标总价", string.Format("投标总价({0})不等于所有单位工程造价之和({1})加上招标代理费({2})", tbzj, dwgczj, zbdlf));
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// 检查其他项目计价
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        private bool qtxmCheck(XmlNode checkRootNode, XmlNode midderNode)
        {
            // Runs the other-item checks in a fixed order, each followed by a flush of the queued
            // messages: Qtxm rows through QtxmMxCheck, then Zlje by Xh, Clzg by Clbh, Zygczg by
            // Xh, each Jrg group matched to a tender JrgBt by Mc with its rows by Xh, and Zcbfwf
            // by Mc. It returns true in every case.
            XmlNode preXmlNode = null;
            if (midderNode != null)
            {
                preXmlNode = midderNode.SelectSingleNode("Qtxm");
            }
            double total = 0.0;
            QtxmMxCheck(checkRootNode.SelectSingleNode("Qtxm"), preXmlNode, ref total);
            addSingelMessageMsg();

            // 检查暂列金额
            preXmlNode = null;
            if (midderNode != null)
            {
                preXmlNode = midderNode.SelectSingleNode("Zlje");
            }
            // Parallel arrays: each attribute name pairs with the display name at the same index.
            string[] checkColumumNames = new string[] { "Mc", "Dw", "Zdje", "Bz" };
            string[] displayColumansNames = new string[] { "名称", "单位", "暂定金额", "备注" };
            QtxmItemCheck(checkRootNode.SelectSingleNode("Zlje"), preXmlNode, "暂列金额", "Xh", checkColumumNames, displayColumansNames);
            addSingelMessageMsg();

            // 检查材料暂估
            preXmlNode = null;
            if (midderNode != null)
            {
                preXmlNode = midderNode.SelectSingleNode("Clzg");
            }
            string[] checkColumumNames2 = new string[] { "Mc", "Dw", "Dj" };
            string[] displayColumansNames2 = new string[] { "名称", "单位", "单价" };
            QtxmItemCheck(checkRootNode.SelectSingleNode("Clzg"), preXmlNode, "材料暂估", "Clbh", checkColumumNames2, displayColumansNames2);
            addSingelMessageMsg();

            // 检查专业工程
            preXmlNode = null;
            if (midderNode != null)
            {
                preXmlNode = midderNode.SelectSingleNode("Zygczg");
            }
            string[] checkColumumNames3 = new string[] { "Mc", "Gcnr", "Je" };
            string[] displayColumansNames3 = new string[] { "名称", "工程内容", "金额" };
            QtxmItemCheck(checkRootNode.SelectSingleNode("Zygczg"), preXmlNode, "专业工程暂估", "Xh", checkColumumNames3, displayColumansNames3);
            addSingelMessageMsg();

            // 检查计日工
            XmlNode qt1 = null;
            if (midderNode != null)
            {
                qt1 = midderNode.SelectSingleNode("Jrg");
            }
            // Each submitted Jrg group is checked against the tender group with the same Mc; if
            // none matches, preXmlNode is null and the group's rows are neither compared nor
            // reported as extra or missing.
            for (int i = checkRootNode.SelectSingleNode("Jrg").ChildNodes.Count - 1; i >= 0; i--)
            {
                XmlNode jrg2 = checkRootNode.SelectSingleNode("Jrg").ChildNodes[i];
                preXmlNode = null;
                if (qt1 != null)
                {
                    preXmlNode = GetNodeFromDataEntity(qt1, "JrgBt", "Mc", jrg2.Attributes["Mc"].Value);
                }
                QtxmItemCheck(jrg2, preXmlNode, "计日工", "Xh", new string[] { "Mc", "Dw", "Sl" }, new string[] { "名称", "单位", "数量" });
            }
            addSingelMessageMsg();

            // 检查总承包服务费
            preXmlNode = null;
            if (midderNode != null)
            {
                preXmlNode = midderNode.SelectSingleNode("Zcbfwf");
            }
            // Total-contract service fees are keyed by Mc and compared on Fwnr and Fl as text.
            string[] checkColumumNames4 = new string[] { "Fwnr", "Fl" };
            string[] displayColumansNames4 = new string[] { "范围内容", "费率" };
            QtxmItemCheck(checkRootNode.SelectSingleNode("Zcbfwf"), preXmlNode, "总承包服务费", "Mc", checkColumumNames4, displayColumansNames4);
            addSingelMessageMsg();
            return true;
        }

        /// <summary>
        /// 其他项目清单合价
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        private bool QtxmHjCheck(XmlNode checkRootNode, XmlNode midderNode, string rootName)
        {
            // Compares the fee-summary amount for Fyxlb 3 with the rounded sum of Je over Qtxm
            // rows whose Xmlb is 0 to 4, exactly; rows with other Xmlb values, such as dotted
            // ones, do not count.
            bool successFlag = true;
            double Fyxlb_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Fywj")
                {
                    XmlNode Fywj = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Fywj.ChildNodes.Count; j++)
                    {
                        XmlNode Fyxlb = Fywj.ChildNodes[j];
                        if (GetAttributeValue(Fyxlb, "Fyxlb").ToString() == "3")
                        {
                            Fyxlb_Je = System.Convert.ToDouble(GetAttributeValue(Fyxlb, "Je").ToString());
                        }
                    }
                }
            }
            double QtxmFyxlb_Je = 0.0;
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Qtxm")
                {
                    XmlNode Qtxm = checkRootNode.ChildNodes[i];
                    for (int j = 0; j < Qtxm.ChildNodes.Count; j++)
                    {
                        XmlNode QtxmMx = Qtxm.ChildNodes[j];
                        string Xmlb = GetAttributeValue(QtxmMx, "Xmlb").ToString();
                        // Example: rows with Xmlb 1 Je 500, Xmlb 3 Je 1200 and Xmlb 1.1 Je 200 sum
                        // to 1700.
                        if (Xmlb == "0" || Xmlb == "1" || Xmlb == "2" || Xmlb == "3" || Xmlb == "4")
                        {
                            QtxmFyxlb_Je = QtxmFyxlb_Je + System.Convert.ToDouble(GetAttributeValue(QtxmMx, "Je").ToString());
                        }
                    }
                }
            }
            QtxmFyxlb_Je = System.Convert.ToDouble(QtxmFyxlb_Je.ToString());
            QtxmFyxlb_Je = Round(QtxmFyxlb_Je, 2);
            if (Fyxlb_Je != QtxmFyxlb_Je)
            {
                addDataTable(rootName, "其他项目清单合价", "计算错误", rootName, string.Format("其他项目清单合价({0})不等于所有其他项目清单明细之和({1})", Fyxlb_Je, QtxmFyxlb_Je));
                successFlag = false;
            }
            return successFlag;
        }

        /// <summary>
        /// 综合单价与材料费组成检查
        /// </summary>
        /// <param name="itemNode"></param>
        /// <param name="priceAttributeName"></param>
        /// <param name="itemTitle"></param>
        private void YanZhengZhdj(XmlNode itemNode, string priceAttributeName, string itemTitle)
        {
            // Checks two identities on a priced row with IsEQ: the price attribute equals Rgf +
            // Clf + Jxf + Glf + Lr, and Clf equals Zcf + Fcf. Example: Rgf 10, Clf 20, Jxf 5, Glf
            // 3, Lr 2 require a price of 40, and Clf 20 needs Zcf + Fcf = 20. Messages are queued
            // under gcmc.
            double price = Convert.ToDouble(itemNode.Attributes[priceAttributeName].Value);
            double sum = Convert.ToDouble(itemNode.Attributes["Rgf"].Value) + Convert.ToDouble(itemNode.Attributes["Clf"].Value) + Convert.ToDouble(itemNode.Attributes["Jxf"].Value) + Convert.ToDouble(itemNode.Attributes["Glf"].Value) + Convert.ToDouble(itemNode.Attributes["Lr"].Value);
            if (!IsEQ(price, sum))
            {
                addSingelMessageMsg(gcmc, "计算错误", itemTitle, string.Format("综合单价({0})不等于人、材、机、管理、利润之和({1})", price, sum));
            }
            // The second identity reuses price and sum for Clf against Zcf + Fcf.
            price = Convert.ToDouble(itemNode.Attributes["Clf"].Value);
            sum = Convert.ToDouble(itemNode.Attributes["Zcf"].Value) + Convert.ToDouble(itemNode.Attributes["Fcf"].Value);
            if (!IsEQ(price, sum))
            {
                addSingelMessageMsg(gcmc, "计算错误", itemTitle, string.Format("材料费({0})不等于主材费、辅材费之和({1})", price, sum));
            }
        }

        /// <summary>
        /// 规费检测
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="midderNode"></param>
        private void GfsjMxSingleCheck(XmlNode checkRootNode, XmlNode midderNode)
        {
            // Pairs Gfsj rows by element name and Mc with the tender, ignoring rows whose Fyxlb is
            // 3 or whose Mc is 合计. Extra rows are reported when a tender list exists, GfsjMx rows
            // whose Fl text differs get a rate message, and tender rows left without the used mark
            // are reported missing. Findings are queued.
            if (checkRootNode != null)
            {
                for (int i = checkRootNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    // The same two exclusions apply in the reverse pass below, so such rows are
                    // never reported either way.
                    if (GetAttributeValue(checkRootNode.ChildNodes[i], "Fyxlb") != "3" && GetAttributeValue(checkRootNode.ChildNodes[i], "Mc") != "合计")
                    {
                        XmlNode preChildNode = GetNodeFromDataEntity(midderNode, checkRootNode.ChildNodes[i].Name, "Mc", checkRootNode.ChildNodes[i].Attributes["Mc"].Value);
                        string msgTag = string.Format("规费税金项[{0} {1}]", checkRootNode.ChildNodes[i].Attributes["Xh"].Value, checkRootNode.ChildNodes[i].Attributes["Mc"].Value);
                        string fyxlb = checkRootNode.ChildNodes[i].Attributes["Fyxlb"].Value;
                        double findValue = Convert.ToDouble(checkRootNode.ChildNodes[i].Attributes["Je"].Value);
                        if (midderNode != null && preChildNode == null)
                        {
                            addSingelMessageMsg("规费税金", "符合性错误", "多" + msgTag, "招标文件中不存在该项");
                        }
                        else if (preChildNode != null && checkRootNode.ChildNodes[i].Name == "GfsjMx" && GetAttributeValue(checkRootNode.ChildNodes[i], "Fl") != GetAttributeValue(preChildNode, "Fl"))
                        {
                            addSingelMessageMsg("规费税金", "符合性错误", msgTag, string.Format("费率错误({0}->{1}) ", GetAttributeValue(preChildNode, "Fl"), GetAttributeValue(checkRootNode.ChildNodes[i], "Fl")));
                        }
                    }
                }

                // Only tender rows that passed the exclusions and were not matched above reach the
                // missing report.
                if (midderNode != null)
                {
                    for (int i = midderNode.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (GetAttributeValue(midderNode.ChildNodes[i], "Fyxlb") != "3" && GetAttributeValue(midderNode.ChildNodes[i], "Mc") != "合计" && GetAttributeValue(midderNode.ChildNodes[i], "used") != "true")
                        {
                            addSingelMessageMsg("规费税金", "符合性错误", "少" + midderNode.ChildNodes[i].Attributes["Xh"].Value + " " + midderNode.ChildNodes[i].Attributes["Mc"].Value, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 工料机暂估材料分析
        /// </summary>
        /// <param name="b4Node"></param>
        /// <param name="afterNode"></param>
        /// <param name="gcxxNode"></param>
        private void GljZgclCheck(XmlNode b4Node, XmlNode afterNode, XmlNode gcxxNode)
        {
            // Checks each resource row of a submitted item against the tender's Clzg list by
            // RcjId: a row found in Clzg must have Zgjbz true, one not found must have it false,
            // and a found row's unit price Rcjhj / Rcjhl must match the Clzg Dj within IsEQ. Bill
            // items read Qdxrcjhl and are labelled by Qdbm; other items read Csxrcjhl and are
            // labelled by Mc.
            string keyName = b4Node.Name == "Qdmx" ? "Qdbm" : "Mc";
            string childNodeName = b4Node.Name == "Qdmx" ? "Qdxrcjhl" : "Csxrcjhl";
            XmlNode b4Gcl2s = b4Node.SelectSingleNode(childNodeName);
            if (b4Gcl2s != null)
            {
                for (int q = 0; q < b4Gcl2s.ChildNodes.Count; q++)
                {
                    bool findFlag = false;
                    XmlNode clzgNode = null;
                    int rc_index;
                    // Linear search; the first Clzg entry with the same RcjId is used.
                    for (rc_index = 0; rc_index < afterNode.ChildNodes.Count; rc_index++)
                    {
                        if (afterNode.ChildNodes[rc_index].Attributes["RcjId"].Value == b4Gcl2s.ChildNodes[q].Attributes["RcjId"].Value)
                        {
                            findFlag = true;
                            clzgNode = afterNode.ChildNodes[rc_index];
                            break;
                        }
                    }
                    // The resource is shown as RcjBm and Mc from the unit's Rcjhz list, or as its
                    // bare RcjId when it is not listed there.
                    string tempPropt = string.Format("{0}{1}下资源{2}", MxMsg, b4Node.Attributes[keyName].Value, GetRcjFromItemNode(b4Gcl2s.ChildNodes[q].Attributes["RcjId"].Value, gcxxNode.SelectSingleNode("Rcjhz")));
                    // Zgjbz goes through Convert.ToBoolean, which accepts true and false in any
                    // letter case.
                    if (findFlag && !Convert.ToBoolean(b4Gcl2s.ChildNodes[q].Attributes["Zgjbz"].Value))
                    {
                        addDataTable(LocalMsg, "工料机暂估材料分析", "符合性检查", tempPropt, "该材料应该为暂估材料");
                    }
                    // Both flag messages go straight to the table under LocalMsg, not onto the
                    // stack.
                    if (!findFlag && Convert.ToBoolean(b4Gcl2s.ChildNodes[q].Attributes["Zgjbz"].Value))
                    {
                        addDataTable(LocalMsg, "工料机暂估材料分析", "符合性检查", tempPropt, "该材料不应该为暂估材料");
                    }
                    if (clzgNode != null)
                    {
                        double singleValue = 0.0; ;
                        try
                        {
                            double rcjhl = Convert.ToDouble(b4Gcl2s.ChildNodes[q].Attributes["Rcjhl"].Value);
                            // A quantity within 0.00001 of zero skips the price check; otherwise,
                            // for example, Rcjhj 61.7 and Rcjhl 5 give 12.34, which is compared
                            // with Dj.
                            if (Math.Abs(rcjhl) < 0.00001)
                            {
                                continue;
                            }
                            singleValue = Convert.ToDouble(b4Gcl2s.ChildNodes[q].Attributes["Rcjhj"].Value) / Convert.ToDouble(b4Gcl2s.ChildNodes[q].Attributes["Rcjhl"].Value);
                        }
                        catch
                        {
                            // An unparsable Rcjhj or Rcjhl also skips the price check for that
                            // row.
                            singleValue = 0.0;
                            continue;
                        }
                        // The tender price is compared with IsEQ, so the tolerance mode applies
                        // here.
                        double clzgDj = Convert.ToDouble(clzgNode.Attributes["Dj"].Value);
                        if (!IsEQ(singleValue, clzgDj))
                        {
                            addDataTable(LocalMsg, "工料机暂估材料分析", "符合性检查", tempPropt, string.Format("该暂估材料的单价应该为{0}，而不是{1}", clzgDj, singleValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 合计检查入口
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="xmlPreFile"></param>
        /// <param name="errorDataTable"></param>
        /// <param name="isLoad"></param>
        public void CheckXML(XmlDocument xmlFile, XmlDocument xmlPreFile, ref System.Data.DataTable errorDataTable, ref bool isLoad)
        {
            // isLoad starts true and is cleared by each failing conformity or arithmetic check;
            // the new table is returned through errorDataTable and also kept in the dataTable
            // field that addDataTable writes to.
            isLoad = true;
            errorDataTable = CreateDataTableStruct();
            dataTable = errorDataTable;

            // Both documents must contain JingJiBiao; the submitted one must also carry TouBiaoXx
            // with Tbzj, and the tender BiaoShu with XianJia.
            XmlNode mainNode = xmlFile.DocumentElement.SelectSingleNode("JingJiBiao");// 节点路径
            string tbzj = mainNode.SelectSingleNode("TouBiaoXx").Attributes["Tbzj"].InnerText.ToString();
            string xianJia = xmlPreFile.DocumentElement.SelectSingleNode("BiaoShu").Attributes["XianJia"].InnerText.ToString();
            string xmmc = mainNode.Attributes["Xmmc"].Value;
            XmlNode preGcxxNode = null;
            string dwgcbh = "";
            string dwgcmc = "";
            string sGcmc = "";
            string zylbMc = "";
            XmlNode everyDataMainNode = null;

            // 单位工程
            string[] keyColumnNamesForSingle = new string[] { "Dwgcmc", "Gcmc", "SoftName" };
            string[] keyColumnShowNamesForSingle = new string[] { "单位工程名称", "工程名称", "软件公司" };

            string propStr = string.Empty;
            string zylb = string.Empty;

            Midevan.Sys.Common.UI.SplashScreen.SetTitleString("正在验证清单");
            // Phase one: conformity checks for each submitted Gcxx unit; children of another name
            // are skipped.
            for (int curPosNumber = 0; curPosNumber < mainNode.ChildNodes.Count; curPosNumber++)
            {
                if (mainNode.ChildNodes[curPosNumber].Name != "Gcxx")
                {
                    continue;
                }
                everyDataMainNode = mainNode.ChildNodes[curPosNumber];
                dwgcbh = GetAttributeValue(everyDataMainNode, "Dwgcbh");
                dwgcmc = GetAttributeValue(everyDataMainNode, "Dwgcmc");
                sGcmc = GetAttributeValue(everyDataMainNode, "Gcmc");
                // An empty Gcmc falls back to Dwgcmc for the message label.
                sGcmc = sGcmc != "" ? sGcmc : dwgcmc;
                LocalMsg = (dwgcbh != "" ? dwgcbh + " " : "") + dwgcmc;
                zylb = GetAttributeValue(everyDataMainNode, "Zylb");
                // Zylb 1 to 5 pick the discipline name used in the empty-code message; another
                // value leaves zylbMc as it was.
                switch (zylb)
                {
                    case "1":
                        zylbMc = "建筑工程";
                        break;
                    case "2":
                        zylbMc = "装饰工程";
                        break;
                    case "3":
                        zylbMc = "安装工程";
                        break;
                    case "4":
                        zylbMc = "市政工程";
                        break;
                    case "5":
                        zylbMc = "园林绿化工程";
                        break;
                }
                // An empty Dwgcbh ends the whole check at once with isLoad false, so later units,
                // the missing-unit pass and phase two do not run.
                if (dwgcbh == "")
                {
                    addDataTable(xmmc, "单位工程名称[" + sGcmc + "]|专业类别[" + zylbMc + "]", "符合性错误", "", "单位工程编号不能为空");
                    isLoad = false;
                    return;
                }

                // Units are paired with the tender by exact Dwgcbh.
                preGcxxNode = GetNodeFromPreExcel(xmlPreFile, everyDataMainNode.Attributes["Dwgcbh"].Value);// 根据每个关键字，循环找符合的，是符合关键字的节点

                // A unit with no tender counterpart is reported as extra and gets no further
                // checks, but isLoad stays as it is.
                if (xmlPreFile != null && preGcxxNode == null)
                {
                    addDataTable(xmmc, "单位工程", "符合性错误", "多" + everyDataMainNode.Attributes["Dwgcbh"].Value, string.Format("工程名称：{0}", everyDataMainNode.Attributes["Dwgcmc"].Value));
                    continue;
                }
                else if (preGcxxNode != null)
                {
                    propStr = string.Empty;
                    // The loop stops before the last key, so only Dwgcmc and Gcmc are compared and
                    // SoftName is not.
                    for (int curPosKey = 0; curPosKey < keyColumnNamesForSingle.Length; curPosKey++)
                    {
                        if (curPosKey == keyColumnNamesForSingle.Length - 1)
                        {
                            break;
                        }
                        // CompareStringValue returning false counts as a difference, shown as
                        // tender->submitted.
                        if (!Midevan.Sys.Common.Util.CommonUtils.CompareStringValue(GetAttributeValue(everyDataMainNode, keyColumnNamesForSingle[curPosKey]), GetAttributeValue(preGcxxNode, keyColumnNamesForSingle[curPosKey])))
                        {
                            propStr += string.Format("{0}错误({1}->{2}) ", keyColumnShowNamesForSingle[curPosKey], GetAttributeValue(preGcxxNode, keyColumnNamesForSingle[curPosKey]), GetAttributeValue(everyDataMainNode, keyColumnNamesForSingle[curPosKey]));
                        }
                    }
                    if (propStr != string.Empty)
                        addDataTable(LocalMsg, "单位工程", "符合性错误", "工程信息", propStr);

                    // InitDataEntity must run before FbfxCheck, which reads the bill lists of this
                    // unit pair from QdDataEntityContext.
                    QdDataEntityContext.InitDataEntity(everyDataMainNode, preGcxxNode, "");
                    Midevan.Sys.Common.UI.SplashScreen.SetCommentaryString("验证分部分项工程量清单");
                    if (!FbfxCheck(LocalMsg))
                    {
                        isLoad = false;
                    }
                    Midevan.Sys.Common.UI.SplashScreen.SetCommentaryString("验证措施项目清单");

                    if (!CheckQdMXAsPreQd(everyDataMainNode, preGcxxNode, LocalMsg))
                    {
                        isLoad = false;
                    }

                    Midevan.Sys.Common.UI.SplashScreen.SetCommentaryString("验证材料暂估价格");
                    if (!ClzgCheck(everyDataMainNode, preGcxxNode, LocalMsg))
                    {
                        isLoad = false;
                    }

                    Midevan.Sys.Common.UI.SplashScreen.SetCommentaryString("验证规费税金项目清单");

                    if (!GfsjCheck(everyDataMainNode, preGcxxNode, LocalMsg))
                    {
                        isLoad = false;
                    }

                    Midevan.Sys.Common.UI.SplashScreen.SetCommentaryString("验证发包人材料供应一览表");
                    // FbrgyclCheck returns nothing, so its findings are listed but do not affect
                    // isLoad.
                    FbrgyclCheck(everyDataMainNode, preGcxxNode, LocalMsg);
                }
            }

            // Tender units whose Dwgcbh is absent from the submission are reported as missing;
            // this pass does not change isLoad.
            XmlNode preLocalNode = xmlPreFile.DocumentElement.SelectSingleNode("JingJiBiao");
            for (int i = 0; i < preLocalNode.ChildNodes.Count; i++)
            {
                if (preLocalNode.ChildNodes[i].Name == "Gcxx")
                {
                    XmlNode preNode = preLocalNode.ChildNodes[i];
                    XmlNode curGcxxNode = GetNodeFromPreExcel(xmlFile, preNode.Attributes["Dwgcbh"].Value);
                    if (xmlFile != null && curGcxxNode == null)
                    {
                        addDataTable(xmmc, "单位工程", "符合性错误", "少" + preNode.Attributes["Dwgcbh"].Value, string.Format("工程名称：{0}", preNode.Attributes["Dwgcmc"].Value));
                    }
                }
            }

            // Phase two, the arithmetic checks, runs only if phase one left isLoad true.
            if (isLoad)
            {
                if (!TbzjCheck(mainNode, xmmc))
                {
                    isLoad = false;
                }
                for (int curPosNumber = 0; curPosNumber < mainNode.ChildNodes.Count; curPosNumber++)
                {
                    if (mainNode.ChildNodes[curPosNumber].Name != "Gcxx")
                    {
                        continue;
                    }
                    everyDataMainNode = mainNode.ChildNodes[curPosNumber];
                    dwgcbh = GetAttributeValue(everyDataMainNode, "Dwgcbh");
                    dwgcmc = GetAttributeValue(everyDataMainNode, "Dwgcmc");
                    sGcmc = GetAttributeValue(everyDataMainNode, "Gcmc");
                    sGcmc = sGcmc != "" ? sGcmc : dwgcmc;
                    LocalMsg = (dwgcbh != "" ? dwgcbh + " " : "") + dwgcmc;
                    // Units without a tender counterpart are skipped again in this phase.
                    preGcxxNode = GetNodeFromPreExcel(xmlPreFile, everyDataMainNode.Attributes["Dwgcbh"].Value);
                    if (preGcxxNode != null)
                    {
                        SplashScreen.SetTitleString(curPosNumber.ToString());
                        SplashScreen.SetCommentaryString("验证 单位工程费汇总表");
                        XmlNode fywjNode = everyDataMainNode.SelectSingleNode("Fywj");

                        // Without a fee summary only that fact is reported, and the other checks
                        // for this unit are skipped.
                        if (!FywjNodeCheck(fywjNode, LocalMsg))
                        {
                            isLoad = false;
                        }
                        else
                        {
                            SplashScreen.SetCommentaryString("验证 分部分项清单项目合价");
                            // The fee summary node is passed as the second argument to the totals
                            // checks, which read amounts from the unit node itself.
                            if (!FbfxHjCheck(everyDataMainNode, fywjNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            SplashScreen.SetCommentaryString("验证 措施清单项目合价");
                            if (!CsxmHjCheck(everyDataMainNode, fywjNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            SplashScreen.SetCommentaryString("验证 其他项目合价");
                            if (!QtxmHjCheck(everyDataMainNode, fywjNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            XmlNode qtxmNode = everyDataMainNode.SelectSingleNode("Qtxm");
                            SplashScreen.SetCommentaryString("验证 零星项目合价");
                            if (!JrgHjCheck(everyDataMainNode, qtxmNode, LocalMsg))
                            {
                                isLoad = false;
                            }

                            // Row-level checks follow the totals checks; each failure clears
                            // isLoad but the remaining checks still run.
                            SplashScreen.SetCommentaryString(" 验证 分部分项清单明细合价");
                            if (!FbfxMxHjCheck(everyDataMainNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            SplashScreen.SetCommentaryString(" 验证 措施清单一明细合价");
                            if (!Csxm1MxHjCheck(everyDataMainNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            SplashScreen.SetCommentaryString(" 验证 措施清单二明细合价");
                            if (!Csxm2MxHjCheck(everyDataMainNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            SplashScreen.SetCommentaryString(" 验证 零星项目明细合价");
                            if (!JrgMxHjCheck(everyDataMainNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                            SplashScreen.SetCommentaryString(" 验证 暂估材料价格合价");
                            if (!ZgclHjCheck(everyDataMainNode, LocalMsg))
                            {
                                isLoad = false;
                            }
                        }
                    }
                }
            }

            // Clearing the field detaches the returned table from this instance, and the context
            // set up by InitDataEntity is released after all units are done.
            this.dataTable = null;
            QdDataEntityContext.Dispose();
        }

        /// <summary>
        /// 检查暂估材料单价
        /// </summary>
        /// <param name="rcjzgltjbBm">含人材机汇总的节点</param>
        /// <param name="rcjzgltjb">含材料暂估的节点</param>
        private void checkzgcldjlwdjbNew(XmlNode rcjzgltjbBm, XmlNode rcjzgltjb)
        {
            // For each resource in the Rcjhz list of the first node, finds the Clzg entry of the
            // second node with the same RcjId and checks that Zgjbz agrees with whether one was
            // found and that both Dj values agree through IsCompareStringValue. Nothing happens
            // unless both nodes are given; rows go to the table under LocalMsg.
            if (rcjzgltjb != null && rcjzgltjbBm != null)
            {
                XmlNode Rcjhz = rcjzgltjbBm.SelectSingleNode("Rcjhz");
                XmlNode Clzg = rcjzgltjb.SelectSingleNode("Clzg");
                for (int i = 0; i < Rcjhz.ChildNodes.Count; i++)
                {
                    XmlNode rcjBMNode = Rcjhz.ChildNodes[i];
                    string item;
                    string rcjname;
                    bool findFlag = false;
                    XmlNode findRcjzgltjb = null;
                    for (int f = 0; f < Clzg.ChildNodes.Count; f++)
                    {
                        XmlNode ClzgNode = Clzg.ChildNodes[f];
                        if (ClzgNode.Attributes["RcjId"].Value == rcjBMNode.Attributes["RcjId"].Value)
                        {
                            findFlag = true;
                            findRcjzgltjb = ClzgNode;
                            break;
                        }
                    }

                    // The label joins RcjBm and Mc with a space.
                    rcjname = rcjBMNode.Attributes["RcjBm"].Value + " " + rcjBMNode.Attributes["Mc"].Value;
                    item = string.Format("资源{0}", rcjname);
                    if (findFlag && !Convert.ToBoolean(rcjBMNode.Attributes["Zgjbz"].Value))
                    {
                        addDataTable(LocalMsg, "材料暂估分析",
                        "符合性检查", item, "该材料应该为暂估材料");
                    }
                    if (!findFlag && Convert.ToBoolean(rcjBMNode.Attributes["Zgjbz"].Value))
                    {
                        addDataTable(LocalMsg, "材料暂估分析",
                        "符合性检查", item, "该材料不应该为暂估材料");
                    }

                    // Example: Clzg Dj 12.3400 against resource Dj 12.34 passes, since the
                    // difference is under 0.0001.
                    if (findRcjzgltjb != null && !IsCompareStringValue(findRcjzgltjb.Attributes["Dj"].Value , rcjBMNode.Attributes["Dj"].Value))
                    {
                        addDataTable(LocalMsg, "材料暂估分析",
                        "符合性检查", item,
                        string.Format("该暂估材料的单价应该为{0}，而不是{1}", findRcjzgltjb.Attributes["Dj"].Value , rcjBMNode.Attributes["Dj"].Value));
                    }
                }
            }
        }

        /// <summary>
        /// 数据四舍五入保留几位小数点
        /// </summary>
        /// <param name="dValue">数据</param>
        /// <param name="iDigits">保留的小数点的位数</param>
        /// <returns></returns>
        private double Round(double dValue, int iDigits)
        {
            // Rounds half away from zero by adding 5 at the digit after the last kept one, then
            // cutting the decimal text to iDigits characters. Example with 2 digits: 2.345 becomes
            // 2.350 and is cut to 2.35; -2.345 becomes -2.350 and is cut to -2.35; 7 becomes
            // 7.005, cut to 7.00, giving 7.
            if (dValue >= 0)
            {
                dValue += 5 * Math.Pow(10, -(iDigits + 1));
            }
            else
            {
                dValue += -5 * Math.Pow(10, -(iDigits + 1));
            }
            // The cut works on the default string form, so the digits kept are those ToString
            // prints.
            string sValue = dValue.ToString();//转换成成文本字符串
            string[] sParts = sValue.Split('.');//去掉小数点
            int iDot = sValue.IndexOf('.');
            // Without a dot in the text the value is parsed back and returned as it stands.
            if (iDot > 0)//如果包含小数点
            {
                string sIntPart = sParts[0];
                string sDecPart = sParts[1];
                if (sDecPart.Length > iDigits)
                {
                    // Only the first iDigits decimal characters are kept, which truncates the
                    // value raised above.
                    sDecPart = sValue.Substring(iDot + 1, iDigits);
                }
                dValue = Convert.ToDouble(sIntPart + "." + sDecPart);
                return dValue;
            }
            else
            {
                dValue = Convert.ToDouble(sValue);
                return dValue;
            }

        }

        #region util 工具类型


        /// <summary>
        ///验证空值或0值字符串float
        /// </summary>
        private bool IsCompareStringValue(string target, string source)
        {
            // Treats 0 and empty text as the same zero value on both sides; otherwise both are
            // parsed and a difference under 0.0001 counts as equal, so 12.3400 and 12.34 match.
            if ((target == "0" || target == "") && (source == "0" || source == ""))
            {
                return true;
            }
            if (Math.Abs(Convert.ToDouble(target) - Convert.ToDouble(source)) < 0.00010)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 从底层节点中获取所有
        /// </summary>
        /// <param name="queryNode"></param>
        /// <param name="queryXmlName"></param>
        /// <param name="queryAttibuteName"></param>
        /// <param name="queryValue"></param>
        /// <returns></returns>
        private XmlNode GetNodeFromDataEntity(XmlNode queryNode, string queryXmlName, string queryAttibuteName, string queryValue)
        {
            // A null parent returns null, which callers treat as having no tender counterpart;
            // otherwise the search and the used marking happen in GetChildNodeFromDataEntity.
            if (queryNode == null)
            {
                return null;
            }
            else
            {
                return GetChildNodeFromDataEntity(queryNode.ChildNodes, queryXmlName, queryAttibuteName, queryValue);
            }
        }

        /// <summary>
        /// 从底层节点中获取含有的子节点中获取所有
        /// </summary>
        /// <param name="queryNodeList"></param>
        /// <param name="queryXmlName"></param>
        /// <param name="queryAttibuteName"></param>
        /// <param name="queryValue"></param>
        /// <returns></returns>
        private XmlNode GetChildNodeFromDataEntity(XmlNodeList queryNodeList, string queryXmlName, string queryAttibuteName, string queryValue)
        {
            // Returns the first node with the given element name whose attribute, trimmed, equals
            // the trimmed query, and writes used="true" on it in its own document. QtxmItemCheck,
            // QtxmMxCheck and GfsjMxSingleCheck read that mark later to find unmatched tender
            // rows; a node once marked stays marked for the rest of the run.
            if (queryNodeList != null)
            {
                for (int i = 0; i < queryNodeList.Count; i++)
                {
                    if (queryNodeList[i].Name == queryXmlName && queryNodeList[i].Attributes[queryAttibuteName].Value.Trim() == queryValue.Trim())
                    {
                        ((XmlElement)queryNodeList[i]).SetAttribute("used", "true");
                        return queryNodeList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 从底层节点中获找到节点，返回其子节点数组
        /// </summary>
        /// <param name="queryNodeList"></param>
        /// <param name="queryXmlName"></param>
        /// <param name="queryAttibuteName"></param>
        /// <param name="queryValue"></param>
        /// <returns></returns>
        private XmlNodeList GetChildNodesFromDataEntity(XmlNodeList queryNodeList, string queryXmlName, string queryAttibuteName, string queryValue)
        {
            // Same search and used marking, returning the match's children, or null when nothing
            // matches.
            XmlNode resultNode = GetChildNodeFromDataEntity(queryNodeList, queryXmlName, queryAttibuteName, queryValue);
            if (resultNode != null)
            {
                return resultNode.ChildNodes;
            }
            return null;
        }
        /// <summary>
        ///  按属性值查找节点
        /// </summary>
        /// <param name="queryNodeList">要查询的节点数组</param>
        /// <param name="queryAttibuteName">要查询节点下的属性名</param>
        /// <param name="queryValue">结果：value值</param>
        /// <returns>返回在xmlNode中查询的节点，遇到缺少该属性的节点时返回null</returns>
        private XmlNode FindNodeByAttribute(XmlNodeList queryNodeList, string queryAttibuteName, string queryValue)
        {
            // The first node whose cleaned attribute equals the cleaned query wins.
            XmlNode findNodeFromRootNode = null;
            XmlAttribute queryXmlAttribute = null;
            foreach (XmlNode singleSelectItem in queryNodeList)
            {
                // The check for a missing attribute comes before the comparison.
                queryXmlAttribute = singleSelectItem.Attributes[queryAttibuteName];
                if (queryXmlAttribute == null)
                {
                    return findNodeFromRootNode;
                }

                if (Midevan.Sys.Common.Util.CommonUtils.ClearInCorrentChar(queryXmlAttribute.Value) == Midevan.Sys.Common.Util.CommonUtils.ClearInCorrentChar(queryValue))
                {
                    return singleSelectItem;
                }
            }
            return findNodeFromRootNode;
        }


        /// <summary>
        /// 从招标文件中获取单位工程节点
        /// </summary>
        /// <param name="xmlPreFile"></param>
        /// <param name="dwgcbh"></param>
        /// <returns></returns>
        private XmlNode GetNodeFromPreExcel(XmlDocument xmlPreFile, string dwgcbh)
        {
            // Returns the first Gcxx under JingJiBiao whose Dwgcbh equals dwgcbh exactly; a null
            // document or empty code gives null. CheckXML also calls it on the submitted document
            // for the missing-unit pass.
            if (xmlPreFile != null && dwgcbh != "")
            {
                XmlNode mainNode = xmlPreFile.DocumentElement.SelectSingleNode("JingJiBiao");// 节点路径

                for (int i = 0; i < mainNode.ChildNodes.Count; i++)
                {
                    if (mainNode.ChildNodes[i].Name == "Gcxx" && mainNode.ChildNodes[i].Attributes["Dwgcbh"].Value == dwgcbh)
                    {
                        return mainNode.ChildNodes[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取材料暂估节点
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="compareXmlNodeAttr"></param>
        /// <returns></returns>
        private XmlNode GetCclcFromDataEntity(XmlNode checkRootNode, string compareXmlNodeAttr)
        {
            // Searches each Clzg child of the node for the first entry with exactly equal Clbh,
            // with no trimming and no used mark.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Clzg")
                {
                    XmlNode tempNode = checkRootNode.ChildNodes[i];
                    for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                    {
                        XmlNode tempXnNode = tempNode.ChildNodes[k];
                        if (tempXnNode.Attributes["Clbh"].Value == compareXmlNodeAttr)
                        {
                            return tempXnNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 措施项目清单一
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="compareXmlNodeAttr"></param>
        /// <returns></returns>
        private XmlNode GetCsxm1FromDataEntity(XmlNode checkRootNode, string compareXmlNodeAttr)
        {
            // Searches Csxm → Csxm1 → group → row for the first row whose Xh equals the value
            // exactly.
            for (int q = 0; q < checkRootNode.ChildNodes.Count; q++)
            {
                XmlNode tempBlockNode = checkRootNode.ChildNodes[q];
                if (tempBlockNode.Name == "Csxm")
                {
                    for (int r = 0; r < tempBlockNode.ChildNodes.Count; r++)
                    {
                        XmlNode itemNode = tempBlockNode.ChildNodes[r];
                        if (itemNode.Name=="Csxm1")
                        {
                            for (int s = 0; s < itemNode.ChildNodes.Count; s++)
                            {
                                XmlNode tempXnNode = itemNode.ChildNodes[s];
                                for (int t = 0; t < tempXnNode.ChildNodes.Count; t++)
                                {
                                    XmlNode currentFindNode = tempXnNode.ChildNodes[t];
                                    if (currentFindNode.Attributes["Xh"].Value == compareXmlNodeAttr)
                                    {
                                        return currentFindNode;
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
        /// 措施项目清单二-组织措施项目清单
        /// </summary>
        /// <param name="checkRootNode">检查的根节点</param>
        /// <param name="compareXmlNodeAttr">节点关键字段</param>
        /// <returns></returns>
        private XmlNode GetCsxm2FromDataEntity(XmlNode checkRootNode, string compareXmlNodeAttr)
        {
            // Searches Csxm → Csxm2 → group → row for the first row whose Xh equals the value
            // exactly.
            for (int p = 0; p < checkRootNode.ChildNodes.Count; p++)
            {
                if (checkRootNode.ChildNodes[p].Name == "Csxm")
                {
                    XmlNode tempDataMainNode = checkRootNode.ChildNodes[p];
                    for (int q = 0; q < tempDataMainNode.ChildNodes.Count; q++)
                    {
                        XmlNode tempBlockNode = tempDataMainNode.ChildNodes[q];
                        if (tempBlockNode.Name == "Csxm2")
                        {
                            for (int r = 0; r < tempBlockNode.ChildNodes.Count; r++)
                            {
                                XmlNode itemNode = tempBlockNode.ChildNodes[r];
                                for (int s = 0; s < itemNode.ChildNodes.Count; s++)
                                {
                                    XmlNode currentFindNode = itemNode.ChildNodes[s];
                                    if (currentFindNode.Attributes["Xh"].Value == compareXmlNodeAttr)
                                    {
                                        return currentFindNode;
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
        /// 获取发包人材料供应节点
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="compareXmlNodeAttr"></param>
        /// <returns></returns>
        private XmlNode GetFbrgyclFromDataEntity(XmlNode checkRootNode, string compareXmlNodeAttr)
        {
            // Searches each Fbrgycl child for the first entry with exactly equal Clbh.
            for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
            {
                if (checkRootNode.ChildNodes[i].Name == "Fbrgycl")
                {
                    XmlNode tempNode = checkRootNode.ChildNodes[i];
                    for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                    {
                        XmlNode tempXnNode = tempNode.ChildNodes[k];
                        if (tempXnNode.Attributes["Clbh"].Value == compareXmlNodeAttr)
                        {
                            return tempXnNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取规费税金节点
        /// </summary>
        /// <param name="checkRootNode"></param>
        /// <param name="compareXmlNodeAttr"></param>
        /// <returns></returns>
        private XmlNode GetGfsjFromDataEntity(XmlNode checkRootNode, string compareXmlNodeAttr)
        {
            // Searches the direct rows of each Gfsj child for the first one with exactly equal Xh.
            for (int q = 0; q < checkRootNode.ChildNodes.Count; q++)
            {
                XmlNode tempBlockNode = checkRootNode.ChildNodes[q];

                if (tempBlockNode.Name == "Gfsj")
                {
                    for (int r = 0; r < tempBlockNode.ChildNodes.Count; r++)
                    {
                        XmlNode itemNode = tempBlockNode.ChildNodes[r];
                        if (itemNode.Attributes["Xh"].Value == compareXmlNodeAttr)
                        {
                            return itemNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取分部分项清单节点
        /// </summary>
        /// <param name="checkRootNode">需要进行检查的根节点</param>
        /// <param name="compareXmlNodeAttr">需要查询的唯一性关键字</param>
        /// <returns></returns>
        private XmlNode GetFbfxFromDataEntity(XmlNode checkRootNode, string compareXmlNodeAttr)
        {
            // Searches Qdxm for the first bill item with exactly equal Qdbm, whether inside a QdBt
            // group or standing alone; an exception is logged through OutputLog and turns into
            // null.
            try
            {
                for (int i = 0; i < checkRootNode.ChildNodes.Count; i++)
                {
                    if (checkRootNode.ChildNodes[i].Name == "Qdxm")
                    {
                        XmlNode tempNode = checkRootNode.ChildNodes[i];
                        for (int k = 0; k < tempNode.ChildNodes.Count; k++)
                        {
                            XmlNode tempXnNode;
                            XmlNode itemNode = tempNode.ChildNodes[k];
                            if (itemNode.Name == "QdBt")
                            {
                                for (int s = 0; s < itemNode.ChildNodes.Count; s++)
                                {
                                    tempXnNode = itemNode.ChildNodes[s];
                                    if (tempXnNode.Attributes["Qdbm"].Value == compareXmlNodeAttr)
                                    {
                                        return tempXnNode;
                                    }
                                }
                            }
                            else if (itemNode.Name == "Qdmx")
                            {
                                tempXnNode = itemNode;
                                if (tempXnNode.Attributes["Qdbm"].Value == compareXmlNodeAttr)
                                {
                                    return tempXnNode;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Midevan.Sys.Log.OutputLog.WriteErrorMessage("", "", err);
                return null;
            }
            return null;
        }
        /// <summary>
        /// 在清单节点中按清单编码查找
        /// </summary>
        /// <param name="qdNodeList"></param>
        /// <param name="queryValue"></param>
        /// <returns></returns>
        private XmlNode FindQdNode(XmlNodeList qdNodeList, string queryValue)
        {
            // Walks a list of QdBt groups and standalone Qdmx items: groups are searched with
            // FindNodeByAttribute on Qdbm, standalone items by trimmed Qdbm. A standalone item
            // without Qdbm ends the search with null, and an exception during the walk is logged
            // and also gives null.
            XmlNode resultNode = null;
            XmlAttribute queryXmlAttribute = null;
            try
            {
                foreach (XmlNode qdNode in qdNodeList)
                {
                    if (qdNode.Name == "QdBt")
                    {
                        resultNode = FindNodeByAttribute(qdNode.ChildNodes, "Qdbm", queryValue);
                        if (resultNode == null)
                        {
                            continue;
                        }
                        else
                        {
                            return resultNode;
                        }
                    }
                    // A QdBt group with no match falls through to the next entry, since its name
                    // is not Qdmx.
                    if (qdNode.Name == "Qdmx")
                    {
                        queryXmlAttribute = qdNode.Attributes["Qdbm"];
                        if (queryXmlAttribute == null)
                        {
                            return resultNode;
                        }
                        if (queryXmlAttribute.Value.Trim() == queryValue.Trim())
                        {
                            return qdNode;
                        }
                    }
                }
                return resultNode;
            }
            catch (Exception err)
            {
                Midevan.Sys.Log.OutputLog.WriteErrorMessage("", "", err);
                return resultNode;
            }
        }

        /// <summary>
        /// 按单位工程编号获取单位工程节点
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="dwgcbh"></param>
        /// <returns></returns>
        private XmlNode GetGcxxNode(XmlDocument xmlFile, string dwgcbh)
        {
            // Same Dwgcbh lookup as GetNodeFromPreExcel, usable on either document.
            if (xmlFile != null && dwgcbh != "")
            {
                XmlNode mainNode = xmlFile.DocumentElement.SelectSingleNode("JingJiBiao");

                for (int i = 0; i < mainNode.ChildNodes.Count; i++)
                {
                    if (mainNode.ChildNodes[i].Name == "Gcxx" && mainNode.ChildNodes[i].Attributes["Dwgcbh"].Value == dwgcbh)
                    {
                        return mainNode.ChildNodes[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 单位工程费汇总表金额合计
        /// </summary>
        /// <param name="fywjNode"></param>
        /// <returns></returns>
        private double SumFywjJe(XmlNode fywjNode)
        {
            // Adds Je of fee-summary rows with Fyxlb 1 to 5; rows with any other Fyxlb, including
            // an empty one, are left out.
            double total = 0.0;
            for (int i = 0; i < fywjNode.ChildNodes.Count; i++)
            {
                string fyxlb = fywjNode.ChildNodes[i].Attributes["Fyxlb"].Value;
                if (fyxlb == "1" || fyxlb == "2" || fyxlb == "3" || fyxlb == "4" || fyxlb == "5")
                {
                    total += Convert.ToDouble(fywjNode.ChildNodes[i].Attributes["Je"].Value);
                }
            }
            return total;
        }

        /// <summary>
        /// 获取单位工程费汇总表中某类费用的金额与暂估价
        /// </summary>
        /// <param name="fywjNode"></param>
        /// <param name="fyxlb"></param>
        /// <param name="je"></param>
        /// <param name="zgj"></param>
        private void GetFywjJeAndZgj(XmlNode fywjNode, string fyxlb, ref double je, ref double zgj)
        {
            // Both outputs are reset first, so a missing category yields 0 and 0; otherwise the
            // first row with that Fyxlb supplies Je and Zgj.
            je = 0.0;
            zgj = 0.0;
            for (int i = 0; i < fywjNode.ChildNodes.Count; i++)
            {
                if (fywjNode.ChildNodes[i].Attributes["Fyxlb"].Value == fyxlb)
                {
                    je = Convert.ToDouble(fywjNode.ChildNodes[i].Attributes["Je"].Value);
                    zgj = Convert.ToDouble(fywjNode.ChildNodes[i].Attributes["Zgj"].Value);
                    return;
                }
            }
        }

        /// <summary>
        /// 获取人材机的编码与名称
        /// </summary>
        /// <param name="rcjId"></param>
        /// <param name="rcjhzNode"></param>
        /// <returns></returns>
        private string GetRcjFromItemNode(string rcjId, XmlNode rcjhzNode)
        {
            // Returns RcjBm and Mc joined by a space for the first Rcjhz row with this RcjId, or
            // the id itself when none matches.
            string result = rcjId;
            for (int i = 0; i < rcjhzNode.ChildNodes.Count; i++)
            {
                if (rcjhzNode.ChildNodes[i].Attributes["RcjId"].Value == rcjId)
                {
                    return rcjhzNode.ChildNodes[i].Attributes["RcjBm"].Value + " " + rcjhzNode.ChildNodes[i].Attributes["Mc"].Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取节点属性值，属性不存在时返回空字符串
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        private string GetAttributeValue(XmlNode node, string attributeName)
        {
            // Makes a missing attribute and an empty value look the same to callers, which compare
            // the returned text directly.
            string value = "";
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                value = attribute.Value;
            }
            return value;
        }
        #endregion util

        #region 读写文件

        private XmlDocument GetXmlFromPath(string xmlFilePath)
        {
            // Returns null when the path is empty or no file exists there; otherwise Load parses
            // the file, and a malformed file makes Load throw.
            XmlDocument xmlDocument = null;
            if (xmlFilePath != "" && System.IO.File.Exists(xmlFilePath))
            {
                xmlDocument = new XmlDocument(); 
                xmlDocument.Load(xmlFilePath);
            }
            return xmlDocument;
        }

        #endregion 


        #region 表格数据展示

        /// <summary>
        /// 返回结果表格
        /// </summary>
        /// <returns>datatable</returns>
        private System.Data.DataTable CreateDataTableStruct()
        {
            // Column names are the keys addDataTable fills; the captions hold the display headers.
            System.Data.DataTable dataTable = new System.Data.DataTable("MyTable");
            DataColumn dataColumn = new DataColumn("Project");
            dataColumn.Caption = "工程名称";
            DataColumn dataColumn1 = new DataColumn("Catalog");
            dataColumn1.Caption = "分类";
            DataColumn dataColumn2 = new DataColumn("Cause");
            dataColumn2.Caption = "原因";
            DataColumn dataColumn3 = new DataColumn("Item");
            dataColumn3.Caption = "项目";
            DataColumn dataColumn4 = new DataColumn("Prompt");
            dataColumn4.Caption = "错误提示";
            // 列添加给表格
            dataTable.Columns.Add(dataColumn);
            dataTable.Columns.Add(dataColumn1);
            dataTable.Columns.Add(dataColumn2);
            dataTable.Columns.Add(dataColumn3);
            dataTable.Columns.Add(dataColumn4);
            return dataTable;
        }

        /// <summary>
        /// 添加返回数据到表格
        /// </summary>
        /// <param name="project"></param>
        /// <param name="catalog"></param>
        /// <param name="cause"></param>
        /// <param name="item"></param>
        /// <param name="prompt"></param>
        private void addDataTable(string project, string catalog, string cause, string item, string prompt)
        {
            // Writes to the dataTable field, which only CheckXML sets and clears, so calls are
            // valid only while CheckXML runs.
            DataRow dataRow = this.dataTable.NewRow();
            dataRow["Project"] = project;
            dataRow["Catalog"] = catalog;
            dataRow["Cause"] = cause;
            dataRow["Item"] = item;
            dataRow["Prompt"] = prompt;
            this.dataTable.Rows.Add(dataRow);
        }
        #endregion 


        #region 计算判断
        /// <summary>
       ///  验证计算误差
        /// </summary>
        /// <param name="first"></param>
        /// <param name="sencond"></param>
        /// <returns></returns>
        bool IsEQ(double first, double sencond)
        {
            // Example with differenceValue 0.1: type 1 accepts 100 and 100.05 (difference 0.05);
            // type 2 divides the difference by first, so 100 and 105 give 0.05 and pass. In type 2
            // two values both within 0.0001 of zero are equal, while first 0 with a non-zero
            // second divides by zero, gives infinity and fails.
            if (this.differenceCalculateType == 1)
                return (Math.Abs(first - sencond) < differenceValue);
            else if (this.differenceCalculateType == 2)
                return (Math.Abs(first) <= 0.0001 && Math.Abs(sencond) <= 0.0001) 
                    || (Math.Abs((first - sencond) / first) < differenceValue) ;
            return false;
        }

        /// <summary>
        /// 将暂存的记录写入表格
        /// </summary>
        private void addSingelMessageMsg()
        {
            // Pops every queued message into the table, newest first; parentCount is read before
            // the loop because Pop shrinks the stack. The four-string overload pushes with the
            // LocalMsg current at push time, so the unit label is fixed when queued.
            int parentCount = parentMsg.Count;
            for (int i = 0; i < parentCount; i++)
            { 
                // 参数定义： 位置文件，位置门类，原因，项目标签，提示信息
                string[] tempInfo = parentMsg.Pop();

                addDataTable(tempInfo[0], tempInfo[1], tempInfo[2], tempInfo[3], tempInfo[4]);
            } 
        }

        /// <summary>
        /// 输入栈
        /// </summary>
        /// <param name="Catalog"></param>
        /// <param name="Cause"></param>
        /// <param name="Item"></param>
        /// <param name="tempNodePromptMsg"></param>
        private void addSingelMessageMsg(string Catalog, string Cause, string Item, string tempNodePromptMsg)
        {
            // 参数定义： 位置文件，位置门类，原因，项目标签，提示信息
            parentMsg.Push(new string[] { LocalMsg, Catalog, Cause, Item, tempNodePromptMsg });
        }
        private double GetAttValue(string attributeValue)
        { 
            return attributeValue == "0" || attributeValue == "" ? 0.0:Math.Abs(Convert.ToDouble(attributeValue));
        }
        #endregion 
    }
}
