/*
 * Pairs an integer status with a message. UserInfo returns 1 for success, 0 with the server's
 * reason, and -100 for malformed replies or caught exceptions.
 */
namespace GarsaVex.NetWork
{
    public class ResultInfo
    {
        private int m_Result = 0;
        private string m_Message = "";
        public ResultInfo()
        { }

        public ResultInfo(int Result, string Message)
        {
            m_Result = Result;
            m_Message = Message;
        }
        public int Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }
        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }
    }
}
