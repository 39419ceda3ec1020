// 替身：AlvorioCaDotNet（CA 厂商库），只含 VelriRix 调用的 Encrypt3DES。
// 做法：密钥 = 密钥串 UTF-8 字节的 MD5（16 字节，双密钥 3DES），框架 TripleDES，
// ECB 模式（无 IV），PKCS7 填充；明文按 UTF-8 取字节，密文以 Base64 输出。
using System;
using System.Security.Cryptography;
using System.Text;

namespace AlvorioCaDotNet
{
    public class ComFunction
    {
        /// <summary>3DES 加密字符串，返回 Base64 密文</summary>
        public static string Encrypt3DES(string text, string key)
        {
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = MakeKey(key);
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                byte[] data = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform enc = des.CreateEncryptor())
                {
                    return Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }

        /// <summary>由密钥串得到 16 字节密钥（UTF-8 字节的 MD5）</summary>
        private static byte[] MakeKey(string key)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }
    }
}
