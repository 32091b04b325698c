/*
 * Wraps the server's JSON status reply. RequestWebJson posts a form body and, for a failed
 * request, copies the negative Result and the error text into the reply object. Otherwise it
 * deserializes the text, leaving result at 0 when that field is absent.
 */
using Newtonsoft.Json;

namespace GarsaVex.NetWork
{
    /// <summary>
    /// 服务器回复：result 为1表示成功，msg 为说明
    /// </summary>
    public class ServerReportInfo
    {
        public int result;
        public string msg;
    }

    public partial class XmlRequest
    {
        /// <summary>
        /// 以表单POST正文（如 "s=..."），把服务器的JSON回复读成ServerReportInfo；请求失败时result为负数，msg为错误信息
        /// </summary>
        public ServerReportInfo RequestWebJson(string body)
        {
            ResultInfo reply = Request(body, "application/x-www-form-urlencoded");
            if (reply.Result < 1)
                return new ServerReportInfo { result = reply.Result, msg = reply.Message };
            return JsonConvert.DeserializeObject<ServerReportInfo>(reply.Message);
        }
    }
}
