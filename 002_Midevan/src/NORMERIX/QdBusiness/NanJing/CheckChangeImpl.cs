/*
 * Compares two bill-of-quantities XML documents unit by unit and fills a DataTable with one row
 * per difference, marked 增项, 减项 or 内容变更. CheckXML pairs each Gcxx unit of xmlFile with the
 * xmlPreFile unit that has the same Dwgcbh, then runs the section comparers in a fixed order. Each
 * comparer sets currentTable, walks the xmlFile children, looks up the xmlPreFile counterpart by a
 * key attribute, and records additions or changed fields. Every successful lookup stamps
 * used="true" on the xmlPreFile node, so a second pass over that side reports the unmarked nodes
 * as removals. Most sections push rows onto pendingRows and flush them with 保存暂存行 before the next
 * section starts; unit-level and fee-summary rows go straight into the table.
 */
using System;
using System.Xml;
using System.Data;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Collections.Generic;

namespace NORMERIX.QdBusiness.NanJing
{
    /// <summary>
    /// The fields carry state between the calls made during one CheckXML run: target table, section
    /// name, unit name and pending rows. Calls on one instance therefore share that state and
    /// cannot overlap.
    /// </summary>
    public class CheckChangeImpl
    {
        /// <summary>
        /// Catalog name copied into every row recorded while a section runs. Each section assigns
        /// it before comparing, and pending rows capture it at push time, so a later assignment
        /// does not alter rows already pushed.
        /// </summary>
        private string currentTable;
        /// <summary>
        /// Table that 增加行记录 writes into. CheckXML points it at the new result table at the start
        /// and sets it back to null at the end, so the row methods only work during a CheckXML
        /// call.
        /// </summary>
        private DataTable infoModel;
        /// <summary>
        /// Row-title prefixes read by CompareTreeTable, itemPrefix for items and titlePrefix for
        /// headings. They are instance state, so each section must set them before calling
        /// CompareTreeTable: CompareWorkItems sets "清单"/"分部 " and CompareMeasures sets
        /// "措施 "/"标题 ". The call order in CheckXML keeps each section with its own prefixes.
        /// </summary>
        private string itemPrefix = "清单";
        private string titlePrefix = "分部";
        /// <summary>
        /// Each entry is eight strings in ctlBuildModelTable column order. Sections walk children
        /// last-to-first and push, so popping in 保存暂存行 restores first-to-last order: items A, B, C
        /// are pushed as C, B, A and come out A, B, C.
        /// </summary>
        private Stack<string[]> pendingRows = new Stack<string[]>();
        /// <summary>
        /// Project value of each row written by the section comparers. CheckXML sets it per unit to
        /// "Dwgcmc Dwgcbh" trimmed, so name "U" with an empty number gives "U".
        /// </summary>
        private string currentUnitName = "";
        /// <summary>
        /// Compares one level of a heading/item tree and recurses into headings. Children named
        /// Qdmx or Csxm2Mx are leaves compared on comFields; any other child is a heading, compared
        /// on Xh, Je and Zgj after its subtree. Qdmx nodes are matched by Qdbm and all others by
        /// Mc, only among direct children of currentComNode with the same element name. With
        /// currentComNode null nothing is recorded at this level or below, so a heading added in
        /// xmlFile yields one 增项 row and none for its contents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareTreeTable(XmlNode preComNode, XmlNode currentComNode, string itemKey, string[] comFields, string[] comCols)
        {
            int i;
            string itemName;
            // Headings are compared on sequence number, amount and estimated price, the same three
            // fields whether the heading is QdBt or Csxm2Bt.
            string[] titleFields = { "Xh", "Je", "Zgj" };
            string[] titleCols = { "序号", "金额", "暂估价" };
            // The reverse walk plus the stack gives forward output order once 保存暂存行 pops the rows.
            for (i = preComNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                XmlNode child = preComNode.ChildNodes[i];
                string keyAttr = child.Name == "Qdmx" ? "Qdbm" : "Mc";
                // Each child must carry its key attribute, since Attributes[keyAttr] is null
                // otherwise and .Value throws. A hit is marked used on the xmlPreFile side. With
                // duplicate keys the first sibling matches every time, so the later sibling stays
                // unmarked and is reported as removed.
                XmlNode match = FindChild(currentComNode, child.Name, keyAttr, child.Attributes[keyAttr].Value);
                if (child.Name == "Qdmx" || child.Name == "Csxm2Mx")
                {
                    // The title is the section prefix plus the key: Qdbm "A1" under work items
                    // gives "清单A1", and Mc "A1" under measures gives "措施 A1".
                    string itemTitle = string.Format("{0}{1}", itemPrefix, child.Attributes[keyAttr].Value);
                    // A non-null currentComNode with no match means the node exists only in
                    // xmlFile. When currentComNode is null the whole level is unpaired and nothing
                    // is reported.
                    if (currentComNode != null && match == null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            // Builds the Other text as label:value pairs, each followed by a
                            // space, e.g. "序号:3 名称:X " for the first two fields. A missing
                            // attribute contributes an empty value.
                            itemName += "" + comCols[j] + ":" + 取属性值(child, comFields[j]) + " ";
                        }
                        暂存增项(currentTable, itemTitle, itemName);
                    }
                    else if (match != null)
                    {
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            // Values are compared as strings, so "1.0" and "1" differ, while a
                            // missing attribute equals an empty one. The old value comes from the
                            // xmlPreFile match and the new value from xmlFile. Field rows are
                            // pushed in field order, so after popping, an item's changed fields
                            // appear last field first.
                            if (取属性值(child, comFields[j]) != 取属性值(match, comFields[j]))
                            {
                                暂存内容变更(currentTable, itemTitle, comCols[j], 取属性值(match, comFields[j]), 取属性值(child, comFields[j]));
                            }
                        }
                    }
                }
                else
                {
                    // The subtree is compared before the heading row is pushed, so after popping,
                    // the heading's row precedes its children's rows. When match is null the
                    // recursive call records nothing.
                    CompareTreeTable(child, match, itemKey, comFields, comCols);
                    string itemTitle = string.Format("{0}{1}", titlePrefix, child.Attributes[keyAttr].Value);
                    if (currentComNode != null && match == null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < titleFields.Length; j++)
                        {
                            itemName += "" + titleCols[j] + ":" + 取属性值(child, titleFields[j]) + " ";
                        }
                        暂存增项(currentTable, itemTitle, itemName);
                    }
                    else if (match != null)
                    {
                        for (int j = 0; j < titleFields.Length; j++)
                        {
                            if (取属性值(child, titleFields[j]) != 取属性值(match, titleFields[j]))
                            {
                                暂存内容变更(currentTable, itemTitle, titleCols[j], 取属性值(match, titleFields[j]), 取属性值(child, titleFields[j]));
                            }
                        }
                    }
                }
            }
            // Second pass over the xmlPreFile side. Children left without used="true" had no
            // counterpart in xmlFile and become 减项. Only this level is scanned: children of an
            // unmatched heading are not listed separately, while children of matched headings are
            // covered by the recursive call above.
            if (currentComNode != null)
            {
                string[] fields = null;
                string[] cols = null;
                for (i = currentComNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    XmlNode child = currentComNode.ChildNodes[i];
                    if (取属性值(child, "used") != "true")
                    {
                        string key = 取属性值(child, child.Name == "Qdmx" ? "Qdbm" : "Mc");
                        string title = null;
                        // Removal titles use fixed prefixes for all four node types. These match
                        // what the itemPrefix and titlePrefix values set by CompareWorkItems and
                        // CompareMeasures produce for additions.
                        switch (child.Name)
                        {
                            case "Csxm2Bt":
                                fields = titleFields;
                                cols = titleCols;
                                title = "标题 " + key;
                                break;
                            case "Csxm2Mx":
                                fields = comFields;
                                cols = comCols;
                                title = "措施 " + key;
                                break;
                            case "QdBt":
                                fields = titleFields;
                                cols = titleCols;
                                title = "分部 " + key;
                                break;
                            case "Qdmx":
                                fields = comFields;
                                cols = comCols;
                                title = "清单" + key;
                                break;
                        }
                        itemName = string.Empty;
                        for (int j = 0; j < fields.Length; j++)
                        {
                            itemName += "" + cols[j] + ":" + 取属性值(child, fields[j]) + " ";
                        }
                        暂存减项(currentTable, title, itemName);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the two measure tables in order, Csxm1 through CompareMeasureList and Csxm2 through
        /// CompareTreeTable, flushing after each so table 一 rows precede table 二 rows. Both units
        /// must contain Csxm when present: SelectSingleNode returns null and the chained call
        /// throws otherwise. The prefixes set here stay set after return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareMeasures(XmlNode preDw, XmlNode curDw)
        {
            XmlNode curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Csxm").SelectSingleNode("Csxm1");
            }
            // Table 一 ignores the prefix fields, because CompareMeasureList builds its titles from
            // its own local prefixes.
            currentTable = "措施项目清单与计价表（一）";
            CompareMeasureList(preDw.SelectSingleNode("Csxm").SelectSingleNode("Csxm1"), curNode);
            保存暂存行();
            currentTable = "措施项目清单与计价表（二）";
            titlePrefix = "标题 ";
            itemPrefix = "措施 ";
            // Reset so that a missing xmlPreFile unit leaves null rather than the Csxm1 node found
            // above.
            curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Csxm").SelectSingleNode("Csxm2");
            }
            XmlNode preNode = preDw.SelectSingleNode("Csxm").SelectSingleNode("Csxm2");
            string itemkey = "Cs";
            string[] fields = { "Xh", "Xmtz", "Gcnr", "Jsgz", "Dw", "Sl" };
            string[] cols = { "序号", "项目特征", "工程内容", "计算规则", "单位", "数量" };
            CompareTreeTable(preNode, curNode, itemkey, fields, cols);
            保存暂存行();
        }
        /// <summary>
        /// Work items are a tree of QdBt headings and Qdmx items. This method resets the prefixes,
        /// which CompareMeasures may have changed for an earlier unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareWorkItems(XmlNode preDw, XmlNode curDw)
        {
            currentTable = "分部分项工程量清单与计价表";
            titlePrefix = "分部 ";
            itemPrefix = "清单";
            XmlNode curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Qdxm");
            }
            // The xmlFile unit must contain Qdxm; with a null preNode, CompareTreeTable throws on
            // its first access to ChildNodes.
            XmlNode preNode = preDw.SelectSingleNode("Qdxm");
            string itemkey = "Qd";
            string[] fields = { "Xh", "Mc", "Xmtz", "Gcnr", "Jsgz", "Dw", "Sl" };
            string[] cols = { "序号", "名称", "项目特征", "工程内容", "计算规则", "单位", "数量" };
            CompareTreeTable(preNode, curNode, itemkey, fields, cols);
            保存暂存行();
        }
        /// <summary>
        /// Flat comparison of Fbrgycl rows keyed and titled by Clbh. CheckXML passes the xmlFile
        /// unit as preDw, so the guard passes on those calls. When that unit lacks Fbrgycl,
        /// CompareTable reports nothing, including rows that exist only in xmlPreFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareOwnerMaterials(XmlNode preDw, XmlNode curDw)
        {

            if (preDw != null)
            {
                currentTable = "发包人供应材料一览表";
                XmlNode curNode = null;
                if (curDw != null)
                {
                    curNode = curDw.SelectSingleNode("Fbrgycl");
                }
                XmlNode preNode = preDw.SelectSingleNode("Fbrgycl");
                string itemkey = "Clbh";
                string[] fields = { "Xh", "RcjId", "Mc", "Ggxh", "Dw", "Dj", "Bz" };
                string[] cols = { "序号", "资源Id", "名称", "规格型号", "单位", "单价", "备注" };
                CompareTable(preNode, curNode, itemkey, fields, cols);
                保存暂存行();
            }
        }
        /// <summary>
        /// Here fywj is the xmlFile unit's Fywj and curDw is the xmlPreFile unit. Rows go straight
        /// into the table without the pending stack, so they keep forward document order. Nothing
        /// is reported unless both sides exist and the xmlPreFile unit has Fywj.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareFeeSummary(XmlNode preDw, XmlNode curDw, XmlNode fywj)
        {
            // preDw is not read. If either the xmlFile Fywj or the xmlPreFile unit is missing, the
            // whole section is skipped.
            if (fywj != null && curDw != null)
            {
                XmlNode preFywj = curDw.SelectSingleNode("Fywj");
                if (preFywj != null)
                {
                    int i;
                    string itemName;
                    // Only the sequence number and fee category are compared, so other attributes
                    // of a fee row can differ without producing a row.
                    string[] comFields = { "Xh", "Fyxlb" };
                    string[] comCols = { "序号", "费用类别" };
                    // Walks forward and writes directly, so additions and changes appear in
                    // document order. Counterparts are looked up as FywjMx by Mc, whatever the
                    // xmlFile child is named.
                    for (i = 0; i < fywj.ChildNodes.Count; i++)
                    {
                        XmlNode feeNode = fywj.ChildNodes[i];
                        XmlNode preFeeNode = FindChild(preFywj, "FywjMx", "Mc", feeNode.Attributes["Mc"].Value);
                        if (preFeeNode == null)
                        {
                            itemName = string.Empty;
                            for (int j = 0; j < comFields.Length; j++)
                            {
                                itemName += "" + comCols[j] + ":" + 取属性值(feeNode, comFields[j]) + " ";
                            }
                            增项保存数据("单位工程费汇总表", feeNode.Attributes["Mc"].Value, itemName);
                        }
                        else
                        {
                            itemName = string.Empty;
                            for (int j = 0; j < comFields.Length; j++)
                            {
                                if (取属性值(feeNode, comFields[j]) != 取属性值(preFeeNode, comFields[j]))
                                {
                                    内容变更保存数据("单位工程费汇总表", feeNode.Attributes["Mc"].Value, comCols[j], 取属性值(preFeeNode, comFields[j]), 取属性值(feeNode, comFields[j]));
                                }
                            }
                        }
                    }
                    if (preFywj != null)
                    {
                        // The leftover scan runs last-to-first and writes directly, so unmatched
                        // xmlPreFile rows appear in reverse document order, after all additions
                        // and changes of this table.
                        for (i = preFywj.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            if (取属性值(preFywj.ChildNodes[i], "used") != "true")
                            {
                                itemName = string.Empty;
                                for (int j = 0; j < comFields.Length; j++)
                                {
                                    itemName += "" + comCols[j] + ":" + 取属性值(preFywj.ChildNodes[i], comFields[j]) + " ";
                                }
                                减项保存数据("单位工程费汇总表", preFywj.ChildNodes[i].Attributes["Mc"].Value, itemName);
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Gfsj table, flushed before CompareOwnerMaterials starts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareFeesAndTaxes(XmlNode preDw, XmlNode curDw)
        {
            currentTable = "规费税金项目清单与计价表";
            XmlNode curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Gfsj");
            }
            CompareFeeTaxItems(preDw.SelectSingleNode("Gfsj"), curNode);
            保存暂存行();
        }
        /// <summary>
        /// Recursive comparison of Csxm1. Csxm1Bt children are headings compared on Xh only; every
        /// other child is an item compared on six fields. All are matched by Mc among same-named
        /// siblings. Titles use the local prefixes "标题 " and "措施 ", not the instance fields. A null
        /// preComNode records nothing, so rows that exist only in xmlPreFile at that level are not
        /// reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareMeasureList(XmlNode preComNode, XmlNode currentComNode)
        {
            if (preComNode != null)
            {
                int i;
                string itemName;
                string[] comFields;
                string[] comCols;
                string[] comFields1 = { "Xh" };
                string[] comCols1 = { "序号" };
                string[] comFields2 = { "Xh", "Dw", "Js", "Jsjc", "Fl", "Xmlb" };
                string[] comCols2 = { "序号", "单位", "计算基数", "计算基础", "费率", "项目类别" };
                comFields = null;
                comCols = null;
                string strTitlePrefix = "标题 ";
                string strItemPrefix = "措施 ";
                string title = null;
                for (i = preComNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    // currentComNode may be null. FindChild then returns null, which leaves only the
                    // removal/addition logic to decide.
                    XmlNode matchNode = FindChild(currentComNode, preComNode.ChildNodes[i].Name, "Mc", preComNode.ChildNodes[i].Attributes["Mc"].Value);
                    if (preComNode.ChildNodes[i].Name == "Csxm1Bt")
                    {
                        comFields = comFields1;
                        comCols = comCols1;
                        title = strTitlePrefix + preComNode.ChildNodes[i].Attributes["Mc"].Value;
                        // The heading's contents are pushed before the heading row, so the heading
                        // pops ahead of them. With matchNode null the inner call sees a null
                        // current side and records nothing inside.
                        CompareMeasureList(preComNode.ChildNodes[i], matchNode);
                    }
                    else
                    {
                        comFields = comFields2;
                        comCols = comCols2;
                        title = strItemPrefix + preComNode.ChildNodes[i].Attributes["Mc"].Value;
                        string csvalue = preComNode.ChildNodes[i].Attributes["Xmlb"].Value;
                    }
                    if (currentComNode != null && matchNode == null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            itemName += "" + comCols[j] + ":" + 取属性值(preComNode.ChildNodes[i], comFields[j]) + " ";
                        }
                        暂存增项(currentTable, title, itemName);
                    }
                    else if (matchNode != null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            if (取属性值(preComNode.ChildNodes[i], comFields[j]) != 取属性值(matchNode, comFields[j]))
                            {
                                暂存内容变更(currentTable, title, comCols[j], 取属性值(matchNode, comFields[j]), 取属性值(preComNode.ChildNodes[i], comFields[j]));
                            }
                        }
                    }
                }
                if (currentComNode != null)
                {
                    // Same leftover scan as in CompareTreeTable: a removed Csxm1Bt becomes one
                    // row, without its contents.
                    for (i = currentComNode.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (取属性值(currentComNode.ChildNodes[i], "used") != "true")
                        {
                            if (currentComNode.ChildNodes[i].Name == "Csxm1Bt")
                            {
                                comFields = comFields1;
                                comCols = comCols1;
                                title = strTitlePrefix + currentComNode.ChildNodes[i].Attributes["Mc"].Value;
                            }
                            else
                            {
                                comFields = comFields2;
                                comCols = comCols2;
                                title = strItemPrefix + currentComNode.ChildNodes[i].Attributes["Mc"].Value;
                            }
                            itemName = string.Empty;
                            for (int j = 0; j < comFields.Length; j++)
                            {
                                itemName += "" + comCols[j] + ":" + 取属性值(currentComNode.ChildNodes[i], comFields[j]) + " ";
                            }
                            暂存减项(currentTable, title, itemName);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Flat comparison keyed by itemKey. The key value also serves as the row title with no
        /// prefix, so Clbh "M1" gives title "M1". Every child on both sides must carry itemKey. A
        /// null preComNode skips the table entirely, and a null currentComNode skips additions and
        /// removals alike.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareTable(XmlNode preComNode, XmlNode currentComNode, string itemKey, string[] comFields, string[] comCols)
        {
            if (preComNode != null)
            {

                string itemName;
                string itemTitle;
                for (int i = preComNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    XmlNode matchNode = FindChild(currentComNode, preComNode.ChildNodes[i].Name, itemKey, preComNode.ChildNodes[i].Attributes[itemKey].Value);
                    itemTitle = preComNode.ChildNodes[i].Attributes[itemKey].Value;
                    if (currentComNode != null && matchNode == null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            itemName += "" + comCols[j] + ":" + 取属性值(preComNode.ChildNodes[i], comFields[j]) + " ";
                        }
                        暂存增项(currentTable, itemTitle, itemName);
                    }
                    else if (matchNode != null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            if (取属性值(preComNode.ChildNodes[i], comFields[j]) != 取属性值(matchNode, comFields[j]))
                            {
                                暂存内容变更(currentTable, itemTitle, comCols[j], 取属性值(matchNode, comFields[j]), 取属性值(preComNode.ChildNodes[i], comFields[j]));
                            }
                        }
                    }
                }
                if (currentComNode != null)
                {
                    for (int i = currentComNode.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        // Nodes without the used mark were never returned by FindChild above, so
                        // they exist only in xmlPreFile.
                        if (取属性值(currentComNode.ChildNodes[i], "used") != "true")
                        {
                            itemTitle = currentComNode.ChildNodes[i].Attributes[itemKey].Value;
                            itemName = string.Empty;
                            for (int j = 0; j < comFields.Length; j++)
                            {
                                itemName += "" + comCols[j] + ":" + 取属性值(currentComNode.ChildNodes[i], comFields[j]) + " ";
                            }
                            暂存减项(currentTable, itemTitle, itemName);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Flat Qtxm comparison keyed and titled by Mc, following the same add/change/leftover
        /// pattern as CompareTable with fixed fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareOtherItems(XmlNode preDw, XmlNode curDw)
        {
            if (preDw != null)
            {
                int i;
                string itemName;
                string itemTitle;
                string[] comFields = { "Xh", "Dw", "Je", "Bz", "Xmlb" };
                string[] comCols = { "序号", "单位", "金额", "备注", "项目类别" };
                for (i = preDw.ChildNodes.Count - 1; i >= 0; i--)
                {
                    XmlNode matchNode = FindChild(curDw, preDw.ChildNodes[i].Name, "Mc", preDw.ChildNodes[i].Attributes["Mc"].Value);
                    itemTitle = preDw.ChildNodes[i].Attributes["Mc"].Value;
                    if (curDw != null && matchNode == null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            itemName += "" + comCols[j] + ":" + 取属性值(preDw.ChildNodes[i], comFields[j]) + " ";
                        }
                        暂存增项(currentTable, itemTitle, itemName);
                    }
                    else if (matchNode != null)
                    {
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            if (取属性值(preDw.ChildNodes[i], comFields[j]) != 取属性值(matchNode, comFields[j]))
                            {
                                暂存内容变更(currentTable, itemTitle, comCols[j], 取属性值(matchNode, comFields[j]), 取属性值(preDw.ChildNodes[i], comFields[j]));
                            }
                        }
                    }
                }
                if (curDw != null)
                {
                    for (i = curDw.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (取属性值(curDw.ChildNodes[i], "used") != "true")
                        {
                            itemTitle = "";
                            if (curDw.ChildNodes[i] != null)
                            {
                                itemTitle = curDw.ChildNodes[i].Attributes["Mc"].Value;
                            }
                            else
                            {
                                itemTitle = (curDw.ChildNodes[i].Attributes["Xh"].Value) + " " + (curDw.ChildNodes[i].Attributes["Mc"].Value);
                            }
                            itemName = string.Empty;
                            for (int j = 0; j < comFields.Length; j++)
                            {
                                itemName += "" + comCols[j] + ":" + 取属性值(curDw.ChildNodes[i], comFields[j]) + " ";
                            }
                            暂存减项(currentTable, itemTitle, itemName);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs five sub-tables in fixed order, each with its own currentTable and its own flush,
        /// so rows are grouped per table. The xmlFile unit must contain Jrg; the other sub-tables
        /// accept a missing node on either side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareOtherTables(XmlNode preDw, XmlNode curDw)
        {
            currentTable = "其他项目清单与计价表";
            XmlNode curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Qtxm");
            }
            CompareOtherItems(preDw.SelectSingleNode("Qtxm"), curNode);
            保存暂存行();
            currentTable = "暂列金额明细表";
            // Reset before each lookup, so a missing xmlPreFile unit leaves null instead of the
            // previous sub-table's node.
            curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Zlje");
            }
            string[] fields1 = { "Xh", "Dw", "Zdje", "Bz" };
            string[] cols1 = { "序号", "单位", "暂定金额", "备注" };
            CompareTable(preDw.SelectSingleNode("Zlje"), curNode, "Mc", fields1, cols1);
            保存暂存行();
            currentTable = "材料暂估价格表";
            curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Clzg");
            }
            string[] fields2 = { "Xh", "RcjId", "Mc", "Dw", "Ggxh", "Dj", "Bz" };
            string[] cols2 = { "序号", "资源ID", "名称", "单位", "规格型号", "单价", "备注" };
            CompareTable(preDw.SelectSingleNode("Clzg"), curNode, "Clbh", fields2, cols2);
            保存暂存行();
            currentTable = "专业工程暂估价格表";
            curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Zygczg");
            }
            string[] fields3 = { "Xh", "Gcnr", "Je", "Bz" };
            string[] cols3 = { "序号", "工程内容", "金额", "备注" };
            CompareTable(preDw.SelectSingleNode("Zygczg"), curNode, "Mc", fields3, cols3);
            保存暂存行();
            currentTable = "计日工表";
            XmlNode curJrgNode = null;
            if (curDw != null)
            {
                curJrgNode = curDw.SelectSingleNode("Jrg");
            }
            XmlNode item;
            string[] fields;
            string[] cols;
            // Jrg has two levels. Each xmlFile heading is paired with a JrgBt of xmlPreFile by Xh,
            // and its rows are compared by Xh through CompareTable. Headings produce no rows of
            // their own, so an unpaired heading only means its rows are skipped. All headings
            // share one flush; because they are visited last-to-first, the first heading's rows
            // come out first.
            for (int i = preDw.SelectSingleNode("Jrg").ChildNodes.Count - 1; i >= 0; i--)
            {
                item = preDw.SelectSingleNode("Jrg").ChildNodes[i];
                curNode = null;
                if (curJrgNode != null)
                {
                    curNode = FindChild(curJrgNode, "JrgBt", "Xh", item.Attributes["Xh"].Value);
                }
                fields = new string[] { "Xh", "Dw", "Zdsl" };
                cols = new string[] { "序号", "单位", "暂定数量" };
                CompareTable(item, curNode, "Xh", fields, cols);
            }
            保存暂存行();
            currentTable = "总承包服务费计价表";
            curNode = null;
            if (curDw != null)
            {
                curNode = curDw.SelectSingleNode("Zcbfwf");
            }
            string[] fields4 = { "Xh", "Xmjz", "Fwnr", "Fl", "Je" };
            string[] cols4 = { "序号", "项目价值", "范围内容", "费率", "金额" };
            CompareTable(preDw.SelectSingleNode("Zcbfwf"), curNode, "Mc", fields4, cols4);
            保存暂存行();
        }
        /// <summary>
        /// Flat Gfsj comparison keyed and titled by Mc. Additions and removals cover every child,
        /// but field changes are checked only for GfsjMx nodes. Other matched nodes produce no row
        /// and, since they are marked used, no removal either.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompareFeeTaxItems(XmlNode preDw, XmlNode curDw)
        {
            if (preDw != null)
            {
                int i;
                string itemName;
                string[] comFields = { "Xh", "Qfjs", "Jsjc", "Fl", "Je", "Fyxlb" };
                string[] comCols = { "序号", "取费基数", "计算基础", "费率", "金额", "费用项类别" };
                for (i = preDw.ChildNodes.Count - 1; i >= 0; i--)
                {

                    XmlNode matchNode = FindChild(curDw, preDw.ChildNodes[i].Name, "Mc", preDw.ChildNodes[i].Attributes["Mc"].Value);
                    string itemTitle = preDw.ChildNodes[i].Attributes["Mc"].Value;
                    if (curDw != null && matchNode == null)
                    {
                        itemName = string.Empty;
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            itemName += "" + comCols[j] + ":" + 取属性值(preDw.ChildNodes[i], comFields[j]) + " ";
                        }
                        暂存增项(currentTable, itemTitle, itemName);
                    }
                    else if (matchNode != null && preDw.ChildNodes[i].Name == "GfsjMx")
                    {
                        for (int j = 0; j < comFields.Length; j++)
                        {
                            if (取属性值(preDw.ChildNodes[i], comFields[j]) != 取属性值(matchNode, comFields[j]))
                            {
                                暂存内容变更(currentTable, itemTitle, comCols[j], 取属性值(matchNode, comFields[j]), 取属性值(preDw.ChildNodes[i], comFields[j]));
                            }
                        }
                    }
                }
                if (curDw != null)
                {
                    for (i = curDw.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (取属性值(curDw.ChildNodes[i], "used") != "true")
                        {
                            itemName = string.Empty;
                            for (int j = 0; j < comFields.Length; j++)
                            {
                                itemName += "" + comCols[j] + ":" + 取属性值(curDw.ChildNodes[i], comFields[j]) + " ";
                            }
                            暂存减项(currentTable, curDw.ChildNodes[i].Attributes["Mc"].Value, itemName);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when no difference row was written; errorDataTable is replaced by a fresh
        /// table holding every difference. Units are paired by Dwgcbh, and within a unit the
        /// sections run in the order below. If xmlPreFile is null no unit is paired and no row is
        /// written, so the result is true. Lookups write used="true" onto nodes of xmlPreFile, and
        /// those marks are not removed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckXML(XmlDocument xmlFile, XmlDocument xmlPreFile, ref DataTable errorDataTable)
        {
            errorDataTable = ctlBuildModelTable();
            infoModel = errorDataTable;
            int i;
            XmlNode curDjb;
            XmlNode curDw;
            // Both documents need a JingJiBiao element under the root element; a null here throws
            // on the next access.
            curDjb = xmlFile.DocumentElement.SelectSingleNode("JingJiBiao");
            string titleName = curDjb.Attributes["Xmmc"].Value;
            for (i = 0; i < curDjb.ChildNodes.Count; i++)
            {
                if (curDjb.ChildNodes[i].Name == "Gcxx")
                {
                    curDw = curDjb.ChildNodes[i];
                    // An empty Dwgcbh never pairs because FindUnit rejects it. Such a unit is
                    // reported as added here, and in the later pass any xmlPreFile unit with an
                    // empty number is reported as removed. Units sharing a number pair with the
                    // same xmlPreFile unit, whose used marks carry over into the next comparison.
                    XmlNode oldDw = FindUnit(xmlPreFile, curDw.Attributes["Dwgcbh"].Value);
                    currentUnitName = (curDw.Attributes["Dwgcmc"].Value + " " + curDw.Attributes["Dwgcbh"].Value).Trim();
                    // Unit-level rows are written directly with empty Project and Catalog, ahead
                    // of any of this unit's section rows. The item text joins name and number
                    // without a separator: name "U" and number "7" give "单位工程名称：U7".
                    if (xmlPreFile != null && oldDw == null)
                    {
                        增加行记录("", "", "增项", string.Format("单位工程名称：{0}", curDw.Attributes["Dwgcmc"].Value) + curDw.Attributes["Dwgcbh"].Value, "", "", "", "");
                    }
                    else if (oldDw != null)
                    {
                        // Unit header attributes are compared first and written directly under
                        // catalog 工程信息 with an empty item.
                        string[] comFields = { "Dwgcmc", "Gcmc", "SoftName", "Zylb" };
                        string[] comCols = { "单位工程名称", "工程名称", "软件公司", "专业类别" };

                        for (int j = 0; j < comFields.Length; j++)
                        {
                            if (取属性值(curDw, comFields[j]) != 取属性值(oldDw, comFields[j]))
                            {
                                内容变更保存数据("工程信息", "", comCols[j], 取属性值(oldDw, comFields[j]), 取属性值(curDw, comFields[j]));
                            }
                        }
                    }
                    // Every comparer receives the xmlFile unit first and the xmlPreFile unit
                    // second. Inside them, parameters named pre* therefore hold xmlFile data and
                    // cur* hold xmlPreFile data, which is why added rows come from pre* and
                    // removed rows from cur*.
                    XmlNode fywj = curDw.SelectSingleNode("Fywj");
                    //费用
                    CompareFeeSummary(curDw, oldDw, fywj);
                    //分部
                    CompareWorkItems(curDw, oldDw);
                    //措施
                    CompareMeasures(curDw, oldDw);
                    //其他
                    CompareOtherTables(curDw, oldDw);
                    //规费税金
                    CompareFeesAndTaxes(curDw, oldDw);
                    //发包供应材料，
                    CompareOwnerMaterials(curDw, oldDw);
                }
            }
            // This pass finds xmlPreFile units with no xmlFile unit of the same number. Their
            // removal rows come after all per-unit rows.
            if (xmlPreFile != null)
            {
                curDjb = xmlPreFile.DocumentElement.SelectSingleNode("JingJiBiao");
                for (i = 0; i < curDjb.ChildNodes.Count; i++)
                {
                    if (curDjb.ChildNodes[i].Name == "Gcxx")
                    {
                        curDw = curDjb.ChildNodes[i];
                        if (FindUnit(xmlFile, curDw.Attributes["Dwgcbh"].Value) == null)
                        {
                            增加行记录("", "", "减项", string.Format("单位工程名称：{0}", curDw.Attributes["Dwgcmc"].Value) + curDw.Attributes["Dwgcbh"].Value, "", "", "", "");
                        }
                    }
                }
            }
            // After this, the row methods throw on infoModel until the next CheckXML call sets it
            // again.
            infoModel = null;
            return errorDataTable.Rows.Count == 0;
        }
        /// <summary>
        /// Column order matches the eight-element arrays pushed by the 暂存 methods and read back by
        /// 保存暂存行.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable ctlBuildModelTable()
        {
            // Each column is added by name only and so holds strings, matching the string arrays
            // pushed by the 暂存 methods.
            DataTable dt = new DataTable("MyTable");
            dt.Columns.Add("Project").Caption = "工程名称";
            dt.Columns.Add("Catalog").Caption = "分类";
            dt.Columns.Add("Cause").Caption = "原因";
            dt.Columns.Add("Item").Caption = "项目关键信息";
            dt.Columns.Add("Field").Caption = "字段";
            dt.Columns.Add("OldValue").Caption = "旧值";
            dt.Columns.Add("NewValue").Caption = "新值";
            dt.Columns.Add("Other").Caption = "其他信息";
            return dt;
        }
        /// <summary>
        /// Returns null for a missing parent, which callers treat as "no counterpart".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNode FindChild(XmlNode pNode, string xmlNo, string attr, string attrval)
        {
            return pNode == null ? null : FindInList(pNode.ChildNodes, xmlNo, attr, attrval);
        }
        /// <summary>
        /// Linear search for the first node with the given element name and attribute value.
        /// Because &amp;&amp; short-circuits, Attributes[attr] is read only for nodes whose name
        /// matches, and each of those must carry attr. The hit is cast to XmlElement and marked
        /// used="true". Already-marked nodes are not skipped, so a repeated key keeps returning the
        /// first hit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNode FindInList(XmlNodeList nodeList, string xmlNo, string attr, string attrval)
        {
            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    if (nodeList[i].Name == xmlNo && nodeList[i].Attributes[attr].Value == attrval)
                    {
                        ((XmlElement)nodeList[i]).SetAttribute("used", "true");
                        return nodeList[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the children of the first matching node, marking that node used just as
        /// FindInList does; returns null when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNodeList FindChildNodes(XmlNodeList nodeList, string xmlNo, string attr, string attrval)
        {
            XmlNode node = FindInList(nodeList, xmlNo, attr, attrval);
            return node != null ? node.ChildNodes : null;
        }
        /// <summary>
        /// Linear search of JingJiBiao for the first Gcxx with the given Dwgcbh. A null document or
        /// an empty number returns null without searching. Unlike FindChild it does not mark the
        /// unit used, so CheckXML detects removed units by calling it again in the other direction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlNode FindUnit(XmlDocument preXml, string gcid)
        {
            if (preXml != null && gcid != "")
            {
                XmlNode GCJJB = preXml.DocumentElement.SelectSingleNode("JingJiBiao");
                for (int i = 0; i < GCJJB.ChildNodes.Count; i++)
                {
                    if (GCJJB.ChildNodes[i].Name == "Gcxx" && GCJJB.ChildNodes[i].Attributes["Dwgcbh"].Value == gcid)
                    {
                        return GCJJB.ChildNodes[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A missing attribute and any exception, such as a null node or a node without Attributes,
        /// give the empty string, so "absent" and "empty" compare equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string 取属性值(XmlNode node, string attrName)
        {
            try
            {
                XmlAttribute attr = node.Attributes[attrName];
                return attr == null ? string.Empty : attr.Value;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Appends one row to infoModel, with the parameters mapping one to one onto the eight
        /// columns. It throws when infoModel is null, which is the case outside CheckXML.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 增加行记录(string projectName, string catalogName, string causeName, string itemName, string fieldName, string olValue, string newValue, string otherValue)
        {
            DataRow row = infoModel.NewRow();
            row["Project"] = projectName;
            row["Catalog"] = catalogName;
            row["Cause"] = causeName;
            row["Item"] = itemName;
            row["Field"] = fieldName;
            row["OldValue"] = olValue;
            row["NewValue"] = newValue;
            row["Other"] = otherValue;
            infoModel.Rows.Add(row);
        }
        /// <summary>
        /// Direct-write counterparts of the 暂存 methods that stamp currentUnitName as Project.
        /// CheckXML and CompareFeeSummary use them, so their rows bypass the stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 内容变更保存数据(string catalog, string itemName, string fieldName, string olValue, string newValue)
        {
            增加行记录(currentUnitName, catalog, "内容变更", itemName, fieldName, olValue, newValue, string.Empty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 减项保存数据(string catalog, string itemName, string otherValue)
        {
            增加行记录(currentUnitName, catalog, "减项", itemName, string.Empty, string.Empty, string.Empty, otherValue);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 增项保存数据(string catalog, string itemName, string otherValue)
        {
            增加行记录(currentUnitName, catalog, "增项", itemName, string.Empty, string.Empty, string.Empty, otherValue);
        }
        /// <summary>
        /// Empties the stack into the table in LIFO order. The count is read once before popping,
        /// since pendingRows.Count shrinks with each Pop. Rows keep the unit and catalog captured
        /// at push time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 保存暂存行()
        {
            int count = pendingRows.Count;
            for (int i = 0; i < count; i++)
            {
                string[] values = pendingRows.Pop();
                增加行记录(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7]);
            }
        }
        /// <summary>
        /// Pending counterparts of the direct-write methods. Each freezes currentUnitName and the
        /// given catalog into an eight-string row in column order, to be written by the next 保存暂存行.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 暂存内容变更(string catalog, string itemName, string fieldName, string olValue, string newValue)
        {
            pendingRows.Push(new string[] { currentUnitName, catalog, "内容变更", itemName, fieldName, olValue, newValue, string.Empty });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 暂存减项(string catalog, string itemName, string otherValue)
        {
            pendingRows.Push(new string[] { currentUnitName, catalog, "减项", itemName, string.Empty, string.Empty, string.Empty, otherValue });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void 暂存增项(string catalog, string itemName, string otherValue)
        {
            pendingRows.Push(new string[] { currentUnitName, catalog, "增项", itemName, string.Empty, string.Empty, string.Empty, otherValue });
        }
    }
}
