/*
 * Hosts a hidden PDF preview control to read a document's seal count; callers create, query, then
 * dispose it.
 */
using System.Windows.Forms;
using AxNPdfPreviewLib;
using System.IO;

namespace VelriRix
{
    public partial class FrmCA : Form
    {
        public FrmCA()
        {
            InitializeComponent();
        }

        public int GetSignCount(string strPdfPath)
        {
            if (!File.Exists(strPdfPath))
                return -1;
            // Returns -1 for a missing file and -2 for a nonzero open status.
            uint u = axNPdfPreview1.GGZY_OpenPdfByPath(strPdfPath);
            if (u != 0)
                return -2;
            int nSigCount = (int)axNPdfPreview1.GGZY_GetSealCount();
            axNPdfPreview1.GGZY_ClosePdfFile();
            return nSigCount;
        }

    }
}
