/*
 * Gathers facts about the host for the rest of the program: runtime version, machine and user
 * name, Windows version, network reachability, and MAC and IP addresses. Most values are worked
 * out on the first read of a static property and kept in a private static field, so later reads
 * return the cached value until a setter replaces it. NetworkState is the exception and runs a
 * fresh check on every read. The single MAC string comes first from the system ini cache and,
 * failing that, from the output of the getmac command, which is then written back to the ini. IP
 * addresses come from WMI adapter configurations, with adapters whose service name matches a
 * filter list left out.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Fenrizo.Base.FileOperation.Util;
using System.Diagnostics;

namespace Fenrizo.Base.FileOperation.Env
{
    public static class AppEnvironment
    {
        #region 属性
        /// <summary>
        /// Raised by CheckNetState with the result of every check, not only when the state differs
        /// from the previous one; handlers run synchronously on the thread that made the check.
        /// </summary>
        public static event NetworkAvailableChangeEvent OnNetworkAvailableChange;  // 网络连接状态发生改变

        private static string _DotNetVersion; //取得.NET Framework版本
        public static string DotNetVersion
        {
            get
            {
                // Filled on first read from Environment.Version, which is the common language
                // runtime version; a non-null value assigned through the setter takes its place.
                if (_DotNetVersion == null)
                    _DotNetVersion = Environment.Version.ToString();
                return _DotNetVersion;
            }
            set { _DotNetVersion = value; }
        }

        private static string _ManchineName; // 取得当前计算机的名称
        public static string ManchineName
        {
            get
            {
                // An empty value as well as null triggers a fresh DNS host-name lookup, so
                // assigning an empty string does not stick.
                if (String.IsNullOrEmpty(_ManchineName))
                    _ManchineName = Dns.GetHostName();
                return _ManchineName;
            }
            set { _ManchineName = value; }
        }

        public static string UserName
        {
            get
            {
                // Any exception while reading the user name yields the fixed text "UNKOWN" instead
                // of reaching the caller.
                try
                {
                    return Environment.UserName;
                }
                catch (Exception)
                {
                    return "UNKOWN";
                }
            }
        }

        // 取得网络访问状态
        public static NetState NetworkState
        {
            // Nothing is cached here: each read pings and fires OnNetworkAvailableChange, so a
            // read can block for up to about a second.
            get { return CheckNetState(); }
        }

        // 取得系统的运行平台
        public static OSSystemState OSSystemState
        {
            get
            {
                // 空 means "not yet detected"; CheckOSSystemState never returns it because it falls
                // back to Win95, so detection runs at most once per process.
                if (_OSSystemState == OSSystemState.空)
                {
                    _OSSystemState = CheckOSSystemState();
                }

                return _OSSystemState;
            }
        }
        private static OSSystemState _OSSystemState = OSSystemState.空;

        private static string _MacAddressStr;//Mac地址
        public static string MacAddressStr
        {
            get
            {
                // Sources in order: the value already held, then the Mac key from the system ini
                // cache, then the first address getmac prints, which is saved under section
                // install so later runs can skip the command.
                if (_MacAddressStr == null)
                {
                    //为了避免无网络环境的因素，存储一个mac到dat
                    string mac = SystemIniCacheManager.GetSystemIniStrConfigValue("Mac");
                    if (!String.IsNullOrEmpty(mac))
                    {
                        _MacAddressStr = mac;
                    }
                    else
                    {
                        List<string> maclist = AppEnvironment.GetMac();
                        if (maclist.Count > 0)
                            _MacAddressStr = maclist[0]; //默认只取一个
                        SystemIniCacheManager.IniWriteValue("install", "Mac", _MacAddressStr);
                    }

                }
                return _MacAddressStr;
            }
            set { _MacAddressStr = value; }
        }
        private static List<string> _MacAddress;//Mac地址
        public static List<string> MacAddress
        {
            get
            {
                if (_MacAddress == null)
                {
                    // Unlike MacAddressStr, this list bypasses the ini cache and comes straight
                    // from getmac on first read.
                    _MacAddress = AppEnvironment.GetMac();
                }
                return _MacAddress;
            }

        }

        private static string _IPAddressStr;//IP地址
        public static string IPAddressStr
        {
            get
            {
                if (_IPAddressStr == null)
                {
                    List<string> iplist = AppEnvironment.GetIP();
                    // Assigning through the setter fills the cache; if no address is found the
                    // field stays null and the next read queries WMI again.
                    if (iplist.Count > 0)
                        IPAddressStr = iplist[0]; //默认只取一个
                }
                return _IPAddressStr;
            }
            set { _IPAddressStr = value; }
        }

        private static List<string> _IPAddress;//IP地址
        public static List<string> IPAddress
        {
            get
            {
                if (_IPAddress == null)
                {
                    _IPAddress = GetIP();
                }
                return _IPAddress;
            }

        }

        #endregion

        #region 方法

        /// <summary>
        /// win7环境判断
        /// </summary>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public static bool IsWindows7OrHigher()
        {
            // Windows 7 is version 6.1, so any major above 6, or major 6 with minor 1 or more,
            // passes; for example 6.0 gives false and 10.0 gives true.
            if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1)) return true;
            return false;
        }

        /// <summary>
        /// 是否为vista环境判断
        /// </summary>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public static bool IsWindowsVista()
        {
            if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0) return true;
            return false;
        }

        /// <summary>
        /// 高于vista，包括win7
        /// </summary>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public static bool IsWindowsVistaOrHigher()
        {
            // Only the major number is checked, so every 6.x and 10.x version passes.
            if (Environment.OSVersion.Version.Major >= 6) return true;
            return false;
        }

        // 获取当前的网络连接状态
        [DllImport("wininet")]
        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// 检查当前是否可以访问网络
        /// </summary>
        /// <returns></returns>
        public static NetState CheckNetState()
        {
            // Three outcomes: 断网 when wininet reports no connection, 无网络访问 when the ping throws
            // or does not succeed, and 网络访问 otherwise. The ping can block the caller for about a second.
            NetState state = NetState.断网;
            int decription = 0;

            // The wininet flag only says some connection exists; reachability is then confirmed by
            // a single ping with a 1000 ms timeout.
            if (InternetGetConnectedState(out decription, 0))
            {   //网络断开状态下检测访问,断网此方法返回True
                try
                {
                    Ping ping = new Ping();
                    PingReply result = ping.Send("www.navi-service.example", 1000);  //完成ping操作,网络访问下有成功,返回;断网时,此方法超时
                    // Any status other than Success, such as TimedOut, maps to 无网络访问.
                    state = result.Status == IPStatus.Success ? NetState.网络访问 : NetState.无网络访问;
                }
                catch
                {
                    state = NetState.无网络访问;
                }
            }
            else
            {
                state = NetState.断网;
            }
            // Subscribers are told before the caller gets the state, and an exception thrown by a
            // handler leaves this method.
            if (OnNetworkAvailableChange != null) OnNetworkAvailableChange(new NetworkEventArgs(state));
            return state;
        }

        /// <summary>
        /// 检查系统平台
        /// </summary>
        /// <returns></returns>
        private static OSSystemState CheckOSSystemState()
        {
            // Win95 is the result for any platform or version the switch does not list; for
            // example major 10, or an unlisted 6.3, also reports Win95.
            OSSystemState _CurrentOS = OSSystemState.Win95;
            OperatingSystem os = Environment.OSVersion;

            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    switch (os.Version.Minor)
                    {
                        case 0: _CurrentOS = OSSystemState.Win95; break;
                        case 10: _CurrentOS = OSSystemState.Win98; break;
                        case 90: _CurrentOS = OSSystemState.WinMe; break;
                    }
                    break;
                case PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3: _CurrentOS = OSSystemState.WinNT35; break;
                        case 4: _CurrentOS = OSSystemState.WinNT40; break;
                        case 5:
                            switch (os.Version.Minor)
                            {
                                case 0: _CurrentOS = OSSystemState.Win2000; break;
                                case 1: _CurrentOS = OSSystemState.WinXp; break;
                                case 2: _CurrentOS = OSSystemState.Win2003; break;
                            }
                            break;
                        case 6:
                            switch (os.Version.Minor)
                            {
                                case 0: _CurrentOS = OSSystemState.WinVista; break;
                                case 1: _CurrentOS = OSSystemState.Win7; break;
                                case 2: _CurrentOS = OSSystemState.Win8; break;
                            }
                            break;
                    }
                    break;
            }
            return _CurrentOS;
        }

        // 取得机器的MAC地址和IP地址
        private static List<MacIpInfo> GetMacIPInfo()
        {
            List<MacIpInfo> list = new List<MacIpInfo>();

            List<string> ipAddressList = GetIP();

            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection mocs = mc.GetInstances();
            foreach (ManagementObject mo in mocs)
            {
                // IPEnabled is compared by its text form "True" rather than cast to bool.
                if (mo["IPEnabled"].ToString() == "True")  // 取出IP地址
                {
                    string[] sT = (string[])mo["IPAddress"];
                    foreach (string ipStr in sT)
                    {
                        if (ipAddressList.Find(s => s == ipStr) != null)
                        {
                            string mac = mo["MacAddress"].ToString();  // 取出MAC地址

                            MacIpInfo info = new MacIpInfo();
                            info.IP = ipStr;
                            info.Mac = mac;

                            if (list.Find(s => s.Mac == mac && s.IP == ipStr) == null)  // 防止有重复
                                list.Add(info);
                        }
                    }
                }
            }

            return list;
        }

        // 取得机器的Mac地址
        private static List<string> GetMac()
        {
            List<string> list = new List<string>();

            string cmd = "getmac";
            string results = CommonUtil.RunCMD(cmd);
            // The pattern takes six pairs of upper-case hex digits joined by '-', ':' or a literal
            // '|' (inside brackets the bar is not alternation); for example "00-1A-2B-3C-4D-5E"
            // matches.
            String macp = "[0-9A-F]{2}[-|:][0-9A-F]{2}[-|:][0-9A-F]{2}[-|:][0-9A-F]{2}[-|:][0-9A-F]{2}[-|:][0-9A-F]{2}"; //正则表达式
            Regex reg = new Regex(macp);
            MatchCollection mc = reg.Matches(results);//在字符串中匹配
            for (int i = 0; i < mc.Count; i++)
            {
                // Matches keep the order in which getmac prints them, so MacAddressStr takes the
                // first adapter listed.
                list.Add(mc[i].ToString());
            }
            return list;
        }

        //获取机器的IP地址
        public static List<string> GetIP()
        {
            // Collects every address, IPv4 and IPv6 alike, from IP-enabled adapters that pass the
            // service-name filter; the same address on two adapters is added twice.
            List<string> list = new List<string>();

            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject adapter in moc)
            {
                var n = adapter["ServiceName"] as string;

                if (!(bool)adapter["IPEnabled"])
                {
                    continue;
                }

                //过滤掉虚拟机的ip地址、Lan的ip地址
                if (n.ToLower().Contains("vmnetadapter") || n.ToLower().Contains("ppoe") || n.ToLower().Contains("bthpan") || n.ToLower().Contains("tapvpn") || n.ToLower().Contains("ndisip") || n.ToLower().Contains("sinforvnic"))
                {
                    continue;
                }


                Debug.Print(n);
                var addresses = adapter["IPAddress"] as string[];
                if (addresses != null)
                {
                    foreach (var ipAddress in addresses)
                    {
                        if (ipAddress != "0.0.0.0")
                        {
                            list.Add(ipAddress);
                        }
                    }
                }


                adapter.Dispose();
            }

            return list;

        }
        #endregion
    }

    /// <summary>
    /// Holds one IP and MAC pair built by GetMacIPInfo, where duplicates are found by comparing
    /// both fields rather than references.
    /// </summary>
    public class MacIpInfo
    {
        private string _IP;
        private string _Mac;

        public string IP { get { return _IP; } set { _IP = value; } }
        public string Mac { get { return _Mac; } set { _Mac = value; } }
    }
}
