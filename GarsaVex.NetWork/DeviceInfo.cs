/*
 * Wraps a set of XML request/reply exchanges with a device and upgrade server, and also serves as
 * the data holder for one device's properties. Each request method builds a small XML document by
 * string concatenation and hands it to XmlRequest.RequestWeb at the caller's URL. It then parses
 * the reply with XmlDocument, expecting a /root/results element whose first child is the status
 * text and, on refusal, whose second child is the message. Parsed values land in one of three
 * places: on a fresh DeviceInfo returned through out, on the calling instance, or on objects in a
 * caller's list matched by index. The static encoding name is shared by all instances and written
 * into every built request's declaration. AddressGroupInfo holds one address group, and the two
 * group calls fill in its id and flag from the reply.
 */
using System;
using System.Security;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Web;

namespace GarsaVex.NetWork
{
    /// <summary>
    /// 设备信息类
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Each construction copies the static encoding name into XmlRequest.CodeName. A change to
        /// codeName therefore reaches XmlRequest only when the next DeviceInfo is built. The same
        /// name is always written into every request's XML declaration through _codeName. All
        /// ResultInfo-returning calls below share one convention: 1 is success, 0 is a server-side
        /// refusal or a mapped transport failure, and -100 is an unreadable reply or a thrown
        /// exception.
        /// </summary>
        public DeviceInfo()
        {
            // Several request methods create DeviceInfo objects themselves, for out values and
            // list entries, so those calls copy the name again too. In GetDevice and
            // CheckNewVersion that happens only after their request has already gone out.
            XmlRequest.CodeName = _codeName;
        }
        /// <summary>
        /// This is static and shared by every instance and every request built in this process.
        /// </summary>
        private static string _codeName = "utf-8";
        /// <summary>
        /// 子产品是否需要升级 1-升级
        /// </summary>
        public string subupstatus
        {
            // The five-argument GetSNandGetUpdate writes the reply text here untrimmed, so a
            // comparison with "1" must match the text exactly, including any whitespace the reply
            // leaves inside the element.
            set { m_subupstatus = value; }
            get { return m_subupstatus; }
        }
        /// <summary>
        /// "0" is the default until a reply supplies upstatus; "1" means an upgrade is needed.
        /// </summary>
        private string m_subupstatus = "0";
        /// <summary>
        /// 产品是否需要升级 1-升级
        /// </summary>
        public string upstatus
        {
            // Three methods write this property on the calling instance. Both GetSNandGetUpdate
            // overloads take /root/upstatus untrimmed, and RetryCheckSN takes /root/state trimmed,
            // so whichever call ran last decides the value.
            set { m_upstatus = value; }
            get { return m_upstatus; }
        }
        /// <summary>
        /// GetDevice sets each new list entry's own copy from that entry's upstatus element,
        /// trimmed, and leaves the value on the calling instance untouched.
        /// </summary>
        private string m_upstatus = "0";
        /// <summary>
        /// 是否是特定厂商机型
        /// </summary>
        public bool isGALNOTEC
        {
            get { return _isGALNOTEC; }
            set { _isGALNOTEC = value; }
        }
        private bool _isGALNOTEC = false;
        /// <summary>
        /// 绑定UID
        /// </summary>
        public string binduid
        {
            get { return _binduid; }
            set { _binduid = value; }
        }
        private string _binduid = "";
        /// <summary>
        /// 绑定用户名
        /// </summary>
        public string bindusername
        {
            get { return _bindusername; }
            set { _bindusername = value; }
        }
        private string _bindusername = "";
        /// <summary>
        /// 设备机型ID,防抄唯一机器码
        /// </summary>
        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        /// <summary>
        /// GetDevice fills this from each reply entry's id, and GetNaviConfigInfo fills it from its
        /// deviceid argument. SaveNaviConfigInfo sends it as deviceid and UpdateDevice sends it as
        /// id. EditDevice sends Path.MachineID instead, and AddDevice sends neither.
        /// </summary>
        private int m_id = 0;
        /// <summary>
        /// 机型名
        /// </summary>
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// AddDevice and EditDevice send this as name. GetDevice reads it back by element name and
        /// trims it, while CheckNewVersion reads it as the second child of each entry and keeps it
        /// untrimmed.
        /// </summary>
        private string m_name = "";
        /// <summary>
        /// SN号
        /// </summary>
        public string SN
        {
            get { return m_SN; }
            set { m_SN = value; }
        }
        /// <summary>
        /// This travels as the feature element in both directions. GetDevice trims it, the
        /// GetSNandGetUpdate overloads store it untrimmed, and UpdateDevice escapes it before
        /// sending.
        /// </summary>
        private string m_SN = "";
        /// <summary>
        /// 设备当前内核版本
        /// </summary>
        public string version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        /// <summary>
        /// The GetSNandGetUpdate overloads send their inversion argument rather than this property
        /// and then overwrite it from /root/version. After a successful call it may therefore
        /// differ from the version that was sent.
        /// </summary>
        private string m_version = "";
        /// <summary>
        /// 设备触发ID
        /// </summary>
        public string ASN
        {
            set { m_ASN = value; }
            get { return m_ASN; }
        }
        /// <summary>
        /// AddDevice, CheckDevice, EditDevice and UpdateDevice send this as activatid, and
        /// GetDevice reads it back from the same element. The GetSNandGetUpdate overloads send
        /// their asn argument instead and leave this untouched.
        /// </summary>
        private string m_ASN = "";

        /// <summary>
        /// 设备分辨率
        /// </summary>
        public string Pixel
        {
            set { m_Pixel = value; }
            get { return m_Pixel; }
        }
        /// <summary>
        /// GetNaviConfigInfo fills this from the reply's resolution element. AddDevice and
        /// SaveNaviConfigInfo send it back under that same element name.
        /// </summary>
        private string m_Pixel = "";
        /// <summary>
        /// 相同设备的状态
        /// </summary>
        public string flag
        {
            set { m_flag = value; }
            get { return m_flag; }
        }
        /// <summary>
        /// "0" is the default. The device calls overwrite it with the first child text of each
        /// returned device element.
        /// </summary>
        private string m_flag = "0";

        /// <summary>
        /// Only AddDevice uses this, writing it as vernum with the default integer text, so "0"
        /// goes out unless the caller set it.
        /// </summary>
        public int VerNum
        {
            get { return m_VerNum; }
            set { m_VerNum = value; }
        }
        private int m_VerNum = 0;
        /// <summary>
        /// gps定位设备端口
        /// </summary>
        public string Port
        {
            set { m_port = value; }
            get { return m_port; }
        }
        /// <summary>
        /// This is filled from gpsport by GetNaviConfigInfo and sent back under gpsport by
        /// SaveNaviConfigInfo and AddDevice. It is kept as the raw reply text.
        /// </summary>
        private string m_port = "";
        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate
        {
            get { return m_baudRate; }
            set { m_baudRate = value; }
        }
        /// <summary>
        /// After GetNaviConfigInfo, 0 means the baudrate element was absent and -1 means it was
        /// present but not an integer. Either number is written back as is by SaveNaviConfigInfo
        /// and AddDevice, e.g. "-1".
        /// </summary>
        private int m_baudRate = 0;

