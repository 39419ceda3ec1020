using System;

namespace Example
{
    partial class Program
    {
        static int Encrypt(string[] args) { throw new NotImplementedException(); }
        static int Seals(string[] args) { throw new NotImplementedException(); }
        static int Zip(string[] args) { throw new NotImplementedException(); }
    }
}
