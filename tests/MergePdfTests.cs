/*
 * Builds small PDFs whose page widths mark their source, merges them with QdReportPdfBuilder, and
 * reads the result back to check page order and bookmarks. One overload takes lists of files and
 * titles, and the other reads Config.xml from a folder. The asserted page positions are
 * zero-based.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NORMERIX.QdBusiness.NanJing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace Tests
{
    public class MergePdfTests : IDisposable
    {
        /// <summary>
        /// The path ends with a separator so file names can be appended by plain string
        /// concatenation.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "MergePdfTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public MergePdfTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>页宽 width 的 pages 页 PDF（页宽用来认出页来自哪个文件）</summary>
        private string MakePdf(string name, int pages, int width)
        {
            string file = dir + name + ".pdf";
            using (PdfDocument doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                {
                    // Every page of one file has the same width, so the widths 300, 400 and 500
                    // identify the source after merging.
                    doc.AddPage().Width = width;
                }
                doc.Save(file);
            }
            return file;
        }

        [Fact]
        public void MergePdf_ListsFilesInOrderUnderOneBookmarkEach()
        {
            string a = MakePdf("a", 2, 300);
            string b = MakePdf("b", 1, 400);
            string output = dir + "out.pdf";

            // Titles pair with files by position. Each bookmark points at its file's first page,
            // so b's bookmark lands on page 2 after a's two pages.
            new QdReportPdfBuilder().MergePdf(new List<string> { a, b }, new List<string> { "封面", "汇总表" }, output);

            using (PdfDocument doc = PdfReader.Open(output, PdfDocumentOpenMode.Import))
            {
                Assert.Equal(3, doc.PageCount);
                Assert.Equal(new[] { 300.0, 300.0, 400.0 }, new[] { doc.Pages[0].Width.Point, doc.Pages[1].Width.Point, doc.Pages[2].Width.Point });
                Assert.Equal(2, doc.Outlines.Count);
                Assert.Equal("封面", doc.Outlines[0].Title);
                Assert.Equal(0, QdPdfTests.PageOf(doc, doc.Outlines[0]));
                Assert.Equal("汇总表", doc.Outlines[1].Title);
                Assert.Equal(2, QdPdfTests.PageOf(doc, doc.Outlines[1]));
            }
        }

        /// <summary>
        /// 按 Config.xml 合并：Rpt 为顶级书签，Project 为父书签、其 Rpt 为子书签；
        /// 没有打印出的报表（总说明）不中断合并，书签指向下一页
        /// </summary>
        [Fact]
        public void MergePdf_ConfigXml_ProjectsNestTheirReports_MissingFileSkipped()
        {
            MakePdf("封面", 1, 300);
            MakePdf("1.1汇总表", 2, 400);
            MakePdf("1.2计日工表", 1, 500);
            // Each Rpt title names a file title.pdf in the same folder, and 总说明 has no file.
            File.WriteAllText(dir + "Config.xml",
                "<Root id=\"m0\" title=\"工程\"><Rpt id=\"m0-1\" title=\"封面\"/><Rpt id=\"m0-2\" title=\"总说明\"/>" +
                "<Project id=\"m1\" title=\"土建（01）\"><Rpt id=\"m1-1\" title=\"1.1汇总表\"/><Rpt id=\"m1-2\" title=\"1.2计日工表\"/></Project></Root>");
            string output = dir + "out.pdf";

            // The folder overload still returns true even though one listed report has no file.
            Assert.True(new QdReportPdfBuilder().MergePdf(dir, output));

            using (PdfDocument doc = PdfReader.Open(output, PdfDocumentOpenMode.Import))
            {
                // The merged file has 1 + 2 + 1 pages. The Root element itself gets no bookmark,
                // which leaves three top-level entries.
                Assert.Equal(4, doc.PageCount);
                Assert.Equal(new[] { "封面", "总说明", "土建（01）" }, new[] { doc.Outlines[0].Title, doc.Outlines[1].Title, doc.Outlines[2].Title });
                Assert.Equal(3, doc.Outlines.Count);
                // The bookmark for the report without a file points at page 1, the page that
                // follows its place in the order.
                Assert.Equal(1, QdPdfTests.PageOf(doc, doc.Outlines[1]));
                PdfOutline project = doc.Outlines[2];
                // A Project bookmark points at the first page of its first report.
                Assert.Equal(1, QdPdfTests.PageOf(doc, project));
                Assert.Equal(2, project.Outlines.Count);
                Assert.Equal("1.1汇总表", project.Outlines[0].Title);
                Assert.Equal(1, QdPdfTests.PageOf(doc, project.Outlines[0]));
                Assert.Equal("1.2计日工表", project.Outlines[1].Title);
                // 1.2计日工表 starts after the cover and the two pages of 1.1汇总表, at page 3.
                Assert.Equal(3, QdPdfTests.PageOf(doc, project.Outlines[1]));
            }
        }
    }
}
