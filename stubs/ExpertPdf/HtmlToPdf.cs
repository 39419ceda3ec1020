// 替身：ExpertPdf HTML 转 PDF 组件（商业 HTML 渲染器，本机无法获得）。
// 只有 functionCommon.GetPDFConverter 设置的构造函数、选项和枚举；不做转换，也不检查许可证。
namespace ExpertPdf.HtmlToPdf
{
    public enum PdfStandardSubset { Full, Pdf_A, Pdf_X, Pdf_SiqQa, Pdf_SiqQb }

    /// <summary>
    /// Only A4 exists here, whereas the library's PdfPageSize offers many page sizes, such as
    /// Letter and A3.
    /// </summary>
    public enum PdfPageSize { A4 }

    public enum PDFPageOrientation { Portrait }

    public enum PdfCompressionLevel { Normal }

    public class PdfDocumentOptions
    {
        public bool GenerateSelectablePdf;
        public PdfPageSize PdfPageSize;
        public PDFPageOrientation PdfPageOrientation;
        public PdfCompressionLevel PdfCompressionLevel;
        public bool ShowHeader;
        public bool ShowFooter;
        public int LeftMargin;
        public int RightMargin;
        public int TopMargin;
        public int BottomMargin;
        public bool EmbedFonts;
        public bool FitWidth;
        public bool LiveUrlsEnabled;
        public bool AutoSizePdfPage;
    }

    public class PdfHeaderOptions
    {
        public bool ShowOnOddPages;
        public bool ShowOnEvenPages;
        public bool ShowOnFirstPage;
    }

    public class PdfBookmarkOptions
    {
        public string[] TagNames;
        public string ClassNameFilter;
    }

    public class PdfConverter
    {
        public PdfConverter(int pageWidth, int pageHeight)
        {
            PageWidth = pageWidth;
            PageHeight = pageHeight;
        }

        public int PageWidth;
        public int PageHeight;
        public string LicenseKey;
        public PdfStandardSubset PdfStandardSubset;
        public bool ScriptsEnabled;
        public bool ScriptsEnabledInImage;
        public bool ActiveXEnabled;
        public bool ActiveXEnabledInImage;
        public bool AvoidImageBreak;
        public bool AvoidTextBreak;
        public readonly PdfDocumentOptions PdfDocumentOptions = new PdfDocumentOptions();
        public readonly PdfHeaderOptions PdfHeaderOptions = new PdfHeaderOptions();
        public readonly PdfBookmarkOptions PdfBookmarkOptions = new PdfBookmarkOptions();
    }
}
