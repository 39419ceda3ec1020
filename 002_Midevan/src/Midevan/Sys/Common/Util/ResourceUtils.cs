/*
 * Reads files embedded in the Midevan.Sys.Common assembly by joining a fixed resource-name prefix
 * with the caller's name, then returns them as an image, icon or raw stream, or copies them to
 * disk. Each method loads the assembly again on every call, and nothing is cached or shared
 * between calls.
 */
using System.Drawing;
using System.Reflection;
using System.IO;
using Midevan.Sys.Common.Util;

namespace Midevan.Sys.Common.Util {
    public class ResourceUtils {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Image GetImage(string m_ImageName)
        {
            System.Reflection.Assembly objAssembly;

            // Resource names are the default namespace plus folder path, dot-joined: "a.png"
            // resolves to "Midevan.Sys.Common.Resources.Pic.a.png".
            objAssembly = Assembly.Load("Midevan.Sys.Common");
            // GetManifestResourceStream returns null when no resource has that name, so a mistyped
            // image name makes this call throw instead of returning null.
            return System.Drawing.Image.FromStream(objAssembly.GetManifestResourceStream("Midevan.Sys.Common.Resources.Pic." + m_ImageName));
       
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.IO.Stream GetHtmlFile(string m_HtmlFileName)
        {
            System.Reflection.Assembly objAssembly;
            objAssembly = Assembly.Load("Midevan.Sys.Common");
            // The stream is handed back unread and is not closed here, so the caller owns it and
            // must dispose it; it is null for an unknown name.
            return objAssembly.GetManifestResourceStream("Midevan.Sys.Common.Resources.Html." + m_HtmlFileName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Icon GetIcon(string m_IconName)
        {
            System.Reflection.Assembly objAssembly;
            objAssembly = Assembly.Load("Midevan.Sys.Common");
            return new System.Drawing.Icon(objAssembly.GetManifestResourceStream("Midevan.Sys.Common.Resources.Pic." + m_IconName));
        }

        /// <summary>
        /// 拷贝资源文件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetFile(string m_FromFile,string m_ToFile)
        {
            byte[] bytes = new byte[1024];
            System.Reflection.Assembly objAssembly;
            objAssembly = Assembly.Load("Midevan.Sys.Common");   
            // The prefix stops at Resources with no subfolder, so m_FromFile must carry its own
            // folder, such as "Html.page.htm".
            Stream stream = objAssembly.GetManifestResourceStream("Midevan.Sys.Common.Resources." + m_FromFile);
            DirectoryUtils.CreateDirectory(m_ToFile);
            // An existing target is deleted first because FileMode.CreateNew below throws if the
            // file is already there.
            if (File.Exists(m_ToFile))
            {
                File.Delete(m_ToFile);
            }
            FileStream outStream = new FileStream(m_ToFile,FileMode.CreateNew,FileAccess.Write);
            int nRead = 1;
            while(nRead>0)
            {
                // Copies in 1024-byte chunks; a 2500-byte resource reads 1024, 1024, 452, then 0,
                // and that 0 ends the loop.
                nRead = stream.Read(bytes, 0, 1024);
                if (nRead == 0)
                {
                    break;
                }
                else if (nRead < 1024)
                {
                    // Only nRead bytes are written, so the short final chunk adds no stale bytes
                    // from the buffer.
                    outStream.Write(bytes, 0, nRead);
                }
                else
                {
                    outStream.Write(bytes, 0, 1024);
                }
            }
            stream.Close();
            outStream.Close();
        }
       
    }
}
