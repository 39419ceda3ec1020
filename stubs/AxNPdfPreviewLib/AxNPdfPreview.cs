// 替身：AxNPdfPreviewLib（ActiveX PDF 预览控件）。编译用骨架，待补全。
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxNPdfPreviewLib
{
    public class AxNPdfPreview : Control, ISupportInitialize
    {
        public AxHost.State OcxState { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        public uint GGZY_OpenPdfByPath(string path) { throw new NotImplementedException(); }
        public uint GGZY_GetSealCount() { throw new NotImplementedException(); }
        public void GGZY_ClosePdfFile() { throw new NotImplementedException(); }
    }
}
