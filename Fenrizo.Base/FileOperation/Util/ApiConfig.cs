/*
 * Builds the server addresses and query strings that the client uses for its web APIs. The
 * environment is chosen from the Config/Server value in system.ini under the application base
 * directory: "88" selects the local host, "33" selects the test server, and any other value
 * selects production. Every environment-dependent property reads the ini file again on each
 * access, so a change to the file takes effect on the next call without a restart. The NavStr,
 * Pc_apiStr and CldpndStr builders return only the "?mod=..." query part, and callers join it to a
 * head from here.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GarsaVex.Control;
namespace Fenrizo.Base.FileOperation.Util
{
    public class ApiConfig : IConfig
    {

        #region test
        static string _test_urlhead = "http://test.navi.example/navapi/www/index.php"; // 测试域名
        static string _local_urlhead = "http://localhost/navapi/www/index.php"; // 本地地测试
        static string _urlhead = "http://api.navi.example/index.php";  //正式域名
        //API服务器配置文件变量
        public static bool isTestLocal
        {
            get
            {
                // Reads the ini on every call and compares the value exactly, so " 88" or an empty
                // value means production. A value cannot be both "88" and "33", so the two flags
                // never hold together.
                if (IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "Server") == "88")
                    return true;
                else
                    return false;
            }
        }
        public static bool isTestServer
        {
            get
            {
                //显示域名地址
                if (IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "Server") == "33")
                    return true;
                else
                    return false;
            }
        }

        static string _test_message_urlhead = "http://msgtest.navi.example/kmessage/api/";
        static string _message_urlhead = "http://msg.navi.example/kmessage/api/";

        //门店地址显示
        static string _test_address_urlhead = "http://test.navi.example/kz/web/map/app/getAddress.php"; // 测试域名
        static string _address_urlhead = "http://www.maps.example/kz/web/map/app/getAddress.php";  //正式域名
        static string _local_address_urlhead = "http://localhost/kz/web/map/app/getAddress.php"; // 本地域名

        /// <summary>
        /// Uses the same local, test and production order as urlhead, but selects the store-address
        /// page rather than the API entry point.
        /// </summary>
        public static string addressurlhead
        {
            get
            {
                if (isTestLocal)
                    return _local_address_urlhead;
                else if (isTestServer)
                    return _test_address_urlhead;
                else
                    return _address_urlhead;
            }
        }

        public static string urlhead
        {
            get
            {
                if (isTestLocal)
                    return _local_urlhead;
                else if (isTestServer)
                    return _test_urlhead;
                else
                    return _urlhead;
            }
        }


        /// <summary>
        /// Joins the environment's head to "?mod=pc_api" and a trailing "&amp;", so callers append
        /// only "name=value" pairs. For example, appending "ac=x" gives head +
        /// "?mod=pc_api&amp;ac=x". The production branch goes through urlhead, which reads the ini
        /// again and resolves to the production head.
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                if (isTestLocal)
                    return _local_urlhead + Pc_apiStr() + "&";
                else if (isTestServer)
                    return _test_urlhead + Pc_apiStr() + "&";
                else
                    return urlhead + Pc_apiStr() + "&";
            }
        }
        static string _test_message_key = "YOUR_TEST_MESSAGE_KEY";   //测试接口的加密秘钥
        static string _message_key = "YOUR_MESSAGE_KEY";

        /// <summary>
        /// Local mode and test mode both use the test message server, because there is no local
        /// message head.
        /// </summary>
        public static string MessageApiUrl
        {
            get
            {
                if (isTestLocal)
                    return _test_message_urlhead;
                else if (isTestServer)
                    return _test_message_urlhead;
                else
                    return _message_urlhead;
            }
        }

        /// <summary>
        /// Pairs with MessageApiUrl: whichever environment picks the test message host also picks
        /// the test key, so both always come from the same environment.
        /// </summary>
        public static string MessageKey
        {
            get
            {
                if (isTestLocal)
                    return _test_message_key;
                else if (isTestServer)
                    return _test_message_key;
                else
                    return _message_key;
            }
        }
        #endregion
        /// <summary>
        /// Returns a fixed host that does not depend on the Server setting, so images load from the
        /// same place in every environment.
        /// </summary>
        public static string ImageUrl
        {
            get
            {
                return "http://api.navi.example";
            }
        }

        /// <summary>
        /// Builds a query string for the nav module. For example, NavStr("shop", "list") gives
        /// "?mod=nav&amp;ctrl=shop&amp;ac=list". A null or empty ctrl leaves out the ctrl pair,
        /// while ac is left out only when it is null, so "" gives "&amp;ac=". Values are appended
        /// without URL encoding.
        /// </summary>
        public static string NavStr(string ctrl, string ac = null)
        {
            string ApiString = "?mod=nav";
            if (!string.IsNullOrEmpty(ctrl))
            {
                ApiString += "&ctrl=" + ctrl;
            }
            if (ac != null)
            {
                ApiString += "&ac=" + ac;
            }
            return ApiString;
        }


        /// <summary>
        /// Works the same way as NavStr but has no ctrl part. For example, Pc_apiStr() gives
        /// "?mod=pc_api" and Pc_apiStr("a") gives "?mod=pc_api&amp;ac=a".
        /// </summary>
        public static string Pc_apiStr(string ac = null)
        {
            string ApiString = "?mod=pc_api";
            if (ac != null)
            {
                ApiString += "&ac=" + ac;
            }
            return ApiString;
        }

        /// <summary>
        /// Builds a query string for the cldpnd module and follows the same rules as NavStr: an
        /// empty ctrl is skipped, and ac is skipped only when it is null.
        /// </summary>
        public static string CldpndStr(string ctrl, string ac = null)
        {
            string ApiString = "?mod=cldpnd";
            if (!string.IsNullOrEmpty(ctrl))
            {
                ApiString += "&ctrl=" + ctrl;
            }
            if (ac != null)
            {
                ApiString += "&ac=" + ac;
            }
            return ApiString;
        }
    }
}
