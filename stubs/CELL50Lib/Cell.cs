// 替身：CELL50Lib（Cell 电子表格/报表组件）。内存中的一张表页（表页 0，行列从 1 起），
// 读本替身自己的纯文本模板（.cll），导出 GB2312 的 HTML，打印到 PdfXChangePrinter.VirtualPrinter.Default。
// 注册（Login）始终被拒绝；未注册时表页照常可用。
//
// 模板格式（.cll）：UTF-8 文本，一行一个表行，单元格以制表符分隔，列数取最长的一行。
// 单元格内容为 "<" 表示与左边的单元格合并，为 "^" 表示与上边的单元格合并（只合并单列）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PdfXChangePrinter;

namespace CELL50Lib
{
    public interface Cell
    {
        bool WorkbookReadonly { get; set; }
        int Login(string user, string serial, string key);
        int FindColorIndex(int color, int addIfNotFound);
        int OpenFile(string fileName, string password);
        void closefile();
        void S(int col, int row, int sheet, string value);
        void D(int col, int row, int sheet, double value);
        void InsertRow(int row, int count, int sheet);
        int GetRows(int sheet);
        int GetCols(int sheet);
        void MergeCells(int col1, int row1, int col2, int row2);
        void CopyRange(int col1, int row1, int col2, int row2);
        void Paste(int col, int row, int mode, int skipBlank, int transpose);
        void SetRowPageBreak(int row, int pageBreak);
        int GetRowBestHeight(int row);
        void SetRowHeight(int mode, int height, int row, int sheet);
        void SetCellTextColor(int col, int row, int sheet, int color);
        void SetCellFontStyle(int col, int row, int sheet, int style);
        int ExportHtmlFile(string fileName);
        /// <summary>把表页打印到默认打印机（VirtualPrinter.Default）</summary>
        int PrintSheet(int preview, int sheet);
    }

    /// <summary>
    /// 单元格：文字、文字颜色（调色板序号，-1 为默认）、字形（2 粗体，4 斜体，8 下划线）
    /// </summary>
    class CellItem
    {
        public string Text = "";
        public int Color = -1;
        public int FontStyle = 0;

        public CellItem Clone()
        {
            return (CellItem)MemberwiseClone();
        }
    }

    /// <summary>
    /// 表行：单元格（下标 0 为第 1 列）、行高、其前是否分页
    /// </summary>
    class SheetRow
    {
        public List<CellItem> Cells = new List<CellItem>();
        public int Height = 22;
        public bool PageBreak = false;
    }

    /// <summary>
    /// 合并区域（含两端）
    /// </summary>
    class MergeRange
    {
        public int Col1, Row1, Col2, Row2;

        public MergeRange(int col1, int row1, int col2, int row2)
        {
            Col1 = Math.Min(col1, col2); Row1 = Math.Min(row1, row2);
            Col2 = Math.Max(col1, col2); Row2 = Math.Max(row1, row2);
        }

        public bool Contains(int col, int row)
        {
            return col >= Col1 && col <= Col2 && row >= Row1 && row <= Row2;
        }
    }

    /// <summary>
    /// Cell 组件：只有表页 0；写到表页之外的单元格不起作用。GetRows/GetCols 返回最后的行号/列号加 1。
    /// </summary>
    public class CellClass : Cell
    {
        /// <summary>单行文字的最佳行高</summary>
        const int LineHeight = 14;

        List<SheetRow> rows = new List<SheetRow>();
        int colCount = 0;
        List<MergeRange> merges = new List<MergeRange>();
        /// <summary>调色板（RGB），序号 7 为黑色（默认文字颜色）</summary>
        List<int> palette = new List<int> { 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF, 0x000000 };
        /// <summary>CopyRange 复制的单元格与其中的合并区域（相对左上角）</summary>
        CellItem[,] clipCells = null;
        List<MergeRange> clipMerges = new List<MergeRange>();

        /// <summary>工作簿只读（只管界面上的编辑，本替身没有界面）</summary>
        public bool WorkbookReadonly { get; set; }

        /// <summary>
        /// 注册组件：始终拒绝（返回 0），未注册时表页照常可用
        /// </summary>
        public int Login(string user, string serial, string key)
        {
            return 0;
        }

