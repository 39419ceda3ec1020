/*
 * Builds HTML reports from a bill XML into an output folder, then lists the files this run wrote
 * and prints the success flag. The exit code is 0 on success, 1 on failure and 2 when there are
 * too few arguments.
 */
using System;
using System.IO;
using NORMERIX.QdBusiness.NanJing;

namespace Example
{
    partial class Program
    {
        /// <summary>
        /// html XML OUTDIR TYPE [OLDXML]：清单 XML 生成 HTML 报表（每张报表一页，config.html 索引，Config.xml），
        /// 给出原文件时新增、改动的行着色；打印写出的文件
        /// </summary>
        static int Html(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("用法：Example html XML OUTDIR TYPE [OLDXML]（TYPE：1 招标，2 投标，其他 招标控制价）");
                return 2;
            }
            // Execute 以字符串拼接目录与文件名，目录须以分隔符结尾
            string htmlDir = Path.GetFullPath(args[2]);
            if (!htmlDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                htmlDir += Path.DirectorySeparatorChar;
            }
            Directory.CreateDirectory(htmlDir);
            // Files written from one second before the run onward are listed. This skips older
            // files already in OUTDIR, while a write time rounded down to a coarser clock tick
            // still counts.
            DateTime startTime = DateTime.Now.AddSeconds(-1);
            QdReportBuilder builder = new QdReportBuilder();
            builder.ProduceFile = 1;
            if (args.Length > 4)
            {
                builder.xmlPreFileName = args[4];
            }
            bool success = builder.Execute(args[1], htmlDir, Convert.ToInt32(args[3]));
            builder.Free();
            string[] files = Directory.GetFiles(htmlDir);
            // The list is sorted so its order does not depend on the file system.
            Array.Sort(files);
            foreach (string file in files)
            {
                if (File.GetLastWriteTime(file) >= startTime)
                {
                    Console.WriteLine(file);
                }
            }
            Console.WriteLine("Execute: " + success);
            return success ? 0 : 1;
        }
    }
}
