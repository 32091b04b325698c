/*
 * Static helpers that produce environment details as text: a resolved server address, machine and
 * OS details with process bitness, and whether the current Windows user is in the Administrators
 * role.
 */
using System;
using System.Management;
using System.Security;
using System.Net;
using System.Security.Principal;


namespace Fenrizo.Base.FileOperation.Util
{
    public class SysInfoUtil
    {
        public static string GetServerIP()
        {
            try
            {
                string IP = "";
                IPHostEntry ipe = new IPHostEntry();
                // Uses the first resolved address. A failed lookup returns an empty string, while
                // a lookup with no addresses still returns the label with an empty IP.
                ipe = Dns.GetHostEntry("navserver.example");
                if (ipe != null)
                    if (ipe.AddressList.Length > 0)
                        IP = ipe.AddressList[0].ToString();
                return "\r\n服务器IP：" + IP;
            }
            catch
            {
                return "";
            }

        }

        public static string GetSysInfo()
        {
            string sysInfo = "";
            try
            {
                sysInfo += "MachineName = " + System.Environment.MachineName + System.Environment.NewLine;
                sysInfo += "OSVersion = " + System.Environment.OSVersion.VersionString + System.Environment.NewLine;
                // IntPtr.Size is the process's pointer size, so a 32-bit process on 64-bit Windows
                // reports "32 bit mode".
                sysInfo += IntPtr.Size == 8 ? "64 bit mode" : IntPtr.Size == 4 ? "32 bit mode" : "unknown mode";
                sysInfo += System.Environment.NewLine;
            }
            catch
            {

            }
             
            return sysInfo;
        }

        public static bool IsAdministrator()
        {

            WindowsIdentity identity = WindowsIdentity.GetCurrent();
             
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            // Checks the current token, so under UAC an administrator running without elevation
            // gets false.
            return principal.IsInRole(WindowsBuiltInRole.Administrator); 

        }			 
         
    }
}
