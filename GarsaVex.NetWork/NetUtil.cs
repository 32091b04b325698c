/*
 * Static helpers for HTTP fetching and URL-based naming. GetHtmlInfo issues a GET, decodes the
 * body with the charset picked by GetEncoding, and yields an empty string after logging any
 * failure through FileLog; GetIP builds on it and cuts fields out of the fetched text with
 * SubstringBetween. The naming helpers split a URL on '/' and '.', and GetTempFile places such a
 * name under FileLog.TempPath. IPAddress here is the local struct, which inside this namespace
 * takes precedence over System.Net.IPAddress.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Fenrizo.Base.FileOperation.Util;

namespace GarsaVex.NetWork
{
    public static class NetUtil
    {
        public static IPAddress GetIP()
        {
            // A new struct has null fields, so the fetch branch below runs; the catch replaces any
            // field still null with an empty string.
            IPAddress ipInfoFrom = new IPAddress();
            try
            {
                string ip = "";
                string area = "";
                string nettype = "";
                if (ipInfoFrom.ip == null || ipInfoFrom.ip == "")
                {
                    char[] removStr = new char[] { '[', ']' };
                    string strip = NetUtil.GetHtmlInfo("http://pv.sohu.com/cityjson");
                    // If a marker is absent, SubstringBetween throws and the catch takes over.
                    ip = SubstringBetween(strip, "cip\": \"", "\",");
                    area = SubstringBetween(strip, "cname\": \"", "\"}");
                    ipInfoFrom.ip = ip.Trim();
                    ipInfoFrom.nettype = nettype.Trim();
                    ipInfoFrom.city = area.Trim();
                }
            }
            catch (Exception err)
            {
                FileLog.SaveLog(err);
                if (ipInfoFrom.ip == null)
                    ipInfoFrom.ip = "";
                if (ipInfoFrom.nettype == null)
                    ipInfoFrom.nettype = "";
                if (ipInfoFrom.city == null)
                    ipInfoFrom.city = "";
            }
            return ipInfoFrom;
        }

        private static string SubstringBetween(string str, string leftstr, string rightstr)
        {
            // Example: for "x[A]y" with "[" and "]", left is 1 + 1 = 2, "]" is found at 3, and the
            // result is "A". The right marker is searched only from left onward.
            int left = str.IndexOf(leftstr) + leftstr.Length;
            string stepStr = str.Substring(left, str.IndexOf(rightstr, left) - left);
            return stepStr;
        }

        public static Encoding GetEncoding(HttpWebResponse response)
        {
            Encoding responseEncoding = Encoding.Default;
            string responseCharacterEncoding = null;
            string contentType1 = response.Headers["content-type"];
            string contentType2 = response.Headers["Content-Type"];
            string contentType = "";
            if (!string.IsNullOrEmpty(contentType1))
                contentType = contentType1;
            if (!string.IsNullOrEmpty(contentType2))
                contentType = contentType2;

            // look for charset
            if (contentType != null)
            {
                int contentTypeCharsetIndex = contentType.IndexOf("charset=");
                if (contentTypeCharsetIndex != -1)
                {
                    // Skipping 8 characters passes over "charset=", so the rest, lowercased, is
                    // taken as the encoding name.
                    responseCharacterEncoding = contentType.ToLower().Substring(contentTypeCharsetIndex + 8);
                }
            }

            if (responseCharacterEncoding != "")
            {
                // An unknown or unusable name is swallowed, leaving Encoding.Default.
                try
                {
                    responseEncoding = Encoding.GetEncoding(responseCharacterEncoding);
                }
                catch
                {

                }
            }
            return responseEncoding;
        }

        public static string GetHtmlInfo(string url)
        {
            string strResult = "";
            if (url.Equals(""))
                return strResult = "";
            // Failures are logged and an empty string returned, so callers cannot tell an error
            // from an empty body.
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
                myReq.Method = "GET";
                myReq.UserAgent = "Opera/9.25 (Windows NT 6.0; U; en)";
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();

                Encoding endeng = GetEncoding(HttpWResp);
                using (Stream myStream = HttpWResp.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(myStream, endeng))
                    {
                        strResult = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception err)
            {
                FileLog.SaveLog(err);
            }
            return strResult;
        }

        public static string GetPatternContent(string html, string reg, int groupN)
        {
            try
            {
                // Only the first match is used; with no match the group is unsuccessful and its
                // text is empty.
                string partern = Regex.Match(html, reg).Groups[groupN].ToString().Trim();
                return partern;
            }
            catch (Exception err)
            {
                FileLog.SaveLog(err);
                return "";
            }
        }

        public static string GetFileName(string url)
        {
            string sUrl = url;
            string[] array = sUrl.Split('/');
            string fileName = array[array.Length - 1];
            string[] filePath = fileName.Split('.');
            // Example: ".../123/file.apk" gives "123.apk"; only the text after the first dot of
            // the last segment is kept. No dot, or no '/', throws.
            string fileNameOutput = array[array.Length - 2] + "." + filePath[1];
            return fileNameOutput;
        }

        public static string GetFileName(string url, string varCode)
        {
            string sUrl = url;
            string[] array = sUrl.Split('/');
            string fileName = array[array.Length - 1];
            string[] filePath = fileName.Split('.');
            // Example: ".../file.apk" with varCode "7" gives "app_7.apk".
            string fileNameOutput = "app_" + varCode + "." + filePath[1];
            return fileNameOutput;
        }

        public static string Get1406Name(string downPath, string zipUrl)
        {
            string zipPath = Path.Combine(downPath, Path.GetFileName(zipUrl));
            FileInfo zipFileInfo = new FileInfo(zipPath);
            // Replace removes every occurrence of the extension text; "a.zip" gives "a".
            string strReturnFileName = zipFileInfo.Name.Replace(zipFileInfo.Extension, "");
            return strReturnFileName;
        }

        public static string GetTempFile(string url, bool bolApp = false)
        {
            string fileName;
            string[] array;
            string[] filePath;
            string tempPath = "";

            string sUrl = url;
            array = sUrl.Split('/');
            string sEle = array[array.Length - 1];
            filePath = sEle.Split('.');
            // Example: ".../x/y/z.apk" gives "x-y-z.apk" with bolApp, otherwise "y.apk".
            if (bolApp)
                fileName = array[array.Length - 3] + "-" + array[array.Length - 2] + "-" + filePath[0] + "." + filePath[1];
            else
                fileName = array[array.Length - 2] + "." + filePath[1];
            tempPath = Path.Combine(FileLog.TempPath, fileName);
            return tempPath;
        }
    }

    public struct IPAddress
    {
        public string ip;
        public string city;
        public string nettype;
    }
}
