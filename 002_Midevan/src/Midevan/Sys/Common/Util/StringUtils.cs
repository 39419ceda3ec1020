/*
 * Compares two strings while ignoring spaces and line breaks, and treats null and empty as the
 * same value.
 */
using System;


namespace Midevan.Sys.Common.Util
{
    public class StringUtils
    {
        public static bool CompareTwoValue(string parmValue1, string parmValue2)
        {
            bool retValue = false;
            if (string.IsNullOrEmpty(parmValue1))
            {
                if (string.IsNullOrEmpty(parmValue2))
                {
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(parmValue2))
                {
                    retValue = false;
                }
                else
                {
                    // Both sides are stripped by ReplaceChar and then compared
                    // culture-sensitively, so "a b\r\n" and "ab" are equal.
                    if (ReplaceChar(parmValue1).CompareTo(ReplaceChar(parmValue2)) == 0)
                    {
                        retValue = true;
                    }
                    else
                    {
                        retValue = false;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// 对字符进行替换
        /// </summary>
        /// <param name="parmValue"></param>
        /// <returns></returns>
        public static string ReplaceChar(string parmValue)
        {
            // Removes ASCII spaces, CR, LF and the ideographic space U+3000 anywhere in the
            // string. Tabs and other whitespace remain. A null value throws.
            return parmValue.Replace(" ","").Replace("\r", "").Replace("\n", "").Replace("\u3000","");
        }
    }
}
