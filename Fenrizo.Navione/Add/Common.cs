/*
 * Holds process-wide settings for the add module as static properties: server address, user and
 * device identity, registration key, local file paths, and the server type. Every property except
 * UrlApiHead is a plain read/write pass-through to a private field initialised to an empty string
 * or a fixed default, so callers must assign values before reading them. UrlApiHead is built on
 * each read from UrlHead and Server. GetKCode sends a point's coordinates to a web service and
 * returns the first value of the JSON array in the reply, or "" on any failure.
 */
using System;
using Fenrizo.Navione.Baseinfo;
using Newtonsoft.Json;
using System.IO;
using System.Drawing;
using GarsaVex.NetWork;

namespace Fenrizo.Navione.Add
{
    public static class Common
    {
        private static string m_UrlHead = "";
        private static string m_UrlApiHead = "";
        private static string m_linkDeviceId = "";
        private static string m_UserId = "";
        private static string m_UserName = "";
        private static string m_sn = "";
        private static string m_asn = "";
        private static string m_binduid = "";
        private static string m_bindusername = "";
        private static string m_SOFTVER = "1.0.0.74";
        private static string m_Key = "";
        private static string m_AddressBookFilePath = "";
        private static string m_HistoryRouteFilePath = "";
        private static string m_CustomCameraFile = "";
        private static string m_RPParamsFile = "";
        private static string m_version = "";
        /// <summary>
        /// Defaults to "navione", so UrlApiHead appends the API query prefix unless Server is set
        /// to "kldjy".
        /// </summary>
        private static string m_Server = "navione";

        /// <summary>
        /// 服务器地址
        /// </summary>
        public static string UrlHead
        {
            get { return m_UrlHead; }
            set { m_UrlHead = value; }
        }
        /// <summary>
        /// API接口服务器地址
        /// </summary>
        public static string UrlApiHead
        {
            // Built from UrlHead and Server on each read. For example, with UrlHead "H" and Server
            // "navione" it returns "H?mod=pc_api&"; with Server "kldjy" it returns "H" unchanged.
            get 
            {
                if (Server == "kldjy")
                    return UrlHead;
                else
                    return UrlHead+"?mod=pc_api&";
            }
            set { m_UrlApiHead = value; }
        }
        /// <summary>
        /// 设备ID
        /// </summary>
        public static string linkDeviceId
        {
            get { return m_linkDeviceId; }
            set { m_linkDeviceId = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public static string UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        public static string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }
        /// <summary>
        /// 硬件编码1
        /// </summary>
        public static string sn
        {
            get { return m_sn; }
            set { m_sn = value; }
        }
        /// <summary>
        /// 硬件编码2
        /// </summary>
        public static string asn
        {
            get { return m_asn; }
            set { m_asn = value; }
        }
        /// <summary>
        /// 购买来源
        /// </summary>
        public static string binduid
        {
            get { return m_binduid; }
            set { m_binduid = value; }
        }
        /// <summary>
        /// 购买账号
        /// </summary>
        public static string bindusername
        {
            get { return m_bindusername; }
            set { m_bindusername = value; }
        }
        /// <summary>
        /// 版本号
        /// </summary>
        public static string SOFTVER
        {
            get { return m_SOFTVER; }
            set { m_SOFTVER = value; }
        }
        /// <summary>
        /// 注册码
        /// </summary>
        public static string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        /// <summary>
        /// 通信录文件路径
        /// </summary>
        public static string AddressBookFilePath
        {
            get { return m_AddressBookFilePath; }
            set { m_AddressBookFilePath = value; }
        }
        /// <summary>
        /// 足迹文件路径
        /// </summary>
        public static string HistoryRouteFilePath
        {
            get { return m_HistoryRouteFilePath; }
            set { m_HistoryRouteFilePath = value; }
        }
        /// <summary>
        /// 自定义电子眼文件（custom.cam）路径
        /// </summary>
        public static string CustomCameraFile
        {
            get { return m_CustomCameraFile; }
            set { m_CustomCameraFile = value; }
        }
        /// <summary>
        /// 寻路文件（RPParams.cfg）路径
        /// </summary>
        public static string RPParamsFile
        {
            get { return m_RPParamsFile; }
            set { m_RPParamsFile = value; }
        }
        /// <summary>
        /// 套装版本
        /// </summary>
        public static string version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        /// <summary>
        /// 服务器类型（navione,kldjy）
        /// </summary>
        public static string Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }

        #region kcode查询
        /// <summary>
        /// Returns "" when the request result is not positive, when no array appears in the reply,
        /// or when any exception is thrown, because the empty catch swallows errors.
        /// </summary>
        public static string GetKCode(Point point)
        {
            try
            {
                // X and Y are written with their default ToString and joined by the literal
                // separator in the string, forming the xy query parameter.
                String url = "http://kcode.example/kzservice/service/KCODE_SERVICE_PLACEHOLDER.php?xy=" + point.X.ToString() + "| " + point.Y.ToString();
                XmlRequest request = new XmlRequest();
                request.Url = url;
                ResultInfo ret = request.RequestWeb("");
                if (ret.Result > 0)
                {
                    JsonReader json = new JsonTextReader(new StringReader(ret.Message));
                    Boolean blTemp = false;
                    // Tokens are read in order. The first StartArray sets the flag, and the next
                    // token's Value is returned as text, so a reply body of [123,456] yields
                    // "123".
                    while (json.Read())
                    {
                        if ( json.TokenType.ToString() == "StartArray")
                            blTemp = true;
                        else if (blTemp)
                            return json.Value.ToString();
                        else if (json.TokenType.ToString() == "EndArray") break;
                    }
                }

            }
            catch { }
            return "";
        }
        #endregion
    }
}
