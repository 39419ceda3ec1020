using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Midevan.Sys.Common.UI;
using NORMERIX.QdBusiness.NanJing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 清单检查的测试数据（data\checks）
    /// </summary>
    static class CheckData
    {
        public static XmlDocument Load(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "checks", name));
            return doc;
        }

        /// <summary>
        /// 改写 xpath 所指节点的一个属性（植入错误）
        /// </summary>
        public static XmlDocument Set(XmlDocument doc, string xpath, string attr, string value)
        {
            ((XmlElement)doc.SelectSingleNode(xpath)).SetAttribute(attr, value);
            return doc;
        }

        public static string[] Items(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => (string)r["Item"]).ToArray();
        }
    }

    /// <summary>
    /// 清单与早先版本比较（CheckChangeImpl）
    /// </summary>
    public class CompareCheckTests
    {
        /// <summary>
        /// compare.xml 为早先版本，其副本经 plant 修改后为新版本
        /// </summary>
        static DataTable Compare(Action<XmlDocument> plant)
        {
            XmlDocument cur = CheckData.Load("compare.xml");
            plant(cur);
            DataTable table = null;
            new CheckChangeImpl().CheckXML(cur, CheckData.Load("compare.xml"), ref table);
            return table;
        }

        [Fact]
        public void CheckXML_SameBillGivesNoRows_ChangedQuantityGivesItsRow()
        {
            DataTable table = null;
            Assert.True(new CheckChangeImpl().CheckXML(CheckData.Load("compare.xml"), CheckData.Load("compare.xml"), ref table));
            Assert.Equal(0, table.Rows.Count);

            table = Compare(d => CheckData.Set(d, "//Qdmx", "Sl", "120"));
            DataRow row = Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "土建 01", "分部分项工程量清单与计价表", "内容变更", "清单010101001001", "数量", "100", "120", "" }, row.ItemArray);
        }

        [Fact]
        public void CheckXML_ChangedHeadingIsTitledWithSectionPrefix()
        {
            DataRow row = Assert.Single(Compare(d => CheckData.Set(d, "//QdBt", "Je", "1600")).Rows.Cast<DataRow>());
            Assert.Equal("分部 土石方工程", row["Item"]);
            Assert.Equal("金额", row["Field"]);
        }

        [Fact]
        public void CheckXML_RemovedOtherItemIsLabelledByItsOwnName()
        {
            DataTable table = Compare(d => d.SelectSingleNode("//Qtxm").RemoveChild(d.SelectSingleNode("//QtxmMx[@Mc='计日工']")));
            DataRow row = Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal("减项", row["Cause"]);
            Assert.Equal("计日工", row["Item"]);
        }

        [Fact]
        public void CheckXML_ChangedMaterialResourceIdIsReported()
        {
            DataRow row = Assert.Single(Compare(d => CheckData.Set(d, "//ClzgMx", "RcjId", "R2")).Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "材料暂估价格表", "C001", "资源ID", "R1", "R2" }, new[] { row["Catalog"], row["Item"], row["Field"], row["OldValue"], row["NewValue"] });
        }

        [Fact]
        public void CheckXML_ChangedSpecialtyWorkRemarkIsReported()
        {
            DataRow row = Assert.Single(Compare(d => CheckData.Set(d, "//ZygczgMx", "Bz", "总包自行")).Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "专业工程暂估价格表", "幕墙", "备注", "甲方指定", "总包自行" }, new[] { row["Catalog"], row["Item"], row["Field"], row["OldValue"], row["NewValue"] });
        }
    }

    /// <summary>
    /// 投标文件、控制价文件按招标文件检查（CheckImpl）
    /// </summary>
    public class BidCheckTests
    {
        static DataTable CheckBid(XmlDocument bid, out bool isLoad)
        {
            DataTable table = null;
            isLoad = false;
            new CheckImpl(1, 0.1).CheckXML(bid, CheckData.Load("bid-tender.xml"), ref table, ref isLoad);
            return table;
        }

        static DataTable CheckKzj(XmlDocument kzj)
        {
            DataTable table = null;
            new CheckImpl(1, 0.1).CheckkzjQdXML(kzj, CheckData.Load("kzj-tender.xml"), ref table);
            return table;
        }

        [Fact]
        public void CheckXML_CleanBidPasses_RenamedItemGivesItsRow()
        {
            bool isLoad;
            Assert.Equal(0, CheckBid(CheckData.Load("bid.xml"), out isLoad).Rows.Count);
            Assert.True(isLoad);

            DataTable table = CheckBid(CheckData.Set(CheckData.Load("bid.xml"), "//Qdmx[@Qdbm='010401001001']", "Mc", "砖墙"), out isLoad);
            DataRow row = Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "001 土建工程", "分部分项清单", "符合性错误", "清单编码：010401001001", "名称错误(砖基础->砖墙) " }, row.ItemArray);
            Assert.False(isLoad);
        }

        [Fact]
        public void CheckXML_UnitOnlyInOneFileIsExtraOrMissing()
        {
            bool isLoad;
            DataTable table = CheckBid(CheckData.Set(CheckData.Load("bid.xml"), "//Gcxx", "Dwgcbh", "009"), out isLoad);
            Assert.Equal(new[] { "多009", "少001" }, CheckData.Items(table));
        }

        [Fact]
        public void CheckXML_ChangedUnitNameIsReported()
        {
            bool isLoad;
            DataRow row = Assert.Single(CheckBid(CheckData.Set(CheckData.Load("bid.xml"), "//Gcxx", "Dwgcmc", "土建"), out isLoad).Rows.Cast<DataRow>());
            Assert.Equal("工程信息", row["Item"]);
            Assert.Equal("单位工程名称错误(土建工程->土建) ", row["Prompt"]);
        }

        [Fact]
        public void CheckXML_WrongLineAmountFailsTheBid()
        {
            bool isLoad;
            DataTable table = CheckBid(CheckData.Set(CheckData.Load("bid.xml"), "//Qdmx[@Qdbm='010401001001']", "Zhdj", "37.62"), out isLoad);
            DataRow row = Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal("分部分项清单明细合价", row["Catalog"]);
            Assert.Equal("分部分项清单明细合价(465.75)不等于单价×数量的值(470.25)", row["Prompt"]);
            Assert.False(isLoad);
        }

        /// <summary>
        /// 不在 Clzg 中的暂估材料 RcjId（单独的清单项、措施清单二）：记一行错误，单价按 0 计
        /// </summary>
        [Fact]
        public void CheckXML_UnknownTentativeResourceIdIsReported()
        {
            bool isLoad;
            XmlDocument bid = CheckData.Set(CheckData.Load("bid.xml"), "//CsxrcjhlMx", "RcjId", "R9");
            bid.SelectSingleNode("//Qdmx[@Qdbm='010401001001']").InnerXml = "<Qdxrcjhl><QdxrcjhlMx RcjId=\"R8\" Rcjhl=\"1\" Rcjhj=\"0\" Zgjbz=\"true\"/></Qdxrcjhl>";
            DataTable table = CheckBid(bid, out isLoad);
            Assert.Equal(new[] { "清单编码：010401001001|人材机ID：R8", "序号：1|人材机ID：R9" },
                table.Select("Prompt = '不存在此ID的暂估材料'").Select(r => (string)r["Item"]));
            Assert.False(isLoad);
        }

        [Fact]
        public void CheckkzjQdXML_CleanPasses_WrongUnitOfMeasureGivesItsRow()
        {
            Assert.Equal(0, CheckKzj(CheckData.Load("kzj.xml")).Rows.Count);

            DataTable table = CheckKzj(CheckData.Set(CheckData.Load("kzj.xml"), "//Qdmx[@Qdbm='010501001001']", "Dw", "m2"));
            DataRow row = Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "001 土建工程", "分部分项清单", "符合性错误", "清单编码：010501001001", "单位错误(m3->m2) " }, row.ItemArray);
        }

        /// <summary>
        /// 控制价文件用 4.1 编号的规费对招标文件的 1.1：同名时视为同一项，否则招标文件的 1.1 为少
        /// </summary>
        [Theory]
        [InlineData("工程排污费", new string[0])]
        [InlineData("社会保障费", new[] { "少1.1" })]
        public void CheckkzjQdXML_SwappedFeeNumberMatchesOnlyTheSameFee(string mc, string[] items)
        {
            XmlDocument kzj = CheckData.Load("kzj.xml");
            XmlElement fee = (XmlElement)kzj.SelectSingleNode("//GfsjMx[@Xh='1.1']");
            fee.SetAttribute("Xh", "4.1");
            fee.SetAttribute("Fyxlb", "4.1");
            fee.SetAttribute("Mc", mc);
            Assert.Equal(items, CheckData.Items(CheckKzj(kzj)));
        }
    }

    /// <summary>
    /// 清单文件按早先版本检查，显示进度（CheckQdImpl）
    /// </summary>
    public class QdCheckTests : IDisposable
    {
        static DataTable CheckQd(XmlDocument cur, out bool isLoad)
        {
            DataTable table = null;
            isLoad = false;
            new CheckQdImpl(1, 0.1).CheckXML(cur, CheckData.Load("qd-pre.xml"), ref table, ref isLoad);
            return table;
        }

        [Fact]
        public void CheckXML_CleanBillPasses_RenamedItemGivesItsRow()
        {
            bool isLoad;
            Assert.Equal(0, CheckQd(CheckData.Load("qd-cur.xml"), out isLoad).Rows.Count);
            Assert.True(isLoad);

            DataTable table = CheckQd(CheckData.Set(CheckData.Load("qd-cur.xml"), "//Qdmx[@Qdbm='010101001001']", "Mc", "场地平整"), out isLoad);
            DataRow row = Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "01 土建", "分部分项清单", "符合性错误", "清单编码：010101001001 | 序号：1", "名称错误(场地平整->平整场地) " }, row.ItemArray);
            Assert.False(isLoad);
        }

        /// <summary>
        /// 把清单项从分部标题下移到 Qdxm 下（不分部的清单）
        /// </summary>
        static XmlDocument Flat(XmlDocument doc)
        {
            XmlNode title = doc.SelectSingleNode("//QdBt");
            while (title.HasChildNodes)
            {
                title.ParentNode.InsertBefore(title.FirstChild, title);
            }
            title.ParentNode.RemoveChild(title);
            return doc;
        }

        [Fact]
        public void CheckXML_StandAloneItemsMatchTheTenderItemsUnderATitle()
        {
            bool isLoad;
            Assert.Equal(0, CheckQd(Flat(CheckData.Load("qd-cur.xml")), out isLoad).Rows.Count);
            Assert.True(isLoad);
        }

        [Fact]
        public void CheckXML_WrongLineAmountIsReported()
        {
            bool isLoad;
            DataTable table = CheckQd(CheckData.Set(CheckData.Load("qd-cur.xml"), "//Qdmx[@Qdbm='010101002001']", "Zhhj", "1100.00"), out isLoad);
            Assert.Contains("分部分项清单明细合价", table.Rows.Cast<DataRow>().Select(r => (string)r["Catalog"]));
            Assert.False(isLoad);
        }

        /// <summary>
        /// 不在 Clzg 中的暂估材料 RcjId（单独的清单项、措施清单二）：记一行错误，单价按 0 计
        /// </summary>
        [Fact]
        public void CheckXML_UnknownEstimatedResourceIdIsReported()
        {
            bool isLoad;
            XmlDocument cur = CheckData.Set(Flat(CheckData.Load("qd-cur.xml")), "//QdxrcjhlMx", "RcjId", "R9");
            cur.SelectSingleNode("//Csxm2Mx").InnerXml = "<Csxrcjhl><CsxrcjhlMx RcjId=\"R8\" Rcjhl=\"1\" Rcjhj=\"0\" Zgjbz=\"true\"/></Csxrcjhl>";
            DataTable table = CheckQd(cur, out isLoad);
            Assert.Equal(new[] { "清单编码：010101001001|人材机ID：R9", "序号：1|人材机ID：R8" },
                table.Select("Prompt = '不存在此ID的暂估材料'").Select(r => (string)r["Item"]));
            Assert.False(isLoad);
        }

        /// <summary>
        /// 关闭检查时打开的进度窗口
        /// </summary>
        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.OfType<SplashScreen>().ToArray())
            {
                form.Close();
            }
        }
    }
}
