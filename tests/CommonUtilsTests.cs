/*
 * Runs the shared helpers in CommonUtils, StringUtils and functionCommon against small inputs: an
 * XML bill with nested units, a comment and a text node, WinForms tree views, code tables, and
 * string comparisons and checks. It also covers calls with side effects that start a shell
 * process, write page-setup values to the current user's registry and build a PDF converter. The
 * XML and tree tests share BillXml. Tests that touch the file system or the registry create only
 * their own entries and remove them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Midevan.Sys.Common;
using Midevan.Sys.Common.Util;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CommonUtils / StringUtils / functionCommon：XML 查找与树、代码表、值检查、启动程序、版本、打印页眉页脚、PDF 转换设置
    /// </summary>
    public class CommonUtilsTests
    {
        /// <summary>
        /// There are two Dwgc units with Ids 1 and 3, and a Fbfx nested only inside the first. A
        /// comment node and a text node are included so lookups can be checked against direct
        /// children, descendants and non-element nodes.
        /// </summary>
        private const string BillXml =
            "<Root Id=\"0\" Mc=\"工程\">" +
            "<Dwgc Id=\"1\" Mc=\"单位一\"><Fbfx Id=\"2\" Mc=\"分部\"/><!-- 注释 --></Dwgc>" +
            "<Dwgc Id=\"3\" Mc=\"单位二\">文本</Dwgc>" +
            "<Bz>说明</Bz>" +
            "</Root>";

        /// <summary>
        /// Parses the text into a new XmlDocument and returns its root element, so every call gets
        /// its own document.
        /// </summary>
        private static XmlElement LoadRoot(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void XmlLookups_ChildrenAndSubtreeByAttribute()
        {
            XmlElement root = LoadRoot(BillXml);

            Assert.Equal("说明", CommonUtils.GetChildNodeInnerTextByName(root, "Bz"));
            // Only direct children are searched. Fbfx sits under a Dwgc, so the text lookup gives
            // an empty string and the node lookup gives null.
            Assert.Equal("", CommonUtils.GetChildNodeInnerTextByName(root, "Fbfx"));
            // With two Dwgc children, the first in document order is returned, which is Id 1.
            Assert.Equal("1", CommonUtils.GetChildNodeByName(root, "Dwgc").Attributes["Id"].Value);
            Assert.Null(CommonUtils.GetChildNodeByName(root, "Fbfx"));

            // Returns every direct child with that name in document order. No match gives an empty
            // list, not null.
            List<XmlNode> units = CommonUtils.GetChildXmlNodeListByChildName(root, "Dwgc");
            Assert.Equal(new[] { "1", "3" }, units.ConvertAll(n => n.Attributes["Id"].Value).ToArray());
            Assert.Empty(CommonUtils.GetChildXmlNodeListByChildName(root, "Fbfx"));

            // 子孙节点也被查找；文本节点（无属性）被跳过
            Assert.Equal("Fbfx", CommonUtils.GetXmlNodeByAttributeValue(root.ChildNodes, "Id", "2").Name);
            // An Id found nowhere in the subtree gives null.
            Assert.Null(CommonUtils.GetXmlNodeByAttributeValue(root.ChildNodes, "Id", "9"));
        }

        [Fact]
        public void XmlNode2TreeNode_BuildsTreeFromElements()
        {
            // Bz is removed so the root holds only the two units, which makes the expected
            // top-level count 2.
            XmlElement root = LoadRoot(BillXml.Replace("<Bz>说明</Bz>", ""));
            TreeView tree = new TreeView();

            // Only element children become tree nodes. Each node's text is its Mc attribute, and
            // its Tag is the source XmlNode itself.
            functionCommon.XmlNode2TreeNode(root.ChildNodes, tree.Nodes);

            Assert.Equal(2, tree.Nodes.Count);
            Assert.Equal("单位一", tree.Nodes[0].Text);
            Assert.Same(root.ChildNodes[0], tree.Nodes[0].Tag);
            // 注释与文本不成节点
            Assert.Equal(1, tree.Nodes[0].Nodes.Count);
            Assert.Equal("分部", tree.Nodes[0].Nodes[0].Text);
            // The second unit holds only text, so it gets no child nodes.
            Assert.Equal(0, tree.Nodes[1].Nodes.Count);
        }

        [Fact]
        public void BindTreeViewImage_ByChildrenAndPath()
        {
            TreeView tree = new TreeView();
            TreeNode folder = tree.Nodes.Add("目录");
            TreeNode pdf = folder.Nodes.Add("图纸");
            // The upper-case .PDF extension still gets the PDF image, so the extension match
            // ignores case.
            pdf.Tag = @"C:\招标\说明.PDF";
            TreeNode dwg = folder.Nodes.Add("总图");
            dwg.Tag = "总图.dwg";
            TreeNode other = folder.Nodes.Add("清单");
            other.Tag = "清单.xml";
            TreeNode noTag = tree.Nodes.Add("无路径");

            // A node with children gets index 0. A leaf's Tag path decides its image by extension.
            // A leaf with another extension or with no Tag falls back to 2.
            CommonUtils.BindTreeViewImage(tree.Nodes);

            Assert.Equal(0, folder.ImageIndex);
            Assert.Equal(3, pdf.ImageIndex);
            // For a .dwg path the selected image index is 5.
            Assert.Equal(5, dwg.SelectedImageIndex);
            Assert.Equal(2, other.ImageIndex);
            Assert.Equal(2, noTag.ImageIndex);
        }

        [Fact]
        public void CodeTables_MapKnownCodes()
        {
            // Codes outside a table give null for the two numbering lookups and an empty string
            // for the title, bank and opening-place lookups.
            Assert.Equal("附件三", CommonUtils.GetStrNumber("3"));
            Assert.Null(CommonUtils.GetStrNumber("11"));
            Assert.Equal("十五", CommonUtils.GetDXStrNumber("15"));
            Assert.Null(CommonUtils.GetDXStrNumber("16"));
            Assert.Equal("经济师", CommonUtils.GetRyZhiCheng("202"));
            Assert.Equal("", CommonUtils.GetRyZhiCheng("999"));
            Assert.Equal("市公共资源交易中心", CommonUtils.GetBankValue("1"));
            Assert.Equal("", CommonUtils.GetBankValue("7"));
            Assert.Equal("南京市建设工程交易中心", CommonUtils.GetKaiBiaoAddrValue("1"));
            Assert.Equal("", CommonUtils.GetKaiBiaoAddrValue("12"));
        }

        [Theory]
        [InlineData(null, "", true)]
        [InlineData("", "1", false)]
        [InlineData("1", null, false)]
        [InlineData("1.0", "1", true)]
        [InlineData("1.0", "1.01", false)]
        [InlineData(" a\r\nb", "ab", true)]
        [InlineData("A", "a", false)]
        public void CompareStringValue_NumbersByValue_TextWithoutLineBreaks(string value1, string value2, bool expected)
        {
            // Null and empty count as equal. Text that parses as a number is compared by value, so
            // "1.0" equals "1" but not "1.01". Other text is compared after dropping spaces and
            // line breaks, and case still matters.
            Assert.Equal(expected, CommonUtils.CompareStringValue(value1, value2));
        }

        [Fact]
        public void DecimalComparisons_AndMoneyNumber()
        {
            // Trailing zeros do not count. Text that is not a number throws FormatException rather
            // than being compared as text.
            Assert.Equal(0, CommonUtils.CompareDecimalValue("1.50", "1.5"));
            Assert.Throws<FormatException>(() => CommonUtils.CompareDecimalValue("abc", "1"));
            // 数值比较（按文本 "10" 小于 "9"），非数值按文本比较
            Assert.True(CommonUtils.CampareDecimalAndStringValue("10", "9") > 0);
            Assert.True(CommonUtils.CampareDecimalAndStringValue("b", "a") > 0);
            // Thousands separators are accepted, but a trailing unit character means the text is
            // not a money number.
            Assert.True(CommonUtils.IsMoneyNumber("1,234.5"));
            Assert.False(CommonUtils.IsMoneyNumber("12元"));
        }

        [Fact]
        public void CheckBanJiao_CollectsEveryFailureInOneException()
        {
            // The first array holds field labels and the second holds the values at the same
            // positions. All-half-width input returns without throwing.
            CommonUtils.CheckBanJiao(new[] { "名称" }, new[] { "A-1" });

            // Full-width letters and a CJK character both fail. The message joins one line per
            // failing label in input order and skips the field that passed.
            MidevanException ex = Assert.Throws<MidevanException>(() =>
                CommonUtils.CheckBanJiao(new[] { "名称", "编号", "单位" }, new[] { "ａｂ", "A1", "米" }));
            Assert.Equal("名称必须输入半角!\r\n单位必须输入半角!\r\n", ex.Message);
        }

        [Fact]
        public void CheckFileName_ChecksOnlyTheLastSegment()
        {
            // The directory name contains a space, yet the first call passes, which shows that
            // only the file name after the last separator is checked.
            string dir = Path.Combine(Path.GetTempPath(), "带 空格");
            CommonUtils.CheckFileName(Path.Combine(dir, "清单.xml"));
            Exception hash = Assert.Throws<Exception>(() => CommonUtils.CheckFileName(Path.Combine(dir, "清单#1.xml")));
            Assert.Equal("文件名称中含有非法的字符：#", hash.Message);
            Exception space = Assert.Throws<Exception>(() => CommonUtils.CheckFileName(Path.Combine(dir, "清 单.xml")));
            // The message ends with the offending character itself, here a space.
            Assert.Equal("文件名称中含有非法的字符： ", space.Message);
        }

        [Fact]
        public void StringHelpers_LengthReverseAndCompareTwoValue()
        {
            // Null and two-character input both give "4", while six characters give "6".
            Assert.Equal("4", CommonUtils.getStringValueLength(null));
            Assert.Equal("4", CommonUtils.getStringValueLength("ab"));
            Assert.Equal("6", CommonUtils.getStringValueLength("abcdef"));
            // GetBinaryNumber returns the characters in reverse order.
            Assert.Equal("cba", CommonUtils.GetBinaryNumber("abc"));
            Assert.Equal("", CommonUtils.ClearInCorrentChar("  "));

            // CompareTwoValue ignores ordinary spaces, the full-width space and line breaks, and
            // it treats empty and null as equal.
            Assert.True(StringUtils.CompareTwoValue(" a\u3000b\r\n", "ab"));
            Assert.True(StringUtils.CompareTwoValue("", null));
            Assert.False(StringUtils.CompareTwoValue("a", ""));
            Assert.False(StringUtils.CompareTwoValue("a", "b"));
            // ReplaceChar removes the space but keeps the tab.
            Assert.Equal("a\tb", StringUtils.ReplaceChar("a\t b"));
        }

        [Fact]
        public void StartProcess_StartsInWorkingDirectory()
        {
            // Uses a unique folder per run so repeated runs never share started.txt.
            string dir = Path.Combine(Path.GetTempPath(), "common-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Runs through /bin/sh, so this test needs a Unix-like host. The shell writes
                // started.txt relative to its working directory, which proves the directory
                // argument was applied.
                Assert.True(CommonUtils.StartProcess("/bin/sh", dir, "-c \"echo ok > started.txt\"", ProcessWindowStyle.Hidden));
                string file = Path.Combine(dir, "started.txt");
                // The process is started without waiting for it, so the test polls for up to about
                // five seconds (50 × 100 ms).
                for (int i = 0; i < 50 && !File.Exists(file); i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(file));
            }
            finally
            {
                // Gives the shell time to release the folder before the folder is deleted
                // recursively.
                Thread.Sleep(200);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void GetCurrentVersion_ReadsSystemConfig()
        {
            // The expected value has to match the version in the configuration the tests run with.
            Assert.Equal("1.0.0", CommonUtils.GetCurrentVersion());
        }

        private const string PageSetupKey = @"Software\Microsoft\Internet Explorer\PageSetup";

        [Fact]
        public void WebPrint_ChangesNothingWithoutKey_SetsAndRestoresWithKey()
        {
            // Mono 的注册表；测试只动自己建的键
            Assert.Null(Registry.CurrentUser.OpenSubKey(PageSetupKey));
            // Finds the highest ancestor of the page-setup key that does not exist yet, so finally
            // removes exactly the keys this test created. If every ancestor exists, created stays
            // null and only the page-setup key is removed.
            string created = null;
            foreach (string part in new[] { "Software", @"Software\Microsoft", @"Software\Microsoft\Internet Explorer" })
            {
                RegistryKey existing = Registry.CurrentUser.OpenSubKey(part);
                if (existing == null) { created = part; break; }
                existing.Close();
            }
            try
            {
                // Without the page-setup key, SetHeadFoot_WebPrint writes nothing and does not
                // create the key.
                functionCommon.SetHeadFoot_WebPrint("页脚", "页眉");
                Assert.Null(Registry.CurrentUser.OpenSubKey(PageSetupKey));

                Registry.CurrentUser.CreateSubKey(PageSetupKey).Close();
                // Restoring writes the default header, footer and both side margins into the
                // existing key.
                functionCommon.RestoreHeadFoot_WebPrint();
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PageSetupKey))
                {
                    Assert.Equal("&w&b页码,&p/&P", key.GetValue("header"));
                    Assert.Equal("&u&b&d", key.GetValue("footer"));
                    Assert.Equal("0.3937", key.GetValue("margin_left"));
                    Assert.Equal("0.3937", key.GetValue("margin_right"));
                }
                // The first argument goes into footer and the second into header.
                functionCommon.SetHeadFoot_WebPrint("页脚", "页眉");
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PageSetupKey))
                {
                    Assert.Equal("页眉", key.GetValue("header"));
                    Assert.Equal("页脚", key.GetValue("footer"));
                }
            }
            finally
            {
                // Passing false keeps the deletion from throwing when the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(created ?? PageSetupKey, false);
            }
        }

        [Fact]
        public void GetPDFConverter_SetsTheOptions()
        {
            // Pins every option of the returned converter, so a change to any of them in
            // GetPDFConverter fails here.
            ExpertPdf.HtmlToPdf.PdfConverter converter = functionCommon.GetPDFConverter();

            Assert.Equal(750, converter.PageWidth);
            Assert.Equal(0, converter.PageHeight);
            Assert.Equal(ExpertPdf.HtmlToPdf.PdfPageSize.A4, converter.PdfDocumentOptions.PdfPageSize);
            Assert.Equal(ExpertPdf.HtmlToPdf.PDFPageOrientation.Portrait, converter.PdfDocumentOptions.PdfPageOrientation);
            Assert.Equal(ExpertPdf.HtmlToPdf.PdfCompressionLevel.Normal, converter.PdfDocumentOptions.PdfCompressionLevel);
            Assert.Equal(ExpertPdf.HtmlToPdf.PdfStandardSubset.Full, converter.PdfStandardSubset);
            Assert.Equal(20, converter.PdfDocumentOptions.TopMargin);
            Assert.True(converter.PdfDocumentOptions.FitWidth);
            Assert.False(converter.ScriptsEnabled);
            Assert.Equal(new[] { "SPAN" }, converter.PdfBookmarkOptions.TagNames);
            Assert.Equal("bookmark", converter.PdfBookmarkOptions.ClassNameFilter);
        }
    }
}
