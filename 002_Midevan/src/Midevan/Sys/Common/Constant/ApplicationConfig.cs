/*
 * Keeps one static string setting, starting empty, that any code can read or overwrite.
 */
namespace Midevan.Sys.Common.Constant
{
    public class ApplicationConfig
    {
        /// <summary>
        ///  存取本程序缓存文件的路径
        /// </summary>
        public static string AccessFilePath = "";

    }
}
