using System.Net;

namespace Fenrizo.Base.Update.Task
{
    public class TaskParameter
    {
    }

    /// <summary>
    /// Shared progress state for a copy or download. Speed and remaining time are derived from
    /// TotalLength, DoneBytes and LastTick.
    /// </summary>
    public class TaskProgressParameter
    {
        #region 固定属性
        /// <summary>
        /// 获取或设置下载或复制文件的总长度
        /// </summary>
        public long TotalLength { get; set; }

        /// <summary>
        /// 已传输的大小
        /// </summary>
        public long DoneBytes { get; set; }

        /// <summary>
        /// 最后一次读取的时间
        /// </summary>
        public long LastTick { get; set; }

        /// <summary>
        /// 复制完成剩余秒数
        /// </summary>
        public long CopySurplusSeconds { get; set; }

        /// <summary>
        /// 是否已取消
        /// </summary>
        public bool IsStop { get; set; }

        /// <summary>
        /// 获取或设置下载或复制速度（单位每秒）
        /// </summary>
        public double Speed { get; set; }

        #endregion
    }

    /// <summary>
    /// Adds HTTP download settings to the progress fields. Proxy and Cookies are optional.
    /// </summary>
    public class DownloadParameter2 : TaskProgressParameter
    {
        #region 固定属性
        /// <summary>
        /// 获取下载链接
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 获取或设置下载时使用的本地文件路径名
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 缓冲区大小
        /// </summary>
        public int CacheSize { get; set; }

        /// <summary>
        /// HTTP请求时使用的代理
        /// </summary>
        public WebProxy Proxy { get; set; }

        /// <summary>
        /// 点验证时使用的Cookies集合
        /// </summary>
        public CookieContainer Cookies { get; set; }

        /// <summary>
        /// 压缩文件下载完成是否自动解压
        /// </summary>
        public bool ExtractCache { get; set; }

        /// <summary>
        /// 获取或设置解压所使用的通配符
        /// </summary>
        public string ExtractCachePattern { get; set; }

        /// <summary>
        /// Referer
        /// </summary>
        public string Referer { get; set; }

        /// <summary>
        /// UserAgent
        /// </summary>
        public string UserAgent { get; set; }
       

        #endregion
    }
}
