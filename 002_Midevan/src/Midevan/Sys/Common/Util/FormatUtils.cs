/*
 * Turns numeric text and values into display strings: grouped amounts with a fixed number of
 * decimals, and amounts written in Chinese capital numerals with 元/角/分 units.
 * formateRMBMoney(string) parses its input and forwards it to the decimal overload. The
 * formateMoney pair repeats the same logic for text and for double input.
 */
using System;
using System.Linq;
using Midevan.Sys.Log;

namespace Midevan.Sys.Common.Util
{
    /// <summary>
    /// 格式化数据工具类
    /// </summary>
    public class FormatUtils
    {
        /// <summary>
        /// 格式化人民币金额的数据
        /// </summary>
        /// <param name="money"></param>
        public static string formateRMBMoney(string money)
        {
            try
            {
                // Null or empty input is treated as zero, so it comes back as 零元整; text that
                // Convert.ToDecimal cannot parse reaches the caller as an exception.
                if (string.IsNullOrEmpty(money))
                {
                    money = "0";
                }
                decimal moneyDecimal = Convert.ToDecimal(money);
                return formateRMBMoney(moneyDecimal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 格式化金额
        /// </summary>
        /// <param name="money"></param>
        public static string formateMoney(string param)
        {
            // Empty input and zero both give 0.00; other text goes through double.Parse, which
            // throws on non-numeric input.
            string result = "0.00";
            if (!string.IsNullOrEmpty(param))
            {
                double money = double.Parse(param);
                if (!money.Equals(0))
                {
                    // N2 adds culture group separators and two decimals, e.g. 1234.5 becomes
                    // 1,234.50 under a culture using those separators. The dot check appends .00
                    // only when the result lacks a dot.
                    result = string.Format("{0:N2}", money);
                    if (!result.Contains("."))
                    {
                        result += ".00";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 格式化金额
        /// </summary>
        /// <param name="money"></param>
        public static string formateMoney(double param)
        {
            string result = "0.00";
            if (!param.Equals(0))
            {
                result = string.Format("{0:N2}", param);
                if (!result.Contains("."))
                {
                    result += ".00";
                }
            }
            return result;
        }

        /// <summary>
        /// 格式化人民币金额的数据
        /// </summary>
        /// <param name="money"></param>
        public static string formateRMBMoney(decimal money)
        {
            //定义大写金额中的字符数组
            string shuWei = "零壹贰叁肆伍陆柒捌玖";
            // weiShu holds a unit for each of the 15 possible digit positions, from the highest 万
            // down to 分. It is later cut from the left so its length matches the digit count.
            string weiShu = "万仟佰拾亿仟佰拾万仟佰拾元角分";
            string jinE = "";
            string series = "";
            string result = "";
            int length;
            string shubol = "";
            string dw = "";
            int flagLing = 0;

            //取绝对值后保留两位小数
            money = Math.Round(Math.Abs(money), 2);

            //将money*100转成long型
            series = ((long)(money * 100)).ToString();
            // The amount is taken in cents: after rounding to two places the sign is dropped and
            // money*100 becomes a whole-number string, so 1005.50 gives 100550 with length 6.
            length = series.Length;
            //最大15位有效数字，超过则不合法
            if (length > 15)
            {
                // Amounts needing more than 15 digits of cents have no unit left in weiShu and
                // return 溢出.
                return "溢出";
            }

            //定义大写抢金额的长度，相对应下面第一个循环的移位数
            weiShu = weiShu.Substring(15 - length);
            // Trace for 100550: weiShu becomes 仟佰拾元角分. The 1 gives 壹仟, and the two zeros add
            // nothing and raise flagLing to 2. The 5 at the 元 position becomes 零伍元, the next 5
            // gives 伍角, and the final 0 appends 整. The result is 壹仟零伍元伍角整.
            for (int i = 0; i < length; i++)
            {
                jinE = series.Substring(i, 1);  //截取金额字符串
                int jinEZS = Convert.ToInt32(jinE); //金额的整数部分
                //每4位加一单位（万仟佰拾），每8位加两单位（亿万仟佰拾），万位加'元'，除了个位数，个位数之外的其他位数后面还应加'拾','佰','仟'
                if (i != (length - 3) && i != (length - 7) && i != (length - 11) && i != (length - 15))
                {
                    if (jinE == "0")
                    {
                        shubol = "";
                        dw = "";
                        flagLing++;
                    }
                    else
                        if (jinE != "0" && flagLing != 0)
                        {
                            shubol = "零" + shuWei.Substring(jinEZS, 1);
                            dw = weiShu.Substring(i, 1);
                            flagLing = 0;
                        }
                        else
                        {
                            shubol = shuWei.Substring(jinEZS, 1);
                            dw = weiShu.Substring(i, 1);
                            flagLing = 0;
                        }
                }
                else
                {
                    if (jinE != "0" && flagLing != 0)
                    {
                        shubol = "零" + shuWei.Substring(jinEZS, 1);
                        dw = weiShu.Substring(i, 1);
                        flagLing = 0;
                    }
                    else
                        if (jinE != "0" && flagLing == 0)
                        {
                            shubol = shuWei.Substring(jinEZS, 1);
                            dw = weiShu.Substring(i, 1);
                            flagLing = 0;
                        }
                        else
                            if (jinE == "0" && flagLing >= 3)
                            {
                                shubol = "";
                                dw = "";
                                flagLing++;
                            }
                            else
                            {
                                if (length >= 11)
                                {
                                    shubol = "";
                                    flagLing++;
                                }
                                else
                                {
                                    shubol = "";
                                    dw = weiShu.Substring(i, 1); flagLing++;
                                }
                            }
                }

                //亿万之间必须有'亿'，拾万之间加'万'，必须有'万'
                if (i == (length - 11) || i == (length - 3))
                {
                    dw = weiShu.Substring(i, 1);
                }
                result = result + shubol + dw;

                // A zero in the last (分) place appends 整.
                if (i == (length - 1) && jinE == "0")
                {
                    result = result + '整';
                }
            }

            // Zero, including any amount that rounds to zero, is replaced wholesale by 零元整.
            if (money == 0) { result = "零元整"; }

            return result;
        }

        public static string FormatNumber(string value, string type)
        {
            string result = "";

            return result;
        }

        /// <summary>
        /// 格式化数字，调用Math.round后格式化的
        /// </summary>
        /// <param name="param"></param>
        /// <param name="count">保留几位小树</param>
        /// <returns></returns>
        public static string FormatNumber(string param, int count)
        {
            // Null or empty input returns 0.00 whatever count is. Unparsable text is logged and
            // formatted as zero, e.g. abc with count 2 gives 0.00.
            string result = "0.00";
            if (!string.IsNullOrEmpty(param))
            {
                double num = 0;
                try
                {
                    num = double.Parse(param);
                }
                catch (Exception ex)
                {
                    OutputLog.WriteErrorMessage("", "", ex);
                }

                // Math.Round throws for count outside 0 to 15. The N format then pads to count
                // decimals, e.g. 3.14159 with 2 gives 3.14, and the padding loop only runs when
                // the formatted text lacks a dot.
                num = Math.Round(num, count);
                result = string.Format("{0:N" + count + "}", num);
                if (!result.Contains(".") && count > 0)
                {
                    result += ".";
                    for (int i = 0; i < count; i++)
                    {
                        result += "0";
                    }
                }
            }

            return result;
        }
    }
}
