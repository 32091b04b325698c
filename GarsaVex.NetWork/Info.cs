/*
 * Plain data holders that the query methods of UserInfo fill from parsed XML replies and hand back
 * through out parameters. Each property reads and writes one backing field with no checks. String
 * fields start as empty strings and int fields start at 0, so a new instance holds no nulls until
 * a caller assigns one.
 */
namespace GarsaVex.NetWork
{
    /// <summary>
    /// GetMsgCount makes one of these for each child of /root/messages. count is 0 when the reply's
    /// count text is missing or not an integer.
    /// </summary>
    public class UserMsgTypeInfo
    {
        private string m_name = "";
        private int m_count = 0;
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }


        public int count
        {
            get { return m_count; }
            set { m_count = value; }
        }

        public UserMsgTypeInfo()
        {
        }
    }

    /// <summary>
    /// GetMsg fills these by child position (first id, then title, url, type), not by element name.
    /// </summary>
    public class UserMsgInfo
    {

        private string m_id = "";
        private string m_title = "";
        private string m_url = "";
        private string m_type = "";
        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        public string url
        {
            get { return m_url; }
            set { m_url = value; }
        }


        public string type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public UserMsgInfo()
        {
        }
    }


    /// <summary>
    /// GetUserScoreInfo sets every property except uid. Its five values are read by position from
    /// /root/userinfos.
    /// </summary>
    public class UserScoreInfo
    {
        private string m_uid = "";
        private string m_group = "";
        private int m_score = 0;
        private int m_kmoney = 0;
        private int m_gongxian = 0;
        private int m_prestige = 0;
        public string uid
        {
            get { return m_uid; }
            set { m_uid = value; }
        }
        public string Group
        {
            get { return m_group; }
            set { m_group = value; }
        }

        public int Score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        public int KMoney
        {
            get { return m_kmoney; }
            set { m_kmoney = value; }
        }

        public int GongXian
        {
            get { return m_gongxian; }
            set { m_gongxian = value; }
        }

        public int Prestige
        {
            get { return m_prestige; }
            set { m_prestige = value; }
        }

        public UserScoreInfo()
        {
        }
    }
}
