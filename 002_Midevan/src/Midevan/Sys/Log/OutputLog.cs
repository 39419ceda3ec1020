/*
 * Writes timestamped log lines to one file per run, kept under a Log folder beside the executable
 * in a subfolder named for today's date. InitLogger must run first: it tries to delete every other
 * subfolder of Log, creates today's folder and opens the shared static stream. Each write method
 * appends to that stream and flushes it, and Dispose closes it.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace Midevan.Sys.Log
{
    /// <summary>
    /// Log类用于输出错误日志文件
    /// </summary>
    public static class OutputLog
    {
        /// <summary>
        /// This field is null before InitLogger and after Dispose, and any write method called then
        /// throws NullReferenceException.
        /// </summary>
        private static FileStream fileStream=null;
        /// <summary>
        /// 初始化log
        /// </summary>
        public static void InitLogger()
        {
            string path = Application.StartupPath + @"\Log\";
            // The sweep below keeps today's folder by its name, since the form in which
            // GetDirectories reports the entries under path differs between runtimes.
            string TodayPath = Application.StartupPath + @"\Log\" + DateTime.Now.ToString("yyyy-MM-dd");
            if (Directory.Exists(path))
            {
                string[] dirs = Directory.GetDirectories(path);
                foreach (string dir in dirs)
                {
                    // Path.GetFileName gives the folder's last segment, so a folder named for any
                    // other day is removed along with its contents.
                    if (Path.GetFileName(dir) != DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        try
                        {
                            Directory.Delete(dir, true);
                        }
                        catch
                        {
                            // A folder that cannot be deleted, for instance because one of its
                            // files is open, is left in place and the sweep goes on.
                            continue;
                        }
                    }
                }
            }

            //创建日志文件
            if (!Directory.Exists(TodayPath))
            {
                Directory.CreateDirectory(TodayPath);
            }
            // The name carries the time down to milliseconds, ending for example in
            // 05分09秒042毫秒.log.
            string filePath = TodayPath + @"\" + DateTime.Now.ToString("yyyy年MM月dd日HH时mm分ss秒fff毫秒") + ".log";
            // A repeat call keeps the stream already open, so writes continue to the first file;
            // CreateNew throws IOException if the named file already exists.
            if (fileStream == null)
            {
                fileStream = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            }
        }
        /// <summary>
        /// 销毁fileStream对象
        /// </summary>
        public static void Dispose()
        {
            // Resetting the field to null lets a later InitLogger open a new file, and a second
            // Dispose does nothing.
            if (fileStream!=null)
            {
                fileStream.Close();
                fileStream.Dispose();
                fileStream = null;
            }
        }
        /// <summary>
        /// Builds one CRLF-terminated line, for example the time followed by --Parser--Load--done,
        /// encodes it as UTF-8 without a byte order mark, and flushes it so it reaches the file at
        /// once.
        /// </summary>
        public static void WriteInfoMessage(string ClassName,string MethodName,string InfoMessage)
        {
            StringBuilder sbl = new StringBuilder();
            sbl.Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sbl.Append("--");
            sbl.Append(ClassName);
            sbl.Append("--");
            sbl.Append(MethodName);
            sbl.Append("--");
            sbl.Append(InfoMessage);
            sbl.Append("\r\n");

            byte[] messagebytes = Encoding.UTF8.GetBytes(sbl.ToString());
            fileStream.Write(messagebytes, 0, messagebytes.Length);
            fileStream.Flush();
        }
        /// <summary>
        /// The exception's Message and StackTrace are joined by --; a null ex throws, and an
        /// exception that was never thrown has a null StackTrace, which appends nothing.
        /// </summary>
        public static void WriteInfoMessage(string ClassName, string MethodName, Exception ex)
        {
            StringBuilder sbl = new StringBuilder();
            sbl.Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sbl.Append("--");
            sbl.Append(ClassName);
            sbl.Append("--");
            sbl.Append(MethodName);
            sbl.Append("--");
            sbl.Append(ex.Message);
            sbl.Append("--");
            sbl.Append(ex.StackTrace);
            sbl.Append("\r\n");

            byte[] messagebytes = Encoding.UTF8.GetBytes(sbl.ToString());
            fileStream.Write(messagebytes, 0, messagebytes.Length);
            fileStream.Flush();
        }
        /// <summary>
        /// The text is identical to the Exception overload of WriteInfoMessage, so the line itself
        /// does not mark an entry as an error.
        /// </summary>
        public static void WriteErrorMessage(string ClassName, string MethodName, Exception ex)
        {
            StringBuilder sbl = new StringBuilder();
            sbl.Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sbl.Append("--");
            sbl.Append(ClassName);
            sbl.Append("--");
            sbl.Append(MethodName);
            sbl.Append("--");
            sbl.Append(ex.Message);
            sbl.Append("--");
            sbl.Append(ex.StackTrace);
            sbl.Append("\r\n");

            byte[] messagebytes = Encoding.UTF8.GetBytes(sbl.ToString());
            fileStream.Write(messagebytes, 0, messagebytes.Length);
            fileStream.Flush();
        }
        public static void WriteErrorMessage(string ClassName, string MethodName, string messageInfo)
        {
            StringBuilder sbl = new StringBuilder();
            sbl.Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sbl.Append("--");
            sbl.Append(ClassName);
            sbl.Append("--");
            sbl.Append(MethodName);
            sbl.Append("--");
            sbl.Append(messageInfo);
            sbl.Append("\r\n");

            byte[] messagebytes = Encoding.UTF8.GetBytes(sbl.ToString());
            fileStream.Write(messagebytes, 0, messagebytes.Length);
            fileStream.Flush();
        }
    }
}
