/*
 * Gets the current time from daytime servers over TCP and returns it as text shifted by eight
 * hours. It also scrapes a web page to find the caller's public IP, city and network type.
 * getNetTime tries servers in a fixed shuffled order and parses the first reply that contains a
 * date and a time. GetIP fetches its page through getHtmlInfo, which uses GetEncoding to choose a
 * decoder from the response's charset, then reads the fields with a regular expression into the
 * nested IPAddress struct. Failures are mostly caught and turned into empty results rather than
 * thrown.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Text.RegularExpressions;
namespace GarsaVex.NetWork
{
    /// <summary>
    /// 网络时间（中时区）
    /// </summary>
    public class OBDAREXNet
    {
        /// <summary>
        /// 获取网络时间（项目中用到这个函数）
        /// </summary>
        /// <returns></returns>
        public static string getNetTime()
        {
            try
            {
                // Stays empty unless a reply parses, so callers get "" when no server answers
                // usefully.
                string strDateTime = "";
                // 授时NIST原子钟服务器IP/端口号 
                string[,] strServers = new string[14, 2];
                // This is the order in which the rows of strServers are tried. It has 13 entries
                // for a 14-row table, so row 13 is never reached.
                int[] nums = new int[] {3,2,4,8,5,12,11,9,10,0,1,7,6 };
                strServers[0, 0] = "time-a.nist.gov"; strServers[0, 1] = "129.6.15.28";
                strServers[1, 0] = "time-b.nist.gov"; strServers[1, 1] = "129.6.15.29";
                strServers[2, 0] = "time-a.timefreq.bldrdoc.gov"; strServers[2, 1] = "132.163.4.101";
                strServers[3, 0] = "time-b.timefreq.bldrdoc.gov"; strServers[3, 1] = "132.163.4.102";
                strServers[4, 0] = "time-c.timefreq.bldrdoc.gov"; strServers[4, 1] = "132.163.4.103";
                strServers[5, 0] = "utcnist.colorado.edu"; strServers[5, 1] = "128.138.140.44";
                strServers[6, 0] = "time.nist.gov"; strServers[6, 1] = "192.43.244.18";
                strServers[7, 0] = "time-nw.nist.gov"; strServers[7, 1] = "131.107.1.10";
                strServers[8, 0] = "nist1.symmetricom.com"; strServers[8, 1] = "69.25.96.13";
                strServers[9, 0] = "nist1-dc.glassey.com"; strServers[9, 1] = "216.200.93.8";
                strServers[10, 0] = "nist1-ny.glassey.com"; strServers[10, 1] = "208.184.49.9";
                strServers[11, 0] = "nist1-sj.glassey.com"; strServers[11, 1] = "207.126.98.204";
                strServers[12, 0] = "nist1.aol-ca.truetime.com"; strServers[12, 1] = "207.200.81.113";
                strServers[13, 0] = "nist1.aol-va.truetime.com"; strServers[13, 1] = "64.236.96.53";

                // Port 13 is the daytime protocol, where the server sends one line of text and
                // closes the connection.
                int iPort = 13;

                // 尝试连接到服务器，并获得时间和日期信息 
                string strHostIP;
                // A single read of up to 1024 bytes is taken as the whole reply, and the buffer is
                // reused on every attempt.
                Byte[] bDateTime = new Byte[1024];
                int iRead = 0;

                for (int i = 0; i < 13; i++)
                {
                    // Only the IP column is used, so no DNS lookup happens. The host-name column
                    // is descriptive.
                    strHostIP = strServers[nums[i], 1];

                    try
                    {
                        // 创建服务器的TCP连接 
                        TcpClient oConnection = new TcpClient();
                        oConnection.Connect(strHostIP, iPort);
                        NetworkStream nsStream = oConnection.GetStream();
                        // 读取主机发送的时间和日期信息 
                        iRead = nsStream.Read(bDateTime, 0, bDateTime.Length);
                        oConnection.Close();


                        char[] cSplits = { ' ' };
                        DateTime dtDateTime = new DateTime();
                        string _返回数据 = System.Text.Encoding.ASCII.GetString(bDateTime, 0, iRead);
                        string _日期 = "";
                        string _时间 = "";
                        // A NIST daytime line is space-separated, with the date in field 1 and the
                        // time in field 2, so fewer than three fields means the reply is unusable.
                        string[] items = _返回数据.Split(cSplits);

                        if (items.Length > 2)
                        {
                            _日期 = items[1];
                            _时间 = items[2];

                            // The reply time is UTC in two-digit-year form. For example,
                            // "12:30:00" parses and then becomes "20:30:00" after the next line
                            // adds eight hours.
                            dtDateTime = System.DateTime.ParseExact(_日期 + " " + _时间, "yy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                            dtDateTime = dtDateTime.AddHours(8);
                            // ToString() uses the current culture's format, so the text layout
                            // depends on the machine's settings.
                            strDateTime = dtDateTime.ToString();
                            break;
                        }
                        else
                        {
                            // This skips the i == 5 check below, so a short reply never ends the
                            // search.
                            continue;
                        }

                    }
                    catch (Exception)
                    {
                    }
                    // This is reached only after an exception, because the success path breaks and
                    // the short-reply path continues. A failure on the sixth server tried (row 12)
                    // stops the loop.
                    if (i == 5)
                    {
                        break;
                    }
                }

                return strDateTime;

            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// 获取网上IP信息
        /// </summary>
        /// <returns></returns>
        public static IPAddress GetIP()
        {
            // A default struct has all fields null, so the check below is always true on entry.
            IPAddress ipc = default(IPAddress);
            try
            {
                if ((ipc.ip == null) || (ipc.ip == ""))
                {
                    string content = getHtmlInfo("http://www.123cha.com/");
                    // Removing "&nbsp" leaves its trailing ';', which is why the pattern below
                    // expects semicolons where the page had spaces.
                    content = content.Replace("&nbsp", "");
                    content = content.Replace("+", "");
                    content = content.Replace("?", "");
                    string patten = "";
                    patten = "<span>;您的ip:[<a href=http://www.123cha.com/ip/q=[\\S\\s]*? target=_blank>([^>]*)</a>];来自:;;([^<]*)</span>";
                    System.Text.RegularExpressions.Match m = Regex.Match(content, patten, RegexOptions.IgnoreCase);
                    // Group 1 is the IP in the link text and group 2 is the area text. On a failed
                    // match both give "", so the fields end up empty.
                    string ip = (m.Groups[1].ToString() == null) ? "" : m.Groups[1].ToString();
                    string area = (m.Groups[2].ToString() == null) ? "" : m.Groups[2].ToString();
                    string city = "";
                    string nettype = "";
                    if (area.Length > 0)
                    {
                        if (area.Substring(area.Length - 1, 1) == ";")
                        {
                            area = area.Substring(0, area.Length - 1);
                        }
                        // The area is split at its last ';'. For example, "CityA;ISP;" is trimmed
                        // to "CityA;ISP", giving sPos 5, nettype "ISP" and city "CityA". With no
                        // ';' or only a leading one, the whole text becomes nettype.
                        int sPos = area.LastIndexOf(";");
                        if (sPos > 0)
                        {
                            nettype = area.Substring(sPos + 1, area.Length - (sPos + 1));
                            city = area.Substring(0, sPos);
                        }
                        else
                        {
                            nettype = area;
                        }
                    }

                    ipc.ip = ip.Trim();
                    ipc.nettype = nettype.Trim();
                    ipc.city = city.Trim();
                }
            }
            catch (Exception)
            {
                // On an exception, any field not yet set is made "" so callers never see null.
                if(ipc.ip==null) ipc.ip = "";
                if (ipc.nettype == null) ipc.nettype = "";
                if (ipc.city == null) ipc.city = "";
            }
            return ipc;
        }
        /// <summary>
        /// Returns the page body as a string, or "" for an empty URL or any request or read
        /// failure.
        /// </summary>
        public static string getHtmlInfo(string url)
        {
            string strResult = "";
            if (url.Equals(""))//url为空 
                return strResult = "";
            else
            {
                try
                {

                    HttpWebRequest _Request = (HttpWebRequest)WebRequest.Create(url);
                    _Request.Method = "GET";
                    _Request.UserAgent = "Opera/9.25 (Windows NT 6.0; U; en)";
                    HttpWebResponse _Resp = (HttpWebResponse)_Request.GetResponse();
                    // The charset from the headers decides the decoding, falling back to
                    // Encoding.Default.
                    Encoding encodings = GetEncoding(_Resp);//获得网页编码格式（可能与后面的解码格式不一致） 
                    using (Stream myStream = _Resp.GetResponseStream())
                    using (StreamReader sr = new StreamReader(myStream, encodings))//注意解码格式 
                    {
                        strResult = sr.ReadToEnd();
                    }
                }
                catch (Exception)
                {
                }
                return strResult;
            }
        }
        public static Encoding GetEncoding(HttpWebResponse response)
        {
            Encoding webEncoding = Encoding.Default;
            string _ContentType = null;
            string _Header = response.Headers["content-type"];
            string _Header1 = response.Headers["Content-Type"];
            string _Header2 = "";
            if (!string.IsNullOrEmpty(_Header)) _Header2 = _Header;
            // When both lookups return a value, the second one wins.
            if (!string.IsNullOrEmpty(_Header1)) _Header2 = _Header1;
            if (_Header2 != null)
            {
                int i = _Header2.IndexOf("charset=");
                if (i != -1)
                {
                    // The text after "charset=" is lowercased. For example, "text/html;
                    // charset=GBK" gives "gbk".
                    _ContentType = _Header2.ToLower().Substring(i + 8);
                }
            }


            // When no charset was found, _ContentType is still null. Encoding.GetEncoding then
            // throws, and the catch keeps Encoding.Default.
            if (_ContentType != "")
            {
                try
                {
                    webEncoding = Encoding.GetEncoding(_ContentType);
                }
                catch
                {

                }
            }
            return webEncoding;
        }
        /// <summary>
        /// This nested struct hides System.Net.IPAddress inside the class, so GetIP returns these
        /// three strings rather than a network address.
        /// </summary>
        public struct IPAddress
        {
           public string ip;
           public string city;
           public string nettype;
        }
    }
}