        /// <summary>
        /// 调色板中颜色（ARGB，透明度不计）的序号；没有时 addIfNotFound 非 0 则加入，否则返回 -1
        /// </summary>
        public int FindColorIndex(int color, int addIfNotFound)
        {
            int rgb = color & 0xFFFFFF;
            int index = palette.IndexOf(rgb);
            if (index < 0 && addIfNotFound != 0)
            {
                palette.Add(rgb);
                index = palette.Count - 1;
            }
            return index;
        }

        /// <summary>
        /// 打开模板文件到表页 0（先关闭原来的）；1 为成功，0 为文件不存在。模板没有密码
        /// </summary>
        public int OpenFile(string fileName, string password)
        {
            closefile();
            if (!File.Exists(fileName))
            {
                return 0;
            }
            string[] lines = File.ReadAllLines(fileName, Encoding.UTF8);
            foreach (string line in lines)
            {
                colCount = Math.Max(colCount, line.Split('\t').Length);
            }
            for (int r = 1; r <= lines.Length; r++)
            {
                string[] texts = lines[r - 1].Split('\t');
                SheetRow sheetRow = new SheetRow();
                for (int c = 1; c <= colCount; c++)
                {
                    CellItem item = new CellItem();
                    string text = c <= texts.Length ? texts[c - 1] : "";
                    if (text == "<" && c > 1)
                    {
                        MergeRange left = merges.Find(m => m.Row1 == r && m.Row2 == r && m.Col2 == c - 1);
                        if (left != null) left.Col2 = c; else merges.Add(new MergeRange(c - 1, r, c, r));
                    }
                    else if (text == "^" && r > 1)
                    {
                        MergeRange up = merges.Find(m => m.Col1 == c && m.Col2 == c && m.Row2 == r - 1);
                        if (up != null) up.Row2 = r; else merges.Add(new MergeRange(c, r - 1, c, r));
                    }
                    else
                    {
                        item.Text = text;
                    }
                    sheetRow.Cells.Add(item);
                }
                rows.Add(sheetRow);
            }
            return 1;
        }

        /// <summary>
        /// 关闭文件：表页清空（调色板与剪贴板保留）
        /// </summary>
        public void closefile()
        {
            rows.Clear();
            merges.Clear();
            colCount = 0;
        }

        private CellItem GetItem(int col, int row, int sheet)
        {
            if (sheet != 0 || row < 1 || row > rows.Count || col < 1 || col > colCount)
            {
                return null;
            }
            return rows[row - 1].Cells[col - 1];
        }

        public void S(int col, int row, int sheet, string value)
        {
            CellItem item = GetItem(col, row, sheet);
            if (item != null)
            {
                item.Text = value ?? "";
            }
        }

        public void D(int col, int row, int sheet, double value)
        {
            // Only the text from Convert.ToString is kept, so no numeric value remains in the
            // cell, whereas Cell's D sets a number. The text follows the current culture: 1.5 is
            // stored as "1.5", or as "1,5" under a culture that uses a comma as its decimal
            // separator.
            S(col, row, sheet, Convert.ToString(value));
        }

        /// <summary>
        /// 在 row 前插入 count 个空行（row 为最后行号加 1 时追加在末尾），新行沿用上一行的颜色、字形和行高；
        /// 其下的合并区域随之下移，跨过插入处的合并区域随之加长。count &lt;= 0 时不做任何事
        /// </summary>
        public void InsertRow(int row, int count, int sheet)
        {
            if (count <= 0 || sheet != 0 || row < 1 || row > rows.Count + 1)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                SheetRow newRow = new SheetRow();
                for (int c = 0; c < colCount; c++)
                {
                    CellItem item = new CellItem();
                    if (row > 1)
                    {
                        item.Color = rows[row - 2].Cells[c].Color;
                        item.FontStyle = rows[row - 2].Cells[c].FontStyle;
                    }
                    newRow.Cells.Add(item);
                }
                if (row > 1) newRow.Height = rows[row - 2].Height;
                rows.Insert(row - 1, newRow);
            }
            foreach (MergeRange m in merges)
            {
                if (m.Row2 >= row) m.Row2 += count;
                if (m.Row1 >= row) m.Row1 += count;
            }
        }

        public int GetRows(int sheet)
        {
            return sheet == 0 ? rows.Count + 1 : 0;
        }

        public int GetCols(int sheet)
        {
            return sheet == 0 ? colCount + 1 : 0;
        }

