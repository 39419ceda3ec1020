/*
 * Exposes COM-callable helpers: a string encryption pass-through, a seal count read from a PDF
 * through a hidden form, and folder zipping. Zipping runs in three steps: GetFiles walks a folder
 * into a flat list of paths, zipFile adds each path to the archive, and GetRelateDir gives each
 * entry's folder relative to the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Ionic.Zip;
using System.IO;
using AlvorioCaDotNet;

namespace VelriRix
{
    /// <summary>
    /// With no class interface generated, COM clients see only the members of IVelriRix.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class ComFunction : IVelriRix
    {
        public ComFunction()
        {
        }

        public string GetEncrypt3DES(string strPara1,string strPara2)
        {
            return AlvorioCaDotNet.ComFunction.Encrypt3DES(strPara1, strPara2);
        }

        public int GetGXSignCount(string strPdfPath)
        {
            // A new form is built for each call, so the PDF control is created, used and disposed
            // within this one count.
            using (FrmCA frmCA = new FrmCA())
            {
                return frmCA.GetSignCount(strPdfPath);
            }
        }

        #region IVelriRix 成员

        public bool zipDir(string strDir, string strZipName)
        {
            return zipFile(GetFiles(strDir), strDir, strZipName);
        }

        public bool zipFile(System.Collections.ArrayList ArrFile, string strRootDir, string strZipName)
        {
            // Throws if any element of the list is not a string.
            return zipFile((string[])ArrFile.ToArray(typeof(string)), strRootDir, strZipName);
        }

        #endregion

        public bool zipFile(string[] strArrFile, string strRootDir, string strZipName)
        {
            // Entry names are stored in GB2312, so Chinese file and folder names are written in
            // that code page inside the archive.
            using (ZipFile zip = new ZipFile(Encoding.GetEncoding("GB2312")))
            {
                foreach (string strFile in strArrFile)
                {
                    zip.AddFile(strFile, GetRelateDir(strFile, strRootDir));
                }
                // An empty list still produces an archive; failures surface as exceptions, never
                // as false.
                zip.Save(strZipName);
            }
            return true;
        }


        /// <summary>
        /// For root C:\data and file C:\data\a\b.txt, the directory C:\data\a differs from the
        /// root, so Substring(7) yields \a; a file directly in C:\data yields an empty string.
        /// strFull must lie under strRoot.
        /// </summary>
        private static string GetRelateDir(string strFull, string strRoot)
        {
            string strDir = Path.GetDirectoryName(strFull);
            if (strDir.TrimEnd('\\', '/').CompareTo(strRoot.TrimEnd('\\', '/')) == 0)
            {
                return string.Empty;
            }
            else
            {
                return strDir.Substring(strRoot.Length);
            }
        }

        public string[] GetFiles(string strDir)
        {
            ArrayList al = new ArrayList();
            // A missing directory gives an empty array rather than an exception.
            if (Directory.Exists(strDir))
            {
                string[] dirs = Directory.GetDirectories(strDir);
                foreach (string dir in dirs)
                {
                    string strDirName = Path.GetFileName(dir);
                    // The .svn test is case-sensitive, unlike the file-name filter below.
                    if ((strDirName.CompareTo(".") != 0) && (strDirName.CompareTo("..") != 0) && (strDirName.CompareTo(".svn") != 0))
                    {
                        // Recursion places all files of subfolders ahead of this folder's own
                        // files.
                        string[] subdir = GetFiles(dir);
                        if (dir.Length > 0)
                        {
                            al.AddRange(subdir);
                        }
                    }
                }
                string[] files = Directory.GetFiles(strDir);
                foreach (string strFile in files)
                {
                    FileInfo fi = new FileInfo(strFile);
                    string strFileName = fi.Name;
                    // Thumbs.db and _desktop.ini are dropped regardless of letter case.
                    if (string.Compare(strFileName, "Thumbs.db", true) == 0 || string.Compare(strFileName, "_desktop.ini", true) == 0)
                    {
                        continue;
                    }

                    al.Add(strFile);
                    
                }
                
            }
            return (string[])al.ToArray(typeof(string));
        }
    }
}
