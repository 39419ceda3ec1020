/*
 * Static helpers for a WinForms program. They run an external RAR executable hidden and wait for
 * it to finish, empty or remove folder trees, and copy XML element trees into TreeView nodes. They
 * also build a preconfigured ExpertPdf HTML-to-PDF converter and write Internet Explorer
 * page-setup values into the current user's registry. The static methods are independent of one
 * another and keep no state between calls; only the registry writes outlast a call.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Midevan.Sys.Common;
using Midevan.Sys.Log;
namespace Midevan.Sys.Common.Util
{
    public class functionCommon
    {
        private string[] PDF_Type = new string[] { "PDF", "PDF/A", "PDF/X", "PDF/SigQA", "PDF/SigQB" };

		public static void unCompressRAR(string rarRunPath, string fromRarPath, string toRarPath,string rarName)//解压到指定目录
		{
			// Extracts the archive fromRarPath\rarName into toRarPath by running rarRunPath with
			// the x command. For example, fromRarPath C:\in, rarName a.rar and toRarPath C:\out
			// give the arguments x "C:\in\a.rar" "C:\out" -y. The quotes keep paths with spaces as
			// single arguments.
			try
			{
				// The target folder is created first, so a fresh destination path works.
				if (!System.IO.Directory.Exists(toRarPath)) {System.IO.Directory.CreateDirectory(toRarPath);
                }

				string strRarName = rarRunPath;
				string strCmdContent;

				rarName = "\"" + fromRarPath + "\\" +  rarName + "\"";
				toRarPath = "\"" + toRarPath + "\"";
				strCmdContent = "x " + rarName + " " + toRarPath + " -y";

				fromRarPath = "\"" + fromRarPath + "\"";

				// The window is hidden, and the call blocks until the extractor exits.
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
				info.FileName = strRarName;
				info.Arguments = strCmdContent;
				info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

				System.Diagnostics.Process pro = new System.Diagnostics.Process();
				pro.StartInfo = info;

				pro.Start();
				// A non-zero exit code (a missing or damaged archive) reaches the catch block, as do
				// failures to create the folder or start the process.
				pro.WaitForExit();
				if (pro.ExitCode != 0)
					throw new MidevanException("解压缩文件失败！");
				pro.Close();
			}
			catch (System.Exception ex)
			{
				OutputLog.WriteErrorMessage("functionCommon", "unCompressRAR", ex);
				// The original exception is only logged. Callers receive a MidevanException with
				// a fixed message.
				throw new MidevanException("解压缩文件失败！");
			}
		}
        //压缩文件到指定目录
        public static void CompressRAR(string rarRunPath, string fromRarPath, string toRarPath, string rarName)
        {
            // Adds fromRarPath to an archive named rarName plus .rar inside toRarPath. The archive
            // name is passed as a relative path, so the WorkingDirectory set below decides where
            // it lands. For example, rarName b gives the arguments a "b.rar" "C:\src" -y -ep -r
            // -s- -k -rr.
            try
            {
                // A missing source folder is created empty, so the run continues instead of
                // stopping here.
                if (!Directory.Exists(fromRarPath))
                    Directory.CreateDirectory(fromRarPath);
                
                     // An earlier archive of the same name is removed, because rar's a command
                     // would otherwise add to it.
                     File.Delete(CommonUtils.FilePathCombine(toRarPath, rarName + ".rar"));
                   
                string strRarName = rarRunPath;
                rarName = "\"" + rarName + ".rar\"";
                fromRarPath = "\"" + fromRarPath + "\"";
                string strCmdContent = "a " + rarName + " " + fromRarPath + " -y -ep -r -s- -k -rr ";

                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = strRarName;
                info.Arguments = strCmdContent;
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                info.WorkingDirectory = toRarPath;
                System.Diagnostics.Process pro = new System.Diagnostics.Process();
                pro.StartInfo = info;
                pro.Start();
                pro.WaitForExit();
                pro.Close();
            }
            catch (System.Exception)
            {
                // The exit code is not read, so only exceptions (creating, deleting or starting
                // the process) reach here. The user sees a message box, nothing is rethrown, and
                // the caller cannot tell that the call failed.
                MessageBox.Show("压缩失败！");
            }
        }

        /// <summary>
        /// Works like CompressRAR, except that it deletes the old archive only when it exists and
        /// passes -ep1 instead of -ep. The -ep1 switch drops the base folder from stored names but
        /// keeps subfolder paths.
        /// </summary>
        public static void CompressRAR1(string rarRunPath, string fromRarPath, string toRarPath, string rarName)
        {
            try
            {
                if (!Directory.Exists(fromRarPath))
                    Directory.CreateDirectory(fromRarPath);


                string destfile = CommonUtils.FilePathCombine(toRarPath, rarName + ".rar");
                if (File.Exists(destfile))
                    File.Delete(destfile);

                string strRarName = rarRunPath;
                rarName = "\"" + rarName + ".rar\"";
                fromRarPath = "\"" + fromRarPath + "\"";
                string strCmdContent = "a " + rarName + " " + fromRarPath + " -y -ep1 -r -s- -k -rr ";


                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = strRarName;
                info.Arguments = strCmdContent;
                info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                info.WorkingDirectory = toRarPath;
                System.Diagnostics.Process pro = new System.Diagnostics.Process();
                pro.StartInfo = info;
                pro.Start();
                pro.WaitForExit();
                pro.Close();
            }
            catch (System.Exception)
            {
                MessageBox.Show("压缩失败！");
            }
        }


        	
		#region deleteInDir
		/// <summary>
		/// 删除指定目录的子目录、文件
		/// </summary>
		/// <param name="szDirPath">指定目录的路径</param>
		/// <param name="iRootDirPath">要删除的指定目录路径,=2时,也删除该目录</param>
		public static void DeleteInDir(string szDirPath, int iRootDirPath)
		{
			// An empty or whitespace-only path, or a folder that does not exist, returns silently.
			if (szDirPath.Trim() == "" || !System.IO.Directory.Exists(szDirPath))
			{
				return;
			}

			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(szDirPath);

			System.IO.FileInfo[] fileInfo = dirInfo.GetFiles();
			if (fileInfo != null && fileInfo.Length > 0)
			{
				foreach (System.IO.FileInfo file in fileInfo)
				{
					System.IO.File.Delete(file.FullName);
				}
			}

			System.IO.DirectoryInfo[] dirInfoArray = dirInfo.GetDirectories();
			if (dirInfoArray != null && dirInfoArray.Length > 0)
			{
				foreach (System.IO.DirectoryInfo dir in dirInfoArray)
				{
					// Passing 2 makes each subfolder delete itself after its contents are gone.
					DeleteInDir(dir.FullName, 2);
				}
			}

			// With any value other than 2, the root folder stays and is left empty.
			if (iRootDirPath == 2)
			{
				System.IO.Directory.Delete(dirInfo.FullName, true);
			}
		}
		#endregion

		
		#region 公共方法

		/// <summary>
		/// Recursively mirrors the element structure of xmlNodes into treeNodes. Text, comment and
		/// other non-element nodes are skipped, but their element children are not reached either.
		/// </summary>
		public static void XmlNode2TreeNode(System.Xml.XmlNodeList xmlNodes, TreeNodeCollection treeNodes)
		{
			foreach (System.Xml.XmlNode xmlNode in xmlNodes)
			{
				if (xmlNode.NodeType == System.Xml.XmlNodeType.Element)
				{
					TreeNode tn = new TreeNode();

					// The label comes from the second attribute by position, so each element needs
					// at least two attributes.
					tn.Text = xmlNode.Attributes[1].Value;

					//如果有包括子节点
					tn.Tag = xmlNode;
					if (xmlNode.HasChildNodes)
					{
						XmlNode2TreeNode(xmlNode.ChildNodes, tn.Nodes);
					}
					// The node is added after its subtree is built, so parents hold their full
					// children when they are inserted.
					treeNodes.Add(tn);
				}
			}

		}
		#endregion


        #region   ExpertPdf pdf转换

        /// <summary>
        /// Matches exactly and case-sensitively; any other string, including null, yields Full.
        /// </summary>
        private static ExpertPdf.HtmlToPdf.PdfStandardSubset GetPdfStandardSubset(string type)
        {
            switch (type)
            {
                case "PDF":
                    return ExpertPdf.HtmlToPdf.PdfStandardSubset.Full;
                case "PDF/A":
                    return ExpertPdf.HtmlToPdf.PdfStandardSubset.Pdf_A;
                case "PDF/X":
                    return ExpertPdf.HtmlToPdf.PdfStandardSubset.Pdf_X;
                case "PDF/SigQA":
                    return ExpertPdf.HtmlToPdf.PdfStandardSubset.Pdf_SiqQa;
                case "PDF/SigQB":
                    return ExpertPdf.HtmlToPdf.PdfStandardSubset.Pdf_SiqQb;
            }
            return ExpertPdf.HtmlToPdf.PdfStandardSubset.Full;
        }

        /// <summary>
        /// Returns a new converter on each call, so callers can change its options without
        /// affecting other conversions.
        /// </summary>
        public static ExpertPdf.HtmlToPdf.PdfConverter GetPDFConverter()
        {

            int pdfPageWidth = 750;
            int pdfPageHeight = 0;

            ExpertPdf.HtmlToPdf.PdfConverter pdfConverter = new ExpertPdf.HtmlToPdf.PdfConverter(pdfPageWidth, pdfPageHeight);

            

            // set the license key
            pdfConverter.LicenseKey = "YOUR_EXPERTPDF_LICENSE_KEY";

            //设置PDF是否为可搜索的
            pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = true;
		
            //设置PDF页面大小
            ExpertPdf.HtmlToPdf.PdfPageSize pageSize = (ExpertPdf.HtmlToPdf.PdfPageSize)Enum.Parse(typeof(ExpertPdf.HtmlToPdf.PdfPageSize), "A4");
            // The page size, orientation and compression are parsed from enum member names. A
            // misspelled name would throw at run time rather than at compile time.
            pdfConverter.PdfDocumentOptions.PdfPageSize = pageSize;

            //设置PDF页面方式
            pdfConverter.PdfDocumentOptions.PdfPageOrientation = (ExpertPdf.HtmlToPdf.PDFPageOrientation)Enum.Parse(typeof(ExpertPdf.HtmlToPdf.PDFPageOrientation), "Portrait");       

            //设置PDF转换的压缩方式
            pdfConverter.PdfDocumentOptions.PdfCompressionLevel = (ExpertPdf.HtmlToPdf.PdfCompressionLevel)Enum.Parse(typeof(ExpertPdf.HtmlToPdf.PdfCompressionLevel), "Normal");

            //设置哪些PDF标准
            pdfConverter.PdfStandardSubset = GetPdfStandardSubset("PDF");

            //不要显示页眉和页脚
            pdfConverter.PdfDocumentOptions.ShowHeader = false;
            pdfConverter.PdfDocumentOptions.ShowFooter = false;
            pdfConverter.PdfDocumentOptions.LeftMargin = 0;
            pdfConverter.PdfDocumentOptions.RightMargin = 0;
            pdfConverter.PdfDocumentOptions.TopMargin = 20;
            pdfConverter.PdfDocumentOptions.BottomMargin = 0;
            //不嵌入所使用的字体
            pdfConverter.PdfDocumentOptions.EmbedFonts = false;
            // fit content to pdf page width (use content resizing factor for scaling)
            pdfConverter.PdfDocumentOptions.FitWidth = true;
            //是否将HTML文件的URL链接添加到PDF文件中，否则为原始的URL非链接文件
            pdfConverter.PdfDocumentOptions.LiveUrlsEnabled = true;

            //设置自动调整页面
            pdfConverter.PdfDocumentOptions.AutoSizePdfPage = true; 
            
            //不要脚本环境
            pdfConverter.ScriptsEnabled = false;
            pdfConverter.ScriptsEnabledInImage = false;
            // if ActiveX are enabled, if disabled they will not be rendered in PDF and no error will raise
            //（）不要控件环境
            pdfConverter.ActiveXEnabled = false;
            pdfConverter.ActiveXEnabledInImage = false;

            //用到页眉 证明显示日期添加页眉
            pdfConverter.PdfHeaderOptions.ShowOnOddPages = true;
            // Together with ShowOnFirstPage = false below, the header appears on every page except
            // the first.
            pdfConverter.PdfHeaderOptions.ShowOnEvenPages = true;

            //防止断字、防止错行
            pdfConverter.AvoidImageBreak = true;
            pdfConverter.AvoidTextBreak = true;

            //（）不要用到页眉
            pdfConverter.PdfHeaderOptions.ShowOnFirstPage = false;

            //设置符合回退标题
            pdfConverter.PdfBookmarkOptions.TagNames = new string[] { "SPAN" };
            // Combined with the tag names above, only SPAN elements with the class bookmark become
            // PDF bookmarks.
            pdfConverter.PdfBookmarkOptions.ClassNameFilter = "bookmark";

            return pdfConverter;
        }


        #endregion

        #region   IE页面打印
        // 自动设置页眉页脚
        private static void SetPageSetup(string Top, string Bottom)
        {
            // The values are written under HKEY_CURRENT_USER. They persist for this user and
            // affect later IE printing outside this program too.
            Microsoft.Win32.RegistryKey _Key = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey RegKey = _Key.OpenSubKey(@"Software\Microsoft\Internet Explorer\PageSetup", true);
            // If the PageSetup key does not exist, nothing is written and no error is raised.
            if (RegKey != null)
            {
                // 设置页眉和页脚
                RegKey.SetValue("header", Top);
                RegKey.SetValue("footer", Bottom);
               
                // 设置页边距
                RegKey.SetValue("margin_left", 0.3937);
                RegKey.SetValue("margin_right", 0.3937);
                RegKey.Close();
            }
        }
        // 自动设置页眉页脚
        public static void SetHeadFoot_WebPrint(string footer,string header)
        {
            // The public parameters come footer first, while SetPageSetup takes the header first,
            // so the arguments are swapped on purpose.
            SetPageSetup(header,footer);

        }
        public static void RestoreHeadFoot_WebPrint()
        {

            // Writes one fixed header and footer pair. Calling this after SetHeadFoot_WebPrint
            // replaces the custom values, but the margins keep what SetPageSetup wrote.
            SetPageSetup("&w&b页码,&p/&P","&u&b&d");
        }

        #endregion
    }
}
