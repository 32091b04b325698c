/*
 * Builds the "&dtime=…&key=…&dkey=…" fragment for appending to a request. One timestamp feeds both
 * dtime and the CommonUtil.GetMD5 hash, so the two match.
 */
using System.Text;

namespace Fenrizo.Base.FileOperation.Util
{
    public static class SeviceProxyUtil
    {
        /// <summary>
        /// 获取工作发送请求需要的dkey
        /// </summary>
        /// <param name="ukey"></param>
        /// <returns></returns>
        public static string GetDKey(string ukey)
        {
            string middleKey = "YOUR_MIDDLE_KEY";
            string timespan = CommonUtil.GetTimeStamp();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("&dtime={0}", timespan);
            sb.AppendFormat("&key={0}", ukey);
            sb.AppendFormat("&dkey={0}", CommonUtil.GetMD5(middleKey + "YOUR_SALT" + timespan + ukey));
            return sb.ToString();
        }//end func
    }//end class
}//end namepsace
