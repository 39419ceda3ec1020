// 替身：AxNPdfPreviewLib（ActiveX PDF 预览/电子印章控件）。Mono 无 ActiveX，这里是普通 Control，
// 另有 ISupportInitialize 与 OcxState（设计器要用），只含 FrmCA 调用的成员：
// 用 PdfSharpCore 打开 PDF，印章数 = 表单中签名域（/FT /Sig，含从父域继承）的个数。
using System.ComponentModel;
using System.Windows.Forms;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace AxNPdfPreviewLib
{
    public class AxNPdfPreview : Control, ISupportInitialize
    {
        private PdfDocument m_doc;

        /// <summary>
        /// In this stub OcxState is only stored and nothing reads it, and BeginInit and EndInit do
        /// nothing. An AxHost-based wrapper, by contrast, applies the saved state to the hosted
        /// ActiveX control.
        /// </summary>
        public AxHost.State OcxState { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>打开 PDF：0 成功，1 文件不存在，2 不能作为 PDF 读取</summary>
        public uint GGZY_OpenPdfByPath(string path)
        {
            GGZY_ClosePdfFile();
            if (!System.IO.File.Exists(path))
                return 1;
            try
            {
                m_doc = PdfReader.Open(path, PdfDocumentOpenMode.ReadOnly);
                return 0;
            }
            catch (System.Exception)
            {
                return 2;
            }
        }

        /// <summary>已打开 PDF 中签名域的个数（未打开时为 0）</summary>
        public uint GGZY_GetSealCount()
        {
            if (m_doc == null)
                return 0;
            PdfDictionary acroForm = m_doc.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            if (acroForm == null)
                return 0;
            return CountSig(acroForm.Elements.GetArray("/Fields"), null);
        }

        public void GGZY_ClosePdfFile()
        {
            if (m_doc != null)
            {
                m_doc.Dispose();
                m_doc = null;
            }
        }

        /// <summary>数域数组中的签名域；只数终端域（子项无 /T 者），域类型可从父域继承</summary>
        private static uint CountSig(PdfArray fields, string parentType)
        {
            uint n = 0;
            if (fields == null)
                return n;
            for (int i = 0; i < fields.Elements.Count; i++)
            {
                PdfDictionary field = fields.Elements.GetDictionary(i);
                if (field == null)
                    continue;
                string type = field.Elements.GetName("/FT");
                if (type.Length == 0)
                    type = parentType;
                PdfArray kids = field.Elements.GetArray("/Kids");
                PdfDictionary kid = kids == null || kids.Elements.Count == 0 ? null : kids.Elements.GetDictionary(0);
                if (kid != null && kid.Elements.ContainsKey("/T"))
                    n += CountSig(kids, type);
                else if (type == "/Sig")
                    n++;
            }
            return n;
        }
    }
}
