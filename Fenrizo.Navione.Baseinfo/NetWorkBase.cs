/*
 * Sends a local file to a server as one multipart/form-data POST, and fetches a remote file into a
 * local one. UpLoadFile streams the file in 4 KB chunks with request buffering off and raises
 * UploadFile after each chunk. It returns 1 only when the server's XML reply holds "1" at a fixed
 * node path, and 0 otherwise. DownFile forms the address by appending the URL-encoded path to a
 * base URL, reads the whole response stream and appends it to the local file.
 */
using System;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using pcNaviOne;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 网络基础
    /// </summary>
    public static class NetWorkBase
    {
        /// <summary>
        /// 上传文件的进度事件
        /// </summary>
        public static event EventUploadFile UploadFile; 

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="url">要上传到的网络地址</param>
        /// <param name="fileNamePath">要上传的文件地址</param>
        /// <param name="saveName">要存储在网络上的文件名称</param>
        /// <returns></returns>
        public static int UpLoadFile(string url, string fileNamePath,string saveName)
        {
            // 0 is returned for every failure, whether it happens before the request is built (a
            // missing file or a bad URL) or during the transfer. Only the inner catch logs the
            // error.
            int nFlag = 0;
            try
            {
                FileStream fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);

                //时间戳
                string strBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
                //边界符
                byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + strBoundary + "\r\n");

                //请求头部信息
                StringBuilder sb = new StringBuilder();
                // Part header: a boundary line, a Content-Disposition naming the form field "file"
                // with saveName as its file name, an octet-stream Content-Type and a blank line.
                // The raw file bytes follow it.
                sb.Append("--");
                sb.Append(strBoundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("file");
                sb.Append("\"; filename=\"");
                sb.Append(saveName);
                sb.Append("\"");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");
                string strPostHeader = sb.ToString();
                // Encoded as UTF-8 so that a non-ASCII saveName survives, and its byte count, not
                // its character count, goes into ContentLength.
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(strPostHeader);

                // 根据uri创建HttpWebRequest对象 
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(new Uri(url));

                httpReq.Method = "POST";

                //对发送的数据不使用缓存
                httpReq.AllowWriteStreamBuffering = false;
                // With Expect: 100-continue turned off, the body goes out without waiting for an
                // interim reply from the server.
                httpReq.ServicePoint.Expect100Continue = false;
                //设置获得响应的超时时间（300秒）
                httpReq.Timeout = 300000;

                // This boundary must match the one in the part header and in boundaryBytes, and
                // all three are built from strBoundary.
                httpReq.ContentType = "multipart/form-data; boundary=" + strBoundary;

                // With write buffering off, the request must know its exact length before sending,
                // so the length is the sum of the header, file and closing-boundary bytes.
                // Example: a 10,000-byte file, a 150-byte header and a 31-byte boundary give
                // 10,181.
                long length = fs.Length + postHeaderBytes.Length + boundaryBytes.Length;
                long fileLength = fs.Length;
                httpReq.ContentLength = length;

                try
                {
                    //每次上传4k
                    int bufferLength = 4096;
                    //每次上传4k
                    byte[] buffer = new byte[bufferLength];

                    long nTotalData = 0;
                    DateTime curDateTime = DateTime.Now;

                    ////每次上传4k
                    int size = r.Read(buffer, 0, bufferLength);

                    // The first chunk is read before the stream is opened, so an empty file sends
                    // only the header and the closing boundary.
                    Stream postStream = httpReq.GetRequestStream();

                    //发送请求头部消息
                    postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                    while (size > 0)
                    {
                        postStream.Write(buffer, 0, size);
                        nTotalData = nTotalData + size;

                        TimeSpan runTime = DateTime.Now - curDateTime;
                        double dbSpeed = (double)runTime.TotalSeconds;
                        // The arguments are, in order: seconds since sending began, KB sent per
                        // second, file length, file bytes sent so far, and percent of the whole
                        // body length. Example: 4,096 bytes of a 10,181-byte body gives about
                        // 40.2.
                        if (UploadFile!=null) UploadFile(dbSpeed, (nTotalData / 1024) / dbSpeed, fileLength, nTotalData, Convert.ToDouble((nTotalData * 100.0) / length));  

                        size = r.Read(buffer, 0, bufferLength);
                    }

                    //添加尾部边界符
                    postStream.Write(boundaryBytes, 0, boundaryBytes.Length);
                    postStream.Close();

                    //获取服务器端的响应
                    WebResponse webRespon = httpReq.GetResponse();
                    Stream s = webRespon.GetResponseStream();
                    if (s != null)
                    {
                        StreamReader sr = new StreamReader(s, Encoding.GetEncoding("utf-8"));
                        //读取服务器端返回的消息
                        String sReturnString = sr.ReadToEnd();
                        XmlDocument document = new XmlDocument();
                        // With no resolver, external entities and DTDs that the reply refers to
                        // are not fetched.
                        document.XmlResolver = null;
                        document.LoadXml(sReturnString);
                        webRespon.Close();
                        s.Close();
                        sr.Close();
                        // Reads the text of the first grandchild of the second top-level node,
                        // where index 1 skips a leading node such as the XML declaration. A reply
                        // without that shape throws, and the catch turns that into 0.
                        if (document.ChildNodes[1].ChildNodes[0].ChildNodes[0].InnerText == "1")
                        {
                            nFlag = 1;
                        }
                        else
                        {
                            nFlag = 0;
                        }
                    }
                    else
                    {
                        nFlag = 0;
                    }
                }
                catch (Exception error)
                {
                    NavioneError.SaveLog("Common->upLoadAddress", "星途", "上传文件" + error.Message + error.Source + error.StackTrace, error);
                    nFlag = 0;
                }
                finally
                {
                    // Runs on every path out of the inner try, releasing the request, the file and
                    // its reader.
                    httpReq.Abort();
                    fs.Close();
                    r.Close();
                }
                return nFlag;
            }
            catch
            {
                return nFlag;
            }
        }
        /// <summary>
        /// 网络下载，把下载的内容追加写入本地文件
        /// </summary>
        /// <param name="urladdress">文件网络地址</param>
        /// <param name="downAddress">下载文件物理路劲</param>
        /// <param name="localFile">保存到本地的文件路径</param>
        /// <returns>下载成功返回true，失败返回false</returns>
        public static bool DownFile(string urladdress, string downAddress, string localFile)
        {
            // Returns true once the bytes are appended. Any exception, including a stream too long
            // for an int, gives false.
            try
            {
                GarsaVex.NetWork.obdarexWebClient webClient = new GarsaVex.NetWork.obdarexWebClient();

                ////下载地址进行编码
                string dourl = System.Web.HttpUtility.UrlEncode(downAddress);

                //网络地址
                string dataAddress = urladdress + dourl;

                //把下载的内容读到流中
                System.IO.Stream stream = webClient.GetStream(dataAddress, "");


                ////文件流
                System.IO.FileStream fs = new System.IO.FileStream(localFile, System.IO.FileMode.Append);

                ////把流中收到的内容写到文件流中
                System.IO.BinaryReader b_stream = new System.IO.BinaryReader(stream);
                // Reads stream.Length bytes in one call. FileMode.Append adds them after any
                // existing content and creates the file if it is absent, so downloading twice to
                // the same path doubles the data.
                fs.Write(b_stream.ReadBytes(Convert.ToInt32(stream.Length)), 0, Convert.ToInt32(stream.Length));

                fs.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
