/*
 * Fetches download settings from remote HTTP services and works out HTTP download addresses,
 * either from a torrent file on disk or by moving a BT URL onto an address prefix supplied by a
 * server. GetHttpUrl asks GetDownConfig for that prefix and falls back to GetHttpHead. Both
 * fetchers unpack the reply the same way: a two-digit length, a payload split around a
 * 32-character block, then DecodeBase64. getConfigInfo posts an XML body carrying tno and reads a
 * state value from the XML reply. Failures are logged through FileLog or swallowed, so callers get
 * null, an empty string or a default ResultInfo rather than an exception.
 */
using System;
using System.Linq;
using System.Text;
using Fenrizo.Base.FileOperation.Util;
using System.Xml;
using System.IO;
using System.Web;
using GarsaVex.NetWork;

namespace Fenrizo.Base.SeviceProxy
{
    public class DownConfig
    {
        /// <summary>
        /// 获取url连接,通过本地文件
        /// </summary>
        public static string GetHttpUrlFromTorrent(string torrentPath)
        {
            // Any exception is logged and turned into null, including one from reading the file or
            // parsing the length, or a length that runs past the end of the text.
            try
            {
                if (!File.Exists(torrentPath)) return null;
                string bturl = null;
                string btstr = File.ReadAllText(torrentPath);
                // The text is read as bencode: the key "url-list" must be followed by a string in
                // length:value form.
                int bti = btstr.IndexOf("url-list");
                if(bti == -1)
                {
                    FileLog.WriteLog("GetHttpUrl","没有获取到http地址：" + torrentPath);
                    return null;
                }
                bti += "url-list".Length;
                string strLen = null;
                while (true)
                {
                    string strd = btstr.Substring(bti, 1);
                    bti++;
                    if (strd == ":") break;
                    strLen += strd;
                }
                bturl = btstr.Substring(bti, Convert.ToInt32(strLen));
                return bturl;
            }
            catch(Exception ex)
            {
                FileLog.SaveLog(ex);
                return null;
            }
        }
        /// <summary>
        /// 获取Http地址
        /// </summary>
        public static string GetHttpUrl(string btUrl)
        {
            try
            {
                btUrl = btUrl.Trim();
                string url = GetDownConfig("gethead");
                if (string.IsNullOrEmpty(url))
                    url = DownConfig.GetHttpHead();
                string[] arr = btUrl.Split(new char[] { '/' });
                for (int i = 4; i < arr.Length; i++)
                {
                    if (i < arr.Length - 1)
                        url += arr[i] + "/";
                    else
                        url += arr[i].Substring(0, arr[i].Length - 8);
                }
                return url;
            }
            catch
            {
                // A null btUrl, or a last segment shorter than 8 characters, throws and ends up
                // here as an empty string.
                return "";
            }
        }
        /// <summary>
        /// 获取Http地址头
        /// </summary>
        public static string GetHttpHead()
        {
            try
            {
                XmlRequest xmlReq = new XmlRequest();
                xmlReq.Url = "http://update.example/pcliveupdate/getHead.php";
                // Posts an empty body to a fixed endpoint. A Result below 1, or any parse or
                // decode failure, gives an empty string.
                ResultInfo ri = xmlReq.RequestWeb("");
                //result
                string result = "";
                if (ri.Result < 1) return "";
                result = ri.Message;
                //去掉数据包前面的2位数字及后面的32位md5串，得到加密后的数据包
                int packageLength = int.Parse(result.Substring(0, 2));
                // Example: for "04abcd" followed by 32 characters and then "ef==", packageLength
                // is 4 and content becomes "abcdef==".
                string content = result.Substring(2, packageLength) + result.Substring(packageLength + 32 + 2, result.Length - packageLength - 2 - 32);
                content = DecodeBase64(Encoding.Default, content);
                return content;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="ac">接口</param>
        /// <returns>返回数据</returns>
        public static string GetDownConfig(string ac)
        {
           
            try
            {
                XmlRequest xmlReq = new XmlRequest();
                string url = "";
                // Only "gettrackerip" is rewritten to another action string before the URL is
                // built.
                if (ac == "gettrackerip")
                {
                    //延用老接口
                    ac = "getdownloadconfig&types=customPara";
                }
                url = ApiConfig.urlhead + ApiConfig.Pc_apiStr(ac);
                xmlReq.Url = url;
                ResultInfo ri = xmlReq.RequestWeb("");
                //result
                string result = "";
                if (ri.Result < 1) return "";
                result = ri.Message;
                //去掉数据包前面的2位数字及后面的32位md5串，得到加密后的数据包
                int packageLength = int.Parse(result.Substring(0, 2));
                string content = result.Substring(2, packageLength) + result.Substring(packageLength + 32 + 2, result.Length - packageLength - 2 - 32);
                content = DecodeBase64(Encoding.Default, content);
                return content;
            }
            catch
            {
                return "";
            }

        }
        /// <summary>
        /// 解码方法
        /// </summary>
        private static string DecodeBase64(Encoding encode, string result)
        {
            string decode = "";
            // Invalid Base64 throws here, outside the try, and reaches the caller; both callers
            // catch it and return an empty string.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                // If the bytes can't be read as text in the given encoding, the still-encoded
                // input is returned.
                decode = result;
            }
            return decode;
        }
        /// <summary>  
        /// 获取配置  
        /// </summary>  
        public static ResultInfo getConfigInfo(string url, string tno = "")
        {
            // The default (0, "0") is returned for an empty tno or url, a failed request, a
            // missing /root/data node, an empty state or any exception.
            ResultInfo re = new ResultInfo(0, "0");
            if(string.IsNullOrEmpty(tno) || string.IsNullOrEmpty(url))
                return re;
            try
            {
                StringBuilder bodyxml = new StringBuilder();
                bodyxml.Append("<?xml version='1.0' encoding='utf-8' ?>");
                bodyxml.Append("<root>");
                bodyxml.Append("<tno>" + tno + "</tno>");
                bodyxml.Append("<ver></ver>");
                bodyxml.Append("<ano></ano>");
                bodyxml.Append("</root>");
                string result = "";
                XmlRequest xmlReq = new XmlRequest();
                xmlReq.Url = url;
                //请求并返回值
                ResultInfo ri = xmlReq.RequestWeb(bodyxml.ToString());
                if (ri.Result < 1) return re;
                result = ri.Message;
                // The request and the raw reply are logged before the reply is checked, so empty
                // replies are logged too.
                FileLog.ReqLog("CheckTnoInfo", url, bodyxml.ToString(), result);
                // An empty reply is the only case that returns -100.
                if (string.IsNullOrEmpty(result)) { return new ResultInfo(-100,"返回XML出错"); }
                XmlDocument doc = new XmlDocument();
                // With a null XmlResolver, LoadXml does not fetch external resources referenced by
                // the reply.
                doc.XmlResolver = null;
                doc.LoadXml(result.Trim());
                XmlNode NameNode = doc.SelectSingleNode("/root/data");
                if (NameNode != null)
                {
                    try
                    {
                        // All four children must exist even though only state is used. A missing
                        // one makes SelectSingleNode return null, InnerText then throws, and the
                        // inner catch logs it before the default is returned.
                        string state = NameNode.SelectSingleNode("state").InnerText;
                        string strMark = NameNode.SelectSingleNode("mark").InnerText;
                        string strContent = NameNode.SelectSingleNode("content").InnerText;
                        string strTime = NameNode.SelectSingleNode("time").InnerText;
                        if (!string.IsNullOrEmpty(state))
                        {
                            return new ResultInfo(1,state);
                        }
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }
                }
            }
            catch(Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return re;
        }
    }
}
