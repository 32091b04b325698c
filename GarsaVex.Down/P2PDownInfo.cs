/*
 * Describes one P2P download by adding a BT task handle, an upload rate, the local .torrent file
 * path and the network address where that torrent is shared.
 */
using System;

namespace GarsaVex.Down
{
    [Serializable]
    public class P2PDownInfo:BaseDownInfo
    {
        /// <summary>
        /// IntPtr.Zero marks that no task handle has been assigned yet.
        /// </summary>
        private IntPtr m_hDownloader = IntPtr.Zero;//BT任务句柄
        private double m_UpRate = 0;
        private string m_LocalbtFile = "";
        private string _httpUrlFile = "";//.torrent文件共享网络地址
        public P2PDownInfo()
        {
            // The base constructor has already set FTP, so this line switches the item to P2P.
            DownType = DownType.P2P;
        }
        public IntPtr hDownloader
        {
            get { return m_hDownloader; }
            set { m_hDownloader = value; }
        }
        public double UpRate
        {
            get { return m_UpRate; }
            set { m_UpRate = value; }
        }
        public string LocalBTFile
        {
            get { return m_LocalbtFile; }
            set { m_LocalbtFile = value; }
        }
        public string httpUrlFile
        {
            get { return _httpUrlFile; }
            set { _httpUrlFile = value; }
        }
    }
}
