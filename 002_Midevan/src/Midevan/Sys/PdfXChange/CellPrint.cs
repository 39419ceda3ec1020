using System;
using CELL50Lib;
using PdfXChangePrinter;

namespace Midevan.Sys.PdfXChange
{
    /// <summary>
    /// 通过 PDF-XChange 虚拟打印机把 Cell 表页打印成 PDF 文件
    /// </summary>
    public class CellPrint
    {
        /// <summary>
        /// 没有正在进行的打印作业时为 true
        /// </summary>
        public static bool IsPrintEnd = true;

        private static VirtualPrinter printer;

        /// <summary>
        /// 创建虚拟打印机并设为默认打印机，打印机写完文件时结束打印作业
        /// </summary>
        public static void CreatNewInstance()
        {
            printer = new VirtualPrinter();
            printer.FileSaved += new EventHandler(printer_FileSaved);
            VirtualPrinter.Default = printer;
        }

        /// <summary>
        /// 把 Cell 的第一个表页打印到 PDF 文件
        /// </summary>
        /// <param name="cell">要打印的 Cell</param>
        /// <param name="fileName">输出的 PDF 文件名</param>
        public static void PDFPrintOut(Cell cell, string fileName)
        {
            IsPrintEnd = false;
            printer.OutputFileName = fileName;
            cell.PrintSheet(0, 0);
        }

        /// <summary>
        /// 打印机报告文件已保存
        /// </summary>
        private static void printer_FileSaved(object sender, EventArgs e)
        {
            IsPrintEnd = true;
        }
    }
}
