// 替身：PDF-XChange 虚拟打印机（设备）。接收 Cell 打印的表页（各单元格文字），用 PdfSharpCore 以字体
// “AR PL SungtiL GB”逐行写成 PDF 页（页满或遇分页行时换页），保存到 OutputFileName 后触发 FileSaved。
using System;
using System.Collections.Generic;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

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

        /// <summary>打印字体</summary>
        private const string FontName = "AR PL SungtiL GB";
        /// <summary>字号（磅），表页太宽时按比例缩小</summary>
        private const double FontSize = 9;
        /// <summary>页边距（磅）</summary>
        private const double Margin = 36;
        /// <summary>单元格左右留白（磅）</summary>
        private const double Padding = 3;

        /// <summary>
        /// 接收一个打印作业：表页各行各列的文字（rows[i][j]）与文字颜色（colors[i][j]，RGB，-1 为黑色），
        /// pageBreakRows 为其后分页的行号（0 起）
        /// </summary>
        public void Print(string[][] rows, int[][] colors, int[] pageBreakRows)
        {
            // A real PDF-XChange virtual printer turns whatever the application prints into PDF.
            // This stub instead receives only strings and colors and lays them out itself: one
            // text line per sheet row, text left-aligned in measured columns, with no borders, no
            // font styles and no row heights.
            PdfDocument document = new PdfDocument();
            XFont font = new XFont(FontName, FontSize, XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));

            // 各列宽取该列最宽的文字；只有首格有字的行（标题等）横跨整页，不计入列宽
            List<double> widths = new List<double>();
            XGraphics measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
            foreach (string[] row in rows)
            {
                if (IsSpanRow(row))
                {
                    continue;
                }
                for (int j = 0; j < row.Length; j++)
                {
                    if (widths.Count <= j)
                    {
                        widths.Add(0);
                    }
                    if (!string.IsNullOrEmpty(row[j]))
                    {
                        widths[j] = Math.Max(widths[j], measure.MeasureString(row[j], font).Width + 2 * Padding);
                    }
                }
            }
            measure.Dispose();
            double tableWidth = 0;
            foreach (double width in widths)
            {
                tableWidth += width;
            }

            // 纵向放不下时改横向，仍放不下时按比例缩小字号
            PageOrientation orientation = PageOrientation.Portrait;
            XSize pageSize = PageSizeConverter.ToSize(PageSize.A4);
            if (tableWidth > pageSize.Width - 2 * Margin)
            {
                orientation = PageOrientation.Landscape;
                pageSize = new XSize(pageSize.Height, pageSize.Width);
            }
            double scale = 1;
            if (tableWidth > pageSize.Width - 2 * Margin)
            {
                scale = (pageSize.Width - 2 * Margin) / tableWidth;
                font = new XFont(FontName, FontSize * scale, XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
            }
            double lineHeight = font.GetHeight() * 1.4;

            List<int> breaks = new List<int>(pageBreakRows ?? new int[0]);
            XGraphics gfx = null;
            double y = 0;
            for (int i = 0; i < rows.Length; i++)
            {
                if (gfx == null || y + lineHeight > pageSize.Height - Margin)
                {
                    if (gfx != null)
                    {
                        gfx.Dispose();
                    }
                    PdfPage page = document.AddPage();
                    page.Size = PageSize.A4;
                    page.Orientation = orientation;
                    gfx = XGraphics.FromPdfPage(page);
                    y = Margin;
                }
                string[] row = rows[i];
                if (IsSpanRow(row))
                {
                    gfx.DrawString(row[0], font, TextBrush(colors[i][0]),
                        new XRect(Margin, y, pageSize.Width - 2 * Margin, lineHeight), XStringFormats.Center);
                }
                else
                {
                    double x = Margin;
                    for (int j = 0; j < row.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(row[j]))
                        {
                            gfx.DrawString(row[j], font, TextBrush(colors[i][j]),
                                new XRect(x + Padding * scale, y, widths[j] * scale, lineHeight), XStringFormats.CenterLeft);
                        }
                        x += widths[j] * scale;
                    }
                }
                y += lineHeight;
                if (breaks.Contains(i))
                {
                    gfx.Dispose();
                    gfx = null;
                }
            }
            if (gfx != null)
            {
                gfx.Dispose();
            }
            if (document.PageCount == 0)
            {
                document.AddPage();
            }
            document.Save(OutputFileName);

            if (FileSaved != null)
            {
                FileSaved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 文字颜色（RGB，-1 为黑色）的画刷
        /// </summary>
        private static XBrush TextBrush(int rgb)
        {
            return rgb < 0 ? XBrushes.Black : new XSolidBrush(XColor.FromArgb(rgb >> 16, (rgb >> 8) & 0xFF, rgb & 0xFF));
        }

        /// <summary>
        /// 只有首格有文字的行
        /// </summary>
        private static bool IsSpanRow(string[] row)
        {
            if (row.Length == 0 || string.IsNullOrEmpty(row[0]))
            {
                return false;
            }
            for (int j = 1; j < row.Length; j++)
            {
                if (!string.IsNullOrEmpty(row[j]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
