using System;
using CELL50Lib;

namespace Midevan.Sys.PdfXChange
{
    /// <summary>
    /// 编译用骨架，待补全。
    /// </summary>
    public class CellPrint
    {
        public static bool IsPrintEnd = true;

        public static void CreatNewInstance() { throw new NotImplementedException(); }

        public static void PDFPrintOut(Cell cell, string fileName) { throw new NotImplementedException(); }
    }
}