        /// <summary>
        /// 合并区域（与之重叠的原有合并区域取消），只显示左上角单元格的文字
        /// </summary>
        public void MergeCells(int col1, int row1, int col2, int row2)
        {
            MergeRange range = new MergeRange(col1, row1, col2, row2);
            merges.RemoveAll(m => m.Col1 <= range.Col2 && m.Col2 >= range.Col1 && m.Row1 <= range.Row2 && m.Row2 >= range.Row1);
            merges.Add(range);
        }

        /// <summary>
        /// 把区域的单元格（文字、颜色、字形）与完全在其中的合并区域复制到剪贴板
        /// </summary>
        public void CopyRange(int col1, int row1, int col2, int row2)
        {
            MergeRange range = new MergeRange(col1, row1, col2, row2);
            clipCells = new CellItem[range.Col2 - range.Col1 + 1, range.Row2 - range.Row1 + 1];
            for (int c = range.Col1; c <= range.Col2; c++)
            {
                for (int r = range.Row1; r <= range.Row2; r++)
                {
                    CellItem item = GetItem(c, r, 0);
                    clipCells[c - range.Col1, r - range.Row1] = item == null ? new CellItem() : item.Clone();
                }
            }
            clipMerges.Clear();
            foreach (MergeRange m in merges)
            {
                if (range.Contains(m.Col1, m.Row1) && range.Contains(m.Col2, m.Row2))
                {
                    clipMerges.Add(new MergeRange(m.Col1 - range.Col1, m.Row1 - range.Row1, m.Col2 - range.Col1, m.Row2 - range.Row1));
                }
            }
        }

        /// <summary>
        /// 把剪贴板粘贴到以 (col, row) 为左上角的区域。mode 0 粘贴全部（文字与格式）；skipBlank 非 0 时
        /// 剪贴板中的空单元格不覆盖目标；transpose 只支持 0（不转置）
        /// </summary>
        public void Paste(int col, int row, int mode, int skipBlank, int transpose)
        {
            if (clipCells == null)
            {
                return;
            }
            for (int c = 0; c < clipCells.GetLength(0); c++)
            {
                for (int r = 0; r < clipCells.GetLength(1); r++)
                {
                    CellItem target = GetItem(col + c, row + r, 0);
                    if (target != null && !(skipBlank != 0 && clipCells[c, r].Text.Length == 0))
                    {
                        rows[row + r - 1].Cells[col + c - 1] = clipCells[c, r].Clone();
                    }
                }
            }
            foreach (MergeRange m in clipMerges)
            {
                MergeCells(col + m.Col1, row + m.Row1, col + m.Col2, row + m.Row2);
            }
        }

        /// <summary>
        /// pageBreak 非 0 时在该行之前分页，0 时取消
        /// </summary>
        public void SetRowPageBreak(int row, int pageBreak)
        {
            if (row >= 1 && row <= rows.Count)
            {
                rows[row - 1].PageBreak = pageBreak != 0;
            }
        }

