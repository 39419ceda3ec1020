using System;

namespace Example
{
    partial class Program
    {
        static int Pdf(string[] args) { throw new NotImplementedException(); }
        static int Check(string[] args) { throw new NotImplementedException(); }
        static int Merge(string[] args) { throw new NotImplementedException(); }
    }
}
