/*
 * Folder helpers that take a file path and act on the folder holding it, plus a lookup of the
 * system folder to use for registering files.
 */
using System;
using System.IO;

namespace Midevan.Sys.Common.Util
{
    /// <summary>
    /// 目录操作帮助类
    /// </summary>
    public class DirectoryUtils
    {
        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="m_FileName"></param>
        public static void CreateDirectory(string m_FileName)
        {
            // Only the parent folder of the given path is created. For example, "C:\x\y\f.txt"
            // ensures that "C:\x\y" exists.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(m_FileName)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(m_FileName));
            }

        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="m_FileName"></param>
        public static void DeleteDirectory(string m_FileName)
        {
            // Deletes the parent folder of the given path recursively, with all its contents. For
            // example, "C:\x\y\f.txt" removes "C:\x\y".
            if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(m_FileName)))
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(m_FileName), true);
            }

        }
        /// <summary>
        /// 根据操作系统返回要注册文件的路径目排
        /// </summary>
        /// <returns></returns>
        public static string GetRegisterFolderByOsVersion()
        {
            string tempDir = string.Empty;
            // From OS major version 6 on, returns the SysWOW64 folder beside the system folder, so
            // "C:\Windows\System32" gives "C:\Windows\SysWOW64\". Earlier versions get the system
            // folder itself. Both results end with a backslash.
            if (Environment.OSVersion.Version.Major >= 6)
                tempDir = Path.GetDirectoryName(Environment.SystemDirectory)+"\\SysWOW64\\";
            else
                tempDir = Environment.SystemDirectory + "\\";
           
            return tempDir;
        }
    }
}
