/*
 * Checks that OutputLog writes info and error lines to a new file in today's dated folder under
 * the startup path, removes folders of earlier days, and opens a fresh file after Dispose.
 * OutputLog is static, so each test first calls Dispose to close any logger another test left
 * open.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Midevan.Sys.Log;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 按日日志（OutputLog）：Log\yyyy-MM-dd\ 下的日志文件，旧日期目录被删除
    /// </summary>
    public class LogTests
    {
        private static string TodayDir
        {
            get { return Path.Combine(Application.StartupPath, "Log", DateTime.Now.ToString("yyyy-MM-dd")); }
        }

        /// <summary>
        /// 打开日志，返回本次新建的日志文件
        /// </summary>
        private static string InitAndGetNewFile()
        {
            // Takes a snapshot before opening. Single then requires exactly one new file, so
            // InitLogger must create a file on every call.
            string[] before = Directory.Exists(TodayDir) ? Directory.GetFiles(TodayDir) : new string[0];
            // 文件名精确到毫秒：与之前打开的日志错开
            System.Threading.Thread.Sleep(5);
            OutputLog.InitLogger();
            return Directory.GetFiles(TodayDir).Except(before).Single();
        }

        private static string ReadShared(string file)
        {
            // FileShare.ReadWrite lets the read succeed even while another handle still holds the
            // file.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(fs, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void WritesEveryKindOfLineToTodaysFile()
        {
            OutputLog.Dispose();
            string file = InitAndGetNewFile();
            OutputLog.WriteInfoMessage("类甲", "方法乙", "消息");
            OutputLog.WriteInfoMessage("C1", "M1", new Exception("信息异常"));
            OutputLog.WriteErrorMessage("C2", "M2", new Exception("错误异常"));
            OutputLog.WriteErrorMessage("C3", "M3", "错误文本");
            OutputLog.Dispose();

            string text = ReadShared(file);
            Assert.EndsWith(".log", file);
            // A line starts with the date, then class, method and text joined by "--", and ends
            // with CRLF. Exception lines add "--" after the exception message.
            Assert.Contains("--类甲--方法乙--消息\r\n", text);
            Assert.Contains("--C1--M1--信息异常--", text);
            Assert.Contains("--C2--M2--错误异常--", text);
            Assert.Contains("--C3--M3--错误文本\r\n", text);
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), text);
        }

        [Fact]
        public void InitLogger_RemovesOlderDaysAndKeepsToday()
        {
            OutputLog.Dispose();
            // A folder dated far in the past, which InitLogger must delete along with its file.
            string oldDir = Path.Combine(Application.StartupPath, "Log", "2000-01-01");
            Directory.CreateDirectory(oldDir);
            File.WriteAllText(Path.Combine(oldDir, "old.log"), "x");
            Directory.CreateDirectory(TodayDir);
            string earlier = Path.Combine(TodayDir, "earlier-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(earlier, "x");
            try
            {
                OutputLog.InitLogger();
                Assert.False(Directory.Exists(oldDir));
                // Files already in today's folder survive InitLogger.
                Assert.True(File.Exists(earlier));
            }
            finally
            {
                OutputLog.Dispose();
                File.Delete(earlier);
            }
        }

        [Fact]
        public void InitLoggerAfterDispose_WritesToNewFile()
        {
            OutputLog.Dispose();
            InitAndGetNewFile();
            OutputLog.Dispose();
            string second = InitAndGetNewFile();
            OutputLog.WriteInfoMessage("C", "M", "再次打开");
            OutputLog.Dispose();
            Assert.Contains("--C--M--再次打开", ReadShared(second));
        }
    }
}
