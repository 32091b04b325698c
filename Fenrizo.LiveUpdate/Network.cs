/*
 * Asks the Windows WinINet library whether the machine reports an internet connection.
 */
using System.Runtime.InteropServices;

namespace Fenrizo.LiveUpdate
{
    /// <summary>
    /// 网络状态
    /// </summary>
    public static class Network
    {
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// 是否已连接网络
        /// </summary>
        public static bool GetNetworkState()
        {
            int flag;
            // The connection flags written to flag are ignored; only the boolean result is
            // returned.
            return InternetGetConnectedState(out flag, 0);
        }
    }
}
