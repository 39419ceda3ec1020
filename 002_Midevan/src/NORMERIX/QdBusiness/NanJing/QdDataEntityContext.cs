/*
 * Keeps a shared, process-wide snapshot of one project's cost data, read from a project XML node
 * and an optional second node whose lists carry the "Pre" suffix. InitDataEntity selects every
 * node list from those nodes, then builds an RcjId-keyed lookup and totals the cost slots into two
 * eight-slot arrays. After that, the static getters hand the same list, dictionary and array
 * instances to every caller. InitInstance separately fills the section and party strings. Because
 * all state is static, each InitDataEntity call replaces what earlier callers saw, and Dispose
 * drops most of the node references.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace NORMERIX.QdBusiness.NanJing
{
    /// <summary>
    /// 工程数据实体上下文
    /// </summary>
    public class QdDataEntityContext
    {
        #region 数据实体
        /// <summary>
        /// Eight running totals, one slot per cost kind, filled by CalculatePriceArray: 0 from
        /// Fyxlb "1", 1 from "2", 2 from the Csxm1 rows, 3 from the Csxm2 rows, 4 from "3", 5 from
        /// "4", 6 from "5", 7 from "6". The array is created once and zeroed and refilled on each
        /// initialisation, so a reference obtained earlier sees the new values.
        /// </summary>
        static double[] arrPrice = new double[8];
        /// <summary>
        /// Same slot layout as arrPrice but summed from the Zgj attribute; slot 2 is only zeroed
        /// and never added to, because the Csxm1 loop reads Je alone.
        /// </summary>
        static double[] arrTempPrice = new double[8];
        static XmlNodeList clzgMxNodeList = null;
        /// <summary>
        /// Every list with the Pre suffix comes from the second node passed to InitDataEntity,
        /// using the same path as its partner. It is null when that node is null.
        /// </summary>
        static XmlNodeList clzgMxPreNodeList = null;
        static XmlNodeList csxm1BtNodeList = null;
        static XmlNodeList csxm1BtPreNodeList = null;
        static XmlNodeList csxm2BtNodeList = null;
        static XmlNodeList csxm2BtPreNodeList = null;
        static XmlNodeList csxm2MxNodeList = null;
        static XmlNodeList csxm2MxPreNodeList = null;
        static XmlNodeList fbrgyclMxNodeList = null;
        static XmlNodeList fbrgyclMxPreNodeList = null;
        static XmlNodeList fywjMxNodeList = null;
        static XmlNodeList fywjMxPreNodeList = null;
        static XmlNodeList gfsjMxNodeList = null;
        static XmlNodeList gfsjMxPreNodeList = null;
        static XmlNodeList jrgBtNodeList = null;
        static XmlNodeList jrgBtPreNodeList = null;
        /// <summary>
        /// Item numbers from the QingDanNo attributes of the extra detail file that belong to the
        /// current project's Dwgcbh. It stays null until a file name is supplied and is not reset
        /// when none is.
        /// </summary>
        static List<string> psSelectQdList = null;
        static XmlNodeList qdBtNodeList = null;
        static XmlNodeList qdBtPreNodeList = null;
        static XmlNodeList qdmxNodeList = null;
        static XmlNodeList qdmxPreNodeList = null;
        static XmlNodeList qtxmMxNodeList = null;
        static XmlNodeList qtxmMxPreNodeList = null;
        /// <summary>
        /// Rows of the Rcjhz/RcjhzMx list keyed by their RcjId attribute, rebuilt from scratch by
        /// BuildMappingTable on every initialisation.
        /// </summary>
        static Dictionary<string, XmlNode> rcjhzMxList = null;
        static XmlNodeList rcjhzMxNodeList = null;
        static XmlNodeList rcjhzMxPreNodeList = null;
        static XmlNodeList zcbfwfMxNodeList = null;
        static XmlNodeList zcbfwfMxPreNodeList = null;
        static XmlNodeList zljeMxNodeList = null;
        static XmlNodeList zljeMxPreNodeList = null;
        static XmlNodeList zygczgMxNodeList = null;
        static XmlNodeList zygczgMxPreNodeList = null;
        /// <summary>
        /// Section and party strings set through the matching static properties, mostly by
        /// InitInstance. They are independent of the XML state and are kept by Dispose.
        /// </summary>
        static string biaoDuanBM;
        static string biaoDuanBMExt;
        static string biaoDuanMC;
        static string biaoDuanMCExt;
        static string jianSheDW;
        static string shouQuWeiTuoRen;
        static string touBiaoDW;
        static string zhaoBiaoDL;
        #endregion
        /// <summary>
        /// 释放资源
        /// </summary>
        public static void Dispose()
        {
            // Releases the node lists and the lookup so the XML trees can be collected. The price
            // arrays, psSelectQdList and the string properties keep their values, and any getter
            // called before the next InitDataEntity returns null for the cleared members.
            rcjhzMxList = null;
            fywjMxNodeList = null;
            gfsjMxNodeList = null;
            qdBtNodeList = null;
            qdBtNodeList = null;
            qdmxNodeList = null;
            csxm1BtNodeList = null;
            csxm1BtNodeList = null;
            csxm2BtNodeList = null;
            csxm2BtNodeList = null;
            csxm2MxNodeList = null;
            qtxmMxNodeList = null;
            zljeMxNodeList = null;
            clzgMxNodeList = null;
            zygczgMxNodeList = null;
            jrgBtNodeList = null;
            zcbfwfMxNodeList = null;
            fbrgyclMxNodeList = null;
            rcjhzMxNodeList = null;
            fywjMxPreNodeList = null;
            gfsjMxPreNodeList = null;
            qdBtPreNodeList = null;
            qdBtPreNodeList = null;
            qdmxPreNodeList = null;
            csxm1BtPreNodeList = null;
            csxm1BtPreNodeList = null;
            csxm2BtPreNodeList = null;
            csxm2BtPreNodeList = null;
            csxm2MxPreNodeList = null;
            qtxmMxPreNodeList = null;
            zljeMxPreNodeList = null;
            clzgMxPreNodeList = null;
            zygczgMxPreNodeList = null;
            jrgBtPreNodeList = null;
            zcbfwfMxPreNodeList = null;
            fbrgyclMxPreNodeList = null;
            rcjhzMxPreNodeList = null;
        }
        /// <summary>
        /// 得到总价数组
        /// </summary>
        /// <returns></returns>
        public static double[] GetArrPrice()
        {
            // Returns the shared static array itself, not a copy, so a caller that writes into it
            // changes the totals every other caller reads.
            return arrPrice;
        }
        /// <summary>
        /// 得到暂估价数组
        /// </summary>
        /// <returns></returns>
        public static double[] GetArrTempPrice()
        {
            // Also the live shared array. Slot 3 holds Csxm2 Zgj sums and slot 2 stays 0.
            return arrTempPrice;
        }
        /// <summary>
        /// 得到材料暂估明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetClzgMxNodeList()
        {
            return clzgMxNodeList;
        }
        /// <summary>
        /// 得到材料暂估明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetClzgMxPreNodeList()
        {
            return clzgMxPreNodeList;
        }
        /// <summary>
        /// 得到措施项目一表头结点列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetCsxm1BtNodeList()
        {
            return csxm1BtNodeList;
        }
        /// <summary>
        /// 得到措施项目一表头结点列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetCsxm1BtPreNodeList()
        {
            return csxm1BtPreNodeList;
        }
        /// <summary>
        /// 得到措施表头数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetCsxm2BtNodeList()
        {
            // When the Csxm2Bt level is absent this holds Csxm2Mx rows instead. That is why
            // CalculatePriceArray checks the node name before choosing the amount attribute.
            return csxm2BtNodeList;
        }
        /// <summary>
        /// 得到预算//结算措施会审定表头数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetCsxm2BtPreNodeList()
        {
            return csxm2BtPreNodeList;
        }
        /// <summary>
        /// 得到措施项目明细数据
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetCsxm2MxNodeList()
        {
            return csxm2MxNodeList;
        }
        /// <summary>
        /// 得到预算//结算措施项目明细数据
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetCsxm2MxPreNodeList()
        {
            return csxm2MxPreNodeList;
        }
        /// <summary>
        /// 得到发包人供应材料价格及金额明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetFbrgyclMxNodeList()
        {
            return fbrgyclMxNodeList;
        }
        /// <summary>
        /// 得到发包人供应材料价格及金额明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetFbrgyclMxPreNodeList()
        {
            return fbrgyclMxPreNodeList;
        }
        /// <summary>
        /// 得到费用文件明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetFywjMxNodeList()
        {
            return fywjMxNodeList;
        }
        /// <summary>
        /// 得到费用文件明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetFywjMxPreNodeList()
        {
            return fywjMxPreNodeList;
        }
        /// <summary>
        /// 得到人材机汇总明细映射表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, XmlNode> GetGcxxRcjhzMxList()
        {
            // Holds null before the first InitDataEntity and after Dispose.
            return rcjhzMxList;
        }
        /// <summary>
        /// 得到规费税金明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetGfsjMxNodeList()
        {
            return gfsjMxNodeList;
        }
        /// <summary>
        /// 得到预算//结算规费税金明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetGfsjMxPreNodeList()
        {
            return gfsjMxPreNodeList;
        }
        /// <summary>
        /// 得到计日工表头数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetJrgBtNodeList()
        {
            return jrgBtNodeList;
        }
        /// <summary>
        /// 得到计日工表头数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetJrgBtPreNodeList()
        {
            return jrgBtPreNodeList;
        }
        /// <summary>
        /// 前台选择清单序号列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPsSelectQdList()
        {
            // Null until InitDataEntity has run with a non-empty detail file name. After that it
            // keeps the last loaded list until another file is loaded.
            return psSelectQdList;
        }
        /// <summary>
        /// 得到分部分项表头数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetQdBtNodeList()
        {
            // With the grouped layout this holds QdBt header nodes. With the flat layout it holds
            // the same Qdmx rows as GetQdmxNodeList, so callers may see the detail rows through
            // both getters.
            return qdBtNodeList;
        }
        /// <summary>
        /// 得到分部分项表头数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetQdBtPreNodeList()
        {
            return qdBtPreNodeList;
        }
        /// <summary>
        /// 得到分部分项表体数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetQdmxNodeList()
        {
            return qdmxNodeList;
        }
        /// <summary>
        /// 得到分部分项表体数据列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetQdmxPreNodeList()
        {
            return qdmxPreNodeList;
        }
        /// <summary>
        /// 得到其他项目明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetQtxmMxNodeList()
        {
            return qtxmMxNodeList;
        }
        /// <summary>
        /// 得到其他项目明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetQtxmMxPreNodeList()
        {
            return qtxmMxPreNodeList;
        }
        /// <summary>
        /// 得到人材机汇总明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetRcjhzMxNodeList()
        {
            return rcjhzMxNodeList;
        }
        /// <summary>
        /// 得到人材机汇总明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetRcjhzMxPreNodeList()
        {
            return rcjhzMxPreNodeList;
        }
        /// <summary>
        /// 得到总承包服务费明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetZcbfwfMxNodeList()
        {
            return zcbfwfMxNodeList;
        }
        /// <summary>
        /// 得到总承包服务费明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetZcbfwfMxPreNodeList()
        {
            return zcbfwfMxPreNodeList;
        }
        /// <summary>
        /// 得到暂列金额明细数据
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetZljeMxNodeList()
        {
            return zljeMxNodeList;
        }
        /// <summary>
        /// 得到暂列金额明细数据
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetZljeMxPreNodeList()
        {
            return zljeMxPreNodeList;
        }
        /// <summary>
        /// 得到专业工程暂估价明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetZygczgMxNodeList()
        {
            return zygczgMxNodeList;
        }
        /// <summary>
        /// 得到专业工程暂估价明细列表
        /// </summary>
        /// <returns></returns>
        public static XmlNodeList GetZygczgMxPreNodeList()
        {
            return zygczgMxPreNodeList;
        }
        /// <summary>
        /// 初始化数据实体
        /// </summary>
        /// <param name="GcxxXmlNode"></param>
        /// <param name="GcxxPreXmlNode"></param>
        /// <param name="xmlOtherQDDetailFileName">其他清单明细文件名</param>
        public static void InitDataEntity(XmlNode GcxxXmlNode, XmlNode GcxxPreXmlNode, string xmlOtherQDDetailFileName)
        {
            #region 读取数据
            // The main node is dereferenced here with no check, so a null first argument throws
            // before any list is replaced. All paths are relative to that node.
            fywjMxNodeList = GcxxXmlNode.SelectNodes("Fywj/FywjMx");
            gfsjMxNodeList = GcxxXmlNode.SelectNodes("Gfsj/GfsjMx");
            // Two layouts are accepted. One groups rows under QdBt headers, as in Qdxm/QdBt/Qdmx,
            // and the other puts Qdmx rows straight under Qdxm. When no QdBt exists the flat rows
            // stand in as the header list. For example, a file with Qdxm containing only three
            // Qdmx rows gives a count of 3 for both this list and qdmxNodeList.
            qdBtNodeList = GcxxXmlNode.SelectNodes("Qdxm/QdBt");//查找下级节点列表
            if (qdBtNodeList.Count == 0)//如果不存在下级则从同级中找
            {
                qdBtNodeList = GcxxXmlNode.SelectNodes("Qdxm/Qdmx");
            }
            // This picks only the rows nested under headers. The flat rows are used only when no
            // nested row exists, so a file mixing both layouts yields only the nested rows.
            qdmxNodeList = GcxxXmlNode.SelectNodes("Qdxm/QdBt/Qdmx");//查找下级节点列表
            if (qdmxNodeList.Count == 0)//如果不存在下级而从同级中找
            {
                qdmxNodeList = GcxxXmlNode.SelectNodes("Qdxm/Qdmx");
            }
            // The same header-or-flat fallback as the Qd lists. Without Csxm1Bt nodes the Csxm1Mx
            // rows are used, and CalculatePriceArray then reads their Je attribute.
            csxm1BtNodeList = GcxxXmlNode.SelectNodes("Csxm/Csxm1/Csxm1Bt");
            if (csxm1BtNodeList.Count == 0)
            {
                csxm1BtNodeList = GcxxXmlNode.SelectNodes("Csxm/Csxm1/Csxm1Mx");
            }
            // Without Csxm2Bt the Csxm2Mx rows take its place. CalculatePriceArray relies on each
            // node's Name to tell which kind it got.
            csxm2BtNodeList = GcxxXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Bt");
            if (csxm2BtNodeList.Count == 0)
            {
                csxm2BtNodeList = GcxxXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Mx");
            }
            csxm2MxNodeList = GcxxXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Bt/Csxm2Mx");
            if (csxm2MxNodeList.Count == 0)
            {
                csxm2MxNodeList = GcxxXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Mx");
            }
            qtxmMxNodeList = GcxxXmlNode.SelectNodes("Qtxm/QtxmMx");
            zljeMxNodeList = GcxxXmlNode.SelectNodes("Zlje/ZljeMx");
            clzgMxNodeList = GcxxXmlNode.SelectNodes("Clzg/ClzgMx");
            zygczgMxNodeList = GcxxXmlNode.SelectNodes("Zygczg/ZygczgMx");
            jrgBtNodeList = GcxxXmlNode.SelectNodes("Jrg/JrgBt");
            zcbfwfMxNodeList = GcxxXmlNode.SelectNodes("Zcbfwf/ZcbfwfMx");
            fbrgyclMxNodeList = GcxxXmlNode.SelectNodes("Fbrgycl/FbrgyclMx");
            rcjhzMxNodeList = GcxxXmlNode.SelectNodes("Rcjhz/RcjhzMx");
            // The second node is optional. When it is given, every Pre list is selected with the
            // same paths and fallbacks as the main lists above.
            if (GcxxPreXmlNode != null)
            {
                fywjMxPreNodeList = GcxxPreXmlNode.SelectNodes("Fywj/FywjMx");
                gfsjMxPreNodeList = GcxxPreXmlNode.SelectNodes("Gfsj/GfsjMx");
                qdBtPreNodeList = GcxxPreXmlNode.SelectNodes("Qdxm/QdBt");
                if (qdBtPreNodeList.Count == 0)//如果不存在下级则从同级中找
                {
                    qdBtPreNodeList = GcxxPreXmlNode.SelectNodes("Qdxm/Qdmx");
                }
                qdmxPreNodeList = GcxxPreXmlNode.SelectNodes("Qdxm/QdBt/Qdmx");
                if (qdmxPreNodeList.Count == 0)//如果不存在下级而从同级中找
                {
                    qdmxPreNodeList = GcxxPreXmlNode.SelectNodes("Qdxm/Qdmx");
                }
                csxm1BtPreNodeList = GcxxPreXmlNode.SelectNodes("Csxm/Csxm1/Csxm1Bt");
                if (csxm1BtPreNodeList.Count == 0)
                {
                    csxm1BtPreNodeList = GcxxPreXmlNode.SelectNodes("Csxm/Csxm1/Csxm1Mx");
                }
                csxm2BtPreNodeList = GcxxPreXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Bt");
                if (csxm2BtPreNodeList.Count == 0)
                {
                    csxm2BtPreNodeList = GcxxPreXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Mx");
                }
                csxm2MxPreNodeList = GcxxPreXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Bt/Csxm2Mx");
                if (csxm2MxPreNodeList.Count == 0)
                {
                    csxm2MxPreNodeList = GcxxPreXmlNode.SelectNodes("Csxm/Csxm2/Csxm2Mx");
                }
                qtxmMxPreNodeList = GcxxPreXmlNode.SelectNodes("Qtxm/QtxmMx");
                zljeMxPreNodeList = GcxxPreXmlNode.SelectNodes("Zlje/ZljeMx");
                clzgMxPreNodeList = GcxxPreXmlNode.SelectNodes("Clzg/ClzgMx");
                zygczgMxPreNodeList = GcxxPreXmlNode.SelectNodes("Zygczg/ZygczgMx");
                jrgBtPreNodeList = GcxxPreXmlNode.SelectNodes("Jrg/JrgBt");
                zcbfwfMxPreNodeList = GcxxPreXmlNode.SelectNodes("Zcbfwf/ZcbfwfMx");
                fbrgyclMxPreNodeList = GcxxPreXmlNode.SelectNodes("Fbrgycl/FbrgyclMx");
                rcjhzMxPreNodeList = GcxxPreXmlNode.SelectNodes("Rcjhz/RcjhzMx");
            }
            else
            {
                // Without a second node all Pre lists are cleared, so Pre data from an earlier
                // call does not survive. Callers must check Pre getters for null.
                fywjMxPreNodeList = null;
                gfsjMxPreNodeList = null;
                qdBtPreNodeList = null;
                qdBtPreNodeList = null;
                qdmxPreNodeList = null;
                csxm1BtPreNodeList = null;
                csxm1BtPreNodeList = null;
                csxm2BtPreNodeList = null;
                csxm2BtPreNodeList = null;
                csxm2MxPreNodeList = null;
                qtxmMxPreNodeList = null;
                zljeMxPreNodeList = null;
                clzgMxPreNodeList = null;
                zygczgMxPreNodeList = null;
                jrgBtPreNodeList = null;
                zcbfwfMxPreNodeList = null;
                fbrgyclMxPreNodeList = null;
                rcjhzMxPreNodeList = null;
            }
            #endregion
            // The order matters. Both helpers read the lists selected above: the lookup reads
            // rcjhzMxNodeList, and the totals read fywjMxNodeList, csxm1BtNodeList and
            // csxm2BtNodeList. Neither helper reads any Pre list, so the totals and lookup always
            // describe the main node.
            BuildMappingTable();//生成映射字典表
            CalculatePriceArray();//计算价格数组
            // Loads the extra detail file only when a path is given. Otherwise psSelectQdList
            // keeps whatever an earlier call left in it.
            if (!string.IsNullOrEmpty(xmlOtherQDDetailFileName))
            {
                psSelectQdList = new List<string>();
                XmlDocument xmlOtherQDDetailDoc = new XmlDocument();
                // With no resolver set, Load does not fetch external DTDs or entities the file
                // refers to. A missing file or malformed XML throws out of InitDataEntity after
                // the lists and totals are already replaced.
                xmlOtherQDDetailDoc.XmlResolver = null;
                xmlOtherQDDetailDoc.Load(xmlOtherQDDetailFileName);
                // The main node must carry a Dwgcbh attribute or this throws. Only this side is
                // trimmed, so " 01 " matches a dwgcno of "01" but not one written " 01 ".
                string dwgcbh = GcxxXmlNode.Attributes["Dwgcbh"].Value.Trim();
                // The [@dwgcno] predicate keeps only elements that have that attribute, so the
                // lookup inside the loop cannot be null. QingDanNo is read without a check and
                // must be present on every matching element.
                XmlNodeList otherQDDetailNodeList = xmlOtherQDDetailDoc.SelectNodes("/root/OtherQDDetail[@dwgcno]");
                foreach (XmlNode node in otherQDDetailNodeList)
                {
                    // The comparison is exact and case-sensitive, so only entries for the current
                    // project are collected.
                    if (node.Attributes["dwgcno"].Value != dwgcbh)
                    {
                        continue;
                    }
                    // Entries are added in document order and duplicates are kept.
                    psSelectQdList.Add(node.Attributes["QingDanNo"].Value);
                }
            }
            GcxxXmlNode = null;
        }
        /// <summary>
        /// 初始化工程实例
        /// </summary>
        /// <param name="paramBiaoDuanMC"></param>
        /// <param name="paramBiaoDuanBM"></param>
        /// <param name="paramZhaoBiaoDL"></param>
        /// <param name="paramJianSheDW"></param>
        /// <param name="paramTouBiaoDW"></param>
        /// <param name="paramShouQuWeiTuoRen"></param>
        public static void InitInstance(string paramBiaoDuanMC, string paramBiaoDuanBM, string paramZhaoBiaoDL, string paramJianSheDW, string paramTouBiaoDW, string paramShouQuWeiTuoRen)
        {
            // The plain strings are stored as given. Null or empty values pass through unchanged.
            BiaoDuanMC = paramBiaoDuanMC;
            // For a name "A1" this gives "标段：A1". BiaoDuanBMExt is not set here and keeps any
            // earlier value.
            BiaoDuanMCExt = "标段：" + paramBiaoDuanMC;
            BiaoDuanBM = paramBiaoDuanBM;
            ZhaoBiaoDL = paramZhaoBiaoDL;
            JianSheDW = paramJianSheDW;
            TouBiaoDW = paramTouBiaoDW;
            ShouQuWeiTuoRen = paramShouQuWeiTuoRen;
        }
        /// <summary>
        /// 生成映射字典表
        /// </summary>
        private static void BuildMappingTable()
        {
            // A new dictionary on each call, so stale ids from an earlier project never remain.
            rcjhzMxList = new Dictionary<string, XmlNode>();
            foreach (XmlNode rcjhzMxNode in rcjhzMxNodeList)
            {
                // Every RcjhzMx row needs an RcjId attribute. A row without one throws a
                // NullReferenceException, and Add throws an ArgumentException on a repeated id,
                // which stops the whole InitDataEntity.
                rcjhzMxList.Add(rcjhzMxNode.Attributes["RcjId"].Value, rcjhzMxNode);
            }
        }
        /// <summary>
        /// 计算价格数组
        /// </summary>
        private static void CalculatePriceArray()
        {
            string fyxlb = "";//当前类别
            double currPrice = 0;//当前总价
            double tempPrice = 0;//当前暂估价
            // The arrays are static and reused across calls, so they must be zeroed before
            // summing. Without this, a second project's totals would add onto the first's.
            for (int i = 0; i < arrPrice.Length; i++)
            {
                arrPrice[i] = 0;
                arrTempPrice[i] = 0;
            }
            foreach (XmlNode fywjMxNode in fywjMxNodeList)
            {
                fyxlb = fywjMxNode.Attributes["Fyxlb"].Value;
                currPrice = Convert.ToDouble(fywjMxNode.Attributes["Je"].Value);
                tempPrice = Convert.ToDouble(fywjMxNode.Attributes["Zgj"].Value);
                // Only the codes "1" to "6" are counted; any other Fyxlb value is read and parsed
                // but ignored. For example, rows (Fyxlb "3", Je "120.5", Zgj "0") and (Fyxlb "3",
                // Je "79.5", Zgj "10") leave arrPrice[4] = 200 and arrTempPrice[4] = 10.
                switch (fyxlb)
                {
                    case "1"://人工费
                        arrPrice[0] += currPrice;
                        arrTempPrice[0] += tempPrice;
                        break;
                    case "2"://材料费
                        arrPrice[1] += currPrice;
                        arrTempPrice[1] += tempPrice;
                        break;
                    case "3"://机械费
                        // Codes 3 to 6 skip slots 2 and 3, which are kept for the two Csxm totals
                        // below.
                        arrPrice[4] += currPrice;
                        arrTempPrice[4] += tempPrice;
                        break;
                    case "4"://管理费
                        arrPrice[5] += currPrice;
                        arrTempPrice[5] += tempPrice;
                        break;
                    case "5"://利润
                        arrPrice[6] += currPrice;
                        arrTempPrice[6] += tempPrice;
                        break;
                    case "6"://税金
                        arrPrice[7] += currPrice;
                        arrTempPrice[7] += tempPrice;
                        break;
                }
            }
            // Slot 2 sums Je over whatever csxm1BtNodeList holds, either header or flat Csxm1Mx
            // rows. No Zgj is read for this group.
            foreach (XmlNode csxm1BtNode in csxm1BtNodeList)
            {
                arrPrice[2] += Convert.ToDouble(csxm1BtNode.Attributes["Je"].Value);
            }
            foreach (XmlNode csxm2BtNode in csxm2BtNodeList)
            {
                // In the header layout the amount is Je. When the fallback supplied Csxm2Mx rows,
                // the amount is Zhhj instead. For example, Csxm2Mx rows with Zhhj "50" and "30"
                // and Zgj "5" and "0" give arrPrice[3] = 80 and arrTempPrice[3] = 5.
                if (csxm2BtNode.Name == "Csxm2Bt")
                {
                    arrPrice[3] += Convert.ToDouble(csxm2BtNode.Attributes["Je"].Value);
                }
                else
                {
                    arrPrice[3] += Convert.ToDouble(csxm2BtNode.Attributes["Zhhj"].Value);
                }
                // Zgj is required on every Csxm2 node in either layout and is added to the
                // temporary price slot regardless of the node's name.
                arrTempPrice[3] += Convert.ToDouble(csxm2BtNode.Attributes["Zgj"].Value);
            }
        }
        /// <summary>
        /// 数值变量
        /// </summary>
        public static string BiaoDuanBM
        {
            get { return biaoDuanBM; }
            set { biaoDuanBM = value; }
        }
        /// <summary>
        /// Has no writer in this class's initialisation. It holds only what a caller assigns
        /// through the setter.
        /// </summary>
        public static string BiaoDuanBMExt
        {
            get { return biaoDuanBMExt; }
            set { biaoDuanBMExt = value; }
        }
        public static string BiaoDuanMC
        {
            get { return biaoDuanMC; }
            set { biaoDuanMC = value; }
        }
        public static string BiaoDuanMCExt
        {
            get { return biaoDuanMCExt; }
            set { biaoDuanMCExt = value; }
        }
        public static string JianSheDW
        {
            get { return jianSheDW; }
            set { jianSheDW = value; }
        }
        public static string ShouQuWeiTuoRen
        {
            get { return shouQuWeiTuoRen; }
            set { shouQuWeiTuoRen = value; }
        }
        public static string TouBiaoDW
        {
            get { return touBiaoDW; }
            set { touBiaoDW = value; }
        }
        public static string ZhaoBiaoDL
        {
            get { return zhaoBiaoDL; }
            set { zhaoBiaoDL = value; }
        }
    }
}