        /// <summary>
        /// 加密模式
        /// </summary>
        public int EncryptID
        {
            get { return m_encryptID; }
            set { m_encryptID = value; }
        }
        /// <summary>
        /// This is parsed from encryptid with the same present, absent and unparsable rules as
        /// BaudRate, and sent back by the same two methods. No method in this class branches on its
        /// value.
        /// </summary>
        private int m_encryptID = 0;

        /// <summary>
        /// 音量类型
        /// </summary>
        public int VolumeType
        {
            get { return m_volumeType; }
            set { m_volumeType = value; }
        }
        /// <summary>
        /// It follows the same rules as EncryptID, using the volumetype element in both directions.
        /// </summary>
        private int m_volumeType = 0;
        /// <summary>
        /// 是否是零售版本
        /// </summary>
        public bool IsRetail
        {
            set { m_IsRetail = value; }
            get { return m_IsRetail; }
        }
        /// <summary>
        /// Only AddDevice reads this, and only to choose the retail text for each device it sends.
        /// </summary>
        private bool m_IsRetail = false;
        /// <summary>
        /// 版本编号(版本更新信息接口返回)
        /// </summary>
        public string Verno
        {
            set { this.m_verno = value; }
            get { return this.m_verno; }
        }
        /// <summary>
        /// Both GetUpdateVerInfo overloads write verno, vername and verlink onto the new DeviceInfo
        /// they return, never onto the instance the method was called on.
        /// </summary>
        private string m_verno = "";
        /// <summary>
        /// 版本名称(版本更新信息接口返回)
        /// </summary>
        public string Vername
        {
            set { this.m_vername = value; }
            get { return this.m_vername; }
        }
        private string m_vername = "";
        /// <summary>
        /// 版本下载URL地址(版本更新信息接口返回)
        /// </summary>
        public string Verlink
        {
            set { this.m_verlink = value; }
            // The stored value stays raw, and every read URL-decodes it. Writing a value read from
            // here back into Verlink decodes it a second time on the next read, e.g. "%2520" reads
            // as "%20" and then as " ".
            get { return HttpUtility.UrlDecode(this.m_verlink); }
        }
        /// <summary>
        /// The raw /root/verlink text is kept here. After the five-argument GetUpdateVerInfo, a
        /// link that the reply wrote as "&amp;amp;" is stored as the literal "&amp;amp;", and URL
        /// decoding on read leaves that text unchanged.
        /// </summary>
        private string m_verlink = "";
        /// <summary>
        /// 子版本名称(版本更新信息接口返回)
        /// </summary>
        public string SubVersionName
        {
            set { this.m_subversionname = value; }
            get { return this.m_subversionname; }
        }
        /// <summary>
        /// The three sub-version strings are set only by the five-argument GetUpdateVerInfo. Unlike
        /// Verlink, their getters return the stored text without URL decoding.
        /// </summary>
        private string m_subversionname = "";
        /// <summary>
        /// 子版本下载URL地址(版本更新信息接口返回)
        /// </summary>
        public string SubVerUrl
        {
            set { this.m_subverurl = value; }
            get { return this.m_subverurl; }
        }
        private string m_subverurl = "";
        /// <summary>
        /// 子版本更新包URL地址（版本更新信息接口返回）
        /// </summary>
        public string SubDownUrl
        {
            set { this.m_subdownurl = value; }
            get { return this.m_subdownurl; }
        }
        private string m_subdownurl = "";
        /// <summary>
        /// 子版本数
        /// </summary>
        public int SubNum
        {
            set { this.m_subnum = value; }
            get { return this.m_subnum; }
        }
        /// <summary>
        /// This is 0 both by default and when subnum is empty or unreadable, so a reply of "0"
        /// looks the same as a missing or bad value.
        /// </summary>
        private int m_subnum = 0;
        /// <summary>
        /// The request methods read _codeName each time they build a declaration. A change here
        /// therefore shows up in the next request from any instance, e.g. the very next GetDevice
        /// call declares the new name in its XML.
        /// </summary>
        public static string codeName
        {
            set { _codeName = value; }
            get { return _codeName; }
        }
        public bool Link
        {
            set { m_Link = value; }
            get { return m_Link; }
        }
        private bool m_Link = false;
        /// <summary>
        /// The setter stores whatever it is given, including null. After a null, EditDevice's read
        /// of Path.MachineID throws and that call returns -100, and CheckNewVersion only ever fills
        /// Path on the new objects it creates.
        /// </summary>
        public DevicePath Path
        {
            set { m_path = value; }
            get { return m_path; }
        }
        /// <summary>
        /// Each instance gets its own DevicePath, so Path.MachineID can be read or set without a
        /// null check.
        /// </summary>
        private DevicePath m_path = new DevicePath();
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            set { m_UpdateTime = value; }
            get { return m_UpdateTime; }
        }
        /// <summary>
        /// This is taken once, at construction, in local time. It is not refreshed by any call
        /// shown here.
        /// </summary>
        private DateTime m_UpdateTime = DateTime.Now;
        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddTime
        {
            set { m_AddTime = value; }
            get { return m_AddTime; }
        }
        /// <summary>
        /// AddTime and HisTime are each stamped by their own DateTime.Now call at construction, so
        /// all three time fields start at about the same moment, and no request method replaces
        /// them.
        /// </summary>
        private DateTime m_AddTime = DateTime.Now;
        /// <summary>
        /// 开卡日期
        /// </summary>
        public DateTime HisTime
        {
            set { m_HisTime = value; }
            get { return m_HisTime; }
        }
        private DateTime m_HisTime = DateTime.Now;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { m_Remark = value; }
            get { return m_Remark; }
        }
        private string m_Remark = "";
        /// <summary>
        /// 设备操作系统版本
        /// </summary>
        public string KLDPND_DevOSVer
        {
            set { _DevOSVer = value; }
            get { return _DevOSVer; }
        }
        /// <summary>
        /// This has no initializer, so it is null until set, unlike the string fields above that
        /// start as "".
        /// </summary>
        private string _DevOSVer;
        /// <summary>
        /// 设备发布时间
        /// </summary>
        public string KLDPND_ReleaseTime
        {
            set { _ReleaseTime = value; }
            get { return _ReleaseTime; }
        }
        private string _ReleaseTime;
        /// <summary>
        /// 设备校验版本
        /// </summary>
        public string KLDPND_CheckVersion
        {
            set { _CheckVersion = value; }
            get { return _CheckVersion; }
        }
        private string _CheckVersion;
        /// <summary>
        /// 设备校验版本名
        /// </summary>
        public string KLDPND_VerName
        {
            set { _VerName = value; }
            get { return _VerName; }
        }
        private string _VerName;
        public string isnew
        {
            set { this.m_isnew = value; }
            get { return m_isnew; }
        }
        /// <summary>
        /// CheckNewVersion stores the third child of each reply entry here as untrimmed text.
        /// Nothing in this class compares it to any value.
        /// </summary>
        private string m_isnew = "";
        public string newversion
        {
            set { this.m_newversion = value; }
            get { return m_newversion; }
        }
        private string m_newversion = "";
        public string newversionname
        {
            set { this.m_newversionname = value; }
            get { return m_newversionname; }
        }
        private string m_newversionname = "";
        public string newversionurl
        {
            set { this.m_newversionurl = value; }
            get { return this.m_newversionurl; }
        }
        /// <summary>
        /// This is filled from the sixth child of a CheckNewVersion entry. Unlike Verlink, it is
        /// returned exactly as stored, with no URL decoding on read.
        /// </summary>
        private string m_newversionurl = "";
        /// <summary>
        /// 上传设备信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static bool UpLoadInfo(string url, string xml)
        {
            // Every failure path, including exceptions, collapses to false, so callers cannot tell
            // a transport error from a refusal.
            try
            {
                string result = "";
                // A new XmlRequest is made for each call, so the URL set on it applies only to
                // this one request.
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                // The xml argument goes out exactly as given, without the _codeName declaration
                // that the builder methods prepend.
                ResultInfo ri = xr.RequestWeb(xml);
                // A Result below 1 means the request itself failed, and no reply XML is parsed.
                if (ri.Result < 1)
                    return false;
                // When Result is 1 or more, ri.Message holds the reply body that is parsed below.
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the reply.
                xd.XmlResolver = null;
                // Trim removes surrounding whitespace, including a newline before an XML
                // declaration. LoadXml rejects a declaration that is not the very first thing in
                // the text.
                xd.LoadXml(result.Trim());
                // The absolute path requires the reply's root element to be named root. A reply
                // with any other root yields null here and takes the false branch.
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    // The first child of results carries the status text; only "1" counts as
                    // success.
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // When this is reached, the first child has already read "1", so both this
                        // count test and the repeated text test pass and the method returns true.
                        if (node.ChildNodes.Count > 0)
                        {
                            if (node.ChildNodes[0].InnerText == "1")
                            {
                                return true;
                            }
                            else
                                return false;
                        }
                        return false;
                    }
                    else
                        return false;
                }
                else
                {
                    // A reply that parsed but has no /root/results, such as one with a different
                    // root element, also gives false.
                    return false;
                }
            }
            catch (Exception exp)
            {
                return false;
            }
        }
        /// <summary>
        /// 下载信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="xml"></param>
        /// <returns>XML</returns>
        public static string DownLoadInfo(string url, string xml)
        {
            // An empty string is returned on any failure, so an empty reply body and a failure
            // look the same to the caller.
            try
            {
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                // Only the transport outcome is checked here. The reply body is not parsed, so it
                // need not be XML, and any interpretation is left to the caller.
                ResultInfo ri = xr.RequestWeb(xml);
                if (ri.Result < 1)
                    return "";
                // On success the caller gets the body untrimmed, unlike the other methods, which
                // trim it before parsing.
                return ri.Message;
            }
            catch (Exception exp)
            {
                return "";
            }
        }
        /// <summary>
        /// 获取机型信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="ver">机型版本号</param>
        /// <param name="resolution">分辨率</param>
        /// <param name="info"></param>
        /// <returns></returns>
        public ResultInfo GetUpdateVerInfo(string url, string ver, string resolution, string subversion, out DeviceInfo info)
        {
            // The out value is always assigned first. Callers therefore always get a non-null
            // DeviceInfo, left at defaults when the call fails.
            info = new DeviceInfo();
            // The try covers building, sending and parsing. Any exception, including one from
            // XmlRequest or from indexing a missing child, becomes -100 carrying the exception's
            // message.
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                // The declaration uses _codeName as read at call time, so setting codeName between
                // two calls changes the encoding named in the second request.
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<version>" + ver + "</version>");
                xmlBuilder.Append("<resolution>" + resolution + "</resolution>");
                xmlBuilder.Append("<subversion>" + subversion + "</subversion>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                // A failing transport result is returned unchanged, so its code and message come
                // from XmlRequest, and info stays at its defaults.
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                // Every "&" is escaped before parsing, so bare ampersands in returned links do not
                // make LoadXml throw. Text already escaped as "&amp;" arrives in InnerText as the
                // literal "&amp;". Only this overload does this replacement.
                result = result.Replace("&", "&amp;");
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                // Because "&" was escaped just above, a reply that already uses entities such as
                // "&lt;" now carries "&amp;lt;", which InnerText yields as the literal "&lt;"
                // rather than "<".
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    // A status other than "1" takes the second child of results as the message
                    // text returned with code 0.
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // Each optional element is looked up by absolute path, so it must be a
                        // direct child of root. Its order among the other elements does not
                        // matter.
                        node = xd.SelectSingleNode("/root/verno");
                        if (node != null)
                        {
                            info.Verno = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/vername");
                        if (node != null)
                        {
                            info.Vername = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/verlink");
                        if (node != null)
                        {
                            // The setter keeps the text raw, and URL decoding happens on every
                            // later read of Verlink.
                            info.Verlink = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/subversionname");
                        if (node != null)
                        {
                            info.SubVersionName = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/subverurl");
                        if (node != null)
                        {
                            info.SubVerUrl = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/subdownurl");
                        if (node != null)
                        {
                            info.SubDownUrl = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/subnum");
                        if (node != null)
                        {
                            int n = 0;
                            try
                            {
                                // An empty subnum becomes "0". Non-numeric text is swallowed by
                                // the catch, so SubNum is 0 whenever the value can't be read.
                                n = int.Parse(node.InnerText == "" ? "0" : node.InnerText);
                            }
                            catch (Exception em) { }
                            // The parsed number is assigned even after a failed parse, because n
                            // keeps its initial 0 when int.Parse throws.
                            info.SubNum = n;
                        }
                        // Fields whose elements are missing keep the defaults of the fresh info
                        // object rather than failing the call.
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    // This path means the reply parsed as XML but had no /root/results, which is
                    // reported as -100 with a fixed message rather than as a refusal.
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取机型信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="ver">机型版本号</param>
        /// <param name="resolution">分辨率</param>
        /// <param name="info"></param>
        /// <returns></returns>
        public ResultInfo GetUpdateVerInfo(string url, string ver, string resolution, out DeviceInfo info)
        {
            // This overload never sends subversion and never reads the sub* fields or escapes "&".
            // A reply with bare ampersands makes LoadXml throw and returns -100.
            info = new DeviceInfo();
            // As in the other overload, info is assigned before the try, so even a thrown
            // exception leaves the caller a default DeviceInfo.
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<version>" + ver + "</version>");
                xmlBuilder.Append("<resolution>" + resolution + "</resolution>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                // Here the raw reply reaches LoadXml with only surrounding whitespace removed.
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/verno");
                        if (node != null)
                        {
                            info.Verno = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/vername");
                        if (node != null)
                        {
                            info.Vername = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/verlink");
                        if (node != null)
                        {
                            info.Verlink = node.InnerText;
                        }
                        // Only verno, vername and verlink are copied. The sub-version properties
                        // of info stay at their defaults, e.g. SubNum stays 0 and SubVerUrl stays
                        // "".
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取SN及是否需要升级
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="inversion"></param>
        /// <param name="asn"></param>
        /// <returns></returns>
        public ResultInfo GetSNandGetUpdate(string url, string uid, string inversion, string asn)
        {
            // uid is accepted but not placed in the request. The device is identified only by
            // version and activatid.
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // The version is taken from the inversion argument, not from this.version. The
                // reply's version element then overwrites this.version if present.
                xmlBuilder.Append("<version>" + inversion + "</version>");
                // The asn argument is sent as activatid, and this.ASN is neither read nor changed
                // by the call.
                xmlBuilder.Append("<activatid>" + asn + "</activatid>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // The SN comes back under the element name "feature", the same name the
                        // request side uses for SN in AddDevice and EditDevice.
                        node = xd.SelectSingleNode("/root/feature");
                        if (node != null)
                        {
                            // SN is stored untrimmed here, whereas GetDevice trims the same
                            // feature element, so surrounding whitespace in the reply survives
                            // only through this path.
                            this.SN = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/upstatus");
                        if (node != null)
                        {
                            // Results are written onto this instance, not onto a new object.
                            // Values from an earlier call stay when an element is absent.
                            this.upstatus = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/version");
                        if (node != null)
                        {
                            this.version = node.InnerText;
                        }
                        // Success is reported even when none of feature, upstatus or version
                        // appear. In that case the calling instance is left exactly as it was.
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取SN及是否需要升级
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="inversion">程序版本</param>
        /// <param name="asn"></param>
        /// <param name="subversion">子版本版本</param>
        /// <returns></returns>
        public ResultInfo GetSNandGetUpdate(string url, string uid, string inversion, string asn, string subversion)
        {
            // This is the same exchange as the four-argument overload, plus subversion in the
            // request and subupstatus in the reply.
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<version>" + inversion + "</version>");
                xmlBuilder.Append("<activatid>" + asn + "</activatid>");
                // Only this overload adds subversion to the request, placed after activatid.
                xmlBuilder.Append("<subversion>" + subversion + "</subversion>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/feature");
                        if (node != null)
                        {
                            this.SN = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/upstatus");
                        if (node != null)
                        {
                            this.upstatus = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/version");
                        if (node != null)
                        {
                            this.version = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/subupstatus");
                        if (node != null)
                        {
                            // When the reply omits subupstatus, the previous value stays, which is
                            // "0" on a new instance. The four-argument overload never changes it.
                            this.subupstatus = node.InnerText;
                        }
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 再次检查设备状态
        /// </summary>
        /// <param name="url"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public ResultInfo RetryCheckSN(string url, string deviceid)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // The deviceid argument is sent as machineid. Neither this.id nor Path.MachineID
                // is consulted.
                xmlBuilder.Append("<machineid>" + deviceid + "</machineid>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // The reply element here is state, not upstatus, yet both end up in the
                        // same property.
                        node = xd.SelectSingleNode("/root/state");
                        if (node != null)
                        {
                            // The trimmed state value is stored into upstatus, so this call and
                            // GetSNandGetUpdate share one field.
                            this.upstatus = node.InnerText.Trim();
                        }
                        // A successful reply without state still returns 1 and leaves upstatus as
                        // it was.
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 更新要下载信息更新方式
        /// </summary>
        /// <param name="url"></param>
        /// <param name="deviceid"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public ResultInfo UpdateDownType(string url, string deviceid, string method)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<machineid>" + deviceid + "</machineid>");
                // The method argument is sent as given next to machineid, and the reply is checked
                // only for its status.
                xmlBuilder.Append("<method>" + method + "</method>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                // A transport failure is replaced by a fixed code-0 message, and the original
                // ResultInfo is dropped. Several save and update calls below follow the same
                // pattern.
                if (ri.Result < 1)
                    return new ResultInfo(0, "更新失败");
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // Nothing is read from the reply beyond the status, even though the
                        // success text is the same one the fetch calls use.
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 下载每5秒均速
        /// </summary>
        /// <param name="url"></param>
        /// <param name="orderno">订单编号</param>
        /// <param name="ht">key：时间，value：速度</param>
        /// <returns></returns>
        public ResultInfo SaveDownloadSpeedDetail(string url, string orderno, Hashtable ht)
        {
            try
            {
                // The try starts before the loop, so a null ht throws at the foreach and returns
                // -100 without any request being sent.
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<orderno>" + orderno + "</orderno>");
                // Hashtable enumeration order is unspecified. Items are sent in no particular
                // order, and each one carries its own time key for ordering on the receiving side.
                foreach (DictionaryEntry de in ht)
                {
                    // An empty Hashtable produces a request containing only orderno, which is
                    // still sent.
                    xmlBuilder.Append("<item>");
                    // The value is the speed and the key is the time. The element names swap that
                    // order relative to the Hashtable's key/value pairing.
                    xmlBuilder.Append("<rate>" + de.Value + "</rate>");
                    // Concatenation turns key and value into text with their ToString, so a
                    // DateTime key, for example, is written in the current culture's format, and a
                    // null value becomes an empty element.
                    xmlBuilder.Append("<time>" + de.Key + "</time>");
                    xmlBuilder.Append("</item>");
                }
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return new ResultInfo(0, "保存失败");
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // Success depends only on the status text. Nothing in the reply tells
                        // which items were stored.
                        return new ResultInfo(1, "保存成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 保存下载速度
        /// </summary>
        /// <param name="url"></param>
        /// <param name="orderno">订单编号</param>
        /// <param name="avgRate">均速 KB/秒</param>
        /// <param name="maxRate">最大速度 KB/秒</param>
        /// <param name="minRate">最小速度 KB/秒</param>
        /// <param name="ip">下载IP</param>
        /// <param name="nettype">网络类型</param>
        /// <param name="city">城市</param>
        /// <returns></returns>
        public ResultInfo SaveDownloadSpeed(string url, string orderno, string avgRate, string maxRate, string minRate, string ip, string nettype, string city)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // All eight values are strings and are written as given in this fixed element
                // order, so any units or formatting are up to the caller.
                xmlBuilder.Append("<orderno>" + orderno + "</orderno>");
                xmlBuilder.Append("<averagerate>" + avgRate + "</averagerate>");
                xmlBuilder.Append("<maxrate>" + maxRate + "</maxrate>");
                xmlBuilder.Append("<minrate>" + minRate + "</minrate>");
                xmlBuilder.Append("<ip>" + ip + "</ip>");
                xmlBuilder.Append("<nettype>" + nettype + "</nettype>");
                xmlBuilder.Append("<city>" + city + "</city>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                // Like the other save calls, a transport failure here becomes code 0 with a fixed
                // text rather than the -100 that a bad reply produces.
                if (ri.Result < 1)
                    return new ResultInfo(0, "保存失败");
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        return new ResultInfo(1, "保存成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 在现升级服务器上更新卡容量
        /// </summary>
        /// <param name="url"></param>
        /// <param name="orderno"></param>
        /// <param name="cardsize"></param>
        /// <returns></returns>
        public ResultInfo UpdateNewCardSize(string url, string orderno, string cardsize)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<orderno>" + orderno + "</orderno>");
                // cardsize is sent as given, unlike the two size readers below, which parse
                // numbers from their replies.
                xmlBuilder.Append("<cardsize>" + cardsize + "</cardsize>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                // Code 0 here can mean either a transport failure or a server refusal, and only
                // the message text tells them apart.
                if (ri.Result < 1)
                    return new ResultInfo(0, "更新失败");
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        return new ResultInfo(1, "更新成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 保存版本和联系方式
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="version"></param>
        /// <param name="mobile"></param>
        /// <param name="othercontact"></param>
        /// <returns></returns>
        public ResultInfo SaveVerAndContact(string url, string uid, string version, string mobile, string othercontact)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // This request identifies the user with uid, like GetDevice and AddDevice, rather
                // than the id element used by CheckDevice and EditDevice.
                xmlBuilder.Append("<uid>" + uid + "</uid>");
                xmlBuilder.Append("<version>" + version + "</version>");
                xmlBuilder.Append("<mobile>" + mobile + "</mobile>");
                xmlBuilder.Append("<othercontact>" + othercontact + "</othercontact>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return new ResultInfo(0, "更新失败");
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        return new ResultInfo(1, "更新成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取当前设备升级空间
        /// </summary>
        /// <param name="url"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public ResultInfo GetUpgradeSize(string url, string deviceid, out double UpgradeSize)
        {
            // This is zeroed before any work, so every failure path leaves UpgradeSize at 0.
            UpgradeSize = 0;
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // The element here is deviceid, as in GetNaviConfigInfo, while RetryCheckSN and
                // UpdateDownType send machineid.
                xmlBuilder.Append("<deviceid>" + deviceid + "</deviceid>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/upgradesize");
                        if (node != null)
                        {
                            string upgradesize = node.InnerText;
                            // The length test skips the replacements for an empty value, which
                            // then reaches double.Parse as "" and is dropped by the catch.
                            if (upgradesize.Length > 0)
                            {
                                // "GB" is removed before "G" so no stray "B" remains. For example,
                                // "8 GB" becomes "8 " and then "8", which parses as 8.0.
                                upgradesize = upgradesize.Replace("GB", "");
                                // Any other "G" is stripped as well, so "1.5G" becomes "1.5".
                                // Other units such as "MB" are left in place and make the parse
                                // fail.
                                upgradesize = upgradesize.Replace("G", "");
                                upgradesize = upgradesize.Replace(" ", "");
                            }
                            try
                            {
                                // Text that still isn't numeric, including an empty value, is
                                // swallowed by the catch and leaves UpgradeSize at 0 while the
                                // call still reports success.
                                UpgradeSize = double.Parse(upgradesize);
                            }
                            catch (Exception exp) { }
                        }
                        // A missing upgradesize element also reports success with UpgradeSize 0,
                        // the same outcome as an unreadable value.
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取文件参数校验配置参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="deviceid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public ResultInfo GetNaviConfigInfo(string url, string deviceid, out DeviceInfo info)
        {
            // The out value is always assigned, even on failure.
            info = new DeviceInfo();
            // This parse runs before the request, so info.id is already set when the call later
            // fails. For example, "42" gives 42 even if the server is unreachable.
            try
            {
                // A non-numeric deviceid leaves info.id at 0, yet the raw string is still sent in
                // the request.
                info.id = int.Parse(deviceid);
            }
            catch (Exception exp) { }
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<deviceid>" + deviceid + "</deviceid>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                // The deviceid argument is sent unchanged, not the parsed info.id, so leading
                // zeros or spaces in it reach the server as written.
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/resolution");
                        if (node != null)
                        {
                            // resolution is stored in Pixel, the same property that AddDevice and
                            // SaveNaviConfigInfo send back as resolution.
                            info.Pixel = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/gpsport");
                        if (node != null)
                        {
                            // The port text is stored as is, without trimming, unlike the three
                            // numeric fields that follow.
                            info.Port = node.InnerText;
                        }
                        node = xd.SelectSingleNode("/root/baudrate");
                        if (node != null)
                        {
                            // The null guard keeps Trim from throwing, so a present but empty
                            // element goes through the parse path below.
                            string type = node.InnerText == null ? "" : node.InnerText;
                            // Trimming lets a value padded with spaces, such as " 9600 ", parse as
                            // 9600.
                            type = type.Trim();
                            // -1 marks an element that was present but not an integer. An absent
                            // element leaves the field at its default of 0, so the two cases can
                            // be told apart.
                            int n = -1;
                            try
                            {
                                n = int.Parse(type);
                            }
                            catch (Exception exp) { }
                            // The parsed number, or -1, is assigned whenever the element exists,
                            // replacing the 0 default of the new info.
                            info.BaudRate = n;
                        }
                        node = xd.SelectSingleNode("/root/encryptid");
                        if (node != null)
                        {
                            string type = node.InnerText == null ? "" : node.InnerText;
                            type = type.Trim();
                            int n = -1;
                            try
                            {
                                n = int.Parse(type);
                            }
                            catch (Exception em) { }
                            // Parsing follows the baudrate rules, so an encryptid that is present
                            // but non-numeric is stored as -1.
                            info.EncryptID = n;
                        }
                        node = xd.SelectSingleNode("/root/volumetype");
                        if (node != null)
                        {
                            string type = node.InnerText == null ? "" : node.InnerText;
                            type = type.Trim();
                            int n = -1;
                            try
                            {
                                n = int.Parse(type);
                            }
                            catch (Exception em) { }
                            // volumetype follows the same rules, and a present but empty element
                            // also gives -1.
                            info.VolumeType = n;
                        }
                        // The result is 1 even when none of the configuration elements are
                        // present. info then carries only the id parsed from deviceid.
                        return new ResultInfo(1, "获取成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 保存文件参数校验参数配置参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public ResultInfo SaveNaviConfigInfo(string url, DeviceInfo info)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // These element names and values are the same ones GetNaviConfigInfo reads back,
                // so a read-edit-save round trip keeps every field.
                xmlBuilder.Append("<deviceid>" + info.id + "</deviceid>");
                xmlBuilder.Append("<resolution>" + info.Pixel + "</resolution>");
                xmlBuilder.Append("<gpsport>" + info.Port + "</gpsport>");
                // The integers go out with their default text, so a -1 that was read back for an
                // unparsable value is sent as "-1".
                xmlBuilder.Append("<baudrate>" + info.BaudRate + "</baudrate>");
                xmlBuilder.Append("<encryptid>" + info.EncryptID + "</encryptid>");
                xmlBuilder.Append("<volumetype>" + info.VolumeType + "</volumetype>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return new ResultInfo(0, "更新失败");
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        return new ResultInfo(1, "更新成功");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="lstDevice"></param>
        /// <returns></returns>
        public ResultInfo GetDevice(string url, string uid, out List<DeviceInfo> lstDevice)
        {
            // The list is created up front, so callers always receive a non-null list.
            lstDevice = new List<DeviceInfo>();
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // Only the user id is sent. Everything about the devices comes from the reply.
                xmlBuilder.Append("<uid>" + uid + "</uid>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // The list is read from /root/devices, a sibling of results under root.
                        node = xd.SelectSingleNode("/root/devices");
                        if (node != null)
                        {
                            // An empty devices element is still a success with an empty list. Only
                            // a missing devices element returns -100.
                            if (node.ChildNodes.Count > 0)
                            {
                                DeviceInfo info;
                                for (int i = 0; i < node.ChildNodes.Count; ++i)
                                {
                                    // Each entry gets a new DeviceInfo. Properties that the reply
                                    // does not carry, such as Pixel or Path, keep their defaults.
                                    info = new DeviceInfo();
                                    // A missing child element or a non-integer id throws here. The
                                    // call then returns -100, and lstDevice keeps the devices
                                    // already added before the bad entry.
                                    info.id = int.Parse(node.ChildNodes[i]["id"].InnerText.Trim());
                                    // Child elements are found by name through the indexer, so
                                    // their order within a device entry does not matter, unlike
                                    // the positional reads in CheckNewVersion.
                                    info.name = node.ChildNodes[i]["name"].InnerText.Trim();
                                    info.SN = node.ChildNodes[i]["feature"].InnerText.Trim();
                                    info.version = node.ChildNodes[i]["version"].InnerText.Trim();
                                    info.ASN = node.ChildNodes[i]["activatid"].InnerText.Trim();
                                    // Each entry's upstatus is set on that entry, separate from
                                    // the calling instance's own upstatus.
                                    info.upstatus = node.ChildNodes[i]["upstatus"].InnerText.Trim();

                                    lstDevice.Add(info);
                                }
                            }
                            // On success lstDevice holds one entry per child of devices, in reply
                            // order.
                            return new ResultInfo(1, "获取成功");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 增加设备
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="lstDevice"></param>
        /// <returns></returns>
        public ResultInfo AddDevice(string url, string uid, ref List<DeviceInfo> lstDevice)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // AddDevice sends the user id as uid. A null lstDevice throws at the foreach and
                // returns -100 before anything is sent.
                xmlBuilder.Append("<uid>" + uid + "</uid>");
                // The retail flag is sent as "1" or "0" rather than the bool's own text.
                string str = "0";
                // Each device becomes a device element placed directly under root, without the
                // devices wrapper that CheckDevice and EditDevice use.
                foreach (DeviceInfo info in lstDevice)
                {
                    str = "0";
                    // This is reset to "0" for every device, so one retail device does not mark
                    // the ones after it.
                    if (info.IsRetail) str = "1";
                    xmlBuilder.Append("<device>");
                    xmlBuilder.Append("<name>" + info.name + "</name>");
                    xmlBuilder.Append("<feature>" + info.SN + "</feature>");
                    xmlBuilder.Append("<version>" + info.version + "</version>");
                    xmlBuilder.Append("<activatid>" + info.ASN + "</activatid>");
                    xmlBuilder.Append("<resolution>" + info.Pixel + "</resolution>");
                    // Numeric properties are written with their default text, e.g. an unset VerNum
                    // goes out as "0".
                    xmlBuilder.Append("<vernum>" + info.VerNum + "</vernum>");
                    xmlBuilder.Append("<retail>" + str + "</retail>");
                    xmlBuilder.Append("<gpsport>" + info.Port + "</gpsport>");
                    xmlBuilder.Append("<baudrate>" + info.BaudRate + "</baudrate>");
                    xmlBuilder.Append("<encryptid>" + info.EncryptID + "</encryptid>");
                    xmlBuilder.Append("<volumetype>" + info.VolumeType + "</volumetype>");
                    xmlBuilder.Append("</device>");
                }
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                // Unlike the save calls, a transport failure here is returned unchanged.
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // This re-selects the same results node already checked above.
                        node = xd.SelectSingleNode("/root/results");
                        if (node != null)
                        {
                            // Count is at least 1 here, and the first child already read "1", so
                            // every device in the list ends up with flag "1".
                            if (node.ChildNodes.Count > 0)
                            {
                                // Every device sent gets the flag, the first child text of results.
                                for (int i = 0; i < lstDevice.Count; i++)
                                    lstDevice[i].flag = node.ChildNodes[0].InnerText;
                            }
                            // The reply gives no per-device result, so all devices get the same
                            // flag whatever the server did with each one.
                            return new ResultInfo(1, "新增成功");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 检查设备
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="lstDevice"></param>
        /// <returns></returns>
        public ResultInfo CheckDevice(string url, string uid, ref List<DeviceInfo> lstDevice)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // The user id is sent under <id>, not <uid> as in GetDevice and AddDevice.
                xmlBuilder.Append("<id>" + uid + "</id>");
                // Devices are wrapped in devices, and only version and ASN are sent for each one.
                xmlBuilder.Append("<devices>");
                foreach (DeviceInfo info in lstDevice)
                {
                    xmlBuilder.Append("<device>");
                    xmlBuilder.Append("<version>" + info.version + "</version>");
                    xmlBuilder.Append("<activatid>" + info.ASN + "</activatid>");
                    xmlBuilder.Append("</device>");
                }
                xmlBuilder.Append("</devices>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // Results are read from a separate devices element whose entries
                        // correspond to the devices sent.
                        node = xd.SelectSingleNode("/root/devices");
                        if (node != null)
                        {
                            if (node.ChildNodes.Count > 0)
                            {
                                // When the reply lists fewer devices than were sent, the remaining
                                // ones keep their earlier flag, which is "0" on a new object.
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    // Reply devices are matched to lstDevice by position. The
                                    // reply must list them in the order sent, and a reply with
                                    // more devices than the list throws and returns -100.
                                    lstDevice[i].flag = node.ChildNodes[i].ChildNodes[0].InnerText;
                                }
                            }
                            // Success is returned after the flags are written, and the per-device
                            // outcome lives only in those flags.
                            return new ResultInfo(1, "设备存在");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 编辑设备
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="lstDevice"></param>
        /// <returns></returns>
        public ResultInfo EditDevice(string url, string uid, ref List<DeviceInfo> lstDevice)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // The user id is sent as id, the same as in CheckDevice.
                xmlBuilder.Append("<id>" + uid + "</id>");
                xmlBuilder.Append("<devices>");
                foreach (DeviceInfo info in lstDevice)
                {
                    xmlBuilder.Append("<device>");
                    // The device is identified by Path.MachineID, not by the id property. Path
                    // must be filled, for example from CheckNewVersion, before editing.
                    xmlBuilder.Append("<id>" + info.Path.MachineID + "</id>");
                    xmlBuilder.Append("<name>" + info.name + "</name>");
                    xmlBuilder.Append("<feature>" + info.SN + "</feature>");
                    xmlBuilder.Append("<version>" + info.version + "</version>");
                    xmlBuilder.Append("<activatid>" + info.ASN + "</activatid>");
                    xmlBuilder.Append("</device>");
                }
                xmlBuilder.Append("</devices>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // The reply devices element is read just as in CheckDevice.
                        node = xd.SelectSingleNode("/root/devices");
                        if (node != null)
                        {
                            if (node.ChildNodes.Count > 0)
                            {
                                // Each flag is the first child of a reply entry. An entry with no
                                // children throws, leaving earlier flags already written, and the
                                // call returns -100.
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    // Flags are matched by position against the request order, as
                                    // in CheckDevice.
                                    lstDevice[i].flag = node.ChildNodes[i].ChildNodes[0].InnerText;
                                }
                            }
                            // An empty devices element in the reply still gives success, with
                            // every flag unchanged.
                            return new ResultInfo(1, "编辑成功");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 检测新版本
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="lstDevice"></param>
        /// <returns></returns>
        public ResultInfo CheckNewVersion(string url, string uid, out List<DeviceInfo> lstDevice)
        {
            lstDevice = new List<DeviceInfo>();
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // The devices element here holds only the user id, not any device entries.
                xmlBuilder.Append("<devices>");
                // The user id sits inside <devices> in this request.
                xmlBuilder.Append("<id>" + uid + "</id>");
                xmlBuilder.Append("</devices>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        // Entries are read from /root/devices, and an empty element gives success
                        // with an empty list.
                        node = xd.SelectSingleNode("/root/devices");
                        if (node != null)
                        {
                            if (node.ChildNodes.Count > 0)
                            {
                                DeviceInfo info;
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    info = new DeviceInfo();
                                    // Children are read by position, not name: 0 id, 1 name, 2
                                    // isnew, 3 newversion, 4 newversionname and 5 newversionurl. A
                                    // reply with fewer children or a non-integer id throws, and
                                    // the call returns -100.
                                    info.Path.MachineID = int.Parse(node.ChildNodes[i].ChildNodes[0].InnerText);
                                    // Because XmlDocument drops whitespace-only text between
                                    // elements by default, an indented reply keeps children at the
                                    // positions read here. These values are stored untrimmed.
                                    info.name = node.ChildNodes[i].ChildNodes[1].InnerText;
                                    info.isnew = node.ChildNodes[i].ChildNodes[2].InnerText;
                                    info.newversion = node.ChildNodes[i].ChildNodes[3].InnerText;
                                    info.newversionname = node.ChildNodes[i].ChildNodes[4].InnerText;
                                    info.newversionurl = node.ChildNodes[i].ChildNodes[5].InnerText;
                                    // Entries already added stay in the list if a later entry
                                    // throws, so on -100 the list may hold a partial result.
                                    lstDevice.Add(info);
                                }
                            }
                            return new ResultInfo(1, "检测成功");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 新增组信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="listGroup"></param>
        /// <returns></returns>
        public ResultInfo AddAddressGroup(string url, string uid, ref List<AddressGroupInfo> listGroup)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<addressGroups>");
                // The user id is the first child of <addressGroups>, ahead of the group entries.
                xmlBuilder.Append("<id>" + uid + "</id>");
                // New groups carry only code and name, and the server's reply supplies each
                // group's id.
                foreach (AddressGroupInfo info in listGroup)
                {
                    xmlBuilder.Append("<addressGroup>");
                    xmlBuilder.Append("<code>" + info.code + "</code>");
                    xmlBuilder.Append("<name>" + info.name + "</name>");
                    xmlBuilder.Append("</addressGroup>");
                }
                xmlBuilder.Append("</addressGroups>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/addressGroups");
                        if (node != null)
                        {
                            // A reply entry whose first child is not an integer throws partway
                            // through. Groups before it are already updated, and the call returns
                            // -100.
                            if (node.ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    // Each reply entry gives the new group id at position 0 and
                                    // the flag at position 1. Entries are paired with listGroup by
                                    // index, so the reply order must match the order sent.
                                    listGroup[i].id = int.Parse(node.ChildNodes[i].ChildNodes[0].InnerText);
                                    // The flag is the second child text of the entry, stored as
                                    // is. It replaces the "0" default.
                                    listGroup[i].flag = node.ChildNodes[i].ChildNodes[1].InnerText;
                                }
                            }
                            return new ResultInfo(1, "新增成功");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 修改组信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="listGroup"></param>
        /// <returns></returns>
        public ResultInfo EditAddressGroup(string url, string uid, ref List<AddressGroupInfo> listGroup)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                xmlBuilder.Append("<addressGroups>");
                // As in AddAddressGroup, the user id is the first child of addressGroups, ahead of
                // the group entries.
                xmlBuilder.Append("<id>" + uid + "</id>");
                foreach (AddressGroupInfo info in listGroup)
                {
                    xmlBuilder.Append("<addressGroup>");
                    // Existing groups are identified by the id assigned when AddAddressGroup wrote
                    // it back.
                    xmlBuilder.Append("<id>" + info.id + "</id>");
                    // Code and name go out with the id, so each edited group is sent in full.
                    xmlBuilder.Append("<code>" + info.code + "</code>");
                    xmlBuilder.Append("<name>" + info.name + "</name>");
                    xmlBuilder.Append("</addressGroup>");
                }
                xmlBuilder.Append("</addressGroups>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/addressGroups");
                        if (node != null)
                        {
                            if (node.ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    // ids are overwritten from the reply again, so each group's id
                                    // is whatever the server returns for its position.
                                    listGroup[i].id = int.Parse(node.ChildNodes[i].ChildNodes[0].InnerText);
                                    listGroup[i].flag = node.ChildNodes[i].ChildNodes[1].InnerText;
                                }
                            }
                            // This reports the same success text as AddAddressGroup.
                            return new ResultInfo(1, "新增成功");
                        }
                        else
                            return new ResultInfo(-100, "返回XML出错");
                    }
                    else
                        return new ResultInfo(0, node.ChildNodes[1].InnerText);
                }
                else
                {
                    return new ResultInfo(-100, "返回XML出错");
                }
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
        /// <summary>
        /// 获取机型最大容量
        /// </summary>
        /// <param name="url"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public double GetCardMaxCapacity(string url, string version)
        {
            // 0 is returned for every failure, which a caller cannot tell apart from a real
            // capacity of 0.
            double card = 0;
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                xmlBuilder.Append("<root>");
                // Only the version is sent, and nothing identifies a particular device.
                xmlBuilder.Append("<version>" + version + "</version>");
                xmlBuilder.Append("</root>");
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                // The transport result is discarded, and only the number, here 0, reaches the
                // caller.
                if (ri.Result < 1)
                    return card;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/maxcapacity");
                        if (node != null)
                        {
                            // Trimming removes surrounding whitespace before the empty check, so
                            // an element holding only spaces also counts as "0".
                            string str = node.InnerText.Trim();
                            // An empty value is treated as "0". Non-numeric text is swallowed and
                            // also gives 0.
                            str = str == "" ? "0" : str;
                            try
                            {
                                // Double.Parse follows the current culture, so "32" gives 32.0,
                                // and a decimal such as "1.5" reads as 1.5 only where the decimal
                                // separator is a dot.
                                card = Double.Parse(str);
                            }
                            catch (Exception ep)
                            {
                            }
                        }
                        // When maxcapacity is missing, card is still 0 at this point, so that case
                        // also returns 0.
                        return card;
                    }
                    else
                        return 0;
                }
                else
                {
                    // Whether the reply lacks results or the server refuses, the caller gets the
                    // same 0.
                    return 0;
                }
            }
            catch (Exception exp)
            {
                return 0;
            }
        }
        /// <summary>
        /// 上传设备信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public bool UpLoadParams(string url, string xml)
        {
            // This matches UpLoadInfo except that it is an instance method: true only when the
            // status text is "1", otherwise false, including on exceptions.
            try
            {
                string result = "";
                XmlRequest xr = new XmlRequest();
                xr.Url = url;
                // Like UpLoadInfo, the xml argument goes out without a declaration from _codeName.
                ResultInfo ri = xr.RequestWeb(xml);
                if (ri.Result < 1)
                    return false;
                result = ri.Message;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                // Surrounding whitespace is trimmed before parsing, as in the other methods.
                xd.LoadXml(result.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                if (node != null)
                {
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        if (node.ChildNodes.Count > 0)
                        {
                            if (node.ChildNodes[0].InnerText == "1")
                            {
                                // This branch is reached only after the first child of results has
                                // read "1".
                                return true;
                            }
                            else
                                return false;
                        }
                        return false;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                return false;
            }
        }

        /// <summary>
        /// 副版本号
        /// </summary>
        public string spVer = "";
        /// <summary>
        /// 电子眼版本
        /// </summary>
        public int CameraVersion = 0;
        /// <summary>
        /// 全部地图版本
        /// </summary>
        public string allMapVersion = "";
        /// <summary>
        /// 导航类型
        /// </summary>
        public int naviType = 0;

        /// <summary>
        /// 把设备的序列号、激活码和版本报给服务器
        /// </summary>
        public static ResultInfo UpdateDevice(string urlhead, string key, DeviceInfo info)
        {
            try
            {
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<?xml version='1.0' encoding='" + _codeName + "' ?>");
                // One device goes out per request, nested as root/device with no devices wrapper.
                xmlBuilder.Append("<root><device>");
                // id and CameraVersion are integers, so they are written as digits without
                // escaping.
                xmlBuilder.Append("<id>" + info.id + "</id>");
                // SecurityElement.Escape replaces <, >, &, quote and apostrophe with entities, so
                // "A&B" is sent as "A&amp;B" and the request stays well formed.
                xmlBuilder.Append("<feature>" + SecurityElement.Escape(info.SN) + "</feature>");
                xmlBuilder.Append("<version>" + SecurityElement.Escape(info.version) + "</version>");
                xmlBuilder.Append("<activatid>" + SecurityElement.Escape(info.ASN) + "</activatid>");
                // SecurityElement.Escape returns null for null input, and concatenating null adds
                // nothing, so an unset spVer would be sent as an empty element. Its "" default
                // gives the same result.
                xmlBuilder.Append("<spver>" + SecurityElement.Escape(info.spVer) + "</spver>");
                xmlBuilder.Append("<cameraver>" + info.CameraVersion + "</cameraver>");
                xmlBuilder.Append("<allmapversion>" + SecurityElement.Escape(info.allMapVersion) + "</allmapversion>");
                xmlBuilder.Append("</device></root>");
                XmlRequest xr = new XmlRequest();
                // The action and key travel in the query string built onto urlhead, while the
                // device fields travel in the XML body.
                xr.Url = urlhead + "?mod=pc_api&ac=updatedevice&key=" + key;
                ResultInfo ri = xr.RequestWeb(xmlBuilder.ToString());
                if (ri.Result < 1)
                    return ri;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(ri.Message.Trim());
                XmlNode node = xd.SelectSingleNode("/root/results");
                // The same three outcomes as the other calls are written here as early returns:
                // -100 without results, 1 on "1", and otherwise 0 with the server's text.
                if (node == null)
                    return new ResultInfo(-100, "返回XML出错");
                if (node.ChildNodes[0].InnerText == "1")
                    return new ResultInfo(1, "更新成功");
                // A results element with only one child makes this read of the second child throw,
                // and the catch turns that into -100.
                return new ResultInfo(0, node.ChildNodes[1].InnerText);
            }
            catch (Exception exp)
            {
                return new ResultInfo(-100, exp.Message);
            }
        }
    }

    /// <summary>
    /// 地址组信息类
    /// </summary>
    public class AddressGroupInfo
    {
        /// <summary>
        /// 组ID
        /// </summary>
        public int id
        {
            set { this.m_id = value; }
            get { return m_id; }
        }
        /// <summary>
        /// This is 0 until AddAddressGroup writes the server's id. EditAddressGroup then sends it
        /// and writes the reply's id back.
        /// </summary>
        private int m_id = 0;
        /// <summary>
        /// 组代码
        /// </summary>
        public string code
        {
            set { this.m_code = value; }
            get { return m_code; }
        }
        /// <summary>
        /// code is sent by both group calls and is never changed by a reply.
        /// </summary>
        private string m_code = "";
        /// <summary>
        /// 组名
        /// </summary>
        public string name
        {
            set { this.m_name = value; }
            get { return m_name; }
        }
        /// <summary>
        /// name is likewise only sent, never updated from a reply.
        /// </summary>
        private string m_name = "";
        /// <summary>
        /// 状态判断字段
        /// </summary>
        public string flag
        {
            set { this.m_flag = value; }
            get { return m_flag; }
        }
        /// <summary>
        /// "0" is the default until AddAddressGroup or EditAddressGroup writes the reply flag.
        /// </summary>
        private string m_flag = "0";
    }
}
