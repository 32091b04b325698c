/*
 * Holds the settings and running state of one download as a plain mutable bag: source and target
 * locations, byte counts, a stop flag, read size, proxy, cookies, headers and content-extraction
 * options. Each property only reads or writes its backing field, with no checks, defaults or
 * synchronization, so callers must fill it and keep its values consistent.
 */
using System.Net;

namespace GarsaVex.NetWork
{
    public class DownloadParameter
    {
       /// <summary>
       /// 请求的URL
       /// </summary>
       private string url;
       public string Url
       {
           get { return url; }
           set { url = value; }
       }
       /// <summary>
       /// 下载存放路径
       /// </summary>
       private string filePath;
       public string FilePath
       {
           get { return filePath; }
           set { filePath = value; }
       }

       /// <summary>
       /// Neither count is checked against the other here and both start at 0, so TotalLength must
       /// be set before any progress derived from DoneBytes means anything.
       /// </summary>
       private long totalLength;
       public long TotalLength
       {
           get { return totalLength; }
           set { totalLength = value; }
       }

       private long doneBytes;
       public long DoneBytes
       {
           get { return doneBytes; }
           set { doneBytes = value; }
       }
       /// <summary>
       /// 最后计算时间
       /// </summary>
       private long lastTick;
       public long LastTick
       {
           get { return lastTick; }
           set { lastTick = value; }
       }
       /// <summary>
       /// 是否停止
       /// </summary>
       private bool isStop;
       /// <summary>
       /// A plain field with no locking or volatile marker, so this class itself gives no
       /// visibility guarantee when one thread sets it while another reads it.
       /// </summary>
       public bool IsStop
       {
           get { return isStop; }
           set { isStop = value; }
       }
       /// <summary>
       /// 每次读取到内存的Byte数
       /// </summary>
       private int cacheSize;
       /// <summary>
       /// Starts at 0 when not assigned; nothing here enforces a positive value.
       /// </summary>
       public int CacheSize
       {
           get { return cacheSize; }
           set { cacheSize = value; }
       }

       private WebProxy proxy;
       public WebProxy Proxy
       {
           get { return proxy; }
           set { proxy = value; }
       }

       private CookieContainer cookies;
       public CookieContainer Cookies
       {
           get { return cookies; }
           set { cookies = value; }
       }
       /// <summary>
       /// 是否从下载的文件中提取内容
       /// </summary>
       private bool extractCache;
       public bool ExtractCache
       {
           get { return extractCache; }
           set { extractCache = value; }
       }

       private string extractCachePattern;
       public string ExtractCachePattern
       {
           get { return extractCachePattern; }
           set { extractCachePattern = value; }
       }

       private string referer;
       public string Referer
       {
           get { return referer; }
           set { referer = value; }
       }

       private string userAgent;
       public string UserAgent
       {
           get { return userAgent; }
           set { userAgent = value; }
       }
   }
}
