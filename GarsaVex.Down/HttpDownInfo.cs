/*
 * Marks a download task as HTTP: the constructor sets DownType once the FTPDownInfo base is built,
 * and HttpDownloadParameter is a plain holder that stays null until assigned.
 */
using GarsaVex.NetWork;

namespace GarsaVex.Down
{
    /// <summary>
    /// HTTP下载：与FTP任务同样由分段下载器完成，进度另存于HttpDownloadParameter
    /// </summary>
    public class HttpDownInfo : FTPDownInfo
    {
        private DownloadParameter m_HttpDownloadParameter = null;

        public HttpDownInfo()
        {
            DownType = DownType.HTTP;
        }
        public DownloadParameter HttpDownloadParameter
        {
            get { return m_HttpDownloadParameter; }
            set { m_HttpDownloadParameter = value; }
        }
    }
}
