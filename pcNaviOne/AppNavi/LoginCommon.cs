/*
 * Turns the login page's result into a UserInfo and makes it the current user when parsing
 * succeeds.
 */
using Fenrizo.Base.Core;
using Fenrizo.Base.SeviceProxy;

namespace AppNavi
{
    /// <summary>
    /// 网页登录结果
    /// </summary>
    public class LoginCommon
    {
        /// <summary>
        /// 解析登录页loginResult返回的json，成功时保存为当前用户，失败返回null
        /// </summary>
        public static UserInfo Login(object loginResult)
        {
            UserInfo user = loginResult == null ? null : JsonSeviceProxy.GetUserInfo(loginResult.ToString());
            // A failed or null result leaves any previous CoreManager.CurrUser in place.
            if (user != null)
                CoreManager.CurrUser = user;
            return user;
        }
    }
}
