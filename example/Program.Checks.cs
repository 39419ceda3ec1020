/*
 * Command handlers that run the bill checks. Each loads two XML files and passes them to a checker
 * object, which fills a DataTable of findings through a ref parameter; the handler then prints
 * that table. Each returns 2 when arguments are missing and 0 otherwise, whatever the check found,
 * so the exit code only tells whether the command ran. Load and check errors are not caught here
 * and propagate to Main.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using Midevan.Sys.Common.UI;
using NORMERIX.QdBusiness.NanJing;

namespace Example
{
    partial class Program
    {
        /// <summary>
        /// compare XML OLDXML：比较清单与其早先版本（增项、减项、内容变更）
        /// </summary>
        static int Compare(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("用法：Example compare XML OLDXML");
                return 2;
            }
            DataTable table = null;
            // args[1] is the current file and args[2] the earlier one. The table starts as null
            // and is whatever CheckXML writes back through ref.
            bool same = new CheckChangeImpl().CheckXML(LoadXml(args[1]), LoadXml(args[2]), ref table);
            Console.WriteLine("无差异：" + same);
            PrintRows(table);
            return 0;
        }

        /// <summary>
        /// checkbid BID TENDER：按招标文件检查投标文件
        /// </summary>
        static int CheckBid(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("用法：Example checkbid BID TENDER");
                return 2;
            }
            DataTable table = null;
            bool isLoad = false;
            new CheckImpl(1, 0.1).CheckXML(LoadXml(args[1]), LoadXml(args[2]), ref table, ref isLoad);
            Console.WriteLine("isLoad：" + isLoad);
            PrintRows(table);
            return 0;
        }

        /// <summary>
        /// checkkzj KZJ TENDER [-wait]：按招标清单检查控制价清单；有错误时在错误窗口中显示，
        /// 带 -wait 时模态显示（等用户关闭），否则显示片刻后关闭（无人值守时）
        /// </summary>
        static int CheckKzj(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("用法：Example checkkzj KZJ TENDER [-wait]");
                return 2;
            }
            DataTable table = null;
            new CheckImpl(1, 0.1).CheckkzjQdXML(LoadXml(args[1]), LoadXml(args[2]), ref table);
            PrintRows(table);
            // The error window opens only when the check returned rows. Because table.Rows is read
            // here, the checker must have set table.
            if (table.Rows.Count > 0)
            {
                using (frmKzjQdErrorPage form = new frmKzjQdErrorPage(table))
                {
                    if (args.Length > 3 && args[3] == "-wait")
                    {
                        form.ShowDialog();
                    }
                    else
                    {
                        // Without -wait the form is shown modelessly, DoEvents lets it paint once,
                        // and it closes at once, so an unattended run never blocks. The using
                        // block then disposes it.
                        form.Show();
                        Application.DoEvents();
                        form.Close();
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// checkqd CUR EARLIER：按早先的清单文件检查清单文件（进度窗口显示当前步骤）
        /// </summary>
        static int CheckQd(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("用法：Example checkqd CUR EARLIER");
                return 2;
            }
            DataTable table = null;
            bool isLoad = false;
            new CheckQdImpl(1, 0.1).CheckXML(LoadXml(args[1]), LoadXml(args[2]), ref table, ref isLoad);
            Console.WriteLine("isLoad：" + isLoad);
            PrintRows(table);
            return 0;
        }

        /// <summary>
        /// XmlDocument.Load throws on a missing file or malformed XML, and nothing here catches
        /// that.
        /// </summary>
        static XmlDocument LoadXml(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        /// <summary>
        /// 打印错误表：行数，每行各列以 " | " 分隔
        /// </summary>
        static void PrintRows(DataTable table)
        {
            Console.WriteLine("错误行数：" + table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
                // string.Join formats each ItemArray value with ToString. A row holding "A1" and 3
                // prints as "A1 | 3", and a DBNull value prints as an empty field.
                Console.WriteLine(string.Join(" | ", row.ItemArray));
            }
        }
    }
}
