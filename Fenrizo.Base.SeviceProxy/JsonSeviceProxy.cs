/*
 * Sends the application's requests to its server and turns the JSON replies into model objects.
 * Most calls build a query URL from ApiConfig.urlhead, an ApiConfig.NavStr segment, their own
 * parameters and the SeviceProxyUtil.GetDKey(ukey) suffix. Each then sends it through a new
 * XmlRequest and parses the reply Message with JsonConvert into a Server* wrapper whose data
 * member is returned. Parse exceptions are caught and written with FileLog.SaveLog, so callers see
 * null, an empty object, "" or a default code rather than an exception, and which one depends on
 * the method. GetLogin reuses GetUserInfo to decode its reply, while getMessage signs its query
 * with an MD5 of the sorted parameters plus a key of the kind getKey fetches. DownServiceProxy
 * adds log posting and map-configuration download, and its constructor copies the chosen text
 * encoding into the static XmlRequest.CodeName.
 */
using Fenrizo.Base.FileOperation.Env;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.NetWork;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
namespace Fenrizo.Base.SeviceProxy
{
    /// <summary>
    /// 服务器通信。
    /// 接口返回json格式
    /// </summary>
    public class JsonSeviceProxy
    {
        /// <summary>
        /// Json返回值获得用户信息
        /// </summary>
        public static UserInfo GetUserInfo(string json)
        {
            // Returns null for empty input, the decoded data object on success, and null when
            // parsing throws or the parsed wrapper is null.
            UserInfo user = null;
            string jsonstr = "";
            if (string.IsNullOrEmpty(json)) return null;
            jsonstr = json;
            //截去问号

            byte[] results = Encoding.ASCII.GetBytes(jsonstr);

            // 63 is the ASCII code of '?', so a reply such as {"data":{...}}? loses its final '?'
            // before parsing, and a reply without one passes unchanged; only the last character is
            // checked.
            if (results[results.Length - 1] == 63)
            {
                jsonstr = jsonstr.Substring(0, jsonstr.Length - 1);
            }
            ServerUserInfo serverUserInfo = null;
            try
            {
                // The reply is parsed as the ServerUserInfo wrapper, and only its data member is
                // handed back to the caller.
                serverUserInfo = JsonConvert.DeserializeObject<ServerUserInfo>(jsonstr);
                if (serverUserInfo != null)
                    user = serverUserInfo.data;
            }
            catch (Exception ex)
            {
                // A malformed reply is logged here and the method falls through to return null
                // rather than throwing.
                FileLog.SaveLog(ex);
            }
            return user;
        }
        /// <summary>
        /// Json返回值获得升级配置信息
        /// </summary>
      
        public static ServerUpdatePara GetUpdateParaInfo(string json)
        {
            string jsonstr = "";
            // Unlike GetUserInfo, no trailing '?' is removed here, so the input must be plain
            // JSON. Empty input returns null before any parsing.
            if (string.IsNullOrEmpty(json)) return null;
            jsonstr = json;
            ServerUpdatePara serverUpdatePara = null;
            try
            {
                // The whole wrapper is returned rather than an inner data member, and it stays
                // null if parsing throws.
                serverUpdatePara = JsonConvert.DeserializeObject<ServerUpdatePara>(jsonstr);
            }
            catch (Exception ex)
            {
               FileLog.SaveLog(ex);
            }
            return serverUpdatePara;
        }
        /// <summary>
        /// Json返回值获得最新版本信息
        /// </summary>
        public static UpdateResultInfo GetUpdateResultInfo(string json)
        {
            UpdateResultInfo updateResultInfo = null;

            string jsonstr = "";
            // Empty input gives null. Otherwise the inner data member is unwrapped, and the result
            // stays null if the reply parses to null or the catch logs a failure.
            if (string.IsNullOrEmpty(json)) return null;
            jsonstr = json;
            ServerUpdateResultInfo serverUpdateResultInfo = null;
            try
            {
                serverUpdateResultInfo = JsonConvert.DeserializeObject<ServerUpdateResultInfo>(jsonstr);

                if (serverUpdateResultInfo != null)
                    updateResultInfo = serverUpdateResultInfo.data;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return updateResultInfo;
        }
        /// <summary>
        /// 获得Kcloud地址
        /// </summary>
        /// <returns></returns>
       
        public static KcloudAddressInfo GetKcloudAddress(string ukey)
        {
            // Starts as an empty instance, so a failed parse or a reply without data still returns
            // a non-null object; only an empty reply body returns null.
            KcloudAddressInfo kcloudAddressInfo = new KcloudAddressInfo();
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getkcloud"));
            // The literal "Kcloud" is the getkey value sent with every call of this method.
            url.AppendFormat("&getkey={0}", "Kcloud");
            // In every URL built from urlhead in this class, GetDKey's output is appended last,
            // after all other parameters.
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));

            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();

