/*
 * This interface ID is how callers find the interface, so the Guid must stay exactly as it is.
 * PreserveSig makes both methods return their HRESULT as an int instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace QdPDFOcx
{
    /// <summary>
    /// 浏览器询问控件是否可安全脚本调用、安全初始化的 COM 接口
    /// </summary>
    [ComVisible(true)]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions);

        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }
}
