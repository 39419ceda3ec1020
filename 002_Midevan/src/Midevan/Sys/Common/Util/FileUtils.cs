/*
 * Decodes Base64 text and writes the bytes to a file, creating or truncating it, and reports
 * success as a bool.
 */
using System;
using System.IO;

namespace Midevan.Sys.Common.Util
{
    public class FileUtils
    {
        #region 文件和Base64字符串的转换
        /// <summary>
        /// 将Base64字符串转成文件
        /// </summary>
        /// <param name="base64string"></param>
        /// <param name="filename"></param>
        public static bool Base64StringToFile(string base64string, string filename)
        {
            try
            {
                using (FileStream fileStream = new FileStream(filename, FileMode.Create))
                {
                    BinaryWriter bw = new BinaryWriter(fileStream);
                    // Invalid Base64, a bad path or an I/O error is swallowed and turned into
                    // false. A decode failure happens after the file has already been created or
                    // emptied.
                    bw.Write(Convert.FromBase64String(base64string));
                    bw.Close();
                    fileStream.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
