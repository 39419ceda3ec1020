using System;
using System.IO;
using System.Linq;
using System.Xml;
using QdPDFOcx;
using Xunit;

namespace Tests
{
    public class QdPdfTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "QdPdfTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public QdPdfTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "pdf", name);
        }

        [Fact]
        public void CheckZBBill_DuplicateQdbm_TrueAndErrorXmlWritten()
        {
            string errXml = dir + "err.xml";

            Assert.True(new QdPDF().CheckZBBill(Data("zb-bad.xml"), errXml));

            XmlDocument errors = new XmlDocument();
            errors.Load(errXml);
            Assert.Contains(errors.SelectNodes("//MyTable/Cause").Cast<XmlNode>(), n => n.InnerText == "单位工程 [01示例工程] 中分部分项项目编码 [010101001001]重复！重复个数：2");
        }

        [Fact]
        public void CheckZBBill_CleanBill_FalseAndNoFile()
        {
            string errXml = dir + "err.xml";

            Assert.False(new QdPDF().CheckZBBill(Data("zb-ok.xml"), errXml));

            Assert.False(File.Exists(errXml));
        }

        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        /// <summary>
        /// 脚本调用（IDispatch）可信，初始化数据（IPersistStream）可信，其他接口不支持
        /// </summary>
        [Theory]
        [InlineData("00020400-0000-0000-C000-000000000046", 0, 1)]
        [InlineData("00000109-0000-0000-C000-000000000046", 0, 2)]
        [InlineData("00000000-0000-0000-C000-000000000046", E_NOINTERFACE, -1)]
        public void GetInterfaceSafetyOptions_AnswersByInterface(string iid, int result, int enabled)
        {
            IObjectSafety safety = new QdPDF();
            Guid riid = new Guid(iid);
            int supported = 0;
            int enabledOptions = -1;

            Assert.Equal(result, safety.GetInterfaceSafetyOptions(ref riid, ref supported, ref enabledOptions));

            Assert.Equal(3, supported);
            Assert.Equal(enabled, enabledOptions);
        }

        /// <summary>
        /// 只接受与接口相符的安全选项
        /// </summary>
        [Theory]
        [InlineData("00020400-0000-0000-C000-000000000046", 1, 0)]
        [InlineData("00020400-0000-0000-C000-000000000046", 2, E_FAIL)]
        [InlineData("00000109-0000-0000-C000-000000000046", 2, 0)]
        [InlineData("00000000-0000-0000-C000-000000000046", 1, E_NOINTERFACE)]
        public void SetInterfaceSafetyOptions_AcceptsMatchingOption(string iid, int options, int result)
        {
            IObjectSafety safety = new QdPDF();
            Guid riid = new Guid(iid);

            Assert.Equal(result, safety.SetInterfaceSafetyOptions(ref riid, 3, options));
        }
    }
}