            // The same URL string is both set on wq.Url and passed as the RequestWeb argument.
            ResultInfo resultinfo = wq.RequestWeb(url.ToString());
            string jsonstr = "";
            if (string.IsNullOrEmpty(resultinfo.Message)) return null;
            jsonstr = resultinfo.Message;
            try
            {
                ServerKcloudAddressInfo serverKcloudAddressInfo = JsonConvert.DeserializeObject<ServerKcloudAddressInfo>(jsonstr);

                // If the reply parses to null, this line throws NullReferenceException, which the
                // catch logs, leaving the empty instance as the result.
                if (serverKcloudAddressInfo.data != null)
                    kcloudAddressInfo = serverKcloudAddressInfo.data;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return kcloudAddressInfo;
        }
        /// <summary>
        /// 设置Kcloud时间
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="kinfo"></param>
        /// <returns></returns>   
        public static ServerResultInfo SetKcloudDate(string ukey, KcloudInfo kinfo)
        {
            // A default instance is returned when parsing throws, while an empty reply body
            // returns null instead.
            ServerResultInfo kreaultInfo = new ServerResultInfo();
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "setkcloud"));
            // The KcloudInfo fields are inserted as they are, with no URL encoding. kinfo must not
            // be null, since this line runs outside the try, and values containing '&' or '='
            // would change the query.
            url.AppendFormat("&uid={0}", kinfo.uid);
            url.AppendFormat("&datatype={0}", kinfo.datatype);
            url.AppendFormat("&date={0}", kinfo.date);
            url.AppendFormat("&status={0}", kinfo.status);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));

            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();

            ResultInfo resultinfo = wq.RequestWeb(url.ToString());
            string jsonstr = "";

            if (string.IsNullOrEmpty(resultinfo.Message)) return null;
            jsonstr = resultinfo.Message;
            try
            {
                // A reply that parses to JSON null replaces the default instance, so the result
                // can be null here as well.
                kreaultInfo = JsonConvert.DeserializeObject<ServerResultInfo>(jsonstr);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return kreaultInfo;
        }
        /// <summary>
        /// 获得Kcloud时间
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="kinfo"></param>
        /// <returns></returns>
        
        public static ServerKcloudDate GetKcloudDate(string ukey, KcloudInfo kinfo)
        {

            // Builds the same kind of query as SetKcloudDate but without date or status, so only
            // uid and datatype are sent.
            ServerKcloudDate serverKcloudAddressInfo = new ServerKcloudDate();
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getkcloudtime"));
            url.AppendFormat("&uid={0}", kinfo.uid);
            url.AppendFormat("&datatype={0}", kinfo.datatype);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            ResultInfo resultinfo = wq.RequestWeb(url.ToString());
            string jsonstr = "";

            // An empty reply returns null, while a parse exception returns the default instance
            // created above.
            if (string.IsNullOrEmpty(resultinfo.Message)) return null;
            jsonstr = resultinfo.Message;
            try
            {
                serverKcloudAddressInfo = JsonConvert.DeserializeObject<ServerKcloudDate>(jsonstr);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return serverKcloudAddressInfo;
        }
        /// <summary>
        /// 根据坐标获得地址
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
    
        public static string GetAddressByxy(int x, int y)
        {
            // Uses addressurlhead instead of urlhead, starts its own query with '?', and sends no
            // GetDKey suffix. For example, x=120 and y=30 give addressurlhead + "?x=120&y=30".
            ServerKcloudAddress serverKcloudAddressInfo = new ServerKcloudAddress();
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.addressurlhead);
            url.AppendFormat("?x={0}", x);
            url.AppendFormat("&y={0}", y);
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            ResultInfo resultinfo = wq.RequestWeb(url.ToString());
            string jsonstr = "";
            // Return values differ by cause: null for an empty reply, "" for a parse failure or a
            // null wrapper, and otherwise the address field, which itself may be null.
            if (string.IsNullOrEmpty(resultinfo.Message)) return null;
            jsonstr = resultinfo.Message;
            try
            {
                serverKcloudAddressInfo = JsonConvert.DeserializeObject<ServerKcloudAddress>(jsonstr);
                if (serverKcloudAddressInfo != null)
                    return serverKcloudAddressInfo.address;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return "";
        }
        /*
		*Json返回值获得kcloud实时上传开关状态
		*/
        /// <summary>
        /// 获得Kcloud上传开关
        /// </summary>
        /// <returns>0关闭1打开2未设置</returns>
        public static int GetKcloudState(string ukey, string ver)
        {
            // The result follows the summary's codes: 0 off, 1 on, 2 not set. Every failure path
            // also returns 2, so a caller cannot tell a failed request from an unset switch.
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "issupportkcloud"));
            url.AppendFormat("&ver={0}", ver);
            // The machinetype value is fixed to KPND for every request.
            url.Append("&machinetype=KPND");
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            ResultInfo resultinfo = wq.RequestWeb(url.ToString());
            string jsonstr = "";
            if (string.IsNullOrEmpty(resultinfo.Message)) return 2;
            jsonstr = resultinfo.Message;
            // The raw reply is logged before parsing, so it appears in the log even when parsing
            // then fails.
            FileLog.WriteLog("GetKcloudState", jsonstr);
            ServerKcloudState serverKcloudState = null;
            try
            {
                serverKcloudState = JsonConvert.DeserializeObject<ServerKcloudState>(jsonstr);
                // The state is used only when result is the string "1" and data is present. Any
                // other result, including "0", falls through to 2.
                if (serverKcloudState != null && serverKcloudState.result == "1" && serverKcloudState.data != null)
                    return serverKcloudState.data.state;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return 2;
        }
        /// <summary>
        /// 获取单位集合上传时间信息
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="type"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
       
        public static string GetCollAddtimeInfo(string ukey, string type, string deviceid)
        {
            // Returns "" for an empty reply, a parse failure or missing data, so callers cannot
            // tell these cases apart from an empty data string.
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "downaddtime"));
            url.Append("&pwd=YOUR_COLLECTION_PASSWORD");
            url.AppendFormat("&type={0}", type);
            url.AppendFormat("&deviceid={0}", deviceid);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            // Here RequestWeb gets an empty string as its argument, while wq.Url holds the full
            // query URL.
            ResultInfo resultinfo = wq.RequestWeb("");
            string jsonstr = "";
            if (string.IsNullOrEmpty(resultinfo.Message)) return "";
            jsonstr = resultinfo.Message;
            try
            {
                ServerCollectionAddtimeInfo serverColl = JsonConvert.DeserializeObject<ServerCollectionAddtimeInfo>(jsonstr);
                // The data member is already a string and is returned without further decoding.
                if (serverColl != null && serverColl.data != null)
                    return serverColl.data;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return "";
        }
        /// <summary>
        /// 上传单位集合信息
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="json"></param>
        /// <returns></returns>
 
        public static bool UpLoadCollInfo(string ukey, string json)
        {
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "uploaddata"));
            url.Append("&pwd=YOUR_COLLECTION_PASSWORD");
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));

            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            // The payload goes through RequestWebJson as "s=" + json, concatenated as is, so this
            // method does no form encoding of json.
            ServerReportInfo requestResult = wq.RequestWebJson("s=" + json);
            FileLog.WriteLog("UpLoadCollInfo", requestResult.msg);
            // Only a result of exactly 1 counts as success. Any other value returns false, and the
            // server's msg is logged just above either way.
            if (requestResult.result == 1)
                return true;
            else
                return false;

        }
        /// <summary>
        /// 获取单位集合数据
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="type"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
     
        public static string DownLoadCollInfo(string ukey, string type, string deviceid)
        {
            // Sends the same type and deviceid parameters as GetCollAddtimeInfo, but to the
            // downdata action, and returns its data string.
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "downdata"));
            url.Append("&pwd=YOUR_COLLECTION_PASSWORD");
            url.AppendFormat("&type={0}", type);
            url.AppendFormat("&deviceid={0}", deviceid);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));

            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            ResultInfo resultinfo = wq.RequestWeb("");

            string jsonstr = "";
            // Returns "" for an empty reply, a parse failure or missing data, just as
            // GetCollAddtimeInfo does.
            if (string.IsNullOrEmpty(resultinfo.Message)) return "";
            jsonstr = resultinfo.Message;
            try
            {
                ServerCollectionInfo serverColl = JsonConvert.DeserializeObject<ServerCollectionInfo>(jsonstr);
                if (serverColl != null && serverColl.data != null)
                    return serverColl.data;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return "";
        }
        /// <summary>
        /// Json返回值获得版本文件列表
        /// </summary>
        /// <returns></returns>
        public static NaviOneFiles GetVerFils(string ukey, string ver)
        {
            ServerNaveOneFiles serverNavOneFile = new ServerNaveOneFiles();
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getnavionefiles"));
            url.AppendFormat("&ver={0}", ver);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            ResultInfo resultinfo = wq.RequestWeb(url.ToString());
            string jsonstr = "";
            // An empty reply gives a fresh empty NaviOneFiles, and the catch below does the same
            // on a parse exception, so these paths return a non-null object.
            if (string.IsNullOrEmpty(resultinfo.Message)) return new NaviOneFiles();
            jsonstr = resultinfo.Message;
            try
            {
                serverNavOneFile = JsonConvert.DeserializeObject<ServerNaveOneFiles>(jsonstr);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return new NaviOneFiles();
            }          
            // Only the data member of the parsed wrapper is returned, not the wrapper itself.
            return serverNavOneFile.data;
        }
         /// <summary>
        /// 根据easylogin登录
        /// </summary>
        /// <param name="easylogin"></param>
        /// <returns></returns>
        public static UserInfo GetLogin(string easylogin)
       {
            UserInfo userinfo = null;
           // An empty easylogin returns null before any request. No ukey is taken, so GetDKey is
           // called with an empty string.
           if (string.IsNullOrEmpty(easylogin))
               return null;
           StringBuilder url = new StringBuilder();
           url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
           url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "easylogin"));
           url.AppendFormat("&easylogin={0}", easylogin);
           url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(""));

           StringBuilder content = new StringBuilder();
           XmlRequest wq = new XmlRequest();
           wq.Url = url.ToString();
           ResultInfo resultinfo = wq.RequestWeb(content.ToString());
           string jsonstr = "";
           if (string.IsNullOrEmpty(resultinfo.Message)) return null;
           jsonstr = resultinfo.Message;
           // The reply is decoded by GetUserInfo, so a trailing '?' is removed and parse failures
           // come back as null, the same as for a JSON string given directly.
           userinfo = GetUserInfo(jsonstr);
           return userinfo;
       }


        /// <summary>
        /// 获取地图相关信息
        /// </summary>
        /// <param name="ver">导航仪版本号</param>
        /// <param name="tno">导航仪机器码</param>
        /// <param name="ukey">ukey</param>
        /// <returns></returns>
        public static NaviModelInfo GetNaviModelInfo(string ver, string tno, string ukey)
        {
            NaviModelInfo naviModelInfo = null;
            // Only tno is required. An empty ver is still sent, as "ver=".
            if (string.IsNullOrEmpty(tno))
                return null;
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getmodel"));
            url.AppendFormat("&ver={0}", ver);
            url.AppendFormat("&tno={0}", tno);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));

            StringBuilder content = new StringBuilder();
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            // content is an empty builder, so RequestWeb receives "" here while wq.Url carries the
            // query.
            ResultInfo resultinfo = wq.RequestWeb(content.ToString());
            string jsonstr = "";
            if (string.IsNullOrEmpty(resultinfo.Message)) return null;
            jsonstr = resultinfo.Message;
            try
            {
                ServerNaviModelInfo serverNaviModelInfo = JsonConvert.DeserializeObject<ServerNaviModelInfo>(jsonstr);
                if (serverNaviModelInfo != null)
                    naviModelInfo = serverNaviModelInfo.data;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return naviModelInfo;
        }

        /// <summary>
        /// 新增导航仪设备
        /// </summary>
        /// <param name="ukey">ukey</param>
        /// <param name="type">导航类型:0防盗，1电子狗</param>
        /// <param name="tno">导航仪机器码</param>
        /// <param name="ver">导航仪版本号</param>
        /// <param name="ano">厂家编号</param>
        /// <param name="spikeno">尖峰编号</param>
        /// <param name="camerano">省份编号</param>
        /// <param name="machineName">导航仪名称</param>
        /// <param name="resolution">分辨率</param>
        /// <param name="allMapVersion">所有在有效期内地图版本</param>
        /// <param name="CardCapacity">导航仪容量</param>
        /// <returns>返回设备ID</returns>
        public static int addMachine(string ukey, string type, string tno, string ver, string ano, string spikeno, int camerano, string machineName, string resolution, string allMapVersion, string CardCapacity)
        {
            // 0 is returned whenever no device ID is obtained: a parse failure, a result other
            // than "1", or missing data or deviceId.
            int deviceID = 0;
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "addmachine"));
            url.AppendFormat("&type={0}", type);
            url.AppendFormat("&tno={0}", tno);
            url.AppendFormat("&ver={0}", ver);
            url.AppendFormat("&ano={0}", ano);
            url.AppendFormat("&spikeno={0}", spikeno);
            // camerano is an int, so AppendFormat writes its decimal form; for example, 31 becomes
            // &camerano=31.
            url.AppendFormat("&camerano={0}", camerano);
            url.AppendFormat("&machineName={0}", machineName);
            url.AppendFormat("&resolution={0}", resolution);
            url.AppendFormat("&allMapVersion={0}", allMapVersion);
            url.AppendFormat("&CardCapacity={0}", CardCapacity);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            StringBuilder content = new StringBuilder();
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(content.ToString());
            try
            {
                // No empty-reply check comes first. A null or empty Message makes the parse return
                // null or throw, and either way deviceID stays 0.
                ServerDeviceIDModelInfo serverDeviceIDModel = JsonConvert.DeserializeObject<ServerDeviceIDModelInfo>(resultinfo.Message);
                if (serverDeviceIDModel != null && serverDeviceIDModel.result == "1" && serverDeviceIDModel.data != null && serverDeviceIDModel.data.deviceId != null)
                {
                    // Convert.ToInt32 throws for a non-numeric deviceId such as "abc" and for
                    // values outside the Int32 range; the catch logs it and 0 is returned.
                    deviceID = Convert.ToInt32(serverDeviceIDModel.data.deviceId);
                    FileLog.WriteLog("updateOrderSize", "result：" + serverDeviceIDModel.result + " message：" + serverDeviceIDModel.msg);
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return deviceID;
        }
        /// <summary>
        /// 更新订单
        /// </summary>
        /// <param name="ukey">ukey</param>
        /// <param name="cardcapacity">需要存储卡容量</param>
        /// <param name="oldcardcapacity">存储卡容量</param>
        /// <param name="orderID">订单ID</param>
        /// <param name="newtno">机器码</param>
        /// <returns></returns>
     public static string updateOrderSize(string ukey, string cardcapacity,string oldcardcapacity, string orderID, string newtno)
        {
            string returnstr=null; 
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "updateorder"));
            url.AppendFormat("&cardcapacity={0}", cardcapacity);
            url.AppendFormat("&oldcardcapacity={0}", oldcardcapacity);
            url.AppendFormat("&orderid={0}", orderID);
            url.AppendFormat("&newtno={0}", newtno);
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            StringBuilder content = new StringBuilder();
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(content.ToString());
            try
            {
                Fenrizo.Base.SeviceProxy.ServerUpdateOrderModelInfo serverUpdateOrderModelInfo = JsonConvert.DeserializeObject<Fenrizo.Base.SeviceProxy.ServerUpdateOrderModelInfo>(resultinfo.Message);
                // The server's result and msg are only logged here. If the reply parses to null,
                // reading result throws, and the catch logs that instead.
                FileLog.WriteLog("updateOrderSize", "result：" + serverUpdateOrderModelInfo.result + " message：" + serverUpdateOrderModelInfo.msg);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return returnstr;
        }

        /// <summary>
        /// 获取消息秘钥
        /// </summary>
        /// <param name="ukey"></param>
        /// <returns></returns>
     public static string getKey(string ukey)
        {
            string key = null;
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getmessagesign"));
            // The pass parameter is a fixed literal sent with every call, ahead of the GetDKey
            // suffix.
            url.Append("&pass=YOUR_MESSAGE_PASS");
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            StringBuilder content = new StringBuilder();
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(content.ToString());
            try 
            {
                ServerMessageKeyModelInfo serverMessageKey = JsonConvert.DeserializeObject<ServerMessageKeyModelInfo>(resultinfo.Message);
                // If the reply lacks data, or parses to null, reading data.key throws. The catch
                // logs it and null is returned, so null means no key was obtained.
                key = serverMessageKey.data.key;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return key;
        }


     /// <summary>
        /// 根据MAC地址获取duid
        /// </summary>
        /// <param name="ukey">ukey</param>
        /// <param name="mac">MAC地址</param>
        /// <returns></returns>
       public static string resDevice(string ukey, string mac)
        {
            StringBuilder url = new StringBuilder();
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getmessageduid"));
            // The Mac value is inserted as given, before the fixed pass parameter and the GetDKey
            // suffix.
            url.AppendFormat("&Mac={0}", mac);
            url.Append("&pass=YOUR_MESSAGE_PASS");
            url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
            StringBuilder content = new StringBuilder();
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(content.ToString());
            string jsonstr = "";
            if (string.IsNullOrEmpty(resultinfo.Message)) return null;
            jsonstr = resultinfo.Message;
            try
            {
                ServerDuidModelInfo serverDuidModelInfo = JsonConvert.DeserializeObject<ServerDuidModelInfo>(jsonstr);
                // Returns duid only when both the wrapper and its data exist; an empty reply, a
                // parse failure or missing data all give null.
                if (serverDuidModelInfo != null && serverDuidModelInfo.data != null)
                    return serverDuidModelInfo.data.duid;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return null;
        }
         /// <summary>
        /// 根据MAC地址获取消息信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="duid"></param>
        /// <returns></returns>
       public static ServerMessageModelInfo getMessage(string key,string duid)
        {
            // This default instance is returned when parsing throws, for example when Message is
            // null.
            ServerMessageModelInfo serverMessageModelInfo = new ServerMessageModelInfo();
            List<ParameterMessage> ParameterList = new List<ParameterMessage>();//获得参数

            string macid = AppEnvironment.MacAddressStr;
            StringBuilder url = new StringBuilder();

            // This request goes to MessageApiUrl rather than urlhead and carries no GetDKey
            // suffix. The only key-dependent part of the URL is the sign parameter.
            url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.MessageApiUrl);
            url.Append("kmessage_download_message.php?");
            ParameterList.Add(new ParameterMessage { Parameter = "apptype", Value = "20" });
            ParameterList.Add(new ParameterMessage { Parameter = "duid", Value = duid});
            ParameterList.Add(new ParameterMessage { Parameter = "prover", Value = "1.4.5" });
            ParameterList.Add(new ParameterMessage { Parameter = "umsaver", Value = "1" });
            ParameterList.Add(new ParameterMessage { Parameter = "rscharset", Value = "1" });
            ParameterList.Add(new ParameterMessage { Parameter = "rsformat", Value = "1" });
            ParameterList.Add(new ParameterMessage { Parameter = "apiver", Value = "1" });
            // Sorting with ParameterSort fixes the pair order before joining, and the same joined
            // string is both sent and hashed, so the query and the signed text match exactly.
            ParameterList.Sort(new ParameterSort());

            string urlParameter = null;
             foreach (var p in ParameterList)
             {
                 // The first pair is written without a separator and each later pair gets a
                 // leading '&'; for example, pairs a=1 then b=2 give "a=1&b=2".
                 urlParameter += urlParameter == null ? p.Parameter + "=" + p.Value : "&" + p.Parameter + "=" + p.Value;
            }
             url.Append(urlParameter);
             // The key is appended right after the last value with no separator, so "a=1&b=2" with
             // key "k" gives "a=1&b=2k", and that string is hashed with CommonUtil.GetMD5.
             string urlForMD5 = urlParameter+ key;
             string sign =  Fenrizo.Base.FileOperation.Util.CommonUtil.GetMD5(urlForMD5);

             // sign is appended only after hashing, so it is not part of the signed text.
             url.AppendFormat("&sign={0}", sign);
           
            StringBuilder content = new StringBuilder();
            XmlRequest wq = new XmlRequest();
            wq.Url = url.ToString();
            GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(content.ToString());
            try
            {
                serverMessageModelInfo = JsonConvert.DeserializeObject<ServerMessageModelInfo>(resultinfo.Message);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return serverMessageModelInfo;
        }
       /// <summary>
        /// 获取提醒消息数量
        /// </summary>
        /// <param name="ukey"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
       public static string GetRemindNum(string ukey, string mac)
       {
           ServerUpdateRemindModelInfo serverMessageModelInfo = null;
           StringBuilder url = new StringBuilder();
           url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead);
           url.Append(Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "msg"));
           url.Append("&get=num");
           // ukey is sent twice: once as the key parameter here and again inside the GetDKey
           // suffix.
           url.AppendFormat("&key={0}", ukey);
           url.AppendFormat("&mac={0}", mac);
           url.Append(Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey));
           StringBuilder content = new StringBuilder();
           XmlRequest wq = new XmlRequest();
           wq.Url = url.ToString();
           GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(content.ToString());
           string jsonstr = "";
           if (string.IsNullOrEmpty(resultinfo.Message)) return null;
           jsonstr = resultinfo.Message;

           try
           {
               serverMessageModelInfo = JsonConvert.DeserializeObject<ServerUpdateRemindModelInfo>(jsonstr);
           }
           catch (Exception ex)
           {
               FileLog.SaveLog(ex);
           }
           // A parse failure or missing data yields "0", while an empty reply already returned
           // null above, so null and "0" reach the caller for different causes.
           if (serverMessageModelInfo != null && serverMessageModelInfo.data != null)
               return serverMessageModelInfo.data.count;
           else
               return "0";
       }
        /// <summary>
        /// A direct pass-through to Json.NET with no try/catch, so, unlike the methods above,
        /// malformed JSON throws to the caller.
        /// </summary>
        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Serializes with Json.NET's default settings and lets any exception reach the caller.
        /// </summary>
        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    /// <summary>
    /// 服务器通信，支持下载上传Log等操作
    /// </summary>
    public class DownServiceProxy
    {
        public static GarsaVex.NetWork.IPAddress ClientIP = default(GarsaVex.NetWork.IPAddress);

        /// <summary>
        /// Holds the encoding name used for requests, starting as UTF-8's web name, "utf-8".
        /// </summary>
        private static string _codeName = Encoding.UTF8.WebName;
        /// <summary>
        /// Setting this only changes the stored name. XmlRequest.CodeName is updated only when a
        /// DownServiceProxy instance is constructed, and the static methods here never construct
        /// one.
        /// </summary>
        public static string codeName
        {
            get { return _codeName; }
            set { _codeName = value; }
        }
        public DownServiceProxy()
        {
            // Writes the current name into the static XmlRequest.CodeName, so the setting is
            // process-wide rather than tied to this instance.
            GarsaVex.NetWork.XmlRequest.CodeName = _codeName;
        }
    
        /// <summary>
        /// 客户端出错LOG记录接口
        /// </summary>
        /// <param name="url">服务器基地址</param>
        /// <param name="type">类型,型如kg_error</param>
        /// <param name="content">内容</param>
        /// <param name="status">状态：0</param>
        /// <param name="key">其他参数</param>
        /// <returns></returns>
        public static ResultInfo PostServerLog(string url, string type, string content, string status, string key)
        {
            ResultInfo result = new ResultInfo(0, "");
            // An empty url falls back to ApiConfig.urlhead, so url stays empty below only if
            // urlhead itself is empty.
            if (string.IsNullOrEmpty(url))//默认日志地址
            {
                url = ApiConfig.urlhead;
            }
            // The default result (0, "") is returned untouched, with no request sent, when
            // content, url or type is empty.
            if ((string.IsNullOrEmpty(content)) || (string.IsNullOrEmpty(url)) || (string.IsNullOrEmpty(type))) return result;

            try
            {
                string pc_usetype = "";
                string pc_userid = "";
                string pc_deviceid = "";
                string pc_macip = "";
                string pc_locip = "";
                if (!string.IsNullOrEmpty(key)) //此处记录一些基本信息，页面上下传参数Key
                {
                    // key is split on single spaces into up to five fields, and fields past the
                    // fifth are dropped. For example, "1 123 456" gives key1=1, key2=123, key3=456
                    // and empty key4 and key5, while "1  456" (two spaces) yields an empty middle
                    // entry, so 456 lands in key3.
                    string[] strKeys = key.Split(' ');
                    if (strKeys.Length > 0) pc_usetype = strKeys[0];//0 记录使用plus1.0的机器上的记录，1…
                    if (strKeys.Length > 1) pc_userid = strKeys[1];//uId
                    if (strKeys.Length > 2) pc_deviceid = strKeys[2];//deviceId
                    if (strKeys.Length > 3) pc_macip = strKeys[3];
                    if (strKeys.Length > 4) pc_locip = strKeys[4];
                }
                // An empty status is sent as "0", so the status element is never empty.
                if (string.IsNullOrEmpty(status)) status = "0";//默认为0
         
                // The savelog segment from Pc_apiStr is appended to whichever url is in use, the
                // caller's or the default.
                url += Fenrizo.Base.FileOperation.Util.ApiConfig.Pc_apiStr("savelog");
                StringBuilder strXML = new StringBuilder();
                strXML.Append("<?xml version='1.0' encoding='utf-8' ?>");
                strXML.Append("<root>");
                // Values are XML-escaped, so '<' or '&' in content, type or the key fields is sent
                // as text.
                strXML.Append("<content>" + System.Security.SecurityElement.Escape(content) + "</content>");
                strXML.Append("<status>" + System.Security.SecurityElement.Escape(status) + "</status>");
                strXML.Append("<type>" + System.Security.SecurityElement.Escape(type) + "</type>");
                // code is always sent as 6, whatever the type or content.
                strXML.Append("<code>6</code>");
                strXML.Append("<key1>" + System.Security.SecurityElement.Escape(pc_usetype) + "</key1>");
                strXML.Append("<key2>" + System.Security.SecurityElement.Escape(pc_userid) + "</key2>");
                strXML.Append("<key3>" + System.Security.SecurityElement.Escape(pc_deviceid) + "</key3>");
                strXML.Append("<key4>" + System.Security.SecurityElement.Escape(pc_macip) + "</key4>");
                strXML.Append("<key5>" + System.Security.SecurityElement.Escape(pc_locip) + "</key5>");
                strXML.Append("</root>");
                string json = "";

                XmlRequest wq = new XmlRequest();
                wq.Url = url;

                // The XML document is the RequestWeb argument, and its ResultInfo is returned as
                // is, so a request failure reaches the caller through that object.
                result = wq.RequestWeb(strXML.ToString());
                // The URL, the XML sent and the reply Message are all written to the request log
                // after the call.
                FileLog.ReqLog("PostServerLog", url, strXML.ToString(), result.Message);
            }
            catch (Exception ex)
            {
                // An exception is logged and the last assigned result is returned, which is (0,
                // "") if the request never completed.
                FileLog.SaveLog(ex);
            }
            return result;
        }

        /// <summary>
        /// 获取地图配置信息
        /// </summary>
        /// <param name="MapConfigID">地图配置ID</param>
        /// <param name="mapConfig">输出地图配置列表</param>
        /// <param name="ukey">ukey</param>
        /// <returns></returns>
        public static GarsaVex.NetWork.ResultInfo Get1406MapData(string MapConfigID, ref  List<MapConfiInfo> mapConfig, string ukey)
        {
            try
            {
                // MapConfigID is inserted without encoding, between the NavStr segment and the
                // GetDKey suffix.
                string url = Fenrizo.Base.FileOperation.Util.ApiConfig.urlhead + Fenrizo.Base.FileOperation.Util.ApiConfig.NavStr("api", "getmapconfig") + string.Format("&mapconfigid={0}", MapConfigID);
                url += Fenrizo.Base.FileOperation.Util.SeviceProxyUtil.GetDKey(ukey);

                StringBuilder xmlstr = new StringBuilder();
                string jsonstr = "";
                XmlRequest wq = new XmlRequest();
                wq.Url = url;
                
                GarsaVex.NetWork.ResultInfo resultinfo = wq.RequestWeb(xmlstr.ToString());
                // A Result below 1 is returned unchanged, and mapConfig is left untouched.
                if (resultinfo.Result < 1)
                    return resultinfo;

                jsonstr = resultinfo.Message;
                FileLog.ReqLog("GetMsgCount", url, xmlstr.ToString(), jsonstr);
                // An empty body with a successful Result becomes a -100 result with an error
                // message, and mapConfig keeps the value the caller passed in.
                if (string.IsNullOrEmpty(jsonstr)) return new GarsaVex.NetWork.ResultInfo(-100, "返回XML出错");
                ServerMapConfiInfo serverMapConfi = JsonConvert.DeserializeObject<ServerMapConfiInfo>(jsonstr);
                // mapConfig is replaced only when parsing gives a non-null wrapper, and the
                // request's own ResultInfo is then returned as the success value.
                if (serverMapConfi != null)
                    mapConfig = serverMapConfi.data;
                return resultinfo;
            }
            catch (Exception ee)
            {
               FileLog.SaveLog(ee);
                // Any exception, including malformed JSON, becomes a -100 result carrying the
                // exception message, and mapConfig keeps its incoming value.
                return new GarsaVex.NetWork.ResultInfo(-100, ee.Message);
            }
        }
    }
}
