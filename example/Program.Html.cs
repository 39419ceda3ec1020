using System;

namespace Example
{
    partial class Program
    {
        static int Html(string[] args) { throw new NotImplementedException(); }
    }
}
