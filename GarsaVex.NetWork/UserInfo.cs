/*
 * Client for an XML-over-HTTP user service. Each request method builds a small XML body with
 * escaped values, posts it through XmlRequest to a caller-supplied URL, and reads fixed paths in
 * the XML reply. The bool methods collapse every failure into false. The ResultInfo methods return
 * 1 on success and 0 with the server's own text when a status node is not "1". They return -100
 * for a malformed reply or any exception, and pass XmlRequest's result back unchanged when it is
 * below 1. Among the request methods only Login changes the instance, and only Login uses
 * codeName; the constructor and Login both write the static XmlRequest.CodeName shared by all
 * requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Web;
using System.Runtime.InteropServices;
using System.Security;

namespace GarsaVex.NetWork
{
    public class UserInfo
    {
        /// <summary>
        /// Binds WinINet's InternetSetCookie, which stores cookie data for the given URL in the
        /// WinINet cookie store. SetLastError = true lets a false return be followed by
        /// Marshal.GetLastWin32Error. CharSet.Auto selects the wide-character entry point on
        /// Unicode Windows.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "InternetSetCookie", CallingConvention = CallingConvention.StdCall)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// This encoding name goes into Login's XML declaration and into XmlRequest.CodeName while
        /// Login's request runs. Every other method writes utf-8 literally and ignores it.
        /// </summary>
        private string _codeName = "UTF-8";

        public UserInfo()
        {
            // XmlRequest.CodeName is static, so constructing any UserInfo resets it for every
            // request to "UTF-8". Changing codeName later applies only while Login sends its request.
            XmlRequest.CodeName = _codeName;
        }

        /// <summary>
        /// Set this before calling Login. The constructor has already pushed the initial value, so
        /// a new value reaches no other request.
        /// </summary>
        public string codeName
        {
            get { return _codeName; }
            set { _codeName = value; }
        }

        /// <summary>
        /// Login fills id, username, key and imageurl from a successful reply. Until then id stays
        /// 0 and the strings stay empty. A Login that throws partway can leave the fields it
        /// already assigned updated.
        /// </summary>
        private int m_id = 0;
        private string m_username = "";
        private string m_password = "";
        private string m_imageurl = "";
        private string m_key = "";
        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }


        public string username
        {
            get { return m_username; }
            set { m_username = value; }
        }


        public string password
        {
            get { return m_password; }
            set { m_password = value; }
        }


        public string imageurl
        {
            get { return m_imageurl; }
            set { m_imageurl = value; }
        }


        /// <summary>
        /// Holds the URL-encoded form that Login stores, ready to append to a query string such as
        /// the one GetFreeTime builds.
        /// </summary>
        public string key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with entities, so a user
        /// value cannot close or open elements; for example, "a&lt;b&amp;c" becomes
        /// "a&amp;lt;b&amp;amp;c". A null value comes back null, and string concatenation then
        /// leaves the element empty.
        /// </summary>
        private static string XmlText(string value)
        {
            return SecurityElement.Escape(value);
        }

        #region 用户接口
        /// <summary>
        /// Sends username, password, email and tel. It returns true only when the reply's
        /// /root/result reads "1". A transport failure, an unparsable reply, a missing node or any
        /// exception all return false, so the caller cannot tell them apart.
        /// </summary>
        public bool RegisUserInfo(string url,string username, string password, string email, string mobile)
        {   
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<username>" + XmlText(username) + "</username>");
                newtb.Append("<password>" + XmlText(password) + "</password>");
                newtb.Append("<email>" + XmlText(email) + "</email>");
                newtb.Append("<tel>" + XmlText(mobile) + "</tel>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                // XmlRequest signals a failed request with Result below 1. The bool methods drop
                // its message and just return false.
                if (ri.Result < 1) return false;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // reply refers to.
                xmldoc.XmlResolver = null;
                // An XML declaration must be the very first characters, so leading whitespace or a
                // newline before "<?xml" would make LoadXml throw; Trim removes it.
                xmldoc.LoadXml(results.Trim());
                // This method, the three Check methods, Login, Register and UnInstallReason read
                // /root/result. The free-time, message and score methods read /root/results
                // instead, so each path must match what its endpoint returns.
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    // ChildNodes[0] is the first child of the result node. For <result>1</result>
                    // that child is the text node "1". An empty <result/> has no child, the
                    // indexer gives null, and the resulting NullReferenceException is caught as
                    // false.
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;


            }
            catch (Exception)
            {
                // Malformed XML, an empty status node or a failed request all end here as false.
                return false;
            }
        }

        /// <summary>
        /// Sends only the mobile number. It returns true only when the status text is exactly "0".
        /// Any other code, and every failure, returns false.
        /// </summary>
        public bool CheckPhoneNumIsHave(string url, string phonenum)
        {
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<mobile>" + XmlText(phonenum) + "</mobile>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return false;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    // Note the inverted test: these Check methods succeed on "0", whereas
                    // RegisUserInfo and UnInstallReason succeed on "1".
                    if (xmlnode.ChildNodes[0].InnerText == "0")
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;


            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Same contract as CheckPhoneNumIsHave, sending an email element. Only a status of "0"
        /// gives true.
        /// </summary>
        public bool CheckEmailIsHave(string url, string email)
        {
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<email>" + XmlText(email) + "</email>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return false;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "0")
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;


            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same contract as the other Check methods, sending a username element. Only a status of
        /// "0" gives true.
        /// </summary>
        public bool CheckUserNameIsHave(string url,string username)
        {
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<username>" + XmlText(username) + "</username>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return false;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "0")
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;


            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts the id and password, then checks two status nodes in turn: /root/result and then
        /// /root/login must each have first-child text "1". On success it copies the user's id,
        /// name, key and image URL into this instance and returns code 1.
        /// </summary>
        public ResultInfo Login(string url, string UserName, string Pwd)
        {
            try
            {

                StringBuilder newtb = new StringBuilder();
                // The declaration carries _codeName, the same value set on XmlRequest.CodeName
                // just before the request.
                newtb.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                newtb.Append("<root>");
                newtb.Append("<login>");
                newtb.Append("<id>" + XmlText(UserName) + "</id>");
                newtb.Append("<password>" + XmlText(Pwd) + "</password>");
                newtb.Append("</login>");
                newtb.Append("</root>");

                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                XmlRequest.CodeName = _codeName;
                ResultInfo ri;
                try
                {
                    ri = xr.RequestWeb(newtb.ToString());
                }
                finally
                {
                    // The finally block runs even when RequestWeb throws. It restores the literal
                    // "UTF-8", not whatever CodeName held before, and this affects every instance.
                    XmlRequest.CodeName = "UTF-8";
                }
                // A transport failure is handed back as XmlRequest produced it, keeping its code
                // and message for the caller.
                if (ri.Result < 1) return ri;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    // A status other than "1" returns code 0 with the text of the status node's
                    // second child. If that child is absent, the indexer yields null and the catch
                    // turns this into -100.
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        xmlnode = xmldoc.SelectSingleNode("/root/login");
                        if (xmlnode != null)
                        {
                            if (xmlnode.ChildNodes[0].InnerText == "1")
                            {
                                xmlnode = xmldoc.SelectSingleNode("/root/login/userinfo");
                                if (xmlnode != null)
                                {
                                    // id first comes from the first child of userinfo, then from a
                                    // uid element if one exists. For
                                    // <userinfo><uid>42</uid>…</userinfo>, both reads give 42. A
                                    // first child that is not an integer throws, and Login returns
                                    // -100 even when uid is present.
                                    id = int.Parse(xmlnode.ChildNodes[0].InnerText);
                                    xmlnode = xmldoc.SelectSingleNode("/root/login/userinfo/uid");
                                    if (xmlnode != null)
                                    {
                                        id = int.Parse(xmlnode.InnerText);
                                    }

                                    xmlnode = xmldoc.SelectSingleNode("/root/login/userinfo/uname");
                                    if (xmlnode != null)
                                    {
                                        username = xmlnode.InnerText == null ? "" : xmlnode.InnerText;
                                    }
                                    xmlnode = xmldoc.SelectSingleNode("/root/login/userinfo/ukey");
                                    if (xmlnode != null)
                                    {
                                        key = xmlnode.InnerText == null ? "" : xmlnode.InnerText;
                                        // The key is stored URL-encoded, so "a+b/c" becomes
                                        // "a%2bb%2fc" and can be placed straight into a query
                                        // string.
                                        key = HttpUtility.UrlEncode(key);
                                    }
                                    xmlnode = xmldoc.SelectSingleNode("/root/login/userinfo/uimagehead");
                                    if (xmlnode != null)
                                    {
                                        imageurl = xmlnode.InnerText == null ? "" : xmlnode.InnerText;
                                        imageurl = HttpUtility.UrlDecode(imageurl);
                                    }

                                    // Success is reported only after every optional element has
                                    // been read. Missing uname, ukey or uimagehead elements simply
                                    // leave those fields unchanged.
                                    return new ResultInfo(1, "登录成功");
                                }
                                else
                                    return new ResultInfo(-100, "返回XML出错");
                            }
                            else
                                return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");

                    }
                    else
                        return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                }
                else
                    return new ResultInfo(-100, "返回XML出错");


            }
            catch (Exception Err)
            {
                // Reaching this catch, for example through a FormatException from int.Parse,
                // leaves any fields Login already assigned in place.
                return new ResultInfo(-100, Err.Message);
            }
        }

        /// <summary>
        /// Uses the same two-level check as Login, with /root/register in place of /root/login. It
        /// changes no fields on success and returns code 1.
        /// </summary>
        public ResultInfo Register(string url, string UserName, string Pwd, string Email)
        {
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                newtb.Append("<root>");
                newtb.Append("<register>");
                newtb.Append("<username>" + XmlText(UserName) + "</username>");
                newtb.Append("<password>" + XmlText(Pwd) + "</password>");
                newtb.Append("<email>" + XmlText(Email) + "</email>");
                newtb.Append("</register>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return ri;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        xmlnode = xmldoc.SelectSingleNode("/root/register");
                        if (xmlnode != null)
                        {
                            if (xmlnode.ChildNodes[0].InnerText == "1")
                            {
                                return new ResultInfo(1, "注册成功");
                            }
                            else
                                return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");

                    }
                    else
                        return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                }
                else
                    return new ResultInfo(-100, "返回XML出错");


            }
            catch (Exception Err)
            {
                return new ResultInfo(-100, Err.Message);
            }
        }
         
        //获取各种消息的个数
        /// <summary>
        /// 获取用户设备的免费升级期限：名称、台数与时间
        /// </summary>
        public ResultInfo GetFreeTime(string url, string key, out List<Fenrizo.Base.SeviceProxy.UserMachineFreetime> lstFree)
        {
            // The list is created before the try, so the out value is never null. If a later
            // machine entry throws, it keeps the entries added before the error.
            lstFree = new List<Fenrizo.Base.SeviceProxy.UserMachineFreetime>();
            try
            {
                XmlRequest xr = new XmlRequest();
                xr.Url = url + "key=" + key;
                ResultInfo ri = xr.RequestWeb("<?xml version='1.0' encoding='utf-8' ?><root><key>" + XmlText(key) + "</key></root>");
                if (ri.Result < 1) return ri;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(ri.Message.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/results");
                if (xmlnode == null)
                    return new ResultInfo(-100, "返回XML出错");
                if (xmlnode.ChildNodes[0].InnerText != "1")
                    return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);
                foreach (XmlNode item in xmldoc.SelectNodes("/root/machines/*"))
                {
                    Fenrizo.Base.SeviceProxy.UserMachineFreetime free = new Fenrizo.Base.SeviceProxy.UserMachineFreetime();
                    // Each machine element needs name, count and time children. A missing one
                    // makes the indexer return null, and the exception surfaces as -100.
                    free.name = item["name"].InnerText;
                    // Unlike GetMsgCount, a non-integer count here is not swallowed: int.Parse
                    // throws and the whole call returns -100.
                    free.count = int.Parse(item["count"].InnerText);
                    free.time = item["time"].InnerText;
                    lstFree.Add(free);
                }
                return new ResultInfo(1, "获取成功");
            }
            catch (Exception Err)
            {
                return new ResultInfo(-100, Err.Message);
            }
        }

        /// <summary>
        /// Sends the uid inside getmsglist and turns each child of /root/messages into a type name
        /// with its count.
        /// </summary>
        public ResultInfo GetMsgCount(string url, string uid, out List<UserMsgTypeInfo> lstMsg)
        {
            lstMsg = new List<UserMsgTypeInfo>();
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<getmsglist>");
                newtb.Append("<id>" + XmlText(uid) + "</id>");
                newtb.Append("</getmsglist>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return ri;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/results");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        xmlnode = xmldoc.SelectSingleNode("/root/messages");
                        if (xmlnode != null)
                        {
                            // An empty messages element still returns success, with an empty list.
                            if (xmlnode.ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < xmlnode.ChildNodes.Count; i++)
                                {
                                    UserMsgTypeInfo um = new UserMsgTypeInfo();
                                    int c = 0;
                                    try
                                    {
                                        // A missing or non-numeric count, such as
                                        // "<count>abc</count>", throws inside this try and leaves
                                        // c at 0.
                                        c = int.Parse(xmlnode.ChildNodes[i]["count"].InnerText);
                                    }
                                    catch (Exception Err)
                                    { }
                                    um.count = c;
                                    // typename has no fallback. If it is missing, the
                                    // NullReferenceException reaches the outer catch as -100, and
                                    // lstMsg keeps the items added before it.
                                    um.name = xmlnode.ChildNodes[i]["typename"].InnerText;
                                    lstMsg.Add(um);
                                }

                            }
                            return new ResultInfo(1, "获取成功");

                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");

                    }
                    else
                        return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                }
                else
                    return new ResultInfo(-100, "返回XML出错");


            }
            catch (Exception Err)
            {
                return new ResultInfo(-100, Err.Message);
            }
        }
        //获取具体某种消息的列表
        public ResultInfo GetMsg(string url,string uid, out List<UserMsgInfo> lstMsg)
        {
            // Sends the uid inside a messages element and turns each child of /root/messages into
            // a message record. The out list is non-null even on failure.
            lstMsg = new List<UserMsgInfo>();
            try
            {
                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<messages>");
                newtb.Append("<id>" + XmlText(uid) + "</id>");
                newtb.Append("</messages>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return ri;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/results");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        xmlnode = xmldoc.SelectSingleNode("/root/messages");
                        if (xmlnode != null)
                        {
                            if (xmlnode.ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < xmlnode.ChildNodes.Count; i++)
                                {
                                    UserMsgInfo um = new UserMsgInfo();
                                    // The four fields are taken by position, not by name. A
                                    // message element with fewer than four children yields null
                                    // here, and the call ends with -100.
                                    um.id = xmlnode.ChildNodes[i].ChildNodes[0].InnerText;
                                    um.title = xmlnode.ChildNodes[i].ChildNodes[1].InnerText;
                                    um.url = xmlnode.ChildNodes[i].ChildNodes[2].InnerText;
                                    um.type = xmlnode.ChildNodes[i].ChildNodes[3].InnerText;
                                    lstMsg.Add(um);
                                }

                            }
                            return new ResultInfo(1, "获取成功");

                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");

                    }
                    else
                        return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                }
                else
                    return new ResultInfo(-100, "返回XML出错");


            }
            catch (Exception Err)
            {
                return new ResultInfo(-100, Err.Message);
            }
        }

        //获取用户积分信息
        public ResultInfo GetUserScoreInfo(string url,string uid ,out UserScoreInfo userscoreinfo)
        {
            // Created before the try, so the caller always gets an object. On any failure it keeps
            // its defaults or the values set so far.
            userscoreinfo = new UserScoreInfo();
            try
            {
                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<uid>" + XmlText(uid) + "</uid>");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return ri;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/results");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        xmlnode = xmldoc.SelectSingleNode("/root/userinfos");
                        if (xmlnode != null)
                        {
                            if (xmlnode.ChildNodes.Count > 0)
                            {
                                // Values are read by position: 0 group, 1 score, 2 prestige, 3
                                // kmoney, 4 gongxian. Note that prestige comes before kmoney. Only
                                // the group read can throw, and it cannot here because Count > 0.
                                string group = xmlnode.ChildNodes[0].InnerText;
                                int score = 0;
                                int kmoney = 0;
                                int GongXian = 0;
                                int Prestige = 0;
                                try
                                {
                                    // Each numeric read has its own try. A missing child at that
                                    // index or a non-integer text leaves the value at 0, so a
                                    // reply with only a group still succeeds with zeros.
                                    score = int.Parse(xmlnode.ChildNodes[1].InnerText == null ? "0" : xmlnode.ChildNodes[1].InnerText);
                                }
                                catch (Exception Err)
                                { }

                                try
                                {
                                    Prestige = int.Parse(xmlnode.ChildNodes[2].InnerText == null ? "0" : xmlnode.ChildNodes[2].InnerText);
                                }
                                catch (Exception Err)
                                { }
                                try
                                {
                                    kmoney = int.Parse(xmlnode.ChildNodes[3].InnerText == null ? "0" : xmlnode.ChildNodes[3].InnerText);
                                }
                                catch (Exception Err)
                                { }
                                try
                                {
                                    GongXian = int.Parse(xmlnode.ChildNodes[4].InnerText == null ? "0" : xmlnode.ChildNodes[4].InnerText);
                                }
                                catch (Exception Err)
                                { }

                                userscoreinfo.Group = group;
                                userscoreinfo.KMoney = kmoney;
                                userscoreinfo.Score = score;
                                userscoreinfo.GongXian = GongXian;
                                userscoreinfo.Prestige = Prestige;


                            }
                            // Success is returned even when userinfos has no children, in which
                            // case every property keeps its default.
                            return new ResultInfo(1, "获取成功");

                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");

                    }
                    else
                        return new ResultInfo(0, xmlnode.ChildNodes[1].InnerText);

                }
                else
                    return new ResultInfo(-100, "返回XML出错");


            }
            catch (Exception Err)
            {
                return new ResultInfo(-100, Err.Message);
            }
        }


        /// <summary>
        /// Sends the user name, software version, system name, CpID and reason. It returns true
        /// only when /root/result reads "1", and false on every other outcome.
        /// </summary>
        public bool UnInstallReason(string url, string UserName, string SoftVer, string SystemName, string CpID, string Reason)
        {
            try
            {

                StringBuilder newtb = new StringBuilder();
                newtb.Append("<?xml version='1.0' encoding='utf-8' ?>");
                newtb.Append("<root>");
                newtb.Append("<username>" + XmlText(UserName) + "</username>");
                newtb.Append("<softver>" + XmlText(SoftVer) + "</softver>");
                newtb.Append("<systemname>" + XmlText(SystemName) + "</systemname>");
                newtb.Append("<cpid>" + XmlText(CpID) + "</cpid>");
                newtb.Append("<reason>" + XmlText(Reason) + "</reason> ");
                newtb.Append("</root>");
                string results = "";

                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(newtb.ToString());
                if (ri.Result < 1) return false;
                results = ri.Message;

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results.Trim());
                XmlNode xmlnode = xmldoc.SelectSingleNode("/root/result");
                if (xmlnode != null)
                {
                    if (xmlnode.ChildNodes[0].InnerText == "1")
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;


            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Encodes the string to UTF-8 bytes, converts them to GB2312 and decodes the result. Since
        /// .NET strings are UTF-16, the visible effect is the same text, with characters GB2312
        /// cannot represent replaced by the encoding's fallback, typically "?".
        /// </summary>
        public string UTF8ToGB2312(string str)
        {
            try
            {
                // Code page 65001 is UTF-8. Looking up "gb2312" throws on runtimes where that code
                // page is not registered, and the catch then returns null.
                Encoding utf8 = Encoding.GetEncoding(65001);
                Encoding gb2312 = Encoding.GetEncoding("gb2312");
                byte[] temp = utf8.GetBytes(str);
                byte[] temp1 = Encoding.Convert(utf8, gb2312, temp);
                string result = gb2312.GetString(temp1);
                return result;

            }
            catch (Exception Err)
            {
                return null;
            }
        }

        //This function encodes a GB2312 string to UTF8.      
        public string GB2312ToUTF8(string str)
        {
            // Encodes to GB2312 first, which is where characters outside GB2312 are replaced. The
            // bytes are then converted to UTF-8 and decoded back into a string.
            try
            {
                Encoding utf8 = Encoding.GetEncoding(65001);
                Encoding gb2312 = Encoding.GetEncoding("gb2312");
                byte[] temp = gb2312.GetBytes(str);
                byte[] temp1 = Encoding.Convert(gb2312, utf8, temp);
                string result = utf8.GetString(temp1);
                return result; 
            }
            catch (Exception Err)
            {
                // Any failure, including an unavailable GB2312 encoding or a null input, returns
                // null rather than the original string.
                return null;
            }
        }
    }
}
