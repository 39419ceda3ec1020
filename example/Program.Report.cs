/*
 * Command handlers that pass command-line paths straight to the PDF and report builder classes and
 * print what those return. Pdf exits with 1 when conversion fails, Check and Merge exit with 0
 * once called, and all three exit with 2 on too few arguments.
 */
using System;
using System.Collections.Generic;
using NORMERIX.QdBusiness.NanJing;
using QdPDFOcx;

namespace Example
{
    partial class Program
    {
        /// <summary>
        /// pdf XML PDFFILE TEMPDIR TYPE [OLDXML]：清单 XML 生成带书签的 PDF（TEMPDIR 以路径分隔符结尾）
        /// </summary>
        static int Pdf(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("用法：Example pdf XML PDFFILE TEMPDIR TYPE [OLDXML]");
                return 2;
            }
            // TYPE goes through int.Parse, so a non-numeric value throws FormatException. When
            // there is no sixth argument, null is passed for OLDXML.
            bool ok = new QdPDF().ConvertBillPDF(args[1], args[2], args[3], int.Parse(args[4]), args.Length > 5 ? args[5] : null);
            Console.WriteLine(ok ? "true" : "false");
            return ok ? 0 : 1;
        }

        /// <summary>
        /// check XML ERRXML：检查招标清单，有错误时输出 true 并写出错误 XML
        /// </summary>
        static int Check(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("用法：Example check XML ERRXML");
                return 2;
            }
            Console.WriteLine(new QdPDF().CheckZBBill(args[1], args[2]) ? "true" : "false");
            return 0;
        }

        /// <summary>
        /// merge OUTPDF PDF TITLE [PDF TITLE ...]：把各 PDF 依次合并，每个文件一个书签
        /// </summary>
        static int Merge(string[] args)
        {
            // The arguments after OUTPDF must come in PDF/TITLE pairs, so the total count is even.
            // For example, merge out.pdf a.pdf A b.pdf B has 6 arguments and gives files [a.pdf,
            // b.pdf] and titles [A, B].
            if (args.Length < 4 || args.Length % 2 != 0)
            {
                Console.WriteLine("用法：Example merge OUTPDF PDF TITLE [PDF TITLE ...]");
                return 2;
            }
            List<string> files = new List<string>();
            List<string> titles = new List<string>();
            for (int i = 2; i < args.Length; i += 2)
            {
                files.Add(args[i]);
                titles.Add(args[i + 1]);
            }
            new QdReportPdfBuilder().MergePdf(files, titles, args[1]);
            Console.WriteLine(args[1]);
            return 0;
        }
    }
}
