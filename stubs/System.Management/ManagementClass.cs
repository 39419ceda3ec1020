// 替身：System.Management（WMI，Windows 的管理服务，本机没有；Mono 自带的同名程序集查询时抛 NotImplementedException）。
// 只有 ComputerInfo 与 CommonUtils.GetMachineKey 调用的成员，只认这两个 WMI 类，值都从本机读取：
// Win32_NetworkAdapterConfiguration：每个网卡一个对象（System.Net.NetworkInformation，同 WMI 不含回环），
//   IPEnabled（已启用且有 IPv4 地址）、MacAddress（"AA:BB:CC:DD:EE:FF"，无硬件地址时为 null）、
//   IPAddress（先 IPv4 后 IPv6，IPv6 不带 %区域；IPEnabled 为 false 时为 null）。
// Win32_Processor：/proc/cpuinfo 中每个处理器一个对象，ProcessorId 由该处理器的标识字段拼成：
//   x86 同 WMI 为 CPUID 1 的 EDX（由 flags 得出）接 EAX（由 cpu family/model/stepping 得出），16 位十六进制；
//   Arm 为 CPU implementer、variant、architecture、part、revision 依次相接（去掉 0x）；字段不全时为 null。
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    /// <summary>WMI 类：GetInstances 读出本机的各实例</summary>
    public class ManagementClass
    {
        private readonly string path;

        /// <summary>CPUID 1 的 EDX 各位在 /proc/cpuinfo flags 中的名称（下标即位号）</summary>
        private static readonly string[] EdxFlags = {
            "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", "", "sep", "mtrr", "pge", "mca", "cmov",
            "pat", "pse36", "pn", "clflush", "", "dts", "acpi", "mmx", "fxsr", "sse", "sse2", "ss", "ht", "tm", "ia64", "pbe" };

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            if (string.Equals(path, "Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(GetAdapters());
            if (string.Equals(path, "Win32_Processor", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(GetProcessors());
            throw new NotSupportedException("替身只提供 Win32_NetworkAdapterConfiguration 与 Win32_Processor：" + path);
        }

        private static List<ManagementObject> GetAdapters()
        {
            List<ManagementObject> list = new List<ManagementObject>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                List<string> ipv4 = new List<string>();
                List<string> ipv6 = new List<string>();
                foreach (UnicastIPAddressInformation ua in ni.GetIPProperties().UnicastAddresses)
                {
                    if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
                        ipv4.Add(ua.Address.ToString());
                    else if (ua.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        ipv6.Add(ua.Address.ToString().Split('%')[0]);
                }
                bool enabled = ni.OperationalStatus == OperationalStatus.Up && ipv4.Count > 0;
                ipv4.AddRange(ipv6);

                byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
                ManagementObject mo = new ManagementObject();
                mo.Properties.Add("IPEnabled", enabled);
                mo.Properties.Add("MacAddress", mac.Length == 0 ? null : BitConverter.ToString(mac).Replace("-", ":"));
                mo.Properties.Add("IPAddress", enabled ? ipv4.ToArray() : null);
                list.Add(mo);
            }
            return list;
        }

        private static List<ManagementObject> GetProcessors()
        {
            // 每个 "processor" 行开始一个处理器，其后各行属于它
            List<Dictionary<string, string>> cpus = new List<Dictionary<string, string>>();
            foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                string key = line.Substring(0, colon).Trim();
                if (key == "processor")
                    cpus.Add(new Dictionary<string, string>());
                if (cpus.Count > 0)
                    cpus[cpus.Count - 1][key] = line.Substring(colon + 1).Trim();
            }

            List<ManagementObject> list = new List<ManagementObject>();
            foreach (Dictionary<string, string> cpu in cpus)
            {
                ManagementObject mo = new ManagementObject();
                mo.Properties.Add("ProcessorId", GetProcessorId(cpu));
                list.Add(mo);
            }
            return list;
        }

        private static string GetProcessorId(Dictionary<string, string> cpu)
        {
            string flags, family, model, stepping;
            if (cpu.TryGetValue("flags", out flags) && cpu.TryGetValue("cpu family", out family)
                && cpu.TryGetValue("model", out model) && cpu.TryGetValue("stepping", out stepping))
            {
                HashSet<string> names = new HashSet<string>(flags.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                uint edx = 0;
                for (int i = 0; i < EdxFlags.Length; i++)
                {
                    if (names.Contains(EdxFlags[i]))
                        edx |= 1u << i;
                }
                // 签名：stepping、model 低 4 位、family（最多 0xF）、model 高 4 位、超出 0xF 的 family
                int f = int.Parse(family), m = int.Parse(model), s = int.Parse(stepping);
                uint eax = (uint)(s | (m & 0xF) << 4 | Math.Min(f, 0xF) << 8 | (m >> 4) << 16 | Math.Max(f - 0xF, 0) << 20);
                return edx.ToString("X8") + eax.ToString("X8");
            }

            string id = "";
            foreach (string key in new string[] { "CPU implementer", "CPU variant", "CPU architecture", "CPU part", "CPU revision" })
            {
                string value;
                if (!cpu.TryGetValue(key, out value))
                    return null;
                id += (value.StartsWith("0x") ? value.Substring(2) : value).ToUpperInvariant();
            }
            return id;
        }
    }

    /// <summary>GetInstances 的结果，foreach 逐个给出 ManagementObject</summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>一个 WMI 实例：按属性名取值</summary>
    public class ManagementObject
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();

        public object this[string propertyName]
        {
            get { return properties[propertyName].Value; }
        }

        public PropertyDataCollection Properties
        {
            get { return properties; }
        }
    }

    /// <summary>实例的属性（名称不分大小写，同 WMI）</summary>
    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string propertyName]
        {
            get { return items[propertyName]; }
        }

        internal void Add(string propertyName, object value)
        {
            items[propertyName] = new PropertyData(value);
        }
    }

    /// <summary>一个属性的值</summary>
    public class PropertyData
    {
        private readonly object value;

        internal PropertyData(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}
