/*
 * Compares ComputerInfo's MAC, IPv4, CPU and host-name readings, and CommonUtils.GetMachineKey,
 * with values the test reads itself from the .NET network APIs and /proc/cpuinfo. It therefore
 * runs only on a Linux host with at least one active interface. Each getter is called in a
 * single-value form and a list form, and both must return true with an empty message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Midevan.Sys.Common.Util;
using Xunit;

namespace Tests
{
    public class ComputerInfoTests
    {
        // 作业 24：本机标识（MAC、IP、CPU、主机名、GetMachineKey）
        [Fact]
        public void MachineIdentity_ComesFromThisMachine()
        {
            // The reference set is every non-loopback interface that is up and holds at least one
            // IPv4 address.
            List<NetworkInterface> up = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up
                    && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork))
                .ToList();
            // BitConverter.ToString gives upper-case hex byte pairs joined by dashes, the same
            // form macForm expects.
            List<string> macs = up.Select(n => BitConverter.ToString(n.GetPhysicalAddress().GetAddressBytes())).ToList();
            List<string> ips = up.SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(a => a.Address.ToString()).ToList();
            Assert.NotEmpty(up);
            Regex macForm = new Regex("^[0-9A-F]{2}(-[0-9A-F]{2}){5}$");

            string mac, ip, cpu, host, msg;
            List<string> macList, ipList, cpuList;
            Assert.True(ComputerInfo.GetComputerMacInfo(out mac, out msg));
            Assert.Equal("", msg);
            Assert.Matches(macForm, mac);
            Assert.Contains(mac, macs);
            Assert.True(ComputerInfo.GetComputerMacInfo(out macList, out msg));
            Assert.Equal("", msg);
            Assert.Equal(macs.Count, macList.Count);
            Assert.All(macList, m => Assert.Contains(m, macs));

            Assert.True(ComputerInfo.GetComputerIpInfo(out ip, out msg));
            Assert.Equal("", msg);
            Assert.Contains(ip, ips);
            Assert.True(ComputerInfo.GetComputerIpInfo(out ipList, out msg));
            Assert.Equal("", msg);
            // The list holds one address per interface, so its length equals the interface count
            // even when an interface has several addresses.
            Assert.Equal(up.Count, ipList.Count);
            Assert.All(ipList, i => Assert.Contains(i, ips));

            // Counts the "processor" lines, one per logical processor.
            int processors = File.ReadAllLines("/proc/cpuinfo").Count(l => Regex.IsMatch(l, @"^processor\s*:"));
            Assert.True(ComputerInfo.GetComputerCpuInfo(out cpu, out msg));
            Assert.Equal("", msg);
            Assert.NotEmpty(cpu);
            Assert.True(ComputerInfo.GetComputerCpuInfo(out cpuList, out msg));
            Assert.Equal("", msg);
            Assert.Equal(processors, cpuList.Count);
            // The single CPU value is the first entry of the list form.
            Assert.Equal(cpu, cpuList[0]);

            Assert.True(ComputerInfo.GetHostName(out host, out msg));
            Assert.Equal("", msg);
            // The host name is compared without regard to case.
            Assert.Equal(Environment.MachineName, host, ignoreCase: true);

            string key = CommonUtils.GetMachineKey();
            // The machine key must be one of the interface MAC addresses, in the same dashed form.
            Assert.Matches(macForm, key);
            Assert.Contains(key, macs);
        }
    }
}
