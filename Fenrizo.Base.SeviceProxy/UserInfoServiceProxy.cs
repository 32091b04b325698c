/*
 * Holds the signed-in user's profile values and sets the text encoding shared by XmlRequest. The
 * constructor copies the encoding name, UTF-8 by default, into the static XmlRequest.CodeName, so
 * creating any instance changes that setting for all later requests. It also declares the WinINet
 * InternetSetCookie function, which writes a cookie for a URL into the cookie store WinINet uses.
 */
using System.Runtime.InteropServices;
using System.Web;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.NetWork;
using Newtonsoft.Json;

namespace Fenrizo.Base.SeviceProxy
{
    public class UserInfoServiceProxy
    {
        /// <summary>
        /// Returns false on failure; because SetLastError is true, the error code can be read with
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        string _codeName = "UTF-8";

        /// <summary>
        /// id starts at 0 and every string property starts as an empty string, so unset values read
        /// as empty, not null.
        /// </summary>
        private int m_id = 0;
        /// <summary>
        /// 用户Uid
        /// </summary>
        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        private string m_username = "";
        /// <summary>
        /// 用户名
        /// </summary>
        public string username
        {
            get { return m_username; }
            set { m_username = value; }
        }

        private string m_password = "";
        /// <summary>
        /// 用户密码
        /// </summary>
        public string password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        private string m_imageurl = "";
        /// <summary>
        /// 头像地址
        /// </summary>
        public string imageurl
        {
            get { return m_imageurl; }
            set { m_imageurl = value; }
        }

        private string m_key = "";
        /// <summary>
        /// key
        /// </summary>
        public string key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        private string m_kp = "";
        public string kp
        {
            get { return m_kp; }
            set { m_kp = value; }
        }

        private string m_kb = "";
        /// <summary>
        /// K币
        /// </summary>
        public string kb
        {
            get { return m_kb; }
            set { m_kb = value; }
        }

        private string m_email = "";
        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string email
        {
            get { return m_email; }
            set { m_email = value; }
        }

        private string m_mobile = "";
        /// <summary>
        /// 手机号
        /// </summary>
        public string mobile
        {
            get { return m_mobile; }
            set { m_mobile = value; }
        }

        public UserInfoServiceProxy()
        {
            // This must run before requests rely on the encoding; the value is copied once, here.
            XmlRequest.CodeName = _codeName;
        }

        /// <summary>
        /// Setting codeName after construction changes only this instance; XmlRequest.CodeName
        /// keeps the value copied by the constructor.
        /// </summary>
        public string codeName
        {
            set { _codeName = value; }
            get { return _codeName; }
        }       
    }
}
