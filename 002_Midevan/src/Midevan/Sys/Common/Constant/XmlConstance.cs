/*
 * Collects fixed XML attribute and node names as static read-only strings, so code that reads or
 * writes XML can share one spelling instead of repeating literals.
 */
namespace Midevan.Sys.Common.Constant
{
    public class XmlConstance
    {
        /// <summary>
        /// Each attribute value equals the text after the AttributeName_ prefix; changing a value
        /// changes the string every user of that field sees.
        /// </summary>
        public static readonly string AttributeName_Mc = "Mc";
        public static readonly string AttributeName_Je = "Je";
        public static readonly string AttributeName_Xh = "Xh";
        public static readonly string AttributeName_Zgj = "Zgj";
        public static readonly string AttributeName_Dw = "Dw";
        public static readonly string AttributeName_Bz = "Bz";
        public static readonly string AttributeName_Clbh = "Clbh";
        public static readonly string AttributeName_Dj = "Dj";
        public static readonly string AttributeName_Gcnr = "Gcnr";
        public static readonly string AttributeName_Fl = "Fl";
        public static readonly string AttributeName_Sl = "Sl";
        public static readonly string AttributeName_Hj = "Hj";
        public static readonly string AttributeName_Ggxh = "Ggxh";
        public static readonly string AttributeName_Gycs = "Gycs";
        public static readonly string AttributeName_Cd = "Cd";

        /// <summary>
        /// Element names, kept apart from attribute names by the NodeName_ prefix.
        /// </summary>
        public static readonly string NodeName_ClzgMx = "ClzgMx";
        public static readonly string NodeName_QdBt = "QdBt";

        public static readonly string Space_One = "";
    }
}
