// 替身：CELL50Lib（Cell 电子表格/报表组件）。编译用骨架，待补全。
using System;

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

    public class CellClass : Cell
    {
        public bool WorkbookReadonly { get; set; }
        public int Login(string user, string serial, string key) { throw new NotImplementedException(); }
        public int FindColorIndex(int color, int addIfNotFound) { throw new NotImplementedException(); }
        public int OpenFile(string fileName, string password) { throw new NotImplementedException(); }
        public void closefile() { throw new NotImplementedException(); }
        public void S(int col, int row, int sheet, string value) { throw new NotImplementedException(); }
        public void D(int col, int row, int sheet, double value) { throw new NotImplementedException(); }
        public void InsertRow(int row, int count, int sheet) { throw new NotImplementedException(); }
        public int GetRows(int sheet) { throw new NotImplementedException(); }
        public int GetCols(int sheet) { throw new NotImplementedException(); }
        public void MergeCells(int col1, int row1, int col2, int row2) { throw new NotImplementedException(); }
        public void CopyRange(int col1, int row1, int col2, int row2) { throw new NotImplementedException(); }
        public void Paste(int col, int row, int mode, int skipBlank, int transpose) { throw new NotImplementedException(); }
        public void SetRowPageBreak(int row, int pageBreak) { throw new NotImplementedException(); }
        public int GetRowBestHeight(int row) { throw new NotImplementedException(); }
        public void SetRowHeight(int mode, int height, int row, int sheet) { throw new NotImplementedException(); }
        public void SetCellTextColor(int col, int row, int sheet, int color) { throw new NotImplementedException(); }
        public void SetCellFontStyle(int col, int row, int sheet, int style) { throw new NotImplementedException(); }
        public int ExportHtmlFile(string fileName) { throw new NotImplementedException(); }
        public int PrintSheet(int preview, int sheet) { throw new NotImplementedException(); }
    }
}
