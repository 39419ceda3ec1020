/*
 * Turns a bill XML file into one bookmarked PDF. XmlToPdf has a shared QdReportBuilder write
 * per-report PDFs into a temporary directory, then merges them into the output file. The merge
 * follows the Config.xml listing in that directory. InsertPdf appends each file's pages to one
 * PXCp destination handle and adds bookmarks through InsertBookMarkToPDF. The bookmark position
 * returned by each insert is passed back in, so sibling files can nest under one parent bookmark.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using PXCp;
using System.Xml.Xsl;
using Midevan.Sys.Common.UI;

namespace NORMERIX.QdBusiness.NanJing
{
    public class QdReportPdfBuilder
    {
        /// <summary>
        /// One builder instance is kept for the object's lifetime, so GetCompareResult reads from
        /// the same processor that ExportPdfs configured and ran.
        /// </summary>
        private QdReportBuilder processor = new QdReportBuilder();

        /// <summary>
        /// These three values are copied onto the processor on every ExportPdfs call, so callers
        /// must set them before exporting.
        /// </summary>
        public WebBrowser remarkWebBrowser;
        public string xmlPreFileName;
        public string xmlOtherQDDetailFileName = ""; //其他清单详细三栏表文件名
      
        /// <summary>
        /// 添加书签
        /// </summary>
        /// <param name="iDestDoc"></param>
        /// <param name="sFilePath"></param>
        /// <param name="sBookMark"></param>
        /// <param name="sParentMark"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        private int InsertPdf(int iDestDoc, string sFilePath, string sBookMark, string sParentMark, int currentPage)
        {
            // Appends every page of sFilePath to the end of iDestDoc, bookmarks the first appended
            // page, and returns the bookmark position that later siblings should nest under.
            int sourceDoc;
            int pageCount;
            int fileSourcePageCount;
            // Determine page counts
            XCPro35_Defs.PXCp_GetPagesCount(iDestDoc, out pageCount);

            // Open source document and insert new pages in dest doc
            XCPro35_Defs.PXCp_Init(out sourceDoc, XCPro35_Defs.g_RegKey, XCPro35_Defs.g_DevCode);

            // Open PDF file
            XCPro35_Defs.PXCp_ReadDocumentW(sourceDoc, sFilePath, 0);        

            // A single range covers the whole source, from page 0 to count-1, so a 3-page file
            // copies pages 0 to 2.
            XCPro35_Defs.PXCp_CopyPageRange[] ranges = new XCPro35_Defs.PXCp_CopyPageRange[1];
            ranges[0].StartPage = 0;
            // Determine page counts
            XCPro35_Defs.PXCp_GetPagesCount(sourceDoc, out fileSourcePageCount);            
            ranges[0].EndPage = fileSourcePageCount - 1;
            ranges[0].InsertBefore = -1;
            
            // Copy pages
            XCPro35_Defs.PXCp_InsertPagesTo(sourceDoc, iDestDoc, ranges, 1,
                0);
            // The source handle is released as soon as its pages are copied, because the bookmarks
            // are written only into the destination.
            XCPro35_Defs.PXCp_Delete(sourceDoc);
            sourceDoc = 0;
            int newSubPage = currentPage;
            // A non-empty parent title first creates the parent bookmark at currentPage, and the
            // child is then inserted under the position returned for it.
            if (sParentMark != "")
            {
                newSubPage = InsertBookMarkToPDF(iDestDoc, currentPage, 6, pageCount, sParentMark);
            }

            // pageCount was read before the copy, so it is the index of the first appended page:
            // with 5 pages already in the destination, the bookmark targets page 5.
            InsertBookMarkToPDF(iDestDoc, newSubPage, 6, pageCount, sBookMark);
            // When no parent was created, this is simply currentPage handed back unchanged.
            return newSubPage;
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="fileDirPath"></param>
        private void DeletePdfTempFile( string fileDirPath)
        {
            //删除所有的p6转换的缓存         
            foreach (string strFiles in Directory.GetFiles(fileDirPath))
            {
                File.Delete(strFiles);
            }
            // Only top-level files are removed first, so this non-recursive delete throws if any
            // subfolder remains.
            Directory.Delete(fileDirPath);
        }

        /// <summary>
        /// 插入书签
        /// </summary>
        /// <param name="nDocId"></param>
        /// <param name="nPosition"></param>
        /// <param name="nBookmarkStyle"></param>
        /// <param name="nPageNumber"></param>
        /// <param name="sBookmarkTitle"></param>
        /// <returns></returns>
        private int InsertBookMarkToPDF(int nDocId, int nPosition, int nBookmarkStyle, int nPageNumber, string sBookmarkTitle)
        {
            int newPosition = 0;
            XCPro35_Defs.PXCp_BMDestination BMDest = new XCPro35_Defs.PXCp_BMDestination();
            BMDest.PageNumber = nPageNumber;
            BMDest.Mask = 0; // no zoom;  
            BMDest.Left = 0;
            BMDest.Top = 0;
            

            XCPro35_Defs.PXCp_BMInfo Item = new XCPro35_Defs.PXCp_BMInfo();
            // cbSize must hold the marshalled size of the struct before the insert call reads it.
            Item.cbSize = Marshal.SizeOf(Item);
            Item.Mask = 2 + 4 + 16 + 32 + 64;
            Item.Destination = BMDest;
            // The title is placed in unmanaged UTF-16 memory, and LengthOfTitle counts characters
            // rather than bytes.
            Item.TitleW = Marshal.StringToHGlobalUni(sBookmarkTitle);
            Item.LengthOfTitle = sBookmarkTitle.Length;
            
            /********************
             * 这里的newPosition返回新添加书签的位置，因为PXCp_BMInsertItem对于非顶级父节点最后一项的分枝不
             * 能接受nPosition = 0，nPosition只能从之前有的书签列表中挑选一个目录节点。
             * *******************/
            XCPro35_Defs.PXCp_BMInsertItem(nDocId, nPosition, nBookmarkStyle, out newPosition, ref Item);
            // The unmanaged title buffer is freed once the insert call has returned.
            Marshal.FreeHGlobal(Item.TitleW);

            // Callers keep this position so later bookmarks can be nested beneath it.
            return newPosition;
        }


        /// <summary>
        /// 生成Pdf
        /// </summary>
        /// <param name="AXmlFile">需要制作PDF的Xml文件名</param>
        /// <param name="AOutPdfDir">制作PDF输出的目录</param>
        public void ExportPdfs(string AXmlFile, string AOutPdfDir,int AFileType)
        {
            // The caller's settings are pushed into the shared processor before Execute, and Free
            // is called once the run finishes.
            this.processor.ProduceFile = 2;
            this.processor.xmlPreFileName = this.xmlPreFileName;
            this.processor.m_remarkWebBrowser = this.remarkWebBrowser;
            this.processor.xmlOtherQDDetailFileName = this.xmlOtherQDDetailFileName;

            this.processor.Execute(AXmlFile, AOutPdfDir, AFileType);
            this.processor.Free();
            
        }
        public System.Data.DataTable GetCompareResult()
        {
            return processor.GetCompareResult();
        }

        /// <summary>
        /// 合并Pdf文件
        /// </summary>
        /// <param name="APdfPath">PDF文件所在目录</param>
        /// <param name="AOutPdfFile">输出PDF文件名</param>
        public bool MergePdf(string APdfPath, string AOutPdfFile)
        {
            // The handle stays 0 until PXCp_Init succeeds, which lets the catch block tell whether
            // there is anything to release.
            int iDestDoc = 0;
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // The path is joined by plain concatenation, so APdfPath must end with a
                // separator: "C:\Tmp\" becomes "C:\Tmp\Config.xml".
                xDoc.Load(APdfPath + "Config.xml");
                int beginPageByMark = 0;
                int beginPage = 0;

                XCPro35_Defs.PXCp_Init(out iDestDoc, XCPro35_Defs.g_RegKey, XCPro35_Defs.g_DevCode);
                SplashScreen.SetTitleString("正在合并文件");
                // Each root child is either an "Rpt" element, giving one file with a top-level
                // bookmark, or a group whose children's files are nested under the group's title.
                for (int i = 0; i < xDoc.DocumentElement.ChildNodes.Count; i++)
                {
                    beginPage = 0;
                    string sBookMark = xDoc.DocumentElement.ChildNodes[i].Attributes["title"].Value;

                    if (xDoc.DocumentElement.ChildNodes[i].Name == "Rpt")
                    {
                        SplashScreen.SetCommentaryString(sBookMark);
                        // The file name is taken from the title, so title "A" reads A.pdf from
                        // APdfPath.
                        InsertPdf(iDestDoc, APdfPath + sBookMark+".pdf", sBookMark, "", beginPage);
                    }
                    else
                    {
                        for (int j = 0; j < xDoc.DocumentElement.ChildNodes[i].ChildNodes.Count; j++)
                        {                                
                            // Only the first child passes the group title along, so the parent
                            // bookmark is created exactly once.
                            if (j>0)
                            {
                                sBookMark = "";
                            }
                            string childMark = xDoc.DocumentElement.ChildNodes[i].ChildNodes[j].Attributes["title"].Value;

                            SplashScreen.SetCommentaryString(childMark);

                            // For a group "G" with children X and Y: X creates G at position 0 and
                            // nests under it, and the returned position of G is then reused, so Y
                            // nests under G as well.
                            beginPage = InsertPdf(iDestDoc, APdfPath + childMark + ".pdf",childMark,sBookMark, beginPage);
                            beginPageByMark++;
                        }
                    }
                }

                //输出结果的pdf
                XCPro35_Defs.PXCp_FinishReadDocument(iDestDoc, 0);
                // Once reading is finished, the merged document is written over any existing file
                // at AOutPdfFile.
                XCPro35_Defs.PXCp_WriteDocumentW(iDestDoc, AOutPdfFile, XCPro35_Defs.PXCp_CreationDisposition.PXCp_CreationDisposition_Overwrite, 0);
                XCPro35_Defs.PXCp_Delete(iDestDoc);
                iDestDoc = 0;

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing title attribute, releases the handle and is
                // reported in a message box instead of being thrown.
                if (iDestDoc != 0) XCPro35_Defs.PXCp_Delete(iDestDoc);
                MessageBox.Show(ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }
        /// <summary>
        /// Each file gets one top-level bookmark, and bookMarkList is indexed in parallel, so it
        /// needs at least as many entries as pdfFileNameList.
        /// </summary>
        public void MergePdf(List<string> pdfFileNameList, List<string> bookMarkList, string outPdfFileName)
        {
            int iDestDoc = 0;
            try
            {
                XCPro35_Defs.PXCp_Init(out iDestDoc,XCPro35_Defs.g_RegKey, XCPro35_Defs.g_DevCode);

                int beginPage = 0;
                for (int i = 0; i < pdfFileNameList.Count; i++)
                {
                    beginPage = 0;
                    string sBookMark = bookMarkList[i];
                    InsertPdf(iDestDoc, pdfFileNameList[i], sBookMark, "", beginPage);                   
                }

                //输出结果的pdf
                XCPro35_Defs.PXCp_FinishReadDocument(iDestDoc, 0);
                XCPro35_Defs.PXCp_WriteDocumentW(iDestDoc, outPdfFileName, XCPro35_Defs.PXCp_CreationDisposition.PXCp_CreationDisposition_Overwrite, 0);
                XCPro35_Defs.PXCp_Delete(iDestDoc);
                iDestDoc = 0;
            }
            catch (Exception ex)
            {
                if (iDestDoc != 0) XCPro35_Defs.PXCp_Delete(iDestDoc);
                // The handle is released before the exception goes back to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// xml文件转化为pdf文件(详细表)
        /// </summary>
        /// <param name="AXmlFile">XML文件路径</param>
        /// <param name="AOutPdfFile">PDF文件路径</param>
        /// <param name="sTempPdfDir">临时文件目录</param>
        /// <returns></returns>
        public bool XmlToPdf(string AXmlFile, string AOutPdfFile,string sTempPdfDir,int AFileType)
        {
            // The directory is created first so that ExportPdfs can write into it. MergePdf then
            // expects Config.xml and every listed PDF to be there, with the path ending in a
            // separator.
            Directory.CreateDirectory(sTempPdfDir);
            
            //生成临时文件
            ExportPdfs(AXmlFile, sTempPdfDir,AFileType);
            // Any previous output is removed before merging.
            File.Delete(AOutPdfFile);
            //合并转化后的子pdf文件
            return MergePdf( sTempPdfDir, AOutPdfFile);
            
        }
    }
}
