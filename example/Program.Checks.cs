using System;

namespace Example
{
    partial class Program
    {
        static int Compare(string[] args) { throw new NotImplementedException(); }
        static int CheckBid(string[] args) { throw new NotImplementedException(); }
        static int CheckKzj(string[] args) { throw new NotImplementedException(); }
        static int CheckQd(string[] args) { throw new NotImplementedException(); }
    }
}
