/*
 * Checks the QdPDF component end to end: each test writes into its own temporary folder, runs a
 * QdPDF call on sample bill XML, then reads the result back. PDFs are read with PdfSharpCore, and
 * error XML is read with XmlDocument. The PDF tests check the bookmark tree, the page each
 * bookmark points to, and whether red text appears in the page content. Other tests check that
 * error XML is written only when the check finds problems, and that any output path outside the
 * temp folder is refused. The IObjectSafety answers are checked per interface ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using QdPDFOcx;
using Xunit;

namespace Tests
{
    public class QdPdfTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named folder keeps parallel runs apart. It must sit inside the temp folder,
        /// because QdPDF refuses any output path outside it. The trailing separator lets paths be
        /// built by plain concatenation, such as dir + "bill.pdf".
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "QdPdfTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public QdPdfTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the temp subfolders passed to
            // ConvertBillPDF.
            Directory.Delete(dir, true);
        }

        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "pdf", name);
        }

        private static readonly string Bill = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "report", "bill.xml");

        /// <summary>
        /// 一个 PDF：先是项目的报表，再是每个单位工程一个父书签“Dwgcmc（Dwgcbh）”，其下是它的报表
        /// </summary>
        [Fact]
        public void ConvertBillPDF_OnePdfWithProjectReportsThenOneParentPerUnit()
        {
            string pdf = dir + "bill.pdf";

            // The temp folder argument ends with a separator, like dir. The empty last argument
            // means no earlier XML to compare against, as the red-text test shows.
            Assert.True(new QdPDF().ConvertBillPDF(Bill, pdf, dir + "temp" + Path.DirectorySeparatorChar, 1, ""));

            // Import mode is enough here, because the document is only inspected and never saved.
            using (PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
            {
                string[] titles = doc.Outlines.Select(o => o.Title).ToArray();
                Assert.Equal(new[] { "工程量清单封面", "填表须知", "总说明", "工程项目清单", "土建（01）", "安装（02）" }, titles);
                // Positions 4 and 5 are the two unit parents. Positions 0 to 3 are the
                // project-level reports.
                PdfOutline[] units = { doc.Outlines[4], doc.Outlines[5] };
                Assert.Equal(11, units[0].Outlines.Count);
                Assert.Equal("1.1分部分项工程量清单与计价表", units[0].Outlines[0].Title);
                Assert.Equal("2.11发包人供应材料一览表", units[1].Outlines[10].Title);
                // 每张报表一页，书签依次指向各自的页；总说明不打印，指向下一张报表
                List<PdfOutline> marks = new List<PdfOutline>(doc.Outlines.Take(4));
                marks.AddRange(units[0].Outlines);
                marks.AddRange(units[1].Outlines);
                Assert.Equal(25, doc.PageCount);
                // Traced: the four project bookmarks point to pages 0, 1, 2 and 2, because 总说明
                // shares page 2 with 工程项目清单. Then 11 + 11 = 22 unit reports take pages 3 to 24,
                // which gives 25 pages in all.
                Assert.Equal(new[] { 0, 1, 2, 2 }.Concat(Enumerable.Range(3, 22)), marks.Select(o => PageOf(doc, o)));
                // A unit parent points to its first child's page. So unit 01 points to page 3, and
                // unit 02 points to 3 + 11 = 14.
                Assert.Equal(3, PageOf(doc, units[0]));
                Assert.Equal(14, PageOf(doc, units[1]));
            }
        }

        /// <summary>
        /// 有上一版 XML 时，变动的行在 PDF 中以红色印出；没有上一版时没有红字
        /// </summary>
        [Fact]
        public void ConvertBillPDF_WithEarlierXml_ChangedRowsRed()
        {
            string earlier = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "report", "bill-pre.xml");

            Assert.True(new QdPDF().ConvertBillPDF(Bill, dir + "new.pdf", dir + "t1" + Path.DirectorySeparatorChar, 2, earlier));
            Assert.True(new QdPDF().ConvertBillPDF(Bill, dir + "plain.pdf", dir + "t2" + Path.DirectorySeparatorChar, 2, ""));

            // "1 0 0 rg" is the PDF operator that sets the fill colour to pure red. It must appear
            // on at least one page of the compared output and on no page of the plain one.
            Assert.Contains(PageContents(dir + "new.pdf"), p => p.Contains("1 0 0 rg"));
            Assert.DoesNotContain(PageContents(dir + "plain.pdf"), p => p.Contains("1 0 0 rg"));
        }

        private static List<string> PageContents(string pdf)
        {
            using (PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
            {
                // CreateSingleContent joins a page's content streams, and UnfilteredValue gives
                // the decoded bytes. ASCII is enough to search for the content operators.
                return doc.Pages.Cast<PdfPage>().Select(p => System.Text.Encoding.ASCII.GetString(p.Contents.CreateSingleContent().Stream.UnfilteredValue)).ToList();
            }
        }

        /// <summary>书签指向的页（0 起）</summary>
        internal static int PageOf(PdfDocument doc, PdfOutline outline)
        {
            for (int i = 0; i < doc.PageCount; i++)
            {
                if (doc.Pages[i].Reference == outline.DestinationPage.Reference)
                {
                    return i;
                }
            }
            return -1;
        }

        [Fact]
        public void CheckZBBill_DuplicateQdbm_TrueAndErrorXmlWritten()
        {
            string errXml = dir + "err.xml";

            // True here means problems were found. The error XML holds one MyTable row per
            // problem, with the message in Cause.
            Assert.True(new QdPDF().CheckZBBill(Data("zb-bad.xml"), errXml));

            XmlDocument errors = new XmlDocument();
            errors.Load(errXml);
            Assert.Contains(errors.SelectNodes("//MyTable/Cause").Cast<XmlNode>(), n => n.InnerText == "单位工程 [01示例工程] 中分部分项项目编码 [010101001001]重复！重复个数：2");
        }

        [Fact]
        public void CheckZBBill_CleanBill_FalseAndNoFile()
        {
            string errXml = dir + "err.xml";

            Assert.False(new QdPDF().CheckZBBill(Data("zb-ok.xml"), errXml));

            // A clean bill must leave no error file behind, not even an empty one.
            Assert.False(File.Exists(errXml));
        }

        /// <summary>
        /// 页面给出的输出路径须在临时文件夹内：其他位置拒绝写入，也不写出文件
        /// </summary>
        [Fact]
        public void OutputOutsideTempFolder_Refused()
        {
            // 临时文件夹的上一级
            string parent = Path.GetDirectoryName(Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar));
            string outside = Path.Combine(parent, "QdPdfTests_" + Guid.NewGuid().ToString("N") + ".xml");

            // Each of the three paths is refused on its own: the error XML path, the PDF output
            // path, and the ConvertBillPDF temp folder.
            Assert.Throws<UnauthorizedAccessException>(() => new QdPDF().CheckZBBill(Data("zb-bad.xml"), outside));
            Assert.Throws<UnauthorizedAccessException>(() => new QdPDF().ConvertBillPDF(Bill, outside + ".pdf", dir, 1, ""));
            Assert.Throws<UnauthorizedAccessException>(() => new QdPDF().ConvertBillPDF(Bill, dir + "bill.pdf", outside + Path.DirectorySeparatorChar, 1, ""));
            Assert.False(File.Exists(outside));
        }

        /// <summary>
        /// unchecked is needed because these HRESULT values exceed int.MaxValue as literals. They
        /// are the standard COM E_FAIL and E_NOINTERFACE codes.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        /// <summary>
        /// 脚本调用（IDispatch）可信，初始化数据（IPersistStream）可信，其他接口不支持
        /// </summary>
        [Theory]
        [InlineData("00020400-0000-0000-C000-000000000046", 0, 1)]
        [InlineData("00000109-0000-0000-C000-000000000046", 0, 2)]
        [InlineData("00000000-0000-0000-C000-000000000046", E_NOINTERFACE, -1)]
        public void GetInterfaceSafetyOptions_AnswersByInterface(string iid, int result, int enabled)
        {
            IObjectSafety safety = new QdPDF();
            Guid riid = new Guid(iid);
            int supported = 0;
            // It starts at -1, so the unknown interface case proves the out value is left
            // unwritten.
            int enabledOptions = -1;

            Assert.Equal(result, safety.GetInterfaceSafetyOptions(ref riid, ref supported, ref enabledOptions));

            // Both option bits (3) are reported as supported for every interface ID, including the
            // one that gets E_NOINTERFACE.
            Assert.Equal(3, supported);
            Assert.Equal(enabled, enabledOptions);
        }

        /// <summary>
        /// 只接受与接口相符的安全选项
        /// </summary>
        [Theory]
        [InlineData("00020400-0000-0000-C000-000000000046", 1, 0)]
        [InlineData("00020400-0000-0000-C000-000000000046", 2, E_FAIL)]
        [InlineData("00000109-0000-0000-C000-000000000046", 2, 0)]
        [InlineData("00000000-0000-0000-C000-000000000046", 1, E_NOINTERFACE)]
        public void SetInterfaceSafetyOptions_AcceptsMatchingOption(string iid, int options, int result)
        {
            IObjectSafety safety = new QdPDF();
            Guid riid = new Guid(iid);

            // The mask is 3, and only the bit matching the interface is accepted. IDispatch takes
            // 1 but answers E_FAIL for 2, while IPersistStream takes 2.
            Assert.Equal(result, safety.SetInterfaceSafetyOptions(ref riid, 3, options));
        }
    }
}
