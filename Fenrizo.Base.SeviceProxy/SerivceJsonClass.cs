/*
 * Defines field-only shapes for JSON replies and parameters of the user, cloud, message, device
 * and navigation-update services, for use with Newtonsoft.Json. Most reply types share one
 * envelope: result and msg strings plus a data field whose type changes per call.
 * ServerMessageModelInfo uses errcode and errmsg instead. Field names serve as the JSON keys, so
 * renaming a field changes which key it binds to. ServerUpdatePara gathers one update's parameters
 * together with a list of per-component ServerDownPara entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Fenrizo.Base.SeviceProxy
{
    /// <summary>
    /// result and msg are strings, so status checks compare text; data stays null when the reply
    /// has no data key.
    /// </summary>
    public class ServerUserInfo
    {
        public string result;
        public string msg;
        public UserInfo data;
    }

    public class UserInfo
    {
        public string uid;
        public string username;
        public string ukey;
        public string mobile;
        public string kp;
        public string email;
        public string uimagehead;
        public string easylogin;
        public string isautologin;
        public string session;
        public string binduid;
        public string bindusername;
    }

    public class ServerResultInfo
    {
        public string result;
        public string msg;
    }

    /// <summary>
    /// datatype and status are ints, so a JSON value that can't be converted to a number makes
    /// deserialization fail.
    /// </summary>
    public class KcloudInfo
    {
        public string uid;
        public int datatype;
        public string date;
        public int status;
    }

    public class ServerCollectionAddtimeInfo
    {
        public string result;
        public string msg;
        /// <summary>
        /// Unlike most envelopes, data here is a bare string, not an object.
        /// </summary>
        public string data;
    }

    public class ServerCollectionInfo
    {
        public string uid;
        public string deviceid;
        public string devicemark;
        public string type;
        public string data;
    }

    public class ServerKcloudState
    {
        public string result;
        public string msg;
        public KcloudState data;
    }

    public class KcloudState
    {
        public int state;
    }

    public class ServerKcloudAddress
    {
        public string citycode;
        public string cityname;
        public string kcode;
        public string address;
    }

    public class ServerKcloudDate
    {
        public string result;
        public string msg;
        public KcloudDate data;
    }

    public class KcloudDate
    {
        public string date;
    }
    public class ServerKcloudAddressInfo 
    {
        public string result;
        public string msg;
        public KcloudAddressInfo data;
    }
    public class KcloudAddressInfo 
    {
        public string Kcloudurl;
        public string KcloudKey;
    }

    #region 车机数据包

    public class ServerNaveOneFiles
    {
        public string result;
        public string msg;
        public NaviOneFiles data;
    }
    public class NaviOneFiles
    {
        public string file;
        public string folder;
    }
    
    public class ServerNaviModelInfo
    {
        public string result;
        public string msg;
        public NaviModelInfo data;
    }

    public class ServerMessageKeyModelInfo
    {
        public string result;
        public string msg;
        public MessageKeyModelInfo data;
    }
    public class MessageKeyModelInfo 
    {
        public string key;
    }
    public class ServerMessageModelInfo
    {
        /// <summary>
        /// This is the only envelope with a numeric errcode instead of a result string, and it
        /// keeps errmsg and errmesg as two separate keys.
        /// </summary>
        public int errcode;
        public string errmsg;
        public string umsaver;
        public string timespan;
        public string errmesg;
        /// <summary>
        /// The list is created up front. With Json.NET's default settings, reply items are added to
        /// this instance, and it stays empty rather than null when the key is absent.
        /// </summary>
        public List<MessageModelInfo> data = new List<MessageModelInfo>();
    }

    public class MessageModelInfo
    {
        public string messageid;
        public string createtype;
        public string messagetype;
        public string createuserid;
        public string apptype;
        public string poptype;
        public string module;
        public string createtime;
        public string downloadtime;
        public string status;
        public string receiveobject;
        public string title;
        public string content;
        public string hyperlink;
        public string imageurl;
        public string roadname;
        public string createuser;
    }

    /// <summary>
    /// 获取地图配置项目列表  车机用
    /// </summary>
    public class ServerMapConfiInfo
    {
        public string result;
        public string msg;
        /// <summary>
        /// This list is not created up front, so it is null when data is missing.
        /// </summary>
        public List<MapConfiInfo> data;
    }

    public class ServerUpdateOrderModelInfo
    {
        public string result;
        public string msg;
        public string[] data;
    } 
    /// <summary>
    /// 获取系统DeviceId
    /// </summary>
    public class ServerDeviceIDModelInfo
    {
        public string result;
        public string msg;
        public DeviceIdModelInfo data;
    }
    public class DeviceIdModelInfo 
    {
        public string deviceId;
    }
    /// <summary>
    /// 获取Duid
    /// </summary>
    public class ServerDuidModelInfo
    {
        public string result;
        public string msg;
        public DuidModelInfo data;
    }
    public class DuidModelInfo
    {
        public string duid;
    }
    /// <summary>
    /// 获取不在线升级的提醒内容
    /// </summary>
    public class ServerUpdateRemindModelInfo
    {
        public string result;
        public string msg;
        public UpdateRemindInfo data;
    }
    public class UpdateRemindInfo
    {
        public string count;
    }  

    // 获取导航型号信息包
    public class NaviModelInfo
    {
        /// <summary>
        /// isPnd and every other value here are strings, so flags are compared as text.
        /// </summary>
        public string tno;
        public string ver;
        public string modelName;
        public string modelType;
        public string isPnd;
        public string bgImage;
        public string image;
        public string newtno;
        public string newasn;
        public string newver;
        public string newspver;
        public string newcameraver;
        public string orderid;
    }   

    // 验证导航按键机器是否升级成功
    public class ServerUpdateResultInfo
    {
        public string result;
        public string msg;
        public UpdateResultInfo data;
    }
    public class UpdateResultInfo
    {
        public string ActiveCode;
        public string VerCode;
        public string mobile;
        public string email;
        public string sn;
        public string newtno;
        public string newasn;
        public string newver;
        public string newspver ;
        public string newcameraver;
    }

    //升级参数传递包
    public class ServerUpdatePara
    {
        /// <summary>
        /// Every value is a string, including filesize and the onlyapp and changecard flags.
        /// </summary>
        public string orderid;
        public string sn;
        public string ver;
        public string ano;
        public string custid;
        public string deviceid;
        public string mapver;
        public string mapname;
        public string mapconfigid;
        public string mapconfigname;
        public string spverno;
        public string cameraverno;
        public string pixel;
        public string filesize;
        public string project;
        public string onlyapp;
        public string changecard;
        public string areacode;
        /// <summary>
        /// One ServerDownPara per component; null unless the JSON or a caller supplies it.
        /// </summary>
        public List<ServerDownPara> downparas;
    }
    public class ServerDownPara
    {
        public string type;
        public string vername;
        public string size;
        public string zipsize;
        public string zipmd5;
        public string url;
        public string ver;
        public string ConfigID;
        public string Name;
        /// <summary>
        /// The initializer keeps this true when the JSON has no such key.
        /// </summary>
        public bool IsDecompression = true;
        public string BtFileName;
        public string DownPath;
        public string ZipPath;
        public string SourcePath;
        public string TargetPath;
        /// <summary>
        /// Like IsDecompression, this stays true when the key is absent.
        /// </summary>
        public bool IsCopy = true;
        public string TargetPathRoot;
    }
    #endregion
}
