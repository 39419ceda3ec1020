/*
 * Fills Cell spreadsheet report templates from a bid XML file and exports each one as an HTML page
 * or a PDF, along with an index page and a Config.xml outline. Execute loads the file and calls
 * BuildAllReports. BuildAllReports reads ReportConfig.xml and runs BuildReport once per section
 * report, then once per unit project and report after QdDataEntityContext.InitDataEntity has
 * loaded that unit's data. BuildReport opens the .cll template named by the config and dispatches
 * to one Fill method, which writes cells through the shared FCell object on sheet 0 and inserts
 * rows as the data grows. When xmlPreFileName has loaded a comparison document, rows absent from
 * it are colored red in full and changed cells red alone. Fields such as sProjectName,
 * sFileCaption, iCurrentSheet and xmlPreDwgcNode carry state between these calls, so the fill
 * methods rely on BuildAllReports having set them first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CELL50Lib;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Midevan.Sys.Common.Constant;
using Midevan.Sys.Common.Util;
using Midevan.Sys.PdfXChange;

using Midevan.Sys.Common.UI;

namespace NORMERIX.QdBusiness.NanJing
{
    
    public class QdReportBuilder
    {

        /// <summary>
        /// Sheet used by the color helpers ResetRowColor and SetCellsColor and by the recursive row
        /// writers. Several fillers set it before writing, and the others use its last value. That
        /// value is 0 in every case, because BuildReport always passes sheet 0.
        /// </summary>
        int iCurrentSheet = 0;

        /// <summary>
        /// Records the tableType last passed to FillMeasureTableOne, which BuildReport calls with
        /// 2.
        /// </summary>
        int iMeasureTableType = 0;

        public System.Windows.Forms.WebBrowser m_remarkWebBrowser;

        //用于比较的原文件
        XmlDocument xmlForCompare;

        //原文件中对应的单位工程
        XmlNode xmlPreDwgcNode;

        /// <summary>
        /// Element of the current unit project while BuildAllReports walks the children of
        /// xmlJingJiBiaoNode; it starts as the JingJiBiao element itself.
        /// </summary>
        XmlNode xmlCurrentNode;

        /// <summary>
        /// The XiangMuInfo/JingJiBiao element of the loaded bid file, set at the start of
        /// BuildAllReports. Its Gcxx children are the unit projects, and its attributes feed the
        /// covers and summaries.
        /// </summary>
        XmlNode xmlJingJiBiaoNode;

        /// <summary>
        /// Signature of the per-row writers FillMeasureOneRow and FillMeasureTwoRow. It lets
        /// FillMeasureRows walk both measure trees with one routine while each table lays out its
        /// own columns.
        /// </summary>
        private delegate void CompareXmlHandler(XmlNode srcNode, XmlNode preNode, int nRow);

        /// <summary>
        /// Year key used in two places. BuildAllReports reads the ReportConfig.xml node named
        /// "Year" plus this value. FillQdTable and FillMeasureTableTwo choose their header layout
        /// by comparing it with 2008.
        /// </summary>
        int nDefaultYear = 2008;

        /// <summary>
        /// Spreadsheet component that every fill method writes to. BuildReport reopens it for each
        /// report, and Free releases it as a COM object.
        /// </summary>
        public Cell FCell = new CellClass();

        /// <summary>
        /// Report variant: BuildAllReports maps 1 to the "tender" config node, 2 to "bidder" and
        /// any other value to "pretender". Across the fillers, type 1 leaves most price and amount
        /// columns and most total rows empty.
        /// </summary>
        int iFileType = 1;

        /// <summary>
        /// Header name used by tables that show the section name before the unit name; for unit
        /// reports BuildAllReports sets it to BiaoDuanMC, a space and sProjectName.
        /// </summary>
        string sFullProjectName = XmlConstance.Space_One;

        /// <summary>
        /// Output folder. CreateIndexWriter and the Config.xml save append file names to it by
        /// plain string concatenation, so it needs a trailing separator.
        /// </summary>
        string sHtmlDir = XmlConstance.Space_One;

        /// <summary>
        /// Project name written into each header: the Xmmc attribute for section reports, and Xmmc,
        /// a hyphen and the unit's Dwgcmc for unit reports.
        /// </summary>
        string sProjectName = XmlConstance.Space_One;

        /// <summary>
        /// Region switch read by FillTenderCover and FillMeasureTableTwo; with its initial value
        /// the ShenZhen and HangZhou branches are not taken.
        /// </summary>
        string sArea = "NanJing";

        /// <summary>
        /// Caption of the report being built, set by BuildReport from the config title. Several
        /// fillers print or test it, and ExportPdfFile skips printing when it is 总说明.
        /// </summary>
        string sFileCaption = XmlConstance.Space_One;

        /// <summary>
        /// Color index that FillFeesAndTaxes passes to SetCellTextColor when a compared value
        /// matches.
        /// </summary>
        int iStyle_Default = 7;

        /// <summary>
        /// Color index for green, looked up in the constructor; FillMeasureRowRecursive paints
        /// inserted rows with it.
        /// </summary>
        int iStyle_Line = 2;

        /// <summary>
        /// Color index for red, looked up in the constructor. Every comparison uses it to mark rows
        /// that have no earlier counterpart and cells whose value differs.
        /// </summary>
        int iStyle_BackUpQD = 1;

        /// <summary>
        /// Output mode. Value 1 writes HTML pages plus the config.html index and turns newlines in
        /// feature text into &lt;br&gt;. Any other value prints each report to PDF, and 2 also
        /// makes BuildAllReports create a new CellPrint instance first. Under mode 1, several
        /// headers have one cell blanked.
        /// </summary>
        public int ProduceFile = 1;

        //用于取得标段名称等信息。
        XmlDocument xmlForBiaoDuan = new XmlDocument();

        /// <summary>
        /// File name handed unchanged to QdDataEntityContext.InitDataEntity for each unit project.
        /// </summary>
        public string xmlOtherQDDetailFileName = "";

        /// <summary>
        /// Prepares the component before any report is opened: sets the workbook read-only, logs in
        /// and looks up the palette indexes for red and green.
        /// </summary>
        public QdReportBuilder()
        {

            // The only place this flag is cleared is BuildReport, for the unit price analysis
            // report.
            this.FCell.WorkbookReadonly = true;
            FCell.Login("CELL_LICENSE_USER", "CELL_LICENSE_SERIAL", "CELL_LICENSE_KEY");

            // FindColorIndex turns an ARGB value into the index that SetCellTextColor expects; the
            // fixed 7 in iStyle_Default is not looked up this way.
            iStyle_BackUpQD = FCell.FindColorIndex(Color.Red.ToArgb(), 1);
            iStyle_Line = FCell.FindColorIndex(Color.Green.ToArgb(), 1);

        }

        /// <summary>
        /// Rewrites an exported HTML file in place, reading and writing it as gb2312. It inserts an
        /// XHTML Transitional DOCTYPE before &lt;html&gt;, centers every table, and adds px units
        /// to border widths of 1 and 2 on each side. The DOCTYPE puts browsers into standards mode,
        /// where unitless CSS lengths are ignored, so without the px step those borders would not
        /// render. Only text written exactly in these forms is replaced; other widths or colors
        /// stay as exported.
        /// </summary>
        private void FormatHtmlFile(string htmlFileName)
        {
            Encoding coding = Encoding.GetEncoding("gb2312");
            StreamReader reader = new StreamReader(htmlFileName, coding);
            string strHtml = reader.ReadToEnd();
            reader.Close();
            string strTmp = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"> <html>";
            strHtml = strHtml.Replace("<html>", strTmp).Replace("<table ", "<table align=\"center\" ");
            strTmp = "border-top: 1px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-top: 1 solid rgb(0,0,0);", strTmp);
            strTmp = "border-top: 2px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-top: 2 solid rgb(0,0,0);", strTmp);
            strTmp = "border-bottom: 1px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-bottom: 1 solid rgb(0,0,0);", strTmp);
            strTmp = "border-bottom: 2px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-bottom: 2 solid rgb(0,0,0);", strTmp);
            strTmp = "border-left: 1px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-left: 1 solid rgb(0,0,0);", strTmp);
            strTmp = "border-left: 2px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-left: 2 solid rgb(0,0,0);", strTmp);
            strTmp = "border-right: 1px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-right: 1 solid rgb(0,0,0);", strTmp);
            strTmp = "border-right: 2px solid rgb(0,0,0);";
            strHtml = strHtml.Replace("border-right: 2 solid rgb(0,0,0);", strTmp);
            StreamWriter sw = new StreamWriter(htmlFileName, false, coding);
            sw.Write(strHtml);
            sw.Flush();
            sw.Close();

        }

        /// <summary>
        /// Grows a row to its best-fit height plus padding: 8 units below 70 and 16 from 70 upward.
        /// The result is applied only when it exceeds 22. For example, a best height of 15 becomes
        /// 23 and is set, while 14 becomes 22 and the row keeps its template height.
        /// </summary>
        private void AdjustRowHeight(int nSheetNumber, int RowNumber)
        {
            int rowHeight = FCell.GetRowBestHeight(RowNumber);
            if (rowHeight < 70)
            {
                rowHeight = rowHeight + 8;
            }
            else
            {
                rowHeight = rowHeight + 16;
            }
            if (rowHeight > 22)
            {
                FCell.SetRowHeight(1, rowHeight, RowNumber, nSheetNumber);
            }
        }

        /// <summary>
        /// Adjusts every row from rowBegin to the last; GetRows is read on each pass, so the bound
        /// follows the sheet's current size.
        /// </summary>
        private void AdjustRowsHeight(int nSheetNumber, int rowBegin)
        {
            for (int i = rowBegin; i < FCell.GetRows(nSheetNumber); i++)
            {
                AdjustRowHeight(nSheetNumber, i);
            }
        }

        /// <summary>
        /// Colors a measure row after comparison, but only when the current unit project was found
        /// in the comparison file (xmlPreDwgcNode, set by BuildAllReports). A missing counterpart
        /// paints the whole row red through SetCellsColor. A matching row with a different Xh
        /// paints column 1 only. No other attributes are compared here.
        /// </summary>
        private void SetInfoColors(System.Xml.XmlNode srcNode, XmlNode preNode, int nRow)
        {
            //是否添加颜色 
            if (xmlPreDwgcNode != null)
            {
                if (preNode == null)
                {
                    //在之前的单位工程中不存在该项
                    SetCellsColor(nRow);
                    return;
                }
                if (srcNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                {
                    FCell.SetCellTextColor(1, nRow, iCurrentSheet, iStyle_BackUpQD);
                }
            }
        }

        /// <summary>
        /// Creates an element with the given text, appends it under ParentNode and returns it so
        /// the caller can add attributes; BuildAllReports builds the Config.xml outline this way.
        /// </summary>
        private XmlElement AppendElement(XmlDocument Doc, XmlNode ParentNode, string nodename, string value)
        {
            XmlElement newElement = Doc.CreateElement(nodename);
            newElement.InnerText = value;
            ParentNode.AppendChild(newElement);
            return newElement;
        }

        /// <summary>
        /// Produces the uppercase Chinese money text used on the bid total cover. Values within
        /// 1e-20 of zero give 零圆整, and negatives get 负 in front. The magnitude, rounded to two
        /// decimals, is passed as a string to StringToChnNum. For -12.5 the sign is followed by the
        /// text for "12.5", which is 壹拾贰圆伍角.
        /// </summary>
        public string CurrToChnNum(double Currnum)
        {
            //大写，省略“人民币”等字符
            if (Math.Abs(Currnum) < 1.0E-20)
                return "零圆整";
            else
            {
                string sSign = XmlConstance.Space_One;
                if (Currnum < 1.0E-20)
                    sSign = "负";
                return sSign + this.StringToChnNum(Math.Abs(Math.Round(Currnum, 2)).ToString());
            }
        }

        /// <summary>
        /// Entry point: stores the output folder and file type, loads the bid XML with external
        /// resolution turned off, and builds every report. Any exception from loading or building
        /// propagates, so whenever it returns, the result is true. xmlPreFileName must be set
        /// before this call for comparisons to take effect, because the fill methods read
        /// xmlForCompare while building.
        /// </summary>
        public bool Execute(string AXmlFile, string AHtmlDir, int AFileType)
        {
            bool bSuccess = false;
            sHtmlDir = AHtmlDir;
            iFileType = AFileType;
            // With no resolver, DTDs and external entities referenced by the file are not fetched.
            xmlForBiaoDuan.XmlResolver = null;
            xmlForBiaoDuan.Load(AXmlFile);
            BuildAllReports();

            bSuccess = true;
            return bSuccess;
        }

        /// <summary>
        /// Exports the current sheet to HTML, adds an iframe entry for it to the index, then
        /// post-processes the file. FormatHtmlFile must run after the export because it edits the
        /// written file; the index line only needs the file name.
        /// </summary>
        private void ExportHtmlPage(string htmlFileName, string projectIndex, string reportIndex, StreamWriter indexWriter)
        {
            FCell.ExportHtmlFile(htmlFileName);
            indexWriter.WriteLine(BuildIframeHtml(Path.GetFileName(htmlFileName), projectIndex, reportIndex));
            FormatHtmlFile(htmlFileName);
        }

        /// <summary>
        /// Prints the current report to PDF unless its caption is 总说明. It first pumps the Windows
        /// message loop until CellPrint reports that the previous print has ended, so reports print
        /// one at a time. The wait loop has no timeout.
        /// </summary>
        public void ExportPdfFile(string pdfFileName)
        {
            if (sFileCaption != "总说明")
            {
                while (!CellPrint.IsPrintEnd)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                CellPrint.PDFPrintOut(FCell, pdfFileName);
            }

        }

        /// <summary>
        /// Writes the project summary as one line for the whole project, not one line per unit: row
        /// 5 holds code 01, the Dxgcmc name and four sums over all Gcxx units. totals[0] and [1]
        /// add Je and Zgj of fee rows whose Fyxlb is 6 (file type 2) or 10 (other types). totals[2]
        /// adds each unit's safety fee measure, and totals[3] adds Fyxlb 4 rows. The optional
        /// agency fee line goes on row 6 and the totals on row 7.
        /// </summary>
        private void FillProjectSummary(int nSheetNumber)
        {
            //项目招标控制价汇总表
            int nTemp;
            string dxgcmc = xmlJingJiBiaoNode.Attributes["Dxgcmc"].InnerText.ToString();
            FCell.S(1, 1, nSheetNumber, sFileCaption);
            //工程名称
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            if (ProduceFile == 1) FCell.S(5, 2, nSheetNumber, XmlConstance.Space_One);

            AdjustRowHeight(nSheetNumber, 2);
            //金额表
            int rowCursor = 5;
            int dwgcNodeCount = 0;
            // Row 6 is inserted up front for the optional agency fee line, which places the totals
            // at rowCursor + 2 whether or not that line is filled.
            FCell.InsertRow(rowCursor + 1, 1, nSheetNumber);
            double[] totals = new double[4];
            for (nTemp = 0; nTemp < totals.Length; nTemp++)
                totals[nTemp] = 0.0;
            XmlNodeList fywjNodeList = null;
            XmlNode safetyFeeNode = null;
            for (nTemp = 0; nTemp < xmlJingJiBiaoNode.ChildNodes.Count; nTemp++)
            {
                XmlNode gcxxNode = xmlJingJiBiaoNode.ChildNodes[nTemp];
                if (gcxxNode.Name.Equals("Gcxx"))
                {
                    fywjNodeList = gcxxNode.SelectNodes("Fywj/FywjMx");
                    foreach (XmlNode fywjNode in fywjNodeList)
                    {
                        // The three branches are exclusive. A row counts toward totals[0] and [1]
                        // by Fyxlb 6 only when iFileType is 2, and by 10 only otherwise. Fyxlb 4
                        // counts toward totals[3] for every type. For example, with file type 2 a
                        // Fyxlb 10 row adds nothing.
                        if (iFileType == 2 && fywjNode.Attributes["Fyxlb"].Value == "6")//安全文明施工费
                        {
                            totals[0] += Convert.ToDouble(fywjNode.Attributes[XmlConstance.AttributeName_Je].Value);
                            totals[1] += Convert.ToDouble(fywjNode.Attributes[XmlConstance.AttributeName_Zgj].Value);
                        }
                        else if (iFileType != 2 && fywjNode.Attributes["Fyxlb"].Value == "10")
                        {
                            totals[0] += Convert.ToDouble(fywjNode.Attributes[XmlConstance.AttributeName_Je].Value);
                            totals[1] += Convert.ToDouble(fywjNode.Attributes[XmlConstance.AttributeName_Zgj].Value);
                        }
                        else if (fywjNode.Attributes["Fyxlb"].Value == "4")//税金
                        {
                            totals[3] += Convert.ToDouble(fywjNode.Attributes[XmlConstance.AttributeName_Je].Value);
                        }
                    }
                    // The first measure whose Mc contains 安全文明, searched depth first under
                    // Csxm/Csxm1. Each Gcxx must have Csxm/Csxm1, since ChildNodes is read from
                    // the SelectSingleNode result without a check.
                    safetyFeeNode = FindSafetyFeeNode(gcxxNode.SelectSingleNode("Csxm/Csxm1").ChildNodes);
                    if (safetyFeeNode != null)
                    {
                        double dSafetyFee = Convert.ToDouble(safetyFeeNode.Attributes[XmlConstance.AttributeName_Je].Value);
                        totals[2] += dSafetyFee;
                    }
                    // Looking up the unit also leaves xmlPreDwgcNode pointing at it, replacing the
                    // value BuildAllReports set. A unit with no counterpart in the comparison file
                    // colors the row at rowCursor plus the unit count red.
                    if (xmlForCompare != null)
                    {
                        //在原文件中查询对应单位工程
                        xmlPreDwgcNode = FindCompareDwgcNode(gcxxNode.Attributes["Dwgcbh"].Value);
                        if (xmlPreDwgcNode == null)
                        {
                            SetCellsColor(rowCursor + dwgcNodeCount);
                        }
                    }
                    dwgcNodeCount++;
                }
            }
            // Row 5 is written after the loop, so it carries only the unit sums; the agency fee
            // added below enters totals[0] but not this row.
            FCell.S(1, rowCursor, nSheetNumber, "01");
            FCell.S(2, rowCursor, nSheetNumber, dxgcmc);
            FCell.S(3, rowCursor, nSheetNumber, FormatUtils.FormatNumber(Convert.ToString(totals[0]), 2));
            FCell.S(4, rowCursor, nSheetNumber, FormatUtils.FormatNumber(Convert.ToString(totals[1]), 2));
            FCell.S(5, rowCursor, nSheetNumber, FormatUtils.FormatNumber(Convert.ToString(totals[2]), 2));
            FCell.S(6, rowCursor, nSheetNumber, FormatUtils.FormatNumber(Convert.ToString(totals[3]), 2));

            // The agency fee comes from TouBiaoXx/Zbdlf. It is shown only when present, non-empty
            // and not zero, and it is added to totals[0] so the total line includes it. For
            // example, units summing to 1000 with Zbdlf 50 show 1000 on row 5, 50 on row 6 and
            // 1050 in the first total column.
            System.Xml.XmlNode tbbts = xmlForBiaoDuan.SelectSingleNode("XiangMuInfo/JingJiBiao/TouBiaoXx");
            if (tbbts != null)
            {
                if(tbbts.Attributes["Zbdlf"]!=null)
                {
                    string _zbdlf = tbbts.Attributes["Zbdlf"].InnerText.ToString();
                    if (!string.IsNullOrEmpty(_zbdlf))
                    {
                        if (!Convert.ToDouble(_zbdlf).Equals(0.00))
                        {
                            //招标代理费条目
                            FCell.S(1, rowCursor + 1, nSheetNumber, "02");
                            FCell.S(2, rowCursor + 1, nSheetNumber, "招标代理费");
                            FCell.S(3, rowCursor + 1, nSheetNumber, FormatUtils.FormatNumber(_zbdlf, 2));
                            totals[0] += Convert.ToDouble(_zbdlf);
                        }
                    }
                }
            }

            // Totals go in columns 3 to 6 of row rowCursor + 2, in the same order as the sums on
            // row 5.
            for (nTemp = 0; nTemp < totals.Length; nTemp++)
                FCell.S(3 + nTemp, rowCursor + 2, nSheetNumber, FormatUtils.formateMoney(totals[nTemp]));
        }

        /// <summary>
        /// Fills the cover: the project name in column 2 of row 2, and the party, representative,
        /// author and date fields from JingJiBiao attributes in columns 2 and 5 of rows 6, 10, 14
        /// and 18. GetAttributeValue yields XmlConstance.Space_One for any attribute that is
        /// absent.
        /// </summary>
        private void FillCover(int nSheetNumber)
        {
            FCell.S(2, 2, nSheetNumber, sProjectName);
            AdjustRowHeight(nSheetNumber, 2);

            //招标人信息
            FCell.S(2, 6, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["Zbr"]));
            FCell.S(2, 10, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["ZbrDb"]));
            FCell.S(2, 14, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["Bzr"]));
            FCell.S(2, 18, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["BzTime"]));
            FCell.S(5, 6, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["Zxr"]));
            FCell.S(5, 10, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["ZxrDb"]));
            FCell.S(5, 14, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["Fhr"]));
            FCell.S(5, 18, nSheetNumber, GetAttributeValue(xmlJingJiBiaoNode.Attributes["FhTime"]));
        }

        /// <summary>
        /// Writes the header line, fits row 2 and blanks row 3, plus the cell at column 3 of row 2
        /// in HTML mode.
        /// </summary>
        private void FillGeneralDescription(int nSheetNumber)
        {
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            AdjustRowHeight(nSheetNumber, 2);
            if (ProduceFile == 1) FCell.S(3, 2, nSheetNumber, XmlConstance.Space_One);
            FCell.S(1, 3, nSheetNumber, XmlConstance.Space_One);
        }

        /// <summary>
        /// Fills the item list table: header by nDefaultYear, then one row per Qdmx item from row 5
        /// via FillQdRows. FillQdRows returns the row after the last item, where the totals at
        /// index 0 of GetArrPrice and GetArrTempPrice go. These totals are written whatever
        /// iFileType is.
        /// </summary>
        private void FillQdTable(int nSheetNumber)
        {
            //分部分项工程量清单与计价表
            if (nDefaultYear != 2008)
            {
                FCell.S(1, 3, nSheetNumber, "工程名称：" + sFullProjectName);
            }
            else
            {
                FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
                FCell.S(4, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
                if (ProduceFile == 1) FCell.S(8, 2, nSheetNumber, XmlConstance.Space_One);
                AdjustRowHeight(nSheetNumber, 2);
            }
            int startRow = 5;
            int rowIndex = startRow;
            rowIndex = FillQdRows(QdDataEntityContext.GetQdmxNodeList(), QdDataEntityContext.GetQdmxPreNodeList(), nSheetNumber, startRow, rowIndex);
            FCell.S(8, rowIndex, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[0]));
            FCell.S(9, rowIndex, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[0]));
        }

        /// <summary>
        /// Writes one item into columns 1 to 6 (Xh, Qdbm, Mc, Xmtz, Dw, Sl). Except for file type
        /// 1, it also writes unit price, amount and provisional price into columns 7 to 9, then
        /// fits the row height. The order of columns 3 to 6 must stay in line with
        /// compareAttributes in FillQdRows, which colors them by position.
        /// </summary>
        private void FillQdRow(XmlNode qdNode, int nSheetNumber, int nRow)
        {
            FCell.S(1, nRow, nSheetNumber, qdNode.Attributes[XmlConstance.AttributeName_Xh].Value);
            string qdbm = qdNode.Attributes["Qdbm"].Value;
            FCell.S(2, nRow, nSheetNumber, qdNode.Attributes["Qdbm"].Value);
            // A code found in GetPsSelectQdList gets font style 6 and is removed from the list
            // returned by a second call; other codes get style 0.
            List<string> selectQdList = QdDataEntityContext.GetPsSelectQdList();
            if (selectQdList != null && selectQdList.Contains(qdbm))
            {
                QdDataEntityContext.GetPsSelectQdList().Remove(qdbm);
                FCell.SetCellFontStyle(2, nRow, nSheetNumber, 6);
            }
            else
            {
                FCell.SetCellFontStyle(2, nRow, nSheetNumber, 0);
            }
            FCell.S(3, nRow, nSheetNumber, qdNode.Attributes[XmlConstance.AttributeName_Mc].Value);
            // Feature text keeps line breaks as <br> for HTML output and loses them for PDF
            // output.
            if (ProduceFile == 1)
            {
                FCell.S(4, nRow, nSheetNumber, qdNode.Attributes["Xmtz"].Value.Replace("\n", "<br>"));
            }
            else
            {
                FCell.S(4, nRow, nSheetNumber, qdNode.Attributes["Xmtz"].Value.Replace("\n", ""));
            }
            FCell.S(5, nRow, nSheetNumber, qdNode.Attributes[XmlConstance.AttributeName_Dw].Value);
            FCell.S(6, nRow, nSheetNumber, qdNode.Attributes[XmlConstance.AttributeName_Sl].Value);
            if (iFileType != 1)
            {
                FCell.S(7, nRow, nSheetNumber, qdNode.Attributes["Zhdj"].Value);
                FCell.S(8, nRow, nSheetNumber, qdNode.Attributes["Zhhj"].Value);
                FCell.S(9, nRow, nSheetNumber, qdNode.Attributes[XmlConstance.AttributeName_Zgj].Value);
            }
            AdjustRowHeight(nSheetNumber, nRow);
        }

        /// <summary>
        /// Writes each item and returns the row after the last one. The first item fills the
        /// template row at startRow. Each later item inserts a row at rowIndex, pushing the totals
        /// row down, and resets that row's text color. When an earlier list exists, items are
        /// matched by Qdbm. No match paints the row red; a match paints columns 3 to 6 where Mc,
        /// Xmtz, Dw or Sl differ, and column 1 where Xh differs. For example, a match differing
        /// only in Sl marks column 6.
        /// </summary>
        private int FillQdRows(XmlNodeList qdNodeList, XmlNodeList preNodeList, int nSheetNumber, int startRow, int rowIndex)
        {
            XmlNode preNode = null;
            int firstCompareCol = 3;
            string[] compareAttributes = new string[] { XmlConstance.AttributeName_Mc, "Xmtz", XmlConstance.AttributeName_Dw, XmlConstance.AttributeName_Sl };
            foreach (XmlNode qdNode in qdNodeList)
            {
                if (rowIndex > startRow)
                {
                    FCell.InsertRow(rowIndex, 1, nSheetNumber);
                    ResetRowColor(rowIndex);
                }
                FillQdRow(qdNode, nSheetNumber, rowIndex);
                if (preNodeList != null && preNodeList.Count > 0)
                {
                    preNode = FindNodeByAttribute(preNodeList, "Qdbm", qdNode.Attributes["Qdbm"].Value);
                    if (preNode == null)
                    {
                        SetCellsColor(rowIndex);
                    }
                    else
                    {
                        for (int i = 0; i < compareAttributes.Length; i++)
                        {
                            // Every attribute in compareAttributes must exist on both nodes, since
                            // Value is read without a null check.
                            if (qdNode.Attributes[compareAttributes[i]].Value != preNode.Attributes[compareAttributes[i]].Value)
                            {
                                FCell.SetCellTextColor(i + firstCompareCol, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                        }
                        if (qdNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                        {
                            FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                    }
                }
                rowIndex++;
            }
            return rowIndex;
        }

        /// <summary>
        /// Writes a measure subtree and returns the next free row. Detail nodes (Csxm1Mx, Csxm2Mx)
        /// write Xh and Mc and take one row. Header nodes (Csxm1Bt, Csxm2Bt) write their own row,
        /// merging columns 2 and 3 for Csxm1Bt. They then insert a green row per child and recurse,
        /// so children follow their header in document order. Text goes to iCurrentSheet while rows
        /// are inserted on nSheetNumber, so both must name the same sheet.
        /// </summary>
        private int FillMeasureRowRecursive(XmlNode srcNode, int nSheetNumber, int nRow)
        {
            if (srcNode.Name == "Csxm1Mx" || srcNode.Name == "Csxm2Mx")
            {
                FCell.S(1, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                return nRow + 1;
            }
            if (srcNode.Name == "Csxm1Bt" || srcNode.Name == "Csxm2Bt")
            {
                if (srcNode.Name == "Csxm1Bt")
                {
                    FCell.MergeCells(2, nRow, 3, nRow);
                }
                FCell.S(1, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                nRow++;
                for (int i = 0; i < srcNode.ChildNodes.Count; i++)
                {
                    FCell.InsertRow(nRow, 1, nSheetNumber);
                    for (int col = 0; col < FCell.GetCols(nSheetNumber); col++)
                    {
                        FCell.SetCellTextColor(col, nRow, nSheetNumber, iStyle_Line);
                    }
                    nRow = FillMeasureRowRecursive(srcNode.ChildNodes[i], nSheetNumber, nRow);
                }
            }
            return nRow;
        }

        /// <summary>
        /// Fills the bidder cover from the root element's Tbdw and Tbfr and from the JingJiBiao Zxr
        /// and ZxrDb attributes. These are read without null checks, so each must be present.
        /// </summary>
        private void FillTenderCover(int nSheetNumber)
        {
            FCell.S(2, 1, nSheetNumber, sFullProjectName);
            AdjustRowHeight(nSheetNumber, 2);
            FCell.S(2, 5, nSheetNumber, xmlForBiaoDuan.DocumentElement.Attributes["Tbdw"].Value);
            FCell.S(2, 7, nSheetNumber, xmlForBiaoDuan.DocumentElement.Attributes["Tbfr"].Value);
            FCell.S(2, 13, nSheetNumber, xmlJingJiBiaoNode.Attributes["Zxr"].Value);
            // With sArea as initialised, this branch runs and clears column 2 of row 15.
            if (sArea != "ShenZhen")
            {
                FCell.S(2, 15, nSheetNumber, XmlConstance.Space_One);
            }
            FCell.S(2, 17, nSheetNumber, xmlJingJiBiaoNode.Attributes["ZxrDb"].Value);
        }

        /// <summary>
        /// Fills the daywork table from row 5. iCurrentSheet is set first because FillDayworkRows
        /// and the color helpers write to that sheet. The returned total goes in column 6 of the
        /// row after the last written row. It is written only for file types other than 1 and only
        /// when it is not near zero.
        /// </summary>
        private void FillDayworkTable(int nSheetNumber)
        {
            //计日工表
            int startRow = 5;
            int rowIndex = 5;
            double totalPrice = 0.00;
            iCurrentSheet = nSheetNumber;

            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            // In HTML mode, the cell at column GetCols - 1 of row 2 is blanked.
            if (ProduceFile == 1) FCell.S(FCell.GetCols(nSheetNumber) - 1, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
            totalPrice = FillDayworkRows(QdDataEntityContext.GetJrgBtNodeList(), QdDataEntityContext.GetJrgBtPreNodeList(), startRow, ref rowIndex);
            if (iFileType != 1 && Math.Abs(totalPrice) > 0.001)
                SetNumber(6, rowIndex, nSheetNumber, totalPrice);

            AdjustRowsHeight(nSheetNumber, startRow);
        }

        /// <summary>
        /// Fills the unit summary from the price arrays in QdDataEntityContext. Indexes 0, 1, 4, 5
        /// and 6 of GetArrPrice and GetArrTempPrice go to rows 4, 5, 7, 8 and 9, and the safety fee
        /// measure goes to row 6. Detail rows are then inserted from the bottom up: fees at row 9,
        /// other items at row 8, item headings at row 5. Working upward keeps each block's fixed
        /// insertion row valid when it is used.
        /// </summary>
        private void FillUnitProjectSummary(int nSheetNumber)
        {
            //单位工程投标报价汇总表
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            AdjustRowHeight(nSheetNumber, 2);
            if (ProduceFile == 1) FCell.S(4, 2, nSheetNumber, XmlConstance.Space_One);

            int lsxh;
            int[] priceIndexes = new int[] { 0, 1, 4, 5, 6, 7 };
            double totalPrice = 0.00;
            double totalTempPrice = 0.00;
            // The loop stops before the last entry, so the sum covers indexes 0, 1, 4, 5 and 6 and
            // leaves out 7. For example, values 100, 20, 30, 5 and 7 at those indexes give 162.
            for (int i = 0; i < priceIndexes.Length - 1; i++)
            {
                totalPrice += QdDataEntityContext.GetArrPrice()[priceIndexes[i]];
                totalTempPrice += QdDataEntityContext.GetArrTempPrice()[priceIndexes[i]];
            }

            FCell.S(3, 4, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[priceIndexes[0]]));
            FCell.S(4, 4, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[priceIndexes[0]]));
            FCell.S(3, 5, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[priceIndexes[1]]));
            FCell.S(4, 5, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[priceIndexes[1]]));
            FCell.S(3, 7, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[priceIndexes[2]]));
            FCell.S(4, 7, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[priceIndexes[2]]));
            FCell.S(3, 8, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[priceIndexes[3]]));
            FCell.S(4, 8, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[priceIndexes[3]]));
            FCell.S(3, 9, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[priceIndexes[4]]));
            FCell.S(4, 9, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[priceIndexes[4]]));

            // Row 10 holds the total: the computed sum for file type 3, the stored index-7 value
            // for file types other than 1 and 3, and nothing for file type 1.
            if (iFileType == 3)
            {
                SetNumber(3, 10, nSheetNumber, totalPrice);
                SetNumber(4, 10, nSheetNumber, totalTempPrice);
            }
            else if (iFileType != 1)
            {
                FCell.S(3, 10, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[priceIndexes[5]]));
                FCell.S(4, 10, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrTempPrice()[priceIndexes[5]]));
            }

            // The safety fee amount is copied as raw text, unlike the formatted money cells around
            // it.
            XmlNode safetyFeeNode = FindSafetyFeeNode(QdDataEntityContext.GetCsxm1BtNodeList());
            if (safetyFeeNode != null)
            {
                FCell.S(3, 6, nSheetNumber, safetyFeeNode.Attributes[XmlConstance.AttributeName_Je].Value);
            }

            //规费明细
            XmlNodeList itemNodeList = QdDataEntityContext.GetGfsjMxNodeList();
            int insertRow = 9;
            foreach (XmlNode itemNode in itemNodeList)
            {
                // Fee items are kept when Fyxlb contains "1." anywhere. Each is numbered 4.n with
                // n = insertRow - 8, so the first at row 9 is 4.1 and the next 4.2.
                if (itemNode.Attributes["Fyxlb"].Value.IndexOf("1.") >= 0)
                {
                    FCell.InsertRow(insertRow, 1, nSheetNumber);
                    lsxh = insertRow - 8;
                    FCell.S(1, insertRow, nSheetNumber, "4." + lsxh.ToString());
                    FCell.S(2, insertRow, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    FCell.S(3, insertRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Je].Value));
                    insertRow++;
                }
            }

            //其他项目明细
            itemNodeList = QdDataEntityContext.GetQtxmMxNodeList();
            insertRow = 8;
            foreach (XmlNode itemNode in itemNodeList)
            {
                // Other items without a dot in Xmlb are kept and numbered 3.n from row 8, with n =
                // insertRow - 7.
                if (itemNode.Attributes["Xmlb"].Value.IndexOf('.') == -1)
                {
                    FCell.InsertRow(insertRow, 1, nSheetNumber);
                    lsxh = insertRow - 7;
                    FCell.S(1, insertRow, nSheetNumber, "3." + lsxh.ToString());
                    FCell.S(2, insertRow, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    FCell.S(3, insertRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Je].Value));
                    insertRow++;
                }
            }

            //分部分项明细
            insertRow = 5;
            itemNodeList = QdDataEntityContext.GetQdBtNodeList();
            foreach (XmlNode itemNode in itemNodeList)
            {
                // Only QdBt heading nodes are listed, numbered 1.n from row 5, with amount and
                // provisional price.
                if (itemNode.Name.Equals(XmlConstance.NodeName_QdBt))
                {
                    FCell.InsertRow(insertRow, 1, nSheetNumber);
                    FCell.S(1, insertRow, nSheetNumber, "1." + (insertRow - 4).ToString());
                    FCell.S(2, insertRow, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    FCell.S(3, insertRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Je].Value));
                    FCell.S(4, insertRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Zgj].Value));
                    insertRow++;
                }
            }
        }

        /// <summary>
        /// Writes one row per Gcxx unit from row 5, with its Dwgcbh, Dwgcmc, fee amounts, safety
        /// fee and tax, and a totals row after them. Each later unit inserts a row at rowCursor
        /// plus the unit count, which pushes the template's following rows down. Fyxlb 6 rows
        /// always fill columns 3 and 4. Fyxlb 10 rows do so only for file type 3, and Fyxlb 4 fills
        /// the tax column 6.
        /// </summary>
        private void FillSingleProjectSummary(int nSheetNumber)
        {
            //单项工程投标报价汇总表
            int nTemp;
            FCell.S(1, 1, nSheetNumber, sFileCaption);
            //工程名称
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            if (ProduceFile == 1) FCell.S(5, 2, nSheetNumber, XmlConstance.Space_One);

            AdjustRowHeight(nSheetNumber, 2);
            //金额表
            int rowCursor = 5; //从第5行开始输出
            int dwgcNodeCount = 0;
            double[] totals = new double[4];
            for (nTemp = 0; nTemp < totals.Length; nTemp++)
                totals[nTemp] = 0.0;
            XmlNodeList fywjNodeList = null;
            XmlNode safetyFeeNode = null;
            for (nTemp = 0; nTemp < xmlJingJiBiaoNode.ChildNodes.Count; nTemp++)
            {
                XmlNode gcxxNode = xmlJingJiBiaoNode.ChildNodes[nTemp];
                if (gcxxNode.Name.Equals("Gcxx"))
                {
                    if (dwgcNodeCount > 0) FCell.InsertRow(rowCursor + dwgcNodeCount, 1, nSheetNumber);
                    FCell.S(1, rowCursor + dwgcNodeCount, nSheetNumber, gcxxNode.Attributes["Dwgcbh"].Value);
                    FCell.S(2, rowCursor + dwgcNodeCount, nSheetNumber, gcxxNode.Attributes["Dwgcmc"].Value);
                    fywjNodeList = gcxxNode.SelectSingleNode("Fywj").ChildNodes;
                    for (int j = 0; j < fywjNodeList.Count; j++)
                    {
                        // Columns 3 and 4 show the last matching fee row in document order, while
                        // totals[0] and totals[1] add every matching row.
                        if (fywjNodeList[j].Attributes["Fyxlb"].Value == "6")//Fyxlb：6：安全文明施工费
                        {
                            FCell.S(3, rowCursor + dwgcNodeCount, nSheetNumber, fywjNodeList[j].Attributes[XmlConstance.AttributeName_Je].Value);
                            FCell.S(4, rowCursor + dwgcNodeCount, nSheetNumber, fywjNodeList[j].Attributes[XmlConstance.AttributeName_Zgj].Value);
                            totals[0] += Convert.ToDouble(fywjNodeList[j].Attributes[XmlConstance.AttributeName_Je].Value);
                            totals[1] += Convert.ToDouble(fywjNodeList[j].Attributes[XmlConstance.AttributeName_Zgj].Value);
                        }
                        if (iFileType == 3 && fywjNodeList[j].Attributes["Fyxlb"].Value == "10")
                        {
                            FCell.S(3, rowCursor + dwgcNodeCount, nSheetNumber, fywjNodeList[j].Attributes[XmlConstance.AttributeName_Je].Value);
                            FCell.S(4, rowCursor + dwgcNodeCount, nSheetNumber, fywjNodeList[j].Attributes[XmlConstance.AttributeName_Zgj].Value);
                            totals[0] += Convert.ToDouble(fywjNodeList[j].Attributes[XmlConstance.AttributeName_Je].Value);
                            totals[1] += Convert.ToDouble(fywjNodeList[j].Attributes[XmlConstance.AttributeName_Zgj].Value);
                        }
                        else if (fywjNodeList[j].Attributes["Fyxlb"].Value == "4")//Fyxlb：4：税金
                        {
                            FCell.S(6, rowCursor + dwgcNodeCount, nSheetNumber, fywjNodeList[j].Attributes[XmlConstance.AttributeName_Je].Value);
                            totals[3] += Convert.ToDouble(fywjNodeList[j].Attributes[XmlConstance.AttributeName_Je].Value);
                        }
                    }
                    // The Csxm/Csxm1 chain is read without null checks. The safety fee cell stays
                    // empty when no matching measure exists or the amount is near zero.
                    safetyFeeNode = FindSafetyFeeNode(gcxxNode.SelectSingleNode("Csxm").SelectSingleNode("Csxm1").ChildNodes);
                    if (safetyFeeNode != null)
                    {
                        double dSafetyFee = Convert.ToDouble(safetyFeeNode.Attributes[XmlConstance.AttributeName_Je].Value);
                        SetNumber(5, rowCursor + dwgcNodeCount, nSheetNumber, dSafetyFee);
                        totals[2] += dSafetyFee;
                    }

                    if (xmlForCompare != null)
                    {
                        //在原文件中查询对应单位工程。
                        xmlPreDwgcNode = FindCompareDwgcNode(gcxxNode.Attributes["Dwgcbh"].Value);
                        if (xmlPreDwgcNode == null)
                        {
                            SetCellsColor(rowCursor + dwgcNodeCount);
                        }
                    }
                    dwgcNodeCount++;
                }
            }

            // A present, non-zero agency fee gets its own inserted row after the units and counts
            // as one more row, so the totals row below moves down by one.
            System.Xml.XmlNode tbbts = xmlForBiaoDuan.SelectSingleNode("XiangMuInfo/JingJiBiao/TouBiaoXx");
            if (tbbts != null)
            {
                if (tbbts.Attributes["Zbdlf"] != null)
                {
                    string _zbdlf = tbbts.Attributes["Zbdlf"].InnerText.ToString();
                    if (!string.IsNullOrEmpty(_zbdlf))
                    {
                        if (!Convert.ToDouble(_zbdlf).Equals(0.00))
                        {
                            //招标代理费条目
                            FCell.InsertRow(rowCursor + dwgcNodeCount, 1, nSheetNumber);
                            FCell.S(2, rowCursor + dwgcNodeCount, nSheetNumber, "招标代理费");
                            FCell.S(3, rowCursor + dwgcNodeCount, nSheetNumber, FormatUtils.FormatNumber(_zbdlf, 2));
                            totals[0] += Convert.ToDouble(_zbdlf);
                            dwgcNodeCount++;
                        }
                    }
                }
            }

            // Totals are written only when at least one row was produced, each through SetNumber,
            // so zero sums stay blank.
            if (dwgcNodeCount > 0)
            {
                for (nTemp = 0; nTemp < totals.Length; nTemp++)
                    SetNumber(3 + nTemp, rowCursor + dwgcNodeCount, nSheetNumber, totals[nTemp]);
            }
        }

        /// <summary>
        /// Lists owner-supplied materials from row 4 on sheet 0, numbering them from 1 (rowIndex -
        /// 3) and preferring RcjBm over Clbh as the code. Quantity and amount are summed for every
        /// row but shown, like their totals, only for file types other than 1. The unit price in
        /// column 7 is always shown. When earlier data exists, materials are matched by Mc, and
        /// columns 4, 5 and 7 turn red where Ggxh, Dw or Dj differ.
        /// </summary>
        private void FillOwnerMaterials()
        {
            //发包人供应材料一览表
            int nSheetNumber = 0;
            int rowIndex = 4;
            double totalSl = 0.00;
            double totalHj = 0.00;
            XmlNodeList materialNodeList = null;
            XmlNodeList preNodeList = null;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(4, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(8, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);

            materialNodeList = QdDataEntityContext.GetFbrgyclMxNodeList();
            preNodeList = QdDataEntityContext.GetFbrgyclMxPreNodeList();
            XmlNode preNode;
            foreach (XmlNode materialNode in materialNodeList)
            {
                if (rowIndex > 4) FCell.InsertRow(rowIndex, 1, nSheetNumber);
                FCell.D(1, rowIndex, nSheetNumber, rowIndex - 3);
                if (materialNode.Attributes["RcjBm"] != null)
                {
                    FCell.S(2, rowIndex, nSheetNumber, materialNode.Attributes["RcjBm"].Value);
                }
                else
                {
                    FCell.S(2, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Clbh].Value);
                }
                FCell.S(3, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                FCell.S(4, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Ggxh].Value);
                FCell.S(5, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                FCell.S(7, rowIndex, nSheetNumber, FormatUtils.formateMoney(materialNode.Attributes[XmlConstance.AttributeName_Dj].Value));
                if (iFileType != 1)
                {
                    FCell.S(6, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                    FCell.S(8, rowIndex, nSheetNumber, FormatUtils.formateMoney(materialNode.Attributes[XmlConstance.AttributeName_Hj].Value));
                }
                FCell.S(9, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Bz].Value);
                totalSl += Convert.ToDouble(materialNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                totalHj += Convert.ToDouble(materialNode.Attributes[XmlConstance.AttributeName_Hj].Value);
                if (preNodeList != null && preNodeList.Count > 0)
                {
                    preNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Mc, materialNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    if (preNode != null)
                    {
                        if (materialNode.Attributes[XmlConstance.AttributeName_Ggxh].Value != preNode.Attributes[XmlConstance.AttributeName_Ggxh].Value)
                        {
                            FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Dw].Value != preNode.Attributes[XmlConstance.AttributeName_Dw].Value)
                        {
                            FCell.SetCellTextColor(5, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Dj].Value != preNode.Attributes[XmlConstance.AttributeName_Dj].Value)
                        {
                            FCell.SetCellTextColor(7, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                    }
                    else
                    {
                        SetCellsColor(rowIndex);
                    }
                }
                rowIndex++;
            }
            // Totals need at least one written row, which rowIndex > 4 tests.
            if (iFileType != 1 && rowIndex > 4)
            {
                FCell.S(6, rowIndex, nSheetNumber, FormatUtils.formateMoney(totalSl));
                FCell.S(8, rowIndex, nSheetNumber, FormatUtils.formateMoney(totalHj));
            }
            AdjustRowsHeight(nSheetNumber, 4);
        }

        /// <summary>
        /// Writes the header line, fits row 2 and blanks row 3, the same layout as
        /// FillGeneralDescription.
        /// </summary>
        private void FillInstructions(int nSheetNumber)
        {
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            AdjustRowHeight(nSheetNumber, 2);
            if (ProduceFile == 1) FCell.S(3, 2, nSheetNumber, XmlConstance.Space_One);
            FCell.S(1, 3, nSheetNumber, XmlConstance.Space_One);
        }

        /// <summary>
        /// Fills the general contracting service fee table from row 4. All extra rows, Count - 1 of
        /// them, are inserted at once below the first. This block runs only when the list has
        /// entries, so an empty list leaves the template as opened. Fees are matched to earlier
        /// ones by Mc, and Xh, Xmjz, Fwnr, Fl and Je cells that differ turn red. The summed Je goes
        /// in column 6 below the last row when not near zero.
        /// </summary>
        private void FillServiceFeeTable(int nSheetNumber)
        {
            //总承包服务费计价表
            iCurrentSheet = nSheetNumber;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(5, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
            int rowIndex = 4;
            double totalPrice = 0.00;
            XmlNodeList feeNodeList = QdDataEntityContext.GetZcbfwfMxNodeList();
            XmlNodeList preNodeList = QdDataEntityContext.GetZcbfwfMxPreNodeList();
            XmlNode preNode = null;
            if (feeNodeList.Count != 0)
            {
                FCell.InsertRow(rowIndex + 1, feeNodeList.Count - 1, nSheetNumber);
                foreach (XmlNode feeNode in feeNodeList)
                {
                    FCell.S(1, rowIndex, nSheetNumber, feeNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                    FCell.S(2, rowIndex, nSheetNumber, feeNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    FCell.S(3, rowIndex, nSheetNumber, feeNode.Attributes["Xmjz"].Value);
                    FCell.S(4, rowIndex, nSheetNumber, feeNode.Attributes["Fwnr"].Value);
                    FCell.S(5, rowIndex, nSheetNumber, feeNode.Attributes[XmlConstance.AttributeName_Fl].Value);
                    FCell.S(6, rowIndex, nSheetNumber, FormatUtils.formateMoney(feeNode.Attributes[XmlConstance.AttributeName_Je].Value));
                    totalPrice += Convert.ToDouble(feeNode.Attributes[XmlConstance.AttributeName_Je].Value);
                    if (preNodeList != null && preNodeList.Count > 0)
                    {
                        preNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Mc, feeNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                        if (preNode != null)
                        {
                            if (feeNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                            {
                                FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            if (feeNode.Attributes["Xmjz"].Value != preNode.Attributes["Xmjz"].Value)
                            {
                                FCell.SetCellTextColor(3, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            if (feeNode.Attributes["Fwnr"].Value != preNode.Attributes["Fwnr"].Value)
                            {
                                FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            if (feeNode.Attributes[XmlConstance.AttributeName_Fl].Value != preNode.Attributes[XmlConstance.AttributeName_Fl].Value)
                            {
                                FCell.SetCellTextColor(5, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            if (feeNode.Attributes[XmlConstance.AttributeName_Je].Value != preNode.Attributes[XmlConstance.AttributeName_Je].Value)
                            {
                                FCell.SetCellTextColor(6, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                        }
                        else
                        {
                            SetCellsColor(rowIndex);
                        }
                    }
                    rowIndex++;
                }
                if (Math.Abs(totalPrice) > 0.001) SetNumber(6, rowIndex, nSheetNumber, totalPrice);
                // Height fitting starts at the totals row, so the data rows above it are not
                // refitted.
                AdjustRowsHeight(nSheetNumber, rowIndex);
            }
        }

        /// <summary>
        /// Fills the fees and taxes table from row 5 on sheet 0, skipping any entry named 合计. Fyxlb
        /// 1 entries leave the rate column empty, and amounts appear only for file types other than
        /// 1. The final row gets GetArrPrice indexes 5 and 6 added together, written whatever the
        /// file type.
        /// </summary>
        private void FillFeesAndTaxes()
        {
            //规费、税金项目清单与计价表
            int nSheetNumber = 0;
            int rowIndex = 5;
            string feeName = XmlConstance.Space_One;
            XmlNodeList feeNodeList = QdDataEntityContext.GetGfsjMxNodeList();
            XmlNodeList preNodeList = QdDataEntityContext.GetGfsjMxPreNodeList();
            XmlNode preNode = null;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(5, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
            foreach (XmlNode feeNode in feeNodeList)
            {
                feeName = GetAttributeValue(feeNode.Attributes[XmlConstance.AttributeName_Mc]);
                if (feeName != "合计")
                {
                    if (rowIndex > 5) FCell.InsertRow(rowIndex, 1, nSheetNumber);
                    FCell.S(1, rowIndex, nSheetNumber, GetAttributeValue(feeNode.Attributes[XmlConstance.AttributeName_Xh]));
                    FCell.S(2, rowIndex, nSheetNumber, feeName);
                    FCell.S(3, rowIndex, nSheetNumber, GetAttributeValue(feeNode.Attributes["Jsjc"]));
                    if (GetAttributeValue(feeNode.Attributes["Fyxlb"]) != "1")
                    {
                        FCell.S(4, rowIndex, nSheetNumber, GetAttributeValue(feeNode.Attributes[XmlConstance.AttributeName_Fl]));
                    }
                    else
                    {
                        FCell.S(4, rowIndex, nSheetNumber, XmlConstance.Space_One);
                    }
                    if (iFileType != 1)
                    {
                        FCell.S(5, rowIndex, nSheetNumber, FormatUtils.formateMoney(GetAttributeValue(feeNode.Attributes[XmlConstance.AttributeName_Je])));
                    }
                    // Matching is by Mc; a differing Xh marks column 1 and a differing Jsjc column
                    // 3. Column 4 receives several SetCellTextColor calls, but the Fl comparison
                    // runs last, so its result is what column 4 shows. Xh and Fl must exist on
                    // both nodes.
                    if (preNodeList != null && preNodeList.Count > 0)
                    {
                        preNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Mc, feeNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                        if (preNode != null)
                        {
                            if (feeNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                            {
                                FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            else
                            {
                                FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_Default);
                            }
                            if (GetAttributeValue(feeNode.Attributes["Jsjc"]) != GetAttributeValue(preNode.Attributes["Jsjc"]))
                            {
                                FCell.SetCellTextColor(3, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            else
                            {
                                FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_Default);
                            }
                            if (feeNode.Attributes[XmlConstance.AttributeName_Fl].Value != preNode.Attributes[XmlConstance.AttributeName_Fl].Value)
                            {
                                FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                            }
                            else
                            {
                                FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_Default);
                            }
                        }
                        else
                        {
                            SetCellsColor(rowIndex);
                        }
                    }
                    rowIndex++;
                }
            }
            FCell.S(5, rowIndex, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[5] + QdDataEntityContext.GetArrPrice()[6]));
        }

        /// <summary>
        /// Walks a daywork tree, writing rows at inputIteratorRowNum; the ref parameter lets nested
        /// calls continue where the parent stopped. Headings (JrgBt) write Xh and Mc, recurse into
        /// their children, then always insert a merged subtotal row labelled with the heading name.
        /// Details (JrgMx) write Xh, Mc, Dw and Zdsl, plus prices for types other than 1. The
        /// returned sum adds heading Je and detail Zhhj at this level only, since recursive results
        /// are not added.
        /// </summary>
        private double FillDayworkRows(XmlNodeList srcList, XmlNodeList contrastList, int firstStartRowNum, ref int inputIteratorRowNum)
        {
            double result = 0.00;
            XmlNode preNode = null;
            foreach (XmlNode jrgNode in srcList)
            {
                // Only rows after the first template row are inserted. Because the same
                // firstStartRowNum is passed down, every row after the very first is inserted,
                // nested ones included.
                if (inputIteratorRowNum > firstStartRowNum)
                {
                    FCell.InsertRow(inputIteratorRowNum, 1, iCurrentSheet);
                    ResetRowColor(inputIteratorRowNum);
                }
                if (contrastList != null && contrastList.Count > 0)
                {
                    // Matching uses element name plus Mc; a missing counterpart paints the new row
                    // red, and a match also steers the child comparison below.
                    preNode = FindNodeByNameAndAttribute(contrastList, jrgNode.Name, XmlConstance.AttributeName_Mc, jrgNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    if (preNode == null)
                    {
                        SetCellsColor(inputIteratorRowNum);
                    }
                }

                if (jrgNode.Name == "JrgBt")
                {
                    result += Convert.ToDouble(jrgNode.Attributes[XmlConstance.AttributeName_Je].Value);
                    FCell.S(1, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                    FCell.S(2, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    if (preNode != null && jrgNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                    {
                        FCell.SetCellTextColor(1, inputIteratorRowNum, iCurrentSheet, iStyle_BackUpQD);
                    }
                    inputIteratorRowNum++;
                    if (preNode != null)
                    {
                        // Children are compared against the matched heading's children, or not at
                        // all when there is no match.
                        FillDayworkRows(jrgNode.ChildNodes, preNode.ChildNodes, firstStartRowNum, ref inputIteratorRowNum);
                    }
                    else
                    {
                        FillDayworkRows(jrgNode.ChildNodes, null, firstStartRowNum, ref inputIteratorRowNum);
                    }
                    // Example for a heading with two details starting at row 5: heading on row 5,
                    // details on rows 6 and 7, subtotal on row 8, next node on row 9.
                    FCell.InsertRow(inputIteratorRowNum, 1, iCurrentSheet);
                    FCell.MergeCells(1, inputIteratorRowNum, 5, inputIteratorRowNum);
                    FCell.S(1, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Mc].Value + "小 计");
                    if (iFileType != 1)
                    {
                        FCell.S(6, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Je].Value);
                    }
                    inputIteratorRowNum++;
                }
                else if (jrgNode.Name == "JrgMx")
                {
                    result += Convert.ToDouble(jrgNode.Attributes["Zhhj"].Value);
                    FCell.S(1, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                    FCell.S(2, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    FCell.S(3, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                    FCell.S(4, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes["Zdsl"].Value);
                    if (iFileType != 1)
                    {
                        FCell.S(5, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes["Zhdj"].Value);
                        FCell.S(6, inputIteratorRowNum, iCurrentSheet, jrgNode.Attributes["Zhhj"].Value);
                    }
                    if (preNode != null)
                    {
                        if (jrgNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                        {
                            FCell.SetCellTextColor(1, inputIteratorRowNum, iCurrentSheet, iStyle_BackUpQD);
                        }
                        if (jrgNode.Attributes[XmlConstance.AttributeName_Dw].Value != preNode.Attributes[XmlConstance.AttributeName_Dw].Value)
                        {
                            FCell.SetCellTextColor(3, inputIteratorRowNum, iCurrentSheet, iStyle_BackUpQD);
                        }
                        if (jrgNode.Attributes["Zdsl"].Value != preNode.Attributes["Zdsl"].Value)
                        {
                            FCell.SetCellTextColor(4, inputIteratorRowNum, iCurrentSheet, iStyle_BackUpQD);
                        }
                    }
                    inputIteratorRowNum++;
                }
            }
            return result;
        }

        /// <summary>
        /// Lists provisional-price materials from row 4, inserting Count - 1 rows below the first
        /// before the loop. Quantity, amount and their sums are written only for file types other
        /// than 1. Materials are matched to earlier data by Clbh. Xh, Mc, Ggxh, Dw, Dj and Bz cells
        /// that differ turn red, and unmatched rows turn red in full.
        /// </summary>
        private void FillMaterialEstimate(int nSheetNumber)
        {
            //材料暂估价格表
            iCurrentSheet = nSheetNumber;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(5, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(FCell.GetCols(nSheetNumber) - 1, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
            int rowIndex = 4;
            double totalHj = 0.00;
            XmlNodeList materialNodeList = QdDataEntityContext.GetClzgMxNodeList();
            XmlNodeList preNodeList = QdDataEntityContext.GetClzgMxPreNodeList();
            double totalSl = 0.00;
            FCell.InsertRow(rowIndex + 1, materialNodeList.Count - 1, nSheetNumber);
            XmlNode preNode = null;
            foreach (XmlNode materialNode in materialNodeList)
            {
                FCell.S(1, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Clbh].Value);
                FCell.S(3, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                FCell.S(4, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Ggxh].Value);
                FCell.S(5, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                FCell.S(7, rowIndex, nSheetNumber, FormatUtils.formateMoney(materialNode.Attributes[XmlConstance.AttributeName_Dj].Value));
                FCell.S(9, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Bz].Value);
                if (iFileType != 1)
                {
                    FCell.S(6, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                    FCell.S(8, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Hj].Value);
                    totalSl += Convert.ToDouble(materialNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                    totalHj += Convert.ToDouble(materialNode.Attributes[XmlConstance.AttributeName_Hj].Value);
                }
                if (preNodeList != null && preNodeList.Count > 0)
                {
                    preNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Clbh, materialNode.Attributes[XmlConstance.AttributeName_Clbh].Value);
                    if (preNode != null)
                    {
                        if (materialNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                        {
                            FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Mc].Value != preNode.Attributes[XmlConstance.AttributeName_Mc].Value)
                        {
                            FCell.SetCellTextColor(3, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Ggxh].Value != preNode.Attributes[XmlConstance.AttributeName_Ggxh].Value)
                        {
                            FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Dw].Value != preNode.Attributes[XmlConstance.AttributeName_Dw].Value)
                        {
                            FCell.SetCellTextColor(5, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Dj].Value != preNode.Attributes[XmlConstance.AttributeName_Dj].Value)
                        {
                            FCell.SetCellTextColor(7, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (materialNode.Attributes[XmlConstance.AttributeName_Bz].Value != preNode.Attributes[XmlConstance.AttributeName_Bz].Value)
                        {
                            FCell.SetCellTextColor(9, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                    }
                    else
                    {
                        SetCellsColor(rowIndex);
                    }
                }
                rowIndex++;
            }
            if (iFileType != 1)
            {
                // Each sum is written onto the row after the last material only when it is not
                // near zero.
                if (Math.Abs(totalSl) > 0.001) SetNumber(6, rowIndex, nSheetNumber, totalSl);
                if (Math.Abs(totalHj) > 0.001) SetNumber(8, rowIndex, nSheetNumber, totalHj);
            }
            AdjustRowsHeight(nSheetNumber, 4);
        }

        /// <summary>
        /// Fills measure table one. tableType picks the header: 0 puts sProjectName on row 3, 1
        /// puts sFullProjectName on row 3, and anything else writes row 2 with the section name;
        /// BuildReport passes 2. Rows come from FillMeasureRows with FillMeasureOneRow as the row
        /// writer, starting at row 5. The returned top-level sum goes into column 5 for types other
        /// than 1.
        /// </summary>
        private void FillMeasureTableOne(int nSheetNumber, int tableType)
        {
            //措施项目清单与计价表（一）
            iCurrentSheet = nSheetNumber;
            iMeasureTableType = tableType;
            if (tableType == 0)
            {
                FCell.S(1, 3, nSheetNumber, "工程名称：" + sProjectName);
            }
            else if (tableType == 1)
            {
                FCell.S(1, 3, nSheetNumber, "工程名称：" + sFullProjectName);
            }
            else
            {
                FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
                FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
                if (ProduceFile == 1) FCell.S(5, 2, nSheetNumber, XmlConstance.Space_One);
            }

            XmlNodeList nodelist = QdDataEntityContext.GetCsxm1BtNodeList();
            XmlNodeList preNodelist = QdDataEntityContext.GetCsxm1BtPreNodeList();
            int startRow = 5;
            int rowIndex = startRow;
            double totalPrice = FillMeasureRows(nodelist, preNodelist, new CompareXmlHandler(FillMeasureOneRow), startRow, ref rowIndex);
            if (iFileType != 1)
            {
                SetNumber(5, rowIndex, nSheetNumber, totalPrice);
            }
            // Height fitting starts from row 2, so the header and every data row are refitted.
            AdjustRowsHeight(nSheetNumber, 2);
        }

        /// <summary>
        /// Lists other items from row 5, with Count - 1 rows inserted up front. An amount whose
        /// formatted text is exactly "0" is left blank by SetNonZeroText. Bz appears only for types
        /// other than 1, and the row after the last item gets GetArrPrice index 4. Matching by Mc
        /// colors Xh, Dw, Je and Bz cells that differ.
        /// </summary>
        private void FillOtherItemsSummary(int nSheetNumber)
        {
            //其他项目清单与计价汇总表
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(5, 2, nSheetNumber, XmlConstance.Space_One);

            AdjustRowHeight(nSheetNumber, 2);
            int rowIndex = 5;
            XmlNodeList itemNodeList = QdDataEntityContext.GetQtxmMxNodeList();
            XmlNodeList preNodeList = QdDataEntityContext.GetQtxmMxPreNodeList();
            FCell.InsertRow(rowIndex + 1, itemNodeList.Count - 1, nSheetNumber);//插入行
            XmlNode preNode = null;
            foreach (XmlNode itemNode in itemNodeList)
            {
                FCell.S(1, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                FCell.S(3, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                SetNonZeroText(4, rowIndex, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Je].Value));
                if (iFileType != 1)
                {
                    FCell.S(5, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Bz].Value);
                }

                if (preNodeList != null && preNodeList.Count > 0)
                {
                    preNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Mc, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    if (preNode == null)
                    {
                        SetCellsColor(rowIndex);
                    }
                    else
                    {
                        if (itemNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                        {
                            FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Dw].Value != preNode.Attributes[XmlConstance.AttributeName_Dw].Value)
                        {
                            FCell.SetCellTextColor(3, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Je].Value != preNode.Attributes[XmlConstance.AttributeName_Je].Value)
                        {
                            FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Bz].Value != preNode.Attributes[XmlConstance.AttributeName_Bz].Value)
                        {
                            FCell.SetCellTextColor(5, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                    }
                }
                rowIndex++;
            }
            FCell.S(4, rowIndex, nSheetNumber, FormatUtils.formateMoney(QdDataEntityContext.GetArrPrice()[4]));
        }

        /// <summary>
        /// Writes only the header line, blanks row 3 and fits row 2.
        /// </summary>
        private void FillProjectNameOnly(int nSheetNumber)
        {
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(1, 3, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
        }

        /// <summary>
        /// Lists each Gcxx unit from row 4, with Dwgcbh in column 1 and Gcmc in merged columns 2 to
        /// 3, inserting a row for every unit after the first.
        /// </summary>
        private void FillProjectList(int nSheetNumber)
        {
            //工程项目清单
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            AdjustRowHeight(nSheetNumber, 2);
            if (ProduceFile == 1) FCell.S(3, 2, nSheetNumber, XmlConstance.Space_One);
            int startRow = 4;
            int rowIndex = startRow;
            for (int i = 0; i < xmlJingJiBiaoNode.ChildNodes.Count; i++)
            {
                if (xmlJingJiBiaoNode.ChildNodes[i].Name == "Gcxx")
                {
                    if (rowIndex > startRow) FCell.InsertRow(rowIndex, 1, nSheetNumber);
                    FCell.MergeCells(2, rowIndex, 3, rowIndex);
                    FCell.S(1, rowIndex, nSheetNumber, xmlJingJiBiaoNode.ChildNodes[i].Attributes["Dwgcbh"].Value);
                    FCell.S(2, rowIndex, nSheetNumber, xmlJingJiBiaoNode.ChildNodes[i].Attributes["Gcmc"].Value);
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// Builds the unit price analysis as one 15-row page block per item. It first blanks the
        /// variable cells of the template (row 7 from column 1, row 8 from column 8, row 12 from
        /// column 2), then copies the cleaned sheet so each later block is pasted from an empty
        /// layout. bNormal chooses items (Qdmx) or measure details (Csxm2Mx). For measure details,
        /// the row 4 title becomes 措施费用组成明细.
        /// </summary>
        private void FillUnitPriceAnalysis(int nSheetNumber, bool bNormal)
        {
            //清单、措施综合单价费用分析表
            if (ProduceFile == 1) FCell.S(13, 2, nSheetNumber, XmlConstance.Space_One);
            int col;
            for (col = 1; col < FCell.GetCols(nSheetNumber); col++)
                FCell.S(col, 7, nSheetNumber, XmlConstance.Space_One);
            for (col = 8; col < FCell.GetCols(nSheetNumber); col++)
                FCell.S(col, 8, nSheetNumber, XmlConstance.Space_One);
            for (col = 2; col < FCell.GetCols(nSheetNumber); col++)
                FCell.S(col, 12, nSheetNumber, XmlConstance.Space_One);
            // A caption equal to XmlConstance.Space_One keeps the template title.
            if (sFileCaption != XmlConstance.Space_One)
            {
                FCell.S(1, 1, nSheetNumber, sFileCaption);
            }
            XmlNodeList nodeList = null;
            if (bNormal)
            {
                nodeList = QdDataEntityContext.GetQdmxNodeList();
            }
            else
            {
                FCell.S(1, 4, nSheetNumber, "措施费用组成明细");
                nodeList = QdDataEntityContext.GetCsxm2MxNodeList();
            }
            List<int> beginRows = new List<int>();
            // CopyRange takes columns 1 to GetCols - 1 and rows 1 to GetRows - 1, the whole
            // template before any item is written; Paste in FillUnitPriceAnalysisRows reuses this
            // copy.
            FCell.CopyRange(1, 1, FCell.GetCols(nSheetNumber) - 1, FCell.GetRows(nSheetNumber) - 1);
            int rowIndex = 1;
            FillUnitPriceAnalysisRows(nodeList, bNormal, nSheetNumber, beginRows, ref rowIndex);
            AdjustRowHeight(nSheetNumber, 1);
            AdjustRowsHeight(nSheetNumber, 5);
        }

        /// <summary>
        /// Writes one block per item. From the second item on, 15 rows are inserted at rowIndex,
        /// the copied template is pasted there and a page break is set. Each block gets the title,
        /// code, name and unit, then quota rows from rowIndex + 6 with their totals. Main material
        /// rows are anchored four rows above the sheet's end, which is inside the current block
        /// because it is always the last one. ABeginRows records each block's start row and tells
        /// whether a block has already been written.
        /// </summary>
        private void FillUnitPriceAnalysisRows(XmlNodeList nodeList, bool bNormal, int nSheetNumber, List<int> ABeginRows, ref int rowIndex)
        {
            string projectTitle = "工程名称：" + sProjectName;
            string biaoDuanName = QdDataEntityContext.BiaoDuanMCExt;
            string dezjPath = XmlConstance.Space_One;
            string rcjhlPath = XmlConstance.Space_One;
            string bmAttributeName = XmlConstance.Space_One;
            XmlNodeList childNodeList = null;
            // usedRcjList keeps materials already taken from rcjList. The first use moves an entry
            // out of the dictionary that GetGcxxRcjhzMxList returned and into this one, so later
            // items still find it.
            Dictionary<string, XmlNode> usedRcjList = new Dictionary<string, XmlNode>();
            Dictionary<string, XmlNode> rcjList = QdDataEntityContext.GetGcxxRcjhzMxList();
            if (bNormal)
            {
                bmAttributeName = "Qdbm";
                dezjPath = "Qdxdezj/QdxdezjMx";
                rcjhlPath = "Qdxrcjhl/QdxrcjhlMx";
            }
            else
            {
                bmAttributeName = "Bm";
                dezjPath = "Csxdezj/CsxdezjMx";
                rcjhlPath = "Csxrcjhl/CsxrcjhlMx";
            }

            foreach (XmlNode itemNode in nodeList)
            {
                if (ABeginRows.Count > 0)
                {
                    //复制表头到新的一页
                    FCell.InsertRow(rowIndex, 15, nSheetNumber);
                    FCell.Paste(1, rowIndex, 0, 1, 0);
                    FCell.SetRowPageBreak(rowIndex, 1);
                }
                ABeginRows.Add(rowIndex);
                FCell.S(1, rowIndex + 1, nSheetNumber, projectTitle);
                FCell.S(7, rowIndex + 1, nSheetNumber, biaoDuanName);
                AdjustRowHeight(nSheetNumber, rowIndex + 1);
                // The splash screen shows the current item code while the build runs.
                FCell.S(3, rowIndex + 2, nSheetNumber, GetAttributeValue(itemNode.Attributes[bmAttributeName]));
                SplashScreen.SetCommentaryString("项目编码：" + GetAttributeValue(itemNode.Attributes[bmAttributeName]));
                FCell.S(8, rowIndex + 2, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                FCell.S(14, rowIndex + 2, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                if (itemNode.ChildNodes.Count > 0)
                {
                    //定额组价明细
                    childNodeList = itemNode.SelectNodes(dezjPath);
                    if (childNodeList.Count > 0)
                    {
                        // Quota rows start six rows below the block start. Count - 1 rows are
                        // inserted below the first so the item totals, written after the loop, sit
                        // right below the last quota.
                        int deRow = rowIndex + 6;
                        FCell.InsertRow(deRow + 1, childNodeList.Count - 1, nSheetNumber);
                        double rgf = 0.00;
                        double clf = 0.00;
                        double jxf = 0.00;
                        double glf = 0.00;
                        double lr = 0.00;
                        double sl = 0.00;
                        foreach (XmlNode deNode in childNodeList)
                        {
                            FCell.MergeCells(1, deRow, 2, deRow);
                            sl = Convert.ToDouble(deNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                            FCell.S(1, deRow, nSheetNumber, deNode.Attributes["Debm"].Value);
                            FCell.S(3, deRow, nSheetNumber, deNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                            FCell.S(4, deRow, nSheetNumber, deNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                            FCell.S(5, deRow, nSheetNumber, sl.ToString());
                            rgf = Convert.ToDouble(deNode.Attributes["Rgf"].Value);
                            clf = Convert.ToDouble(deNode.Attributes["Clf"].Value);
                            jxf = Convert.ToDouble(deNode.Attributes["Jxf"].Value);
                            glf = Convert.ToDouble(deNode.Attributes["Glf"].Value);
                            lr = Convert.ToDouble(deNode.Attributes["Lr"].Value);
                            FCell.S(6, deRow, nSheetNumber, FormatUtils.formateMoney(rgf));
                            FCell.S(7, deRow, nSheetNumber, FormatUtils.formateMoney(clf));
                            FCell.S(8, deRow, nSheetNumber, FormatUtils.formateMoney(jxf));
                            FCell.S(9, deRow, nSheetNumber, FormatUtils.formateMoney(glf));
                            FCell.S(10, deRow, nSheetNumber, FormatUtils.formateMoney(lr));
                            // Columns 6 to 10 show unit costs, and columns 11 to 15 show cost
                            // times quantity rounded to cents. For example, Rgf 12.5 with Sl 2
                            // gives 25 before formatting in column 11.
                            FCell.S(11, deRow, nSheetNumber, FormatUtils.formateMoney(Math.Round(rgf * sl, 2)));
                            FCell.S(12, deRow, nSheetNumber, FormatUtils.formateMoney(Math.Round(clf * sl, 2)));
                            FCell.S(13, deRow, nSheetNumber, FormatUtils.formateMoney(Math.Round(jxf * sl, 2)));
                            FCell.S(14, deRow, nSheetNumber, FormatUtils.formateMoney(Math.Round(glf * sl, 2)));
                            FCell.S(15, deRow, nSheetNumber, FormatUtils.formateMoney(Math.Round(lr * sl, 2)));
                            AdjustRowHeight(nSheetNumber, deRow);
                            deRow++;
                        }
                        FCell.S(11, deRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Rgf"].Value));
                        FCell.S(12, deRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Clf"].Value));
                        FCell.S(13, deRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Jxf"].Value));
                        FCell.S(14, deRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Glf"].Value));
                        FCell.S(15, deRow, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Lr"].Value));
                        AdjustRowHeight(nSheetNumber, deRow);
                    }

                    //主要材料明细
                    int rcjBeginRow = FCell.GetRows(nSheetNumber) - 4;
                    childNodeList = itemNode.SelectNodes(rcjhlPath);
                    if (childNodeList.Count > 0)
                    {
                        int rcjRow = rcjBeginRow;
                        double clHj = 0.00;
                        double zgHj = 0.00;
                        foreach (XmlNode rcjhlNode in childNodeList)
                        {
                            // Only entries flagged Zyclbz are listed. The first uses the template
                            // row; each later one inserts a row and repeats the template's merges
                            // for columns 2 to 7, 9 to 10 and 14 to 15.
                            if (Convert.ToBoolean(rcjhlNode.Attributes["Zyclbz"].Value))
                            {
                                if (rcjRow > rcjBeginRow)
                                {
                                    FCell.InsertRow(rcjRow, 1, nSheetNumber);
                                    FCell.MergeCells(2, rcjRow, 7, rcjRow);
                                    FCell.MergeCells(9, rcjRow, 10, rcjRow);
                                    FCell.MergeCells(14, rcjRow, 15, rcjRow);
                                }
                                string rcjId = rcjhlNode.Attributes["RcjId"].Value;
                                XmlNode rcjNode;
                                if (!usedRcjList.TryGetValue(rcjId, out rcjNode))
                                {
                                    // An RcjId found in neither dictionary is skipped without
                                    // advancing rcjRow.
                                    if (!rcjList.TryGetValue(rcjId, out rcjNode))
                                    {
                                        continue;
                                    }
                                    rcjList.Remove(rcjId);
                                    usedRcjList.Add(rcjId, rcjNode);
                                }
                                bool bZgj = Convert.ToBoolean(rcjhlNode.Attributes["Zgjbz"].Value);
                                string mcGgxh = rcjNode.Attributes[XmlConstance.AttributeName_Mc].Value + " " + rcjNode.Attributes[XmlConstance.AttributeName_Ggxh].Value;
                                string dw = rcjNode.Attributes[XmlConstance.AttributeName_Dw].Value;
                                string dj = FormatUtils.formateMoney(rcjNode.Attributes[XmlConstance.AttributeName_Dj].Value);
                                string rcjhl = rcjhlNode.Attributes["Rcjhl"].Value;
                                double rcjhj = Convert.ToDouble(rcjhlNode.Attributes["Rcjhj"].Value);
                                FCell.S(2, rcjRow, nSheetNumber, mcGgxh);
                                FCell.S(8, rcjRow, nSheetNumber, dw);
                                FCell.S(9, rcjRow, nSheetNumber, rcjhl);
                                FCell.S(11, rcjRow, nSheetNumber, dj);
                                SetNonZeroText(12, rcjRow, nSheetNumber, FormatUtils.formateMoney(rcjhj));
                                clHj += rcjhj;
                                // Provisional-price materials (Zgjbz) also fill columns 13 and 14
                                // and add to zgHj.
                                if (bZgj)
                                {
                                    FCell.S(13, rcjRow, nSheetNumber, dj);
                                    FCell.S(14, rcjRow, nSheetNumber, FormatUtils.formateMoney(rcjhj));
                                    zgHj += rcjhj;
                                }
                                AdjustRowHeight(nSheetNumber, rcjRow);
                                rcjRow++;
                            }
                        }
                        // The two lines after the materials hold other materials (Clf minus listed
                        // materials, Zgj minus listed provisional ones) and then the item totals.
                        // When no material was written, the template row stays empty, so both
                        // lines sit one row lower. For example, Clf 100 with listed materials of
                        // 60 and 25 shows 15 for other materials and 100 below it.
                        if (rcjRow == rcjBeginRow)
                        {
                            FCell.S(12, rcjRow + 1, nSheetNumber, FormatUtils.formateMoney(Convert.ToDouble(itemNode.Attributes["Clf"].Value) - clHj));
                            FCell.S(14, rcjRow + 1, nSheetNumber, FormatUtils.formateMoney(Convert.ToDouble(itemNode.Attributes[XmlConstance.AttributeName_Zgj].Value) - zgHj));
                            FCell.S(12, rcjRow + 2, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Clf"].Value));
                            FCell.S(14, rcjRow + 2, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Zgj].Value));
                        }
                        else
                        {
                            FCell.S(12, rcjRow, nSheetNumber, FormatUtils.formateMoney(Convert.ToDouble(itemNode.Attributes["Clf"].Value) - clHj));
                            FCell.S(14, rcjRow, nSheetNumber, FormatUtils.formateMoney(Convert.ToDouble(itemNode.Attributes[XmlConstance.AttributeName_Zgj].Value) - zgHj));
                            FCell.S(12, rcjRow + 1, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Clf"].Value));
                            FCell.S(14, rcjRow + 1, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Zgj].Value));
                        }
                        // Labour days (Zgr followed by 工日) go three rows above the material start,
                        // and the unit price Zhdj goes two rows above it.
                        FCell.S(1, rcjBeginRow - 3, nSheetNumber, itemNode.Attributes["Zgr"].Value + "工日");
                        FCell.S(11, rcjBeginRow - 2, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Zhdj"].Value));
                    }
                }
                // The next block starts at the current row count, the end of the sheet.
                rowIndex = FCell.GetRows(nSheetNumber);
            }
        }

        /// <summary>
        /// Lists contractor-supplied main materials from row 4 on sheet 0: only entries flagged
        /// Zyclbz and flagged neither Zgjbz nor Jgbz, numbered from 1 (rowIndex - 3). Quantity and
        /// amount appear on every row. Their sums appear below the last row only for types other
        /// than 1 and only when a row was written. No comparison with an earlier file is made here.
        /// </summary>
        private void FillContractorMaterials()
        {
            //承包人供应主要材料一览表
            int nSheetNumber = 0;
            int rowIndex = 4;
            double totalSl = 0.00;
            double totalHj = 0.00;
            XmlNodeList materialNodeList = null;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(4, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(8, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
            materialNodeList = QdDataEntityContext.GetRcjhzMxNodeList();
            foreach (XmlNode materialNode in materialNodeList)
            {
                // Convert.ToBoolean needs each flag to be true or false text in any letter case;
                // other text throws FormatException.
                if (!Convert.ToBoolean(materialNode.Attributes["Zgjbz"].Value) && !Convert.ToBoolean(materialNode.Attributes["Jgbz"].Value) && Convert.ToBoolean(materialNode.Attributes["Zyclbz"].Value))
                {
                    if (rowIndex > 4) FCell.InsertRow(rowIndex, 1, nSheetNumber);
                    FCell.D(1, rowIndex, nSheetNumber, rowIndex - 3);
                    if (materialNode.Attributes["RcjBm"] != null)
                    {
                        FCell.S(2, rowIndex, nSheetNumber, materialNode.Attributes["RcjBm"].Value);
                    }
                    else
                    {
                        FCell.S(2, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Clbh].Value);
                    }
                    FCell.S(3, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    FCell.S(4, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Ggxh].Value);
                    FCell.S(5, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Gycs].Value);
                    FCell.S(6, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Cd].Value);
                    FCell.S(7, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                    FCell.S(9, rowIndex, nSheetNumber, FormatUtils.formateMoney(materialNode.Attributes[XmlConstance.AttributeName_Dj].Value));
                    FCell.S(8, rowIndex, nSheetNumber, materialNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                    FCell.S(10, rowIndex, nSheetNumber, FormatUtils.formateMoney(materialNode.Attributes[XmlConstance.AttributeName_Hj].Value));
                    totalSl += Convert.ToDouble(materialNode.Attributes[XmlConstance.AttributeName_Sl].Value);
                    totalHj += Convert.ToDouble(materialNode.Attributes[XmlConstance.AttributeName_Hj].Value);
                    rowIndex++;
                }
            }
            if (iFileType != 1 && rowIndex > 4)
            {
                FCell.S(8, rowIndex, nSheetNumber, FormatUtils.formateMoney(totalSl));
                FCell.S(10, rowIndex, nSheetNumber, FormatUtils.formateMoney(totalHj));
            }
            AdjustRowsHeight(nSheetNumber, 4);
        }

        /// <summary>
        /// Lists specialty provisional sums from row 4, with Count - 1 rows inserted up front. Xh,
        /// Mc, Gcnr, Je and Bz are written whatever the file type, and Je is summed into column 4
        /// below the last row when not near zero. Matching by Mc colors Xh, Gcnr, Je and Bz cells
        /// that differ.
        /// </summary>
        private void FillSpecialtyEstimate(int nSheetNumber)
        {
            //专业工程暂估价表
            iCurrentSheet = nSheetNumber;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);

            if (ProduceFile == 1) FCell.S(FCell.GetCols(nSheetNumber) - 1, 2, nSheetNumber, XmlConstance.Space_One);

            AdjustRowHeight(nSheetNumber, 2);

            int rowIndex = 4;
            double totalPrice = 0.00;
            XmlNodeList itemNodeList = QdDataEntityContext.GetZygczgMxNodeList();
            XmlNodeList preNodeList = QdDataEntityContext.GetZygczgMxPreNodeList();
            FCell.InsertRow(rowIndex + 1, itemNodeList.Count - 1, nSheetNumber);

            XmlNode compareBaseNode = null;
            foreach (XmlNode itemNode in itemNodeList)
            {
                FCell.S(1, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                FCell.S(3, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Gcnr].Value);
                FCell.S(4, rowIndex, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes[XmlConstance.AttributeName_Je].Value));
                FCell.S(5, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Bz].Value);
                totalPrice += Convert.ToDouble(itemNode.Attributes[XmlConstance.AttributeName_Je].Value);

                if (preNodeList != null && preNodeList.Count > 0)
                {
                    compareBaseNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Mc, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    if (compareBaseNode != null)
                    {
                        if (itemNode.Attributes[XmlConstance.AttributeName_Xh].Value != compareBaseNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                        {
                            FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Gcnr].Value != compareBaseNode.Attributes[XmlConstance.AttributeName_Gcnr].Value)
                        {
                            FCell.SetCellTextColor(3, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Je].Value != compareBaseNode.Attributes[XmlConstance.AttributeName_Je].Value)
                        {
                            FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Bz].Value != compareBaseNode.Attributes[XmlConstance.AttributeName_Bz].Value)
                        {
                            FCell.SetCellTextColor(5, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                    }
                    else
                    {
                        SetCellsColor(rowIndex);
                    }
                }
                rowIndex++;
            }
            if (Math.Abs(totalPrice) > 0.001) SetNumber(4, rowIndex, nSheetNumber, totalPrice);

            AdjustRowsHeight(nSheetNumber, rowIndex);
        }

        /// <summary>
        /// Fills measure table two from FillMeasureRows, with FillMeasureTwoRow as the row writer.
        /// The 2008 layout puts the project and section names on one header line separated by
        /// spaces, and rewrites it with a line break if its fitted height exceeds 25. Otherwise the
        /// full name is used, and for HangZhou files of types other than 1 the data start at row 6
        /// under an extra label. The top-level sum goes into column 3 for types other than 1.
        /// </summary>
        private void FillMeasureTableTwo(int nSheetNumber)
        {
            //措施项目清单与计价表（二）
            iCurrentSheet = nSheetNumber;
            int startRow = 5;
            if (nDefaultYear == 2008)
            {
                FCell.S(1, 1, nSheetNumber, sFileCaption);
                FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName + "                " + QdDataEntityContext.BiaoDuanMCExt);
                if (ProduceFile == 1) FCell.S(3, 2, nSheetNumber, XmlConstance.Space_One);
                // GetRowBestHeight measures the text just written, so this check must follow the
                // single-line write.
                if (FCell.GetRowBestHeight(2) > 25)
                {
                    FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName + "\n" + QdDataEntityContext.BiaoDuanMCExt);
                }
                AdjustRowHeight(nSheetNumber, 2);
            }
            else
            {
                FCell.S(1, 2, nSheetNumber, "工程名称：" + sFullProjectName);
                AdjustRowHeight(nSheetNumber, 2);
                if (sArea == "HangZhou" && iFileType != 1)
                {
                    startRow = 6;
                    FCell.S(6, 2, nSheetNumber, sProjectName);
                    FCell.S(1, 3, nSheetNumber, "对应的分部分项工程量清单号：");
                }
            }
            XmlNodeList nodelist = QdDataEntityContext.GetCsxm2BtNodeList();
            XmlNodeList preNodelist = QdDataEntityContext.GetCsxm2BtPreNodeList();
            int rowIndex = startRow;
            double totalPrice = FillMeasureRows(nodelist, preNodelist, new CompareXmlHandler(FillMeasureTwoRow), startRow, ref rowIndex);
            if (iFileType != 1)
            {
                SetNumber(3, rowIndex, nSheetNumber, totalPrice);
            }
        }

        /// <summary>
        /// Lists provisional amounts from row 4, with Count - 1 rows inserted up front; column 4
        /// and the total use Zdje. Matching by Mc colors Xh, Dw, Zdje and Bz cells that differ. The
        /// total goes below the last row when not near zero, and height fitting starts at that
        /// total row.
        /// </summary>
        private void FillProvisionalSum(int nSheetNumber)
        {
            //暂列金额明细表
            iCurrentSheet = nSheetNumber;
            FCell.S(1, 2, nSheetNumber, "工程名称：" + sProjectName);
            FCell.S(3, 2, nSheetNumber, QdDataEntityContext.BiaoDuanMCExt);
            if (ProduceFile == 1) FCell.S(FCell.GetCols(nSheetNumber) - 1, 2, nSheetNumber, XmlConstance.Space_One);
            AdjustRowHeight(nSheetNumber, 2);
            int rowIndex = 4;
            double totalPrice = 0.00;
            XmlNodeList itemNodeList = QdDataEntityContext.GetZljeMxNodeList();
            XmlNodeList preNodeList = QdDataEntityContext.GetZljeMxPreNodeList();
            XmlNode preNode = null;
            FCell.InsertRow(rowIndex + 1, itemNodeList.Count - 1, nSheetNumber);
            foreach (XmlNode itemNode in itemNodeList)
            {
                FCell.S(1, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                FCell.S(3, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                FCell.S(4, rowIndex, nSheetNumber, FormatUtils.formateMoney(itemNode.Attributes["Zdje"].Value));
                FCell.S(5, rowIndex, nSheetNumber, itemNode.Attributes[XmlConstance.AttributeName_Bz].Value);
                totalPrice += Convert.ToDouble(itemNode.Attributes["Zdje"].Value);
                if (preNodeList != null && preNodeList.Count > 0)
                {
                    preNode = FindNodeByAttribute(preNodeList, XmlConstance.AttributeName_Mc, itemNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    if (preNode != null)
                    {
                        if (itemNode.Attributes[XmlConstance.AttributeName_Xh].Value != preNode.Attributes[XmlConstance.AttributeName_Xh].Value)
                        {
                            FCell.SetCellTextColor(1, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Dw].Value != preNode.Attributes[XmlConstance.AttributeName_Dw].Value)
                        {
                            FCell.SetCellTextColor(3, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes["Zdje"].Value != preNode.Attributes["Zdje"].Value)
                        {
                            FCell.SetCellTextColor(4, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                        if (itemNode.Attributes[XmlConstance.AttributeName_Bz].Value != preNode.Attributes[XmlConstance.AttributeName_Bz].Value)
                        {
                            FCell.SetCellTextColor(5, rowIndex, nSheetNumber, iStyle_BackUpQD);
                        }
                    }
                    else
                    {
                        SetCellsColor(rowIndex);
                    }
                }
                rowIndex++;
            }
            if (Math.Abs(totalPrice) > 0.001) SetNumber(4, rowIndex, nSheetNumber, totalPrice);
            AdjustRowsHeight(nSheetNumber, rowIndex);
        }

        /// <summary>
        /// Fills the bid total cover with Zbr, the project name, Tbzj, Tbr, TbrDb and BzTime. Tbzj
        /// comes from TouBiaoXx, rounded to cents, and is shown both as digits and as uppercase
        /// Chinese money text. Zbr and BzTime are read without null checks, so the JingJiBiao
        /// element must carry them.
        /// </summary>
        private void FillBidTotal(int nSheetNumber)
        {
            //投标总价
            XmlNode jingJiBiaoNode = xmlForBiaoDuan.SelectSingleNode("XiangMuInfo/JingJiBiao");
            FCell.S(2, 5, nSheetNumber, jingJiBiaoNode.Attributes["Zbr"].Value.ToString());
            FCell.S(2, 7, nSheetNumber, sProjectName);
            // Both cells use the same rounded value, so digits and text agree; for 12.5 the text
            // contains 壹拾贰圆伍角.
            double total_price = Math.Round(GetTotalBidPrice(), 2);
            FCell.S(2, 9, nSheetNumber, Convert.ToString(total_price));
            FCell.S(2, 11, nSheetNumber, CurrToChnNum(total_price));
            FCell.S(2, 13, nSheetNumber, GetAttributeValue(jingJiBiaoNode.Attributes["Tbr"]));
            FCell.S(2, 15, nSheetNumber, GetAttributeValue(jingJiBiaoNode.Attributes["TbrDb"]));
            FCell.S(2, 19, nSheetNumber, jingJiBiaoNode.Attributes["BzTime"].Value.ToString());
        }

        /// <summary>
        /// Writes a daywork subtree and returns the next free row. Every node writes Xh and Mc. A
        /// JrgBt heading then inserts a row per child and recurses, and a JrgMx detail adds Dw and
        /// Zdsl. A node with another name writes its two cells but does not advance the row. Text
        /// goes to iCurrentSheet while rows are inserted on nSheetNumber.
        /// </summary>
        private int FillDayworkRowRecursive(XmlNode srcNode, int nSheetNumber, int nRow)
        {
            int result = nRow;
            FCell.S(1, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Xh].Value);
            FCell.S(2, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Mc].Value);
            if (srcNode.Name == "JrgBt")
            {
                result++;
                for (int i = 0; i < srcNode.ChildNodes.Count; i++)
                {
                    FCell.InsertRow(result, 1, nSheetNumber);
                    result = FillDayworkRowRecursive(srcNode.ChildNodes[i], nSheetNumber, result);
                }
                return result;
            }
            if (srcNode.Name == "JrgMx")
            {
                FCell.S(3, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Dw].Value);
                FCell.S(4, nRow, iCurrentSheet, srcNode.Attributes["Zdsl"].Value);
                result++;
            }
            return result;
        }

        /// <summary>
        /// Converts a string of digits to Chinese numerals. After each nonzero digit it appends the
        /// unit character from suffixString, chosen by that digit's distance from the right end.
        /// Zeros only set bRealBegin, and the next nonzero digit is preceded by one 零, so runs of
        /// zeros collapse and trailing zeros vanish. With suffix " 拾佰仟", "1005" gives 壹仟零伍; the
        /// blank ones-place unit is trimmed away. A group of all zeros yields empty text. preString
        /// must hold only digits and be no longer than suffixString.
        /// </summary>
        private string ConvertDigits(string preString, string suffixString, ref bool bRealBegin)
        {    //输出汉字数组
            string[] chnDigits = new string[] { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
            string strTmp = XmlConstance.Space_One;
            int nLen = preString.Length;
            for (int i = 0; i < nLen; i++)
            {
                int nDigit = preString[i] - '0';
                if (nDigit == 0)
                {
                    bRealBegin = true;
                }
                else
                {
                    if (bRealBegin) strTmp = strTmp + "零";
                    strTmp = strTmp + chnDigits[nDigit] + suffixString.Substring(nLen - 1 - i, 1);
                    bRealBegin = false;
                }
            }
            return strTmp.Trim();
        }

        /// <summary>
        /// Releases the spreadsheet COM object and forces a garbage collection. FCell cannot be
        /// used afterwards, so this call belongs after all reports are built.
        /// </summary>
        public void Free()
        {
            if (Marshal.IsComObject(FCell)) Marshal.ReleaseComObject(FCell);
            System.GC.Collect();
        }

        /// <summary>
        /// Hands the loaded bid document and the comparison document to CheckChangeImpl.CheckXML,
        /// which fills the table through its ref parameter. The result is whatever CheckXML leaves
        /// there, or null if it assigns nothing. By this point the comparison document carries the
        /// used="true" marks set by FindNodeByAttribute and FindNodeByNameAndAttribute during the
        /// build.
        /// </summary>
        public DataTable GetCompareResult()
        {
            DataTable compareResultTable = null;
            new CheckChangeImpl().CheckXML(this.xmlForBiaoDuan, this.xmlForCompare, ref compareResultTable);
            return compareResultTable;
        }

        /// <summary>
        /// Returns the first node whose attribute equals the value, or null, and marks the hit with
        /// used="true" in the comparison document. When several nodes share the value, only the
        /// first is ever returned, even if already marked. Each node scanned must be an element
        /// carrying the attribute, since the value is read and the cast made without checks.
        /// </summary>
        private XmlNode FindNodeByAttribute(XmlNodeList xmlNodeSrc, string strNodeAttributesName, string strFindValue)
        {
            foreach (XmlNode xmlNode in xmlNodeSrc)
            {
                if (xmlNode.Attributes[strNodeAttributesName].Value == strFindValue)
                {
                    ((XmlElement)xmlNode).SetAttribute("used", "true");
                    return xmlNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Same as FindNodeByAttribute but also requires the element name, so a heading and a
        /// detail with the same Mc are kept apart.
        /// </summary>
        private XmlNode FindNodeByNameAndAttribute(XmlNodeList xmlNodeSrc, string strNodeName, string strNodeAttributesName, string strFindValue)
        {
            foreach (XmlNode xmlNode in xmlNodeSrc)
            {
                if (xmlNode.Name == strNodeName && xmlNode.Attributes[strNodeAttributesName].Value == strFindValue)
                {
                    ((XmlElement)xmlNode).SetAttribute("used", "true");
                    return xmlNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the Gcxx child of the comparison file's JingJiBiao element whose Dwgcbh equals the
        /// code. Returns null when no comparison file is loaded, when the code equals
        /// XmlConstance.Space_One, or when nothing matches.
        /// </summary>
        private XmlNode FindCompareDwgcNode(string strDwgcbh)
        {
            if (xmlForCompare != null && strDwgcbh != XmlConstance.Space_One)
            {
                XmlNode jingJiBiaoNode = xmlForCompare.DocumentElement.SelectSingleNode("JingJiBiao");
                for (int i = 0; i < jingJiBiaoNode.ChildNodes.Count; i++)
                {
                    if (jingJiBiaoNode.ChildNodes[i].Name == "Gcxx" && jingJiBiaoNode.ChildNodes[i].Attributes["Dwgcbh"].Value == strDwgcbh)
                    {
                        return jingJiBiaoNode.ChildNodes[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search for the first node whose Mc contains 安全文明, descending only into
        /// Csxm1Bt headings. A heading is tested itself before its children. Returns null when
        /// nothing matches, including for an empty list.
        /// </summary>
        private XmlNode FindSafetyFeeNode(XmlNodeList nodeList)
        {
            XmlNode foundNode = null;
            foreach (XmlNode childNode in nodeList)
            {
                if (GetAttributeValue(childNode.Attributes[XmlConstance.AttributeName_Mc]).Contains("安全文明"))
                {
                    return childNode;
                }
                else if (childNode.Name == "Csxm1Bt")
                {
                    foundNode = FindSafetyFeeNode(childNode.ChildNodes);
                    if (foundNode != null)
                    {
                        return foundNode;
                    }
                }
            }
            return foundNode;
        }

        /// <summary>
        /// Reads Tbzj from the TouBiaoXx child of JingJiBiao; with no such child the total is 0.
        /// </summary>
        private double GetTotalBidPrice()
        {
            double totalPrice = 0.00;
            XmlNode touBiaoXxNode = xmlJingJiBiaoNode.SelectSingleNode("TouBiaoXx");
            if (touBiaoXxNode != null)
            {
                totalPrice = Convert.ToDouble(GetAttributeValue(touBiaoXxNode.Attributes["Tbzj"]));
            }
            return totalPrice;
        }

        /// <summary>
        /// Null-tolerant attribute read: an absent attribute gives XmlConstance.Space_One instead
        /// of throwing.
        /// </summary>
        private string GetAttributeValue(XmlAttribute srcNode)
        {
            string result = XmlConstance.Space_One;
            if (srcNode != null)
            {
                result = srcNode.Value;
            }
            return result;
        }

        /// <summary>
        /// Closes the previous file, opens the template StartupPath\report\&lt;worksheet&gt;.cll
        /// and runs the filler chosen by worksheet. caption is stored first because several fillers
        /// and ExportPdfFile read sFileCaption. The template 工程项目招标控制价汇总表 serves two tables, chosen
        /// by caption, and both unit summary templates share one filler. A worksheet name with no
        /// case leaves the template as opened, and the caller still exports it.
        /// </summary>
        private void BuildReport(string worksheet, string caption)
        {
            string cllFile = System.Windows.Forms.Application.StartupPath + "\\report\\" + worksheet + ".cll";
            sFileCaption = caption;
            FCell.closefile();
            FCell.OpenFile(cllFile, XmlConstance.Space_One);

            switch (worksheet)
            {
                case "工程量清单封面":
                    FillCover(0);
                    break;
                case "招标控制价封面":
                    FillCover(0);
                    break;
                case "填表须知":
                    FillInstructions(0);
                    break;
                case "总说明":
                    FillGeneralDescription(0);
                    break;
                case "工程项目清单":
                    FillProjectList(0);
                    break;
                case "投标总价":
                    FillBidTotal(0);
                    break;
                case "工程项目招标控制价汇总表":
                    if ("单项工程投标报价汇总表".Equals(sFileCaption))
                    {
                        FillSingleProjectSummary(0);
                    }
                    else
                    {
                        FillProjectSummary(0);
                    }
                    break;
                case "单位工程投标报价汇总表":
                    FillUnitProjectSummary(0);
                    break;
                case "单位工程招标控制价汇总表":
                    FillUnitProjectSummary(0);
                    break;
                case "分部分项工程量清单与计价表":
                    FillQdTable(0);
                    break;
                case "清单、措施综合单价费用分析表":
                    // The read-only flag is cleared only for this report and is not set back to
                    // true anywhere in this class.
                    this.FCell.WorkbookReadonly = false;
                    // The measure analysis is chosen only when the caption contains 措施; a caption
                    // equal to XmlConstance.Space_One, or one without 措施, gives the item analysis.
                    bool bNormal = (sFileCaption == XmlConstance.Space_One || sFileCaption.IndexOf("措施") == -1);
                    FillUnitPriceAnalysis(0, bNormal);
                    break;
                case "措施项目清单与计价表（一）":
                    FillMeasureTableOne(0, 2);
                    break;
                case "措施项目清单与计价表（二）":
                    FillMeasureTableTwo(0);
                    break;
                case "其他项目清单与计价汇总表":
                    FillOtherItemsSummary(0);
                    break;
                case "暂列金额明细表":
                    FillProvisionalSum(0);
                    break;
                case "专业工程暂估价表":
                    FillSpecialtyEstimate(0);
                    break;
                case "总承包服务费计价表":
                    FillServiceFeeTable(0);
                    break;
                case "计日工表":
                    FillDayworkTable(0);
                    break;
                case "材料暂估价格表":
                    FillMaterialEstimate(0);
                    break;
                case "规费、税金项目清单与计价表":
                    FillFeesAndTaxes();
                    break;
                case "发包人供应材料一览表":
                    FillOwnerMaterials();
                    break;
                case "承包人供应主要材料一览表":
                    FillContractorMaterials();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Drives the whole run. It reads the project name and starts the Config.xml outline with a
        /// Root element m0. It opens the HTML index or a new CellPrint instance, and takes the
        /// report list from ReportConfig.xml under "Year" plus nDefaultYear and the tender, bidder
        /// or pretender node. Section reports are built first. Then, for each unit project, the
        /// names and comparison node are set and QdDataEntityContext.InitDataEntity runs; this must
        /// precede the unit's reports because the fillers read from it. Finally the index is
        /// closed, Config.xml saved and the context disposed.
        /// </summary>
        private void BuildAllReports()
        {
            XmlElement rptElement;
            XmlDocument configDoc = new XmlDocument();
            XmlElement parentElement = null;
            int nCount = 0;
            string rptTitle = XmlConstance.Space_One;
            string rptName = XmlConstance.Space_One;
            string fileName = XmlConstance.Space_One;
            StreamWriter indexWriter = null;
            xmlJingJiBiaoNode = xmlForBiaoDuan.SelectSingleNode("XiangMuInfo/JingJiBiao");
            xmlCurrentNode = xmlJingJiBiaoNode;
            sProjectName = xmlJingJiBiaoNode.Attributes["Xmmc"].Value;
            sFullProjectName = sProjectName;
            parentElement = configDoc.CreateElement("Root");
            parentElement.SetAttribute("id", "m0");
            parentElement.SetAttribute("title", sProjectName);
            configDoc.AppendChild(parentElement);
            if (ProduceFile == 1)
            {
                indexWriter = CreateIndexWriter(sHtmlDir);
                indexWriter.WriteLine(sProjectName);
            }
            else if (ProduceFile == 2)
            {
                CellPrint.CreatNewInstance();
            }

            //报表配置
            XmlDocument reportConfig = new XmlDocument();
            reportConfig.Load(System.Windows.Forms.Application.StartupPath + "\\report\\ReportConfig.xml");
            // SelectSingleNode returns null when ReportConfig.xml has no node for the year or file
            // type, and the following selection then throws.
            XmlNode configNode = reportConfig.DocumentElement.SelectSingleNode("Year" + nDefaultYear.ToString());
            string fileTypeName = "pretender";
            if (iFileType == 1)
            {
                fileTypeName = "tender";
            }
            else if (iFileType == 2)
            {
                fileTypeName = "bidder";
            }
            configNode = configNode.SelectSingleNode(fileTypeName);

            //标段报表
            XmlNodeList rptNodeList = configNode.SelectNodes("bidSection/rpt");
            foreach (XmlNode rptNode in rptNodeList)
            {
                // An empty name attribute means the template file is named after the title.
                rptTitle = rptNode.Attributes["title"].Value;
                rptName = rptNode.Attributes["name"].Value;
                SplashScreen.SetCommentaryString(rptTitle);
                if (string.IsNullOrEmpty(rptName))
                {
                    rptName = rptTitle;
                }
                BuildReport(rptName, rptTitle);
                if (ProduceFile == 1)
                {
                    fileName = rptTitle + ".html";
                    // Section pages pass Space_One as the project index, so BuildIframeHtml gives
                    // them the ids a0-k and m0-k; the m0-k ids match the Rpt ids added below.
                    ExportHtmlPage(CommonUtils.FilePathCombine(sHtmlDir, fileName), XmlConstance.Space_One, (nCount + 1).ToString(), indexWriter);
                }
                else
                {
                    fileName = rptTitle + ".pdf";
                    ExportPdfFile(CommonUtils.FilePathCombine(sHtmlDir, fileName));
                }
                rptElement = AppendElement(configDoc, parentElement, "Rpt", XmlConstance.Space_One);
                rptElement.SetAttribute("id", "m0-" + (nCount + 1).ToString());
                rptElement.SetAttribute("title", Path.GetFileNameWithoutExtension(fileName));
                nCount++;
            }

            //单位工程报表
            XmlNodeList unitRptNodeList = configNode.SelectNodes("unitProject/rpt");
            nCount = 0;
            for (int i = 0; i < xmlJingJiBiaoNode.ChildNodes.Count; i++)
            {
                xmlCurrentNode = xmlJingJiBiaoNode.ChildNodes[i];
                // Every child except TouBiaoXx is treated as a unit project, so each one needs
                // Dwgcmc and Dwgcbh attributes.
                if (xmlCurrentNode.Name != "TouBiaoXx")
                {
                    sProjectName = xmlJingJiBiaoNode.Attributes["Xmmc"].Value + "-" + xmlCurrentNode.Attributes["Dwgcmc"].Value;
                    // The section name comes first; for section S, project X and unit U this gives
                    // "S X-U".
                    sFullProjectName = QdDataEntityContext.BiaoDuanMC + " " + sProjectName;
                    parentElement = AppendElement(configDoc, configDoc.SelectSingleNode("Root"), "Project", XmlConstance.Space_One);
                    parentElement.SetAttribute("id", "m" + (nCount + 1).ToString());
                    parentElement.SetAttribute("title", xmlCurrentNode.Attributes["Dwgcmc"].Value + "（" + xmlCurrentNode.Attributes["Dwgcbh"].Value + "）");
                    // xmlPreDwgcNode is set before InitDataEntity and stays in place for this
                    // unit's reports, where SetInfoColors reads it.
                    xmlPreDwgcNode = FindCompareDwgcNode(xmlCurrentNode.Attributes["Dwgcbh"].Value);
                    QdDataEntityContext.InitDataEntity(xmlCurrentNode, xmlPreDwgcNode, xmlOtherQDDetailFileName);
                    if (ProduceFile == 1)
                    {
                        indexWriter.WriteLine(sProjectName);
                    }
                    // The splash title shows the child position i, which also counts TouBiaoXx,
                    // not the unit number.
                    SplashScreen.SetTitleString(string.Format("正在导入单位工程[{0}]…", i.ToString()));
                    SplashScreen.SetCommentaryString(XmlConstance.Space_One);
                    for (int j = 0; j < unitRptNodeList.Count; j++)
                    {
                        rptTitle = unitRptNodeList[j].Attributes["title"].Value;
                        rptName = unitRptNodeList[j].Attributes["name"].Value;
                        SplashScreen.SetCommentaryString(rptTitle);
                        if (string.IsNullOrEmpty(rptName))
                        {
                            rptName = rptTitle;
                        }
                        BuildReport(rptName, rptTitle);
                        if (ProduceFile == 1)
                        {
                            // Unit files are named with the unit number, a dot, the report number
                            // and then the title; the third report of the second unit starts with
                            // 2.3, and its Rpt id is m2-3.
                            fileName = (nCount + 1).ToString() + "." + (j + 1).ToString() + rptTitle + ".html";
                            ExportHtmlPage(CommonUtils.FilePathCombine(sHtmlDir, fileName), (nCount + 1).ToString(), (j + 1).ToString(), indexWriter);
                        }
                        else
                        {
                            fileName = (nCount + 1).ToString() + "." + (j + 1).ToString() + rptTitle + ".pdf";
                            ExportPdfFile(CommonUtils.FilePathCombine(sHtmlDir, fileName));
                        }
                        rptElement = AppendElement(configDoc, parentElement, "Rpt", XmlConstance.Space_One);
                        rptElement.SetAttribute("id", "m" + (nCount + 1).ToString() + "-" + (j + 1).ToString());
                        rptElement.SetAttribute("title", Path.GetFileNameWithoutExtension(fileName));
                    }
                    nCount++;
                }
            }

            if (ProduceFile == 1)
            {
                indexWriter.WriteLine("</body></html>");
                indexWriter.Flush();
                indexWriter.Close();
            }
            // Config.xml is saved by string concatenation, so sHtmlDir needs its trailing
            // separator; it is saved in PDF runs as well.
            configDoc.Save(sHtmlDir + "Config.xml");
            QdDataEntityContext.Dispose();
        }

        /// <summary>
        /// Opens config.html in htmlDir as gb2312 and writes the page head. The head includes a
        /// script that sizes each report iframe to its content height plus 70 px, retrying every
        /// 500 ms until the frame document is complete. It also adds a GoBookmark helper and a
        /// bookmark class with white text. The body is left open for the caller, which writes
        /// project lines and iframe entries and closes it with &lt;/body&gt;&lt;/html&gt;. Outside
        /// HTML mode the method returns null.
        /// </summary>
        private StreamWriter CreateIndexWriter(string htmlDir)
        {
            if (ProduceFile != 1)
            {
                return null;
            }
            Encoding coding = Encoding.GetEncoding("gb2312");
            StreamWriter sw = new StreamWriter(htmlDir + "config.html", false, coding);
            sw.WriteLine("<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\"> ");
            sw.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\"> <head> <meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"> ");
            sw.WriteLine("<script type=\"text/javascript\"> ");
            sw.WriteLine("var cFrmHeight = function(oElement){this.oDiv = oElement;this.org = window.frames[oElement];this.orgHight = parseInt(this.org.document.body.clientHeight);} ");
            sw.WriteLine("cFrmHeight.prototype.ChangeHeight = function(){document.getElementById(this.oDiv).style.height = this.orgHight + 70 + \"px\";} ");
            sw.WriteLine("function frmHeight(oElement){try{var callOut = new cFrmHeight(oElement);if (callOut){if(callOut.org.document.readyState == \"complete\"){callOut.ChangeHeight();}else{setTimeout(frmHeight, 500);}}else{setTimeout(frmHeight, 500);}}catch(error){setTimeout(frmHeight, 500);}} ");
            sw.WriteLine("function GoBookmark(markName){ window.location = markName; } ");
            sw.WriteLine("</script>");
            sw.WriteLine("<style type=\"text/css\"><!--");
            sw.WriteLine(".bookmark { color:#FFFFFF}");
            sw.WriteLine("--></style>");
            sw.WriteLine(" </head> <body>");
            return sw;
        }

        /// <summary>
        /// Walks a measure tree, writing each node through compareXMLFunction at
        /// inputIteratorRowNum, which the ref parameter carries across nested calls. Each node at
        /// this level adds its Je, or its Zhhj when Je is absent, to the returned sum. Nested sums
        /// are not added, so the total equals the top-level amounts. Headings (Csxm1Bt, Csxm2Bt)
        /// recurse into their children right after their own row. The children are compared against
        /// the matched heading's children, or against nothing when there is no match.
        /// </summary>
        private double FillMeasureRows(XmlNodeList srcList, XmlNodeList contrastList, CompareXmlHandler compareXMLFunction, int firstStartRowNum, ref int inputIteratorRowNum)
        {
            //合计措施项目金额
            double result = 0.00;
            XmlNode preNode = null;
            foreach (XmlNode measureNode in srcList)
            {
                if (measureNode.Attributes[XmlConstance.AttributeName_Je] != null)
                {
                    result += Convert.ToDouble(measureNode.Attributes[XmlConstance.AttributeName_Je].Value);
                }
                else if (measureNode.Attributes["Zhhj"] != null)
                {
                    result += Convert.ToDouble(measureNode.Attributes["Zhhj"].Value);
                }

                // The first node fills the template row; every later one, nested ones included,
                // inserts a row and resets its text color before it is written.
                if (inputIteratorRowNum > firstStartRowNum)
                {
                    FCell.InsertRow(inputIteratorRowNum, 1, iCurrentSheet);
                    ResetRowColor(inputIteratorRowNum);
                }

                // For a heading with Je 300 and two details starting at row 5: heading on row 5,
                // details on rows 6 and 7, next node on row 8. The sum grows by 300, not by the
                // details' amounts.
                if (measureNode.Name == "Csxm1Bt" || measureNode.Name == "Csxm2Bt")
                {
                    if (contrastList != null && contrastList.Count > 0)
                    {
                        preNode = FindNodeByNameAndAttribute(contrastList, measureNode.Name, XmlConstance.AttributeName_Mc, measureNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    }

                    compareXMLFunction(measureNode, preNode, inputIteratorRowNum);
                    inputIteratorRowNum++;
                    if (preNode == null)
                    {
                        FillMeasureRows(measureNode.ChildNodes, null, compareXMLFunction, firstStartRowNum, ref inputIteratorRowNum);
                    }
                    else
                    {
                        FillMeasureRows(measureNode.ChildNodes, preNode.ChildNodes, compareXMLFunction, firstStartRowNum, ref inputIteratorRowNum);
                    }
                }
                else if (measureNode.Name == "Csxm1Mx" || measureNode.Name == "Csxm2Mx")
                {
                    if (contrastList != null && contrastList.Count > 0)
                    {
                        preNode = FindNodeByNameAndAttribute(contrastList, measureNode.Name, XmlConstance.AttributeName_Mc, measureNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                    }
                    compareXMLFunction(measureNode, preNode, inputIteratorRowNum);
                    inputIteratorRowNum++;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes a number rounded to four decimals, only when its magnitude exceeds 0.0001, so
        /// zero totals leave the cell blank; 12.345678 is stored as 12.3457.
        /// </summary>
        private void SetNumber(int column, int RowNumber, int nSheetNumber, double Snumber)
        {
            if (Math.Abs(Snumber) > 0.0001)
            {
                FCell.D(column, RowNumber, nSheetNumber, Math.Round(Snumber, 4));
            }

        }

        /// <summary>
        /// Skips exactly the text "0"; text such as "0.00" is still written.
        /// </summary>
        private void SetNonZeroText(int column, int nRow, int nSheetNumber, string Snumber)
        {
            //数据为0的地方不写入
            if (Snumber != "0") FCell.S(column, nRow, nSheetNumber, Snumber);
        }

        /// <summary>
        /// Sets text color -1 on every column of the row on iCurrentSheet; it is applied to freshly
        /// inserted rows before they are filled and compared.
        /// </summary>
        private void ResetRowColor(int Row)
        {
            for (int i = 0; i < FCell.GetCols(iCurrentSheet); i++)
                FCell.SetCellTextColor(i, Row, iCurrentSheet, -1);
        }

        /// <summary>
        /// Paints every column of the row red on iCurrentSheet, marking a row with no counterpart
        /// in the comparison file.
        /// </summary>
        private void SetCellsColor(int Row)
        {
            for (int i = 0; i < FCell.GetCols(iCurrentSheet); i++)
                FCell.SetCellTextColor(i, Row, iCurrentSheet, iStyle_BackUpQD);
        }

        /// <summary>
        /// Builds one index entry: a bookmark anchor with id mP-R and an iframe with id aP-R
        /// pointing at the page. The iframe's onreadystatechange calls frmHeight from the index
        /// script. A project index of Space_One becomes 0, giving a0-R and m0-R for section
        /// reports. The m ids match the Rpt ids in Config.xml.
        /// </summary>
        private string BuildIframeHtml(string srcPath, string projectIndex, string reportIndex)
        {
            string iframeId = XmlConstance.Space_One;
            string anchorId = XmlConstance.Space_One;

            if (projectIndex != XmlConstance.Space_One)
            {
                iframeId = "a" + projectIndex + "-" + reportIndex;
                anchorId = "m" + projectIndex + "-" + reportIndex;
            }
            else
            {
                iframeId = "a0-" + reportIndex;
                anchorId = "m0-" + reportIndex;
            }
            return "<div><span><a id=\"" + anchorId + "\" name=\"Introduction\" class=\"bookmark\">" + srcPath + "</a></span>   <iframe id=\"" + iframeId
                    + "\" src=\"" + srcPath + "\" width=\"100%\" onreadystatechange=\"frmHeight('" + iframeId
                    + "')\"  frameborder=\"no\" ></iframe></div>";
        }

        /// <summary>
        /// Turns a non-negative decimal string into uppercase Chinese money text. The integer part
        /// is split into four-digit groups from the left, with the first group holding the
        /// remainder. Each non-empty group gets 圆, 万, 亿 or 兆 by position. The first two decimals
        /// become 角 and 分, or 整 when both are zero. For 123456.78, groups 12 and 3456 give 壹拾贰万 and
        /// 叁仟肆佰伍拾陆圆, and 78 gives 柒角捌分.
        /// </summary>
        public string StringToChnNum(string str)
        {
            string chnPart;
            bool bRealBeg;
            string Stmp = XmlConstance.Space_One;
            int nPointIndex = str.IndexOf('.');
            // A whole number gets ".0" appended so the group and decimal steps always find a
            // point; "12" becomes "12.0", whose decimals 00 produce 整.
            if (nPointIndex == -1 && double.Parse(str) > 0.0)
            {
                str += ".0";
                nPointIndex = str.IndexOf('.');
            }
            //4位单元的个数
            int n4UnitCounts = (nPointIndex + 3) / 4;
            // n4UnitCounts is the integer digit count divided by four, rounded up, and
            // n4UnitHeadLen is the length of the first group. Six digits give 2 groups with the
            // first 2 long; eight digits give 2 groups of 4.
            int n4UnitHeadLen = nPointIndex % 4;
            if (n4UnitHeadLen == 0) n4UnitHeadLen = 4;
            int nStrLeftIndex = 0;

            for (int i = 1; i <= n4UnitCounts; i++)
            {
                bRealBeg = false;
                string st4Pos = str.Substring(nStrLeftIndex, n4UnitHeadLen);
                chnPart = ConvertDigits(st4Pos, " 拾佰仟", ref bRealBeg);
                if (chnPart.Length > 0)
                {
                    // A group of all zeros adds neither text nor unit, so "10000.0" gives 壹万
                    // followed by 整, with no 圆.
                    Stmp = Stmp + chnPart + "圆万亿兆".Substring(n4UnitCounts - i, 1);
                }
                nStrLeftIndex += n4UnitHeadLen;
                n4UnitHeadLen = 4;
            }

            //最后处理小数部分，以“分角”结尾
            bRealBeg = false;
            // At most two decimals are read and a single one is padded with 0, so ".5" is read as
            // 50 and gives 伍角.
            string sTwoFloat = str.Substring(nPointIndex + 1, Math.Min(2, str.Length - nPointIndex - 1));
            if (sTwoFloat.Length == 1)
            {
                sTwoFloat += "0";
            }
            chnPart = ConvertDigits(sTwoFloat, "分角", ref bRealBeg);
            if (chnPart.Length == 0) chnPart = "整";
            return Stmp + chnPart;
        }

        /// <summary>
        /// Row writer for measure table one. A Csxm1Bt heading merges columns 2 to 4 for its name
        /// and, except for file type 1, shows its Je as raw text in column 5. A detail shows its
        /// rate in column 4 unless it is the 现场安全文明施工措施费 item or the rate is "0". For types other
        /// than 1, a detail also shows Jsjc in column 3 and formatted Je in column 5. Comparison
        /// colors are applied last.
        /// </summary>
        private void FillMeasureOneRow(XmlNode srcNode, XmlNode contrastNode, int nRow)
        {
            if (srcNode.Name.Equals("Csxm1Bt"))
            {

                FCell.MergeCells(2, nRow, 4, nRow);
                FCell.S(1, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                if (iFileType != 1)
                {
                    FCell.S(5, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Je].Value);
                }
            }
            else
            {
                FCell.S(1, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                if (srcNode.Attributes[XmlConstance.AttributeName_Mc].Value != "现场安全文明施工措施费")
                {
                    SetNonZeroText(4, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Fl].Value);
                }
                if (iFileType != 1)
                {
                    FCell.S(3, nRow, iCurrentSheet, srcNode.Attributes["Jsjc"].Value);
                    FCell.S(5, nRow, iCurrentSheet, FormatUtils.formateMoney(srcNode.Attributes[XmlConstance.AttributeName_Je].Value));
                }
            }
            SetInfoColors(srcNode, contrastNode, nRow);
        }

        /// <summary>
        /// Row writer for measure table two: Xh and Mc, then for types other than 1 the heading's
        /// Je or the detail's Zhhj in column 3, left blank when the formatted value is "0".
        /// Comparison colors are applied last.
        /// </summary>
        private void FillMeasureTwoRow(XmlNode srcNode, XmlNode contrastNode, int nRow)
        {
                FCell.S(1, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Xh].Value);
                FCell.S(2, nRow, iCurrentSheet, srcNode.Attributes[XmlConstance.AttributeName_Mc].Value);
                if (iFileType != 1)
                {
                    if (srcNode.Name.Equals("Csxm2Bt"))
                    {
                        SetNonZeroText(3, nRow, iCurrentSheet, FormatUtils.formateMoney(srcNode.Attributes[XmlConstance.AttributeName_Je].Value));
                    }
                    else
                    {
                        SetNonZeroText(3, nRow, iCurrentSheet, FormatUtils.formateMoney(srcNode.Attributes["Zhhj"].Value));
                    }
                }
                SetInfoColors(srcNode, contrastNode, nRow);
        }

        /// <summary>
        /// 用于比较的原文件
        /// </summary>
        public string xmlPreFileName
        {
            // Loads the comparison file only when the value differs from XmlConstance.Space_One
            // and the file exists; otherwise any previously loaded document, or null, stays in
            // place. Set it before Execute so the build can compare against it.
            set
            {
                if (value != XmlConstance.Space_One && System.IO.File.Exists(value))
                {
                    xmlForCompare = new XmlDocument();
                    xmlForCompare.XmlResolver = null;
                    xmlForCompare.Load(value);
                }
            }
        }
    }
}
