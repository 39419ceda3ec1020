/*
 * Entry point that dispatches on the first argument to one command handler and returns that
 * handler's exit code. It returns 2 when there are no arguments or the verb is unknown. The logger
 * is set up before any handler runs and disposed in finally, so it is closed even when a handler
 * throws.
 */
using System;
using Midevan.Sys.Log;

namespace Example
{
    /// <summary>
    /// 宿主示例：每次调用一个动词，调用库/COM 类并打印结果
    /// </summary>
    partial class Program
    {
        /// <summary>
        /// Single-threaded apartment, which the Windows Forms windows and COM objects used by the
        /// handlers require.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("用法：Example encrypt|seals|zip|pdf|check|html|merge|compare|checkbid|checkkzj|checkqd 参数…（见 README）");
                return 2;
            }
            // 检查类在部分出错路径上写日志，先初始化
            OutputLog.InitLogger();
            try
            {
                switch (args[0])
                {
                    case "encrypt": return Encrypt(args);
                    case "seals": return Seals(args);
                    case "zip": return Zip(args);
                    case "pdf": return Pdf(args);
                    case "check": return Check(args);
                    case "html": return Html(args);
                    case "merge": return Merge(args);
                    case "compare": return Compare(args);
                    case "checkbid": return CheckBid(args);
                    case "checkkzj": return CheckKzj(args);
                    case "checkqd": return CheckQd(args);
                }
                Console.WriteLine("未知动词：" + args[0]);
                return 2;
            }
            finally
            {
                OutputLog.Dispose();
            }
        }
    }
}
