/*
 * Reads machine identity data through WMI queries and DNS: network adapter MAC and IP addresses,
 * processor IDs and the host name. Every method follows one contract: it resets its outputs first
 * and catches any exception. On an exception it puts the message in outMessage and returns false
 * instead of throwing. Each query has a single-value form that stops at the first match and a list
 * form that collects every match. The forms share no state, so each call runs its own WMI query.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net;

namespace Midevan.Sys.Common.Util
{
	/// <summary>
	/// 获取电脑相关信息: IP,MAC,CpuID
	/// </summary>
	public class ComputerInfo
	{
        #region 获取电脑信息放入key相关方法
        /// <summary>
        /// Collects the MAC of every adapter whose IPEnabled is true, with colons swapped for
        /// dashes, e.g. 00:1A:2B:3C:4D:5E becomes 00-1A-2B-3C-4D-5E. If an exception stops the
        /// loop, entries added before it stay in the list while the method returns false.
        /// </summary>
        public static bool GetComputerMacInfo(out List<string> outMacList, out string outMessage)
        { 
            bool bIsSucceed = true;
            outMacList = new List<string>();
            outMessage = "";

            try
            {
                // 初始化                
                ManagementClass oMc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection oMoc = oMc.GetInstances();
                string sMAC = "";

                foreach (ManagementObject oMo in oMoc)
                {
                    // IPEnabled is read as text and parsed; a missing value makes ToString throw,
                    // which lands in the catch.
                    if (bool.Parse(oMo["IPEnabled"].ToString()))// 判断是否获取Mac地址
                    {
                        sMAC = oMo["MacAddress"].ToString().Trim();
                        // Adapters with an empty MAC are skipped rather than added as blank
                        // entries.
                        if (!string.IsNullOrEmpty(sMAC))
                        { 
                            outMacList.Add(sMAC.Replace(":", "-"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        }

        /// <summary>
        /// Returns the first IP-enabled adapter's non-empty MAC in the same dashed form, in WMI
        /// enumeration order. If no adapter qualifies, the output stays empty and the method still
        /// returns true.
        /// </summary>
        public static bool GetComputerMacInfo(out string outMacValue, out string outMessage)
        {
            bool bIsSucceed = true;
            outMacValue = "";
            outMessage = "";

            try
            {
                // 初始化                
                ManagementClass oMc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection oMoc = oMc.GetInstances();
                string sMAC = "";

                foreach (ManagementObject oMo in oMoc)
                {
                    if (bool.Parse(oMo["IPEnabled"].ToString()))// 判断是否获取Mac地址
                    {
                        sMAC = oMo["MacAddress"].ToString().Trim();
                        if (!string.IsNullOrEmpty(sMAC))
                        {
                            outMacValue = sMAC.Replace(":", "-");
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        }

        /// <summary>
        /// Takes the first entry of the IPAddress array of the first IP-enabled adapter found. If
        /// an enabled adapter has no address array, the cast or index throws, and the call reports
        /// failure.
        /// </summary>
        public static bool GetComputerIpInfo(out string outIpValue, out string outMessage)
        {
            bool bIsSucceed = true;
            outIpValue = "";
            outMessage = "";

            try
            {
                // 初始化                
                ManagementClass oMc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection oMoc = oMc.GetInstances();

                foreach (ManagementObject oMo in oMoc)
                {
                    if (bool.Parse(oMo["IPEnabled"].ToString()))// 判断网卡是否启用IP
                    {
                        outIpValue = ((string[])oMo["IPAddress"])[0];
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        }

        /// <summary>
        /// 获取所有网卡的IP
        /// </summary>
        /// <param name="outIpList"></param>
        /// <param name="outMessage"></param>
        /// <returns></returns>
        public static bool GetComputerIpInfo(out List<string> outIpList, out string outMessage)
        {
            bool bIsSucceed = true;
            outIpList = new List<string>();
            outMessage = "";

            try
            {
                // 初始化                
                ManagementClass oMc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection oMoc = oMc.GetInstances();

                foreach (ManagementObject oMo in oMoc)
                {
                    if (bool.Parse(oMo["IPEnabled"].ToString()))// 判断网卡是否启用IP
                    {
                        outIpList.Add(((string[])oMo["IPAddress"])[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        }

        /// <summary>
        /// Reads ProcessorId from the first Win32_Processor instance only; a null ProcessorId makes
        /// ToString throw and the call return false.
        /// </summary>
        public static bool GetComputerCpuInfo(out string outCpuIdValue, out string outMessage)
        {
            bool bIsSucceed = true;
            outCpuIdValue = "";
            outMessage = "";

            try
            {
                // 初始化                
                ManagementClass oMc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection oMoc = oMc.GetInstances();

                foreach (ManagementObject oMo in oMoc)
                {
                    outCpuIdValue = oMo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        }

        /// <summary>
        /// Gathers ProcessorId from every processor instance, one entry per instance, so equal IDs
        /// are kept as separate entries.
        /// </summary>
        public static bool GetComputerCpuInfo(out List<string> outCpuIdList, out string outMessage)
        {
            bool bIsSucceed = true;
            outCpuIdList = new List<string>();
            outMessage = "";

            try
            {
                // 初始化                
                ManagementClass oMc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection oMoc = oMc.GetInstances();

                foreach (ManagementObject oMo in oMoc)
                {
                    outCpuIdList.Add(oMo.Properties["ProcessorId"].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        }

        /// <summary>
        /// Asks Dns.GetHostName for the local machine name; no WMI query is made here.
        /// </summary>
        public static bool GetHostName(out string outHostName, out string outMessage)
        {
            bool bIsSucceed = true;
            outHostName = "";
            outMessage = "";

            try
            {
                outHostName = Dns.GetHostName();
            }
            catch (Exception ex)
            {
                outMessage = ex.Message;
                bIsSucceed = false;
            }

            return bIsSucceed;
        } 
        #endregion
    }
}
