/*
 * Holds one user message as id, title, related address and type strings, each starting empty so an
 * unset field reads as an empty string rather than null.
 */
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.SeviceProxy
{
    public class UserMsgInfo
    {

        private string m_id = "";
        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        private string m_title = "";
        public string title
        {
            get { return m_title; }
            set { m_title = value; }
        }
        private string m_url = "";
        /// <summary>
        /// 关联地址
        /// </summary>
        public string url
        {
            get { return m_url; }
            set { m_url = value; }
        }
        private string m_type = "";
        /// <summary>
        /// 消息类型
        /// </summary>
        public string type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }
}
