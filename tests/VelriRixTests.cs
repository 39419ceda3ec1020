/*
 * Tests the ComFunction helpers in three areas: 3DES text encryption, counting signature fields in
 * a PDF, and zipping a folder. Encryption is checked by decrypting with a local routine, which
 * must agree with ComFunction on key derivation, mode and padding. The zip test reads the archive
 * back with Ionic.Zip using GB2312 names. It expects subfolders kept, .svn and Thumbs.db left out,
 * and the same result whether or not the folder path ends in a separator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Ionic.Zip;
using VelriRix;
using Xunit;

namespace Tests
{
    public class VelriRixTests
    {
        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "velririx", name);
        }

        /// <summary>按替身说明的做法解密：密钥为密钥串 UTF-8 的 MD5，ECB，PKCS7</summary>
        private static string Decrypt(string base64, string key)
        {
            using (TripleDES des = TripleDES.Create())
            using (MD5 md5 = MD5.Create())
            {
                // MD5 gives 16 bytes, which TripleDES takes as a two-key 3DES key. The key text is
                // UTF-8 encoded before hashing.
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                // The ciphertext arrives as Base64, and the plaintext is decoded as UTF-8.
                byte[] data = Convert.FromBase64String(base64);
                using (ICryptoTransform dec = des.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }

        [Fact]
        public void Encrypt3DES_DecryptsBackWithSameKey()
        {
            ComFunction com = new ComFunction();
            string text = "招标文件 ZB-2008-01";
            string enc = com.GetEncrypt3DES(text, "密钥A");
            Assert.NotEqual(text, enc);
            Assert.Equal(text, Decrypt(enc, "密钥A"));
            // The same text under another key must give different ciphertext, so the key really
            // takes part.
            Assert.NotEqual(enc, com.GetEncrypt3DES(text, "密钥B"));
        }

        [Theory]
        [InlineData("two_seals.pdf", 2)]
        [InlineData("missing.pdf", -1)]
        [InlineData("not_pdf.pdf", -2)]
        public void GetGXSignCount_CountsSignatureFields(string file, int expected)
        {
            // 2 is the number of signature fields. -1 means the file is missing and -2 means it is
            // not a readable PDF.
            Assert.Equal(expected, new ComFunction().GetGXSignCount(Data(file)));
        }

        [Fact]
        public void ZipDir_KeepsSubfolderSkipsSvnAndThumbsGb2312Names()
        {
            string root = Path.Combine(Path.GetTempPath(), "velririx_" + Guid.NewGuid().ToString("N"));
            string dir = Path.Combine(root, "src");
            string zip = Path.Combine(root, "out.zip");
            try
            {
                Directory.CreateDirectory(Path.Combine(dir, "sub"));
                Directory.CreateDirectory(Path.Combine(dir, ".svn"));
                File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
                File.WriteAllText(Path.Combine(dir, "Thumbs.db"), "t");
                File.WriteAllText(Path.Combine(dir, ".svn", "entries"), "s");
                File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "b");
                File.WriteAllText(Path.Combine(dir, "sub", "工程量清单.xml"), "c");

                // 文件夹路径末尾带分隔符时名称相同
                foreach (string folder in new[] { dir, dir + Path.DirectorySeparatorChar })
                {
                    // File.Delete does not throw when the file is absent, so the first pass needs
                    // no check. The second pass starts from a new archive.
                    File.Delete(zip);
                    Assert.True(new ComFunction().zipDir(folder, zip));

                    // Entry names are stored in GB2312, so the Chinese file name only matches when
                    // read with that encoding.
                    ReadOptions opt = new ReadOptions { Encoding = Encoding.GetEncoding("GB2312") };
                    using (ZipFile z = ZipFile.Read(zip, opt))
                    {
                        List<string> names = z.Entries.Select(e => e.FileName).OrderBy(n => n, StringComparer.Ordinal).ToList();
                        // Entry names are relative to the folder and use forward slashes. The .svn
                        // folder and Thumbs.db are absent.
                        Assert.Equal(new[] { "a.txt", "sub/b.txt", "sub/工程量清单.xml" }, names);
                    }
                }
            }
            finally
            {
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }
    }
}
