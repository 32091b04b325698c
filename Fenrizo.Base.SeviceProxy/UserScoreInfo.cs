/*
 * Holds one user's points record: uid and group as text, and score, money, contribution and
 * prestige as integers, each defaulting to empty or zero.
 */
namespace Fenrizo.Base.SeviceProxy
{
    public class UserScoreInfo
    {
        private string m_uid = "";
        public string uid
        {
            get { return m_uid; }
            set { m_uid = value; }
        }
        private string m_group = "";
        public string Group
        {
            get { return m_group; }
            set { m_group = value; }
        }
        /// <summary>
        /// Integer fields start at 0, so an unset value can't be told apart from a real zero.
        /// </summary>
        private int m_score = 0;
        public int Score
        {
            get { return m_score; }
            set { m_score = value; }
        }
        private int m_kmoney = 0;
        /// <summary>
        /// 卡币
        /// </summary>
        public int KMoney
        {
            get { return m_kmoney; }
            set { m_kmoney = value; }
        }
        private int m_gongxian = 0;
        /// <summary>
        /// 贡献值
        /// </summary>
        public int GongXian
        {
            get { return m_gongxian; }
            set { m_gongxian = value; }
        }
        private int m_prestige = 0;
        /// <summary>
        /// 威望
        /// </summary>
        public int Prestige
        {
            get { return m_prestige; }
            set { m_prestige = value; }
        }
    }
}
