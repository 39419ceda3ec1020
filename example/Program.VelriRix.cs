/*
 * Command handlers that create a new ComFunction for each call, pass it args[1] (and args[2] where
 * needed), and print its return value. Each exits with 0 whatever that value is.
 */
using System;
using VelriRix;

namespace Example
{
    partial class Program
    {
        /// <summary>encrypt 明文 密钥：打印 3DES 密文（Base64）</summary>
        static int Encrypt(string[] args)
        {
            Console.WriteLine(new ComFunction().GetEncrypt3DES(args[1], args[2]));
            return 0;
        }

        /// <summary>seals PDF文件：打印电子印章数（-1 文件不存在，-2 不能打开）</summary>
        static int Seals(string[] args)
        {
            Console.WriteLine(new ComFunction().GetGXSignCount(args[1]));
            return 0;
        }

        /// <summary>zip 目录 压缩文件：压缩目录，打印结果</summary>
        static int Zip(string[] args)
        {
            Console.WriteLine(new ComFunction().zipDir(args[1], args[2]));
            return 0;
        }
    }
}