        /// <summary>
        /// 最佳行高：行中文字最多的行数（按换行符计）乘以单行行高；空行为 0
        /// </summary>
        public int GetRowBestHeight(int row)
        {
            int result = 0;
            if (row >= 1 && row <= rows.Count)
            {
                foreach (CellItem item in rows[row - 1].Cells)
                {
                    if (item.Text.Length > 0)
                    {
                        result = Math.Max(result, LineHeight * item.Text.Split('\n').Length);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 设置行高（mode 1：只设 row 这一行）
        /// </summary>
        public void SetRowHeight(int mode, int height, int row, int sheet)
        {
            if (sheet == 0 && row >= 1 && row <= rows.Count)
            {
                rows[row - 1].Height = height;
            }
        }

        /// <summary>
        /// 文字颜色：调色板序号，-1 恢复默认
        /// </summary>
        public void SetCellTextColor(int col, int row, int sheet, int color)
        {
            CellItem item = GetItem(col, row, sheet);
            if (item != null)
            {
                item.Color = color;
            }
        }

        /// <summary>
        /// 字形：2 粗体，4 斜体，8 下划线，可相加；0 为常规
        /// </summary>
        public void SetCellFontStyle(int col, int row, int sheet, int style)
        {
            CellItem item = GetItem(col, row, sheet);
            if (item != null)
            {
                item.FontStyle = style;
            }
        }

        /// <summary>
        /// 被合并而不显示的单元格
        /// </summary>
        private bool IsHidden(int col, int row)
        {
            MergeRange range = merges.Find(m => m.Contains(col, row));
            return range != null && (range.Col1 != col || range.Row1 != row);
        }

        /// <summary>
        /// 把表页导出为 GB2312 的 HTML 表格：合并区域为 colspan/rowspan，单元格线宽 1，
        /// 设了颜色的文字按调色板着色。单元格文字原样写出（调用方以 &lt;br&gt; 换行）。返回 1
        /// </summary>
        public int ExportHtmlFile(string fileName)
        {
            const string border = "border-top: 1 solid rgb(0,0,0); border-bottom: 1 solid rgb(0,0,0); border-left: 1 solid rgb(0,0,0); border-right: 1 solid rgb(0,0,0);";
            StringBuilder html = new StringBuilder();
            html.AppendLine("<html>");
            html.AppendLine("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"></head>");
            html.AppendLine("<body>");
            html.AppendLine("<table cellspacing=\"0\" cellpadding=\"2\" style=\"border-collapse: collapse;\">");
            for (int r = 1; r <= rows.Count; r++)
            {
                SheetRow sheetRow = rows[r - 1];
                html.Append("<tr style=\"height: " + sheetRow.Height + "px;" + (sheetRow.PageBreak ? " page-break-before: always;" : "") + "\">");
                for (int c = 1; c <= colCount; c++)
                {
                    if (IsHidden(c, r))
                    {
                        continue;
                    }
                    CellItem item = sheetRow.Cells[c - 1];
                    html.Append("<td");
                    MergeRange range = merges.Find(m => m.Col1 == c && m.Row1 == r);
                    if (range != null && range.Col2 > range.Col1) html.Append(" colspan=\"" + (range.Col2 - range.Col1 + 1) + "\"");
                    if (range != null && range.Row2 > range.Row1) html.Append(" rowspan=\"" + (range.Row2 - range.Row1 + 1) + "\"");
                    html.Append(" style=\"" + border);
                    if (item.Color >= 0 && item.Color < palette.Count)
                    {
                        int rgb = palette[item.Color];
                        html.Append(string.Format(" color: rgb({0},{1},{2});", rgb >> 16, (rgb >> 8) & 0xFF, rgb & 0xFF));
                    }
                    if ((item.FontStyle & 2) != 0) html.Append(" font-weight: bold;");
                    if ((item.FontStyle & 4) != 0) html.Append(" font-style: italic;");
                    if ((item.FontStyle & 8) != 0) html.Append(" text-decoration: underline;");
                    html.Append("\">" + item.Text + "</td>");
                }
                html.AppendLine("</tr>");
            }
            html.AppendLine("</table>");
            html.AppendLine("</body>");
            html.AppendLine("</html>");
            File.WriteAllText(fileName, html.ToString(), Encoding.GetEncoding("gb2312"));
            return 1;
        }

        /// <summary>
        /// 把表页（第 1 行到最后一行，各列文字与文字颜色，被合并的单元格为空）交给 VirtualPrinter.Default 打印，
        /// 分页处为 SetRowPageBreak 所设行的前一行（rows 中的下标，从 0 起）。不支持预览（preview 不起作用）。
        /// 返回 0；没有默认打印机时返回 -1
        /// </summary>
        public int PrintSheet(int preview, int sheet)
        {
            if (VirtualPrinter.Default == null)
            {
                return -1;
            }
            // Only each cell's text and text color reach the printer. FontStyle, row Height,
            // borders and merge spans are dropped, so the page layout is worked out by
            // VirtualPrinter rather than taken from the sheet. The call also goes straight to
            // VirtualPrinter.Default instead of through a Windows print job, unlike the Cell
            // component, which prints the formatted sheet through the system printer.
            string[][] texts = new string[rows.Count][];
            int[][] colors = new int[rows.Count][];
            List<int> pageBreakRows = new List<int>();
            for (int r = 1; r <= rows.Count; r++)
            {
                texts[r - 1] = new string[colCount];
                colors[r - 1] = new int[colCount];
                for (int c = 1; c <= colCount; c++)
                {
                    CellItem item = rows[r - 1].Cells[c - 1];
                    texts[r - 1][c - 1] = IsHidden(c, r) ? "" : item.Text;
                    colors[r - 1][c - 1] = (item.Color >= 0 && item.Color < palette.Count) ? palette[item.Color] : -1;
                }
                if (rows[r - 1].PageBreak && r > 1)
                {
                    pageBreakRows.Add(r - 2);
                }
            }
            VirtualPrinter.Default.Print(texts, colors, pageBreakRows.ToArray());
            return 0;
        }
    }
}
