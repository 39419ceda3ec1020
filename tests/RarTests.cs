/*
 * Tests the RAR helpers, which pack and unpack through the external Rar.exe in the bin folder.
 * Each test builds a source folder, with a space and Chinese characters in its name, under its own
 * temp folder. It then packs it, unpacks it elsewhere, and compares the file contents or the list
 * of entries. One helper keeps folder names inside the package and another stores bare file names.
 * A missing Rar.exe must surface as the library's exception with a fixed message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Midevan.Sys.Common;
using Midevan.Sys.Common.Util;
using Midevan.Sys.Log;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 任务 18：经 Rar.exe（bin\Rar.exe 替身）压缩、解压 RAR 包
    /// </summary>
    public class RarTests : IDisposable
    {
        private readonly string tmp = Path.Combine(Path.GetTempPath(), "RarTests_" + Guid.NewGuid().ToString("N"));
        private readonly string src;
        /// <summary>
        /// The path is built with a literal backslash, so it expects a Windows-style separator.
        /// </summary>
        private static readonly string RarExe = Application.StartupPath + "\\bin\\Rar.exe";

        public RarTests()
        {
            // 带空格和中文的源文件夹：a.txt 与 sub\b.txt
            src = Path.Combine(tmp, "工程 源");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "甲");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "乙");
        }

        public void Dispose()
        {
            // Removing tmp also removes the source folder, every package and every extraction
            // folder the tests made.
            Directory.Delete(tmp, true);
        }

        [Fact]
        public void Job18_FolderAndFileGoThroughRar()
        {
            string outDir = Path.Combine(tmp, "out");
            // -ep1：文件夹本身留在名称中，子文件夹照旧
            functionCommon.CompressRAR1(RarExe, src, tmp, "pack");
            functionCommon.unCompressRAR(RarExe, tmp, outDir, "pack.rar");
            Assert.Equal("甲", File.ReadAllText(Path.Combine(outDir, "工程 源", "a.txt")));
            Assert.Equal("乙", File.ReadAllText(Path.Combine(outDir, "工程 源", "sub", "b.txt")));

            // -ad：解压到以包名命名的文件夹
            string rar = Path.Combine(tmp, "one.rar");
            // The CommonUtils variants take no exe path, only the file and package paths.
            CommonUtils.CompressRAR(Path.Combine(src, "sub", "b.txt"), rar);
            CommonUtils.UnCompressRAR(rar, outDir);
            Assert.Equal("乙", File.ReadAllText(Path.Combine(outDir, "one", "b.txt")));
        }

        [Fact]
        public void CompressRAR_StoresNamesWithoutFolders()
        {
            string outDir = Path.Combine(tmp, "out");
            functionCommon.CompressRAR(RarExe, src, tmp, "flat");
            functionCommon.unCompressRAR(RarExe, tmp, outDir, "flat.rar");
            string[] entries = Directory.GetFileSystemEntries(outDir);
            // The entries are sorted ordinally, because GetFileSystemEntries gives no order
            // guarantee.
            Array.Sort(entries, StringComparer.Ordinal);
            // sub\b.txt comes out as b.txt at the top level, since this helper drops folder paths.
            Assert.Equal(new[] { Path.Combine(outDir, "a.txt"), Path.Combine(outDir, "b.txt") }, entries);

            // 再压缩时先删去目标文件夹中的旧包，旧包里的项不留下
            File.Delete(Path.Combine(src, "a.txt"));
            functionCommon.CompressRAR(RarExe, src, tmp, "flat");
            functionCommon.unCompressRAR(RarExe, tmp, Path.Combine(tmp, "again"), "flat.rar");
            // Only b.txt remains, showing that flat.rar was rebuilt rather than updated.
            Assert.Equal(new[] { Path.Combine(tmp, "again", "b.txt") }, Directory.GetFileSystemEntries(Path.Combine(tmp, "again")));
        }

        [Fact]
        public void UnCompressRAR_MissingRarExe_ThrowsMidevanException()
        {
            OutputLog.InitLogger();
            string exe = Path.Combine(Application.StartupPath, "bin", "Rar.exe");
            // Renaming the exe away makes it missing. The finally block restores it, so the other
            // tests still find it.
            File.Move(exe, exe + ".bak");
            try
            {
                MidevanException ex = Assert.Throws<MidevanException>(
                    () => functionCommon.unCompressRAR(RarExe, tmp, Path.Combine(tmp, "out"), "none.rar"));
                Assert.Equal("解压缩文件失败！", ex.Message);
            }
            finally
            {
                File.Move(exe + ".bak", exe);
            }
        }
    }
}
