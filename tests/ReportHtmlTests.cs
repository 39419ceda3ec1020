/*
 * Tests QdReportBuilder's HTML output. Build runs Execute on the sample bill with ProduceFile set
 * to 1, optionally with an earlier XML, then loads the Config.xml it writes. Config.xml lists each
 * report as an Rpt node, at root level or under a unit's Project node. The tests check the report
 * count per file type, the config.html index, and selected page contents. The pages are read as
 * GB2312, and single table rows are cut out with RowOf.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using NORMERIX.QdBusiness.NanJing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 清单 XML 生成 HTML 报表（QdReportBuilder.Execute，ProduceFile 1）
    /// </summary>
    public class ReportHtmlTests : IDisposable
    {
        /// <summary>
        /// The trailing separator lets file names be appended directly, as in htmlDir +
        /// "Config.xml".
        /// </summary>
        string htmlDir = Path.Combine(Path.GetTempPath(), "ReportHtmlTests" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public ReportHtmlTests()
        {
            Directory.CreateDirectory(htmlDir);
        }

        public void Dispose()
        {
            Directory.Delete(htmlDir, true);
        }

        static string DataFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "report", name);
        }

        XmlDocument Build(int fileType, string preFile)
        {
            QdReportBuilder builder = new QdReportBuilder();
            builder.ProduceFile = 1;
            if (preFile != null)
            {
                // This is set only when an earlier version is given. The builder then marks rows
                // that changed against it.
                builder.xmlPreFileName = DataFile(preFile);
            }
            Assert.True(builder.Execute(DataFile("bill.xml"), htmlDir, fileType));
            // Free is called after Execute and before the output files are read.
            builder.Free();
            XmlDocument config = new XmlDocument();
            config.Load(htmlDir + "Config.xml");
            return config;
        }

        string ReadPage(string title)
        {
            // Pages are written in GB2312, so reading them in another encoding would garble the
            // Chinese titles being searched for.
            return File.ReadAllText(htmlDir + title + ".html", Encoding.GetEncoding("gb2312"));
        }

        /// <summary>表格中含 text 的那一行（&lt;tr 到 &lt;/tr&gt;）</summary>
        static string RowOf(string html, string text)
        {
            // It finds the text, then searches back to the nearest "<tr" and forward to the next
            // "</tr>". The returned slice excludes the closing tag. A missing text fails the
            // assertion with the text as its message.
            int index = html.IndexOf(text);
            Assert.True(index >= 0, text);
            int begin = html.LastIndexOf("<tr", index);
            return html.Substring(begin, html.IndexOf("</tr>", index) - begin);
        }

        [Fact]
        public void Execute_WritesOnePagePerReportWithIndexAndConfig()
        {
            XmlDocument config = Build(2, null);

            XmlNodeList rpts = config.SelectNodes("//Rpt");
            // 投标：标段报表 4 张，两个单位工程各 15 张
            Assert.Equal(4 + 2 * 15, rpts.Count);
            Assert.Equal("土建（01）", config.SelectSingleNode("/Root/Project[@id='m1']").Attributes["title"].Value);
            string index = File.ReadAllText(htmlDir + "config.html", Encoding.GetEncoding("gb2312"));
            foreach (XmlNode rpt in rpts)
            {
                Assert.True(File.Exists(htmlDir + rpt.Attributes["title"].Value + ".html"), rpt.Attributes["title"].Value);
                // The index page must embed each report by a src attribute naming its HTML file.
                Assert.Contains("src=\"" + rpt.Attributes["title"].Value + ".html\"", index);
            }
            string qdPage = ReadPage("1.2分部分项工程量清单与计价表");
            Assert.StartsWith("<!DOCTYPE html", qdPage);
            Assert.Contains("工程名称：示例项目-土建", qdPage);
            Assert.Contains("010301001001", RowOf(qdPage, "砖基础"));
            // Amounts are formatted with a thousands separator and two decimals.
            Assert.Contains("1,700.00", qdPage);
            // The total also appears in Chinese capital numerals on the 投标总价 page.
            Assert.Contains("陆仟玖佰玖拾圆整", ReadPage("投标总价"));
        }

        [Theory]
        [InlineData(1, "工程量清单封面", 11)]
        [InlineData(2, "投标总价", 15)]
        [InlineData(3, "招标控制价封面", 15)]
        public void Execute_FileTypePicksReportList(int fileType, string firstReport, int unitReports)
        {
            XmlDocument config = Build(fileType, null);

            // m0-1 is the first root-level report. Its title depends on the file type.
            Assert.Equal(firstReport, config.SelectSingleNode("/Root/Rpt[@id='m0-1']").Attributes["title"].Value);
            Assert.Equal(unitReports, config.SelectNodes("/Root/Project[@id='m1']/Rpt").Count);
            Assert.True(File.Exists(htmlDir + firstReport + ".html"));
        }

        [Fact]
        public void Execute_WithEarlierXml_ColoursChangedRowOnly()
        {
            Build(1, "bill-pre.xml");

            string qdPage = ReadPage("1.1分部分项工程量清单与计价表");
            // 砖基础的名称与上一版（砖墙）不同：名称单元格为红色；平整场地未变，不着色
            Assert.Contains("rgb(255,0,0);\">砖基础<", RowOf(qdPage, "砖基础"));
            // The unchanged row must carry no colour style at all, not merely a non-red one.
            Assert.DoesNotContain("color:", RowOf(qdPage, "平整场地"));
        }
    }
}
