// 替身：PXCp（PDF-XChange PRO 库）。以 PdfSharpCore 读写 PDF：文档句柄为整数，调用成功返回 0、失败返回负的错误码，
// 文件不存在时不抛异常；书签（父书签 0 为根，页号从 0 起）在 PXCp_WriteDocumentW 时写成 PDF 的书签目录。
// 只实现 QdReportPdfBuilder 调用的成员；本替身不用注册码（g_RegKey、g_DevCode 为空，也不检查）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace PXCp
{
    public static class XCPro35_Defs
    {
        public static string g_RegKey = "";
        public static string g_DevCode = "";

        /// <summary>句柄无效</summary>
        private const int PXCp_Err_InvalidHandle = -1;
        /// <summary>文件不存在或不能作为 PDF 读入</summary>
        private const int PXCp_Err_ReadFailed = -2;
        /// <summary>页范围超出源文档</summary>
        private const int PXCp_Err_InvalidRange = -3;
        /// <summary>父书签不存在</summary>
        private const int PXCp_Err_InvalidBookmark = -4;
        /// <summary>写文件失败（如文档没有页）</summary>
        private const int PXCp_Err_WriteFailed = -5;

        public enum PXCp_CreationDisposition
        {
            PXCp_CreationDisposition_Overwrite = 0,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PXCp_CopyPageRange
        {
            public int StartPage;
            public int EndPage;
            public int InsertBefore;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PXCp_BMDestination
        {
            public int PageNumber;
            public int Mask;
            public double Left;
            public double Top;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PXCp_BMInfo
        {
            public int cbSize;
            public int Mask;
            public PXCp_BMDestination Destination;
            public IntPtr TitleW;
            public int LengthOfTitle;
        }

        /// <summary>一个书签：标题、目标页（0 起）和子书签</summary>
        private class BookMark
        {
            public string Title;
            public int PageNumber;
            public List<BookMark> Children = new List<BookMark>();
        }

        /// <summary>句柄对应的文档：读入的 PDF（导入方式打开）或新建的 PDF，以及它的书签</summary>
        private class PdfDoc
        {
            public PdfDocument Document = new PdfDocument();
            public BookMark Root = new BookMark();
            public Dictionary<int, BookMark> BookMarks = new Dictionary<int, BookMark>();
        }

        private static readonly Dictionary<int, PdfDoc> docs = new Dictionary<int, PdfDoc>();
        private static int lastHandle = 0;

        /// <summary>
        /// 新建一个空文档，返回其句柄
        /// </summary>
        public static int PXCp_Init(out int doc, string regKey, string devCode)
        {
            lock (docs)
            {
                doc = ++lastHandle;
                PdfDoc pdfDoc = new PdfDoc();
                pdfDoc.BookMarks[0] = pdfDoc.Root;
                docs[doc] = pdfDoc;
            }
            return 0;
        }

        /// <summary>
        /// 把 PDF 文件读入文档（作为插入页的来源）；文件不存在或不是 PDF 时返回 PXCp_Err_ReadFailed，文档保持原样
        /// </summary>
        public static int PXCp_ReadDocumentW(int doc, string fileName, int flags)
        {
            PdfDoc pdfDoc = GetDoc(doc);
            if (pdfDoc == null)
            {
                return PXCp_Err_InvalidHandle;
            }
            if (!File.Exists(fileName))
            {
                return PXCp_Err_ReadFailed;
            }
            try
            {
                pdfDoc.Document = PdfReader.Open(fileName, PdfDocumentOpenMode.Import);
            }
            catch (Exception)
            {
                return PXCp_Err_ReadFailed;
            }
            return 0;
        }

        /// <summary>
        /// 取文档的页数
        /// </summary>
        public static int PXCp_GetPagesCount(int doc, out int count)
        {
            count = 0;
            PdfDoc pdfDoc = GetDoc(doc);
            if (pdfDoc == null)
            {
                return PXCp_Err_InvalidHandle;
            }
            count = pdfDoc.Document.PageCount;
            return 0;
        }

        /// <summary>
        /// 把源文档的页范围（StartPage 到 EndPage，0 起）插入目标文档的 InsertBefore 页之前（-1 为末尾）；
        /// EndPage 小于 StartPage 的范围不插入任何页
        /// </summary>
        public static int PXCp_InsertPagesTo(int sourceDoc, int destDoc, PXCp_CopyPageRange[] ranges, int rangeCount, int flags)
        {
            PdfDoc source = GetDoc(sourceDoc);
            PdfDoc dest = GetDoc(destDoc);
            if (source == null || dest == null)
            {
                return PXCp_Err_InvalidHandle;
            }
            for (int i = 0; i < rangeCount; i++)
            {
                PXCp_CopyPageRange range = ranges[i];
                if (range.EndPage < range.StartPage)
                {
                    continue;
                }
                if (range.StartPage < 0 || range.EndPage >= source.Document.PageCount
                    || range.InsertBefore > dest.Document.PageCount)
                {
                    return PXCp_Err_InvalidRange;
                }
                int insertAt = range.InsertBefore < 0 ? dest.Document.PageCount : range.InsertBefore;
                for (int page = range.StartPage; page <= range.EndPage; page++)
                {
                    dest.Document.InsertPage(insertAt++, source.Document.Pages[page]);
                }
            }
            return 0;
        }

        /// <summary>
        /// 释放文档句柄
        /// </summary>
        public static int PXCp_Delete(int doc)
        {
            lock (docs)
            {
                PdfDoc pdfDoc;
                if (!docs.TryGetValue(doc, out pdfDoc))
                {
                    return PXCp_Err_InvalidHandle;
                }
                docs.Remove(doc);
                pdfDoc.Document.Dispose();
            }
            return 0;
        }

        /// <summary>
        /// 在父书签 parent（0 为根）下添加最后一个子书签：标题取 TitleW 的 LengthOfTitle 个字符，
        /// 目标页为 Destination.PageNumber（0 起）；newItem 返回新书签的编号
        /// </summary>
        public static int PXCp_BMInsertItem(int doc, int parent, int style, out int newItem, ref PXCp_BMInfo info)
        {
            newItem = 0;
            PdfDoc pdfDoc = GetDoc(doc);
            if (pdfDoc == null)
            {
                return PXCp_Err_InvalidHandle;
            }
            BookMark parentMark;
            if (!pdfDoc.BookMarks.TryGetValue(parent, out parentMark))
            {
                return PXCp_Err_InvalidBookmark;
            }
            BookMark bookMark = new BookMark();
            bookMark.Title = Marshal.PtrToStringUni(info.TitleW, info.LengthOfTitle);
            bookMark.PageNumber = info.Destination.PageNumber;
            parentMark.Children.Add(bookMark);
            newItem = pdfDoc.BookMarks.Count;
            pdfDoc.BookMarks[newItem] = bookMark;
            return 0;
        }

        /// <summary>
        /// 结束读入（本替身读入时已完成，只检查句柄）
        /// </summary>
        public static int PXCp_FinishReadDocument(int doc, int flags)
        {
            return GetDoc(doc) == null ? PXCp_Err_InvalidHandle : 0;
        }

        /// <summary>
        /// 写出文档（覆盖已有文件），同时写出书签目录；目标页超出文档的书签指向最后一页
        /// </summary>
        public static int PXCp_WriteDocumentW(int doc, string fileName, PXCp_CreationDisposition disposition, int flags)
        {
            PdfDoc pdfDoc = GetDoc(doc);
            if (pdfDoc == null)
            {
                return PXCp_Err_InvalidHandle;
            }
            if (pdfDoc.Document.PageCount == 0)
            {
                return PXCp_Err_WriteFailed;
            }
            try
            {
                pdfDoc.Document.Outlines.Clear();
                AddOutlines(pdfDoc.Document, pdfDoc.Document.Outlines, pdfDoc.Root);
                pdfDoc.Document.Save(fileName);
            }
            catch (Exception)
            {
                return PXCp_Err_WriteFailed;
            }
            return 0;
        }

        private static PdfDoc GetDoc(int doc)
        {
            lock (docs)
            {
                PdfDoc pdfDoc;
                docs.TryGetValue(doc, out pdfDoc);
                return pdfDoc;
            }
        }

        private static void AddOutlines(PdfDocument document, PdfOutlineCollection outlines, BookMark parent)
        {
            foreach (BookMark bookMark in parent.Children)
            {
                int page = Math.Max(0, Math.Min(bookMark.PageNumber, document.PageCount - 1));
                PdfOutline outline = outlines.Add(bookMark.Title, document.Pages[page], true);
                AddOutlines(document, outline.Outlines, bookMark);
            }
        }
    }
}
