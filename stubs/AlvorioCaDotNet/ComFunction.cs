// 替身：AlvorioCaDotNet（CA 厂商库）。编译用骨架，待补全。
using System;

namespace AlvorioCaDotNet
{
    public class ComFunction
    {
        public static string Encrypt3DES(string text, string key) { throw new NotImplementedException(); }
    }
}
