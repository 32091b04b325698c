/*
 * Sends one HTTP request to Url and returns a ResultInfo. The static CodeName is shared by every
 * instance and encodes both the posted bytes and the reply text; an unknown name throws before the
 * try. A successful request gives Result 1 with the reply, and request or reply failures come back
 * as -1 with a message.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
// NaviUpdate compiles this file too: there ResultInfo is its own Fenrizo.LiveUpdate.ResultInfo.
using Fenrizo.LiveUpdate;

namespace GarsaVex.NetWork
{
    /// <summary>
    /// 请求服务器：正文为空时GET，否则以CodeName编码POST正文；返回Result 1和服务器回复，失败时负数和错误信息
    /// </summary>
    public partial class XmlRequest
    {
        /// <summary>
        /// 请求与回复的编码
        /// </summary>
        public static string CodeName = "UTF-8";

        public string Url { get; set; }

        public ResultInfo RequestWeb(string body)
        {
            return Request(body, "text/xml");
        }

        private ResultInfo Request(string body, string contentType)
        {
            Encoding encoding = Encoding.GetEncoding(CodeName);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                // Without a body the request keeps its default GET method.
                if (!string.IsNullOrEmpty(body))
                {
                    byte[] data = encoding.GetBytes(body);
                    request.Method = "POST";
                    request.ContentType = contentType;
                    // ContentLength counts encoded bytes, not characters: in UTF-8 the body "a=名"
                    // is 3 characters but 5 bytes.
                    request.ContentLength = data.Length;
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);
                }
                using (WebResponse response = request.GetResponse())
                    return new ResultInfo(1, ReadText(response, encoding));
            }
            catch (WebException ex)
            {
                // 服务器返回错误时，以其回复为错误信息
                string message = ex.Response == null ? "" : ReadText(ex.Response, encoding);
                // When the error reply has no body, the exception's own message is used instead.
                return new ResultInfo(-1, message == "" ? ex.Message : message);
            }
            catch (Exception ex)
            {
                return new ResultInfo(-1, ex.Message);
            }
        }

        private static string ReadText(WebResponse response, Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                return reader.ReadToEnd();
        }
    }
}
