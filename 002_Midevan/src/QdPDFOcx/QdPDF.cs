/*
 * A COM object for page script that exposes PDF export and tender-bill checking. Before either
 * action writes a file, every output path is confined to the local temp folder. Its IObjectSafety
 * methods report and accept per-interface safety options, keyed on the braced upper-case form of
 * the requested interface ID.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NORMERIX.QdBusiness.NanJing;

namespace QdPDFOcx
{
    [Guid("A9E034B7-9DA9-43D0-A7B7-E80420906A5B")]
    public class QdPDF : IObjectSafety
    {
        #region IObjectSafety
        /// <summary>
        /// Both flags are fixed to true, so the enabled option depends only on which interface
        /// group is asked about.
        /// </summary>
        bool IsSafeForScripting = true;
        bool IsSafeForInitializing = true;
        const string IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
        const string IID_IDispatchEx = "{A6EF9860-C720-11D0-9337-00A0C90DCAA9}";
        const string IID_IPersistStorage = "{0000010A-0000-0000-C000-000000000046}";
        const string IID_IPersistStream = "{00000109-0000-0000-C000-000000000046}";
        const string IID_IPersistPropertyBag = "{37D84F60-42CB-11CE-8135-00AA004BB851}";
        const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        const int S_OK = 0;
        const int E_FAIL = unchecked((int)0x80004005);
        const int E_NOINTERFACE = unchecked((int)0x80004002);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInterfaceSafetyOptions(ref Guid riid,
        ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            int rtn = E_FAIL;
            // The GUID is formatted as braced upper-case text so that it matches the IID string
            // constants exactly.
            string strCLSID = riid.ToString("B").ToUpper();
            // Both options are always reported as supported, even when E_NOINTERFACE is returned.
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;

            switch (strCLSID)
            {
                case IID_IDispatch:
                case IID_IDispatchEx:
                    rtn = S_OK;
                    pdwEnabledOptions = 0;
                    if (IsSafeForScripting)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                    break;

                case IID_IPersistStorage:
                case IID_IPersistStream:
                case IID_IPersistPropertyBag:
                    rtn = S_OK;
                    pdwEnabledOptions = 0;
                    if (IsSafeForInitializing)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
                    break;

                default:
                    rtn = E_NOINTERFACE;//改后的activeX 在IE8下脚本调用失败问题
                    break;
            }
            return rtn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            int rtn = E_FAIL;
            string strCLSID = riid.ToString("B").ToUpper();

            switch (strCLSID)
            {
                case IID_IDispatch:
                case IID_IDispatchEx:
                    // The masked request must equal the single flag for that group: asking for
                    // both flags on IDispatch gives 3, not 1, and returns E_FAIL.
                    if (((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_CALLER) && IsSafeForScripting)
                        rtn = S_OK;
                    break;

                case IID_IPersistStorage:
                case IID_IPersistStream:
                case IID_IPersistPropertyBag:
                    if (((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_DATA) && IsSafeForInitializing)
                        rtn = S_OK;
                    break;

                default:
                    rtn = E_NOINTERFACE;//改后的activeX 在IE8下脚本调用失败问题
                    break;
            }
            return rtn;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QdPDF()
        {
        }

        /// <summary>
        /// 清单xml文件转化为pdf文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertBillPDF(string strXml, string strPDFPath, string strTempDir, int bizType, string strOldXml)
        {
            // Both paths are checked before any work begins, so a rejected path throws before the
            // builder writes anything.
            CheckOutputPath(strPDFPath);
            CheckOutputPath(strTempDir);
            QdReportPdfBuilder builder = new QdReportPdfBuilder();
            builder.xmlPreFileName = strOldXml;
            // The temporary directory is handed on to MergePdf, which appends "Config.xml"
            // directly, so strTempDir must end with a separator.
            return builder.XmlToPdf(strXml, strPDFPath, strTempDir, bizType);
        }

        /// <summary>
        /// 检查招标清单，有错误时把错误写入xmlExpFile
        /// </summary>
        /// <returns>有错误时返回true</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckZBBill(string xmlFile, string xmlExpFile)
        {
            CheckOutputPath(xmlExpFile);
            CheckZBQd checker = new CheckZBQd(xmlFile);
            DataTable errorTable = new DataTable();
            // CheckXML replaces errorTable with its own result table through ref.
            bool isValid = checker.CheckXML(ref errorTable);
            if (!isValid)
            {
                errorTable.WriteXml(xmlExpFile);
            }
            // The result is inverted: true means errors were found and written to xmlExpFile.
            return !isValid;
        }

        /// <summary>
        /// 页面脚本给出的输出路径须在本机的临时文件夹内，否则拒绝写入
        /// </summary>
        private static void CheckOutputPath(string path)
        {
            // Both paths are resolved to full form and compared as a case-insensitive prefix, so a
            // path passes only if it starts with the full temp folder path.
            if (!Path.GetFullPath(path).StartsWith(Path.GetFullPath(Path.GetTempPath()), StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("输出路径不在临时文件夹内：" + path);
            }
        }
    }
}
