/*
 * Checks path joining, folder creation and removal, recursive deletion, Base64 decoding to a file,
 * and resource lookup inside a private temp folder. xUnit builds a new instance for each test, so
 * each test gets its own root, created in the constructor and removed in Dispose.
 */
using System;
using System.IO;
using System.Text;
using Midevan.Sys.Common.Util;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 文件与目录：FilePathCombine、DirectoryUtils、DeleteInDir、Base64StringToFile、ResourceUtils
    /// </summary>
    public class FileTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "common-file-" + Guid.NewGuid().ToString("N"));

        public FileTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        /// <summary>
        /// "|" 代表本机的目录分隔符
        /// </summary>
        [Theory]
        [InlineData("a|", "|b.txt")]
        [InlineData("a|", "b.txt")]
        [InlineData("a", "|b.txt")]
        [InlineData("a", "b.txt")]
        public void FilePathCombine_JoinsWithOneSeparator(string path1, string path2)
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            // Whether or not either side already carries a separator, exactly one separator ends
            // up between them.
            Assert.Equal("a" + sep + "b.txt", CommonUtils.FilePathCombine(path1.Replace("|", sep), path2.Replace("|", sep)));
        }

        [Fact]
        public void DirectoryUtils_CreateAndDeleteTheFilesFolder()
        {
            string file = Path.Combine(root, "甲", "乙", "清单.xml");
            // Takes a file path and creates the file's folder and any missing parents, not a
            // folder named after the file.
            DirectoryUtils.CreateDirectory(file);
            Assert.True(Directory.Exists(Path.Combine(root, "甲", "乙")));

            File.WriteAllText(file, "x");
            // Removes the file's folder together with the file in it, and leaves the parent folder
            // in place.
            DirectoryUtils.DeleteDirectory(file);
            Assert.False(Directory.Exists(Path.Combine(root, "甲", "乙")));
            Assert.True(Directory.Exists(Path.Combine(root, "甲")));
        }

        [Fact]
        public void DeleteInDir_KeepsOrRemovesTheRoot()
        {
            string dir = Path.Combine(root, "报表");
            Directory.CreateDirectory(Path.Combine(dir, "子目录", "孙目录"));
            File.WriteAllText(Path.Combine(dir, "a.html"), "x");
            File.WriteAllText(Path.Combine(dir, "子目录", "孙目录", "b.html"), "x");

            // Mode 1 empties the folder, including nested folders and their files, but keeps the
            // folder itself.
            functionCommon.DeleteInDir(dir, 1);
            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));

            File.WriteAllText(Path.Combine(dir, "c.html"), "x");
            // Mode 2 removes the folder as well.
            functionCommon.DeleteInDir(dir, 2);
            Assert.False(Directory.Exists(dir));

            // 不存在的目录直接返回
            functionCommon.DeleteInDir(dir, 2);
        }

        [Fact]
        public void Base64StringToFile_WritesBytes_BadTextLeavesEmptyFile()
        {
            string file = Path.Combine(root, "附件.txt");
            byte[] bytes = Encoding.UTF8.GetBytes("招标文件");
            Assert.True(FileUtils.Base64StringToFile(Convert.ToBase64String(bytes), file));
            Assert.Equal(bytes, File.ReadAllBytes(file));

            // Text that is not Base64 returns false, and the target file is left at zero length,
            // so the earlier content is gone.
            Assert.False(FileUtils.Base64StringToFile("不是Base64", file));
            Assert.Equal(0, new FileInfo(file).Length);
        }

        [Fact]
        public void ResourceUtils_LoadsItsAssemblyByName_NoSuchResourceGivesNull()
        {
            // 不附带资源：程序集按名称 Midevan.Sys.Common 载入，缺少的资源得到 null
            Assert.Null(ResourceUtils.GetHtmlFile("无此文件.html"));
        }
    }
}
