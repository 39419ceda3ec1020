// 替身：PDF-XChange 虚拟打印机（设备）。编译用骨架，待补全。
using System;

namespace PdfXChangePrinter
{
    public class VirtualPrinter
    {
        /// <summary>系统默认打印机：Cell 的 PrintSheet 打印到这里（null 时没有打印机）</summary>
        public static VirtualPrinter Default;

        /// <summary>下一个打印作业写出的 PDF 文件</summary>
        public string OutputFileName;

        /// <summary>PDF 文件写完后触发</summary>
        public event EventHandler FileSaved;

        /// <summary>
        /// 接收一个打印作业：表页各行各列的文字（rows[i][j]），pageBreakRows 为其后分页的行号（0 起）
        /// </summary>
        public void Print(string[][] rows, int[] pageBreakRows) { throw new NotImplementedException(); }
    }
}
