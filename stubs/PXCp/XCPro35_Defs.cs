// 替身：PXCp（PDF-XChange PRO 库）。编译用骨架，待补全。
using System;
using System.Runtime.InteropServices;

namespace PXCp
{
    public static class XCPro35_Defs
    {
        public static string g_RegKey = "";
        public static string g_DevCode = "";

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

        public static int PXCp_Init(out int doc, string regKey, string devCode) { throw new NotImplementedException(); }
        public static int PXCp_ReadDocumentW(int doc, string fileName, int flags) { throw new NotImplementedException(); }
        public static int PXCp_GetPagesCount(int doc, out int count) { throw new NotImplementedException(); }
        public static int PXCp_InsertPagesTo(int sourceDoc, int destDoc, PXCp_CopyPageRange[] ranges, int rangeCount, int flags) { throw new NotImplementedException(); }
        public static int PXCp_Delete(int doc) { throw new NotImplementedException(); }
        public static int PXCp_BMInsertItem(int doc, int parent, int style, out int newItem, ref PXCp_BMInfo info) { throw new NotImplementedException(); }
        public static int PXCp_FinishReadDocument(int doc, int flags) { throw new NotImplementedException(); }
        public static int PXCp_WriteDocumentW(int doc, string fileName, PXCp_CreationDisposition disposition, int flags) { throw new NotImplementedException(); }
    }
}
