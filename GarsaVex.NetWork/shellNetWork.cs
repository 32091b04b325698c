/*
 * Asks the update server about sub-version packs. GetNewVersionForSP appends its action and key to
 * the shared ApiUrl, posts an XML body and turns the XML reply into a list. Each of its failure
 * paths sets err and returns null. OrderOverForSP sends a GET to a URL the caller builds.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GarsaVex.NetWork
{
    /// <summary>
    /// 副版本升级的服务器调用
    /// </summary>
    public static class shellNetWork
    {
        /// <summary>
        /// 接口地址（urlhead?mod=pc_api&amp;）
        /// </summary>
        public static string ApiUrl = "";

        /// <summary>
        /// 获取设备可升级的副版本；失败时返回null，err为原因
        /// </summary>
        public static List<VersionSP> GetNewVersionForSP(string key, string version, string spVer, string cameraVer, ref string err)
        {
            try
            {
                XmlRequest xr = new XmlRequest();
                xr.Url = ApiUrl + "ac=getspversion&key=" + key;
                // Each value is XML-escaped, so a version containing < or & keeps the body well
                // formed; a null value gives an empty element.
                ResultInfo ri = xr.RequestWeb("<?xml version='1.0' encoding='utf-8' ?><root><version>" + System.Security.SecurityElement.Escape(version)
                    + "</version><spver>" + System.Security.SecurityElement.Escape(spVer) + "</spver><cameraver>" + System.Security.SecurityElement.Escape(cameraVer) + "</cameraver></root>");
                if (ri.Result < 1)
                {
                    err = ri.Message;
                    return null;
                }
                XmlDocument xd = new XmlDocument();
                // Clearing the resolver stops the parser from fetching external DTDs or entities
                // named in the reply.
                xd.XmlResolver = null;
                xd.LoadXml(ri.Message.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                // The first child of results holds the status and the second the server's message,
                // so a status of 0 with message "none" sets err to "none".
                if (node == null || node.ChildNodes[0].InnerText != "1")
                {
                    err = node == null ? "返回XML出错" : node.ChildNodes[1].InnerText;
                    return null;
                }
                List<VersionSP> list = new List<VersionSP>();
                foreach (XmlNode item in xd.SelectNodes("/root/sps/*"))
                {
                    // Enum.Parse is case-sensitive, and the alias names also parse, so a type of
                    // spike becomes hud and cameraver becomes camera. A missing child element or a
                    // bad number throws and lands in the catch.
                    list.Add(new VersionSP
                    {
                        Type = (VersionSP.spType)Enum.Parse(typeof(VersionSP.spType), item["type"].InnerText),
                        name = item["name"].InnerText,
                        spBtUrl = item["spbturl"].InnerText,
                        spSize = long.Parse(item["spsize"].InnerText),
                        SpVer = double.Parse(item["spver"].InnerText)
                    });
                }
                return list;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 通知服务器副版本升级完成
        /// </summary>
        public static bool OrderOverForSP(string url)
        {
            return new XmlRequest { Url = url }.RequestWeb("").Result >= 1;
        }
    }
}
