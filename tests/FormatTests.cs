/*
 * Checks FormatUtils money and number formatting under the invariant culture, so the group
 * separator is a comma and the decimal mark is a point. The constructor saves the thread culture
 * before switching it, and Dispose restores it.
 */
using System;
using System.Globalization;
using System.Threading;
using Midevan.Sys.Common.Util;
using Midevan.Sys.Log;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 金额与数字格式化（FormatUtils），在不变区域性下运行
    /// </summary>
    public class FormatTests : IDisposable
    {
        private readonly CultureInfo savedCulture = Thread.CurrentThread.CurrentCulture;

        public FormatTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = savedCulture;
        }

        [Fact]
        public void FormatsMoneyAndNumbers()
        {
            Assert.Equal("1,234.50", FormatUtils.formateMoney("1234.5"));
            Assert.Equal("1,234.50", FormatUtils.formateMoney(1234.5));
            Assert.Equal("1,234.57", FormatUtils.FormatNumber("1234.567", 2));
        }

        [Fact]
        public void FormateMoney_EmptyAndZeroGiveZero_TextThrows()
        {
            // Empty text gives the same zero result as "0", while non-numeric text throws instead.
            Assert.Equal("0.00", FormatUtils.formateMoney(""));
            Assert.Equal("0.00", FormatUtils.formateMoney("0"));
            Assert.Equal("0.00", FormatUtils.formateMoney(0.0));
            Assert.Throws<FormatException>(() => FormatUtils.formateMoney("abc"));
        }

        [Fact]
        public void FormatNumber_RoundsToCount_EmptyGivesZero_BadTextLoggedAsZero()
        {
            Assert.Equal("3.142", FormatUtils.FormatNumber("3.14159", 3));
            Assert.Equal("1,234", FormatUtils.FormatNumber("1234.4", 0));
            // Empty input gives "0.00" with two decimals whatever count is passed, unlike the
            // "abc" case below, which honours the count.
            Assert.Equal("0.00", FormatUtils.FormatNumber("", 3));
            // 无法解析的文本写入日志，再按 0 格式化
            OutputLog.InitLogger();
            Assert.Equal("0.000", FormatUtils.FormatNumber("abc", 3));
        }

        [Fact]
        public void FormateRMBMoney_ZeroFenOnlyAndOverflow()
        {
            Assert.Equal("零元整", FormatUtils.formateRMBMoney(""));
            Assert.Equal("伍分", FormatUtils.formateRMBMoney(0.05m));
            // An amount of 10^13 is beyond the supported range and gives the overflow text.
            Assert.Equal("溢出", FormatUtils.formateRMBMoney(10000000000000m));
        }
    }
}
