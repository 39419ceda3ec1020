/*
 * Checks how QdReportBuilder and FormatUtils spell amounts in Chinese capitals, including zero and
 * negative input.
 */
using Midevan.Sys.Common.Util;
using NORMERIX.QdBusiness.NanJing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 金额的中文大写（QdReportBuilder.CurrToChnNum/StringToChnNum，FormatUtils.formateRMBMoney）
    /// </summary>
    public class ChineseAmountTests
    {
        [Fact]
        public void Amounts_InChineseCapitals()
        {
            QdReportBuilder builder = new QdReportBuilder();

            // Each digit of 12345.67 is written with its unit, and the fraction ends in 陆角柒分.
            Assert.Equal("壹万贰仟叁佰肆拾伍圆陆角柒分", builder.CurrToChnNum(12345.67));
            // The zero hundreds and tens in 1005 collapse into a single 零. With no fen, the result
            // stops at 伍角 and adds no 整.
            Assert.Equal("壹仟零伍圆伍角", builder.StringToChnNum("1005.5"));
            // formateRMBMoney writes 元 where CurrToChnNum writes 圆, and it adds 整 after the jiao.
            Assert.Equal("壹仟零伍元伍角整", FormatUtils.formateRMBMoney("1005.50"));
        }

        [Fact]
        public void CurrToChnNum_Zero()
        {
            Assert.Equal("零圆整", new QdReportBuilder().CurrToChnNum(0));
        }

        [Fact]
        public void CurrToChnNum_Negative()
        {
            Assert.Equal("负壹仟零伍圆伍角", new QdReportBuilder().CurrToChnNum(-1005.5));
        }
    }
}
