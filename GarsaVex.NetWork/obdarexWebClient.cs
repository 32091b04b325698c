/*
 * Fetches a URL's whole body into a seekable MemoryStream with a known Length; a non-empty post
 * string goes as a UTF-8 POST body.
 */
using System.IO;
using System.Net;
using System.Text;

namespace GarsaVex.NetWork
{
    /// <summary>
    /// 读取网址内容到内存流（可取Length）；post不为空时以POST发送
    /// </summary>
    public class obdarexWebClient : WebClient
    {
        public Stream GetStream(string url, string post)
        {
            byte[] data = string.IsNullOrEmpty(post) ? DownloadData(url) : UploadData(url, "POST", Encoding.UTF8.GetBytes(post));
            return new MemoryStream(data);
        }
    }
}
