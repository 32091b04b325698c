/*
 * Stores a list of route plans in a binary file and converts it to and from XML for a server.
 * readFile checks the common header through the base class, then reads a 32-byte plan header and,
 * for each plan, a fixed 620-byte block. WriteFile lays out the same blocks in the same order on a
 * worker thread and fills in two MD5 values before handing the bytes to the base class's
 * background writer. ToXML and ToXMLServer build XML by string concatenation, and AnalyticXML
 * rebuilds _plans from a reply of that shape. readFile and AnalyticXML both replace _plans with a
 * new list, and WriteFile reads it and _custHead only when its thread runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;

namespace Fenrizo.Navione.Baseinfo
{

    /// <summary>
    /// Each plan keeps exactly three through points and five avoid points on disk, whatever its
    /// lists hold in memory.
    /// </summary>
    public class RPParams : FenrizoParams
    {
        private RPParamsHeader _custHead;
        private List<planInfo> _plans = new List<planInfo>();
        /// <summary>
        /// Sets the common header that WriteFile emits. The flag text matches none of the strings
        /// ReadFenrizoHead accepts for CP files, so a file written here is accepted on reading only
        /// through its MD5 check. maxNum 50 makes WriteFile record iLength as 50 × 620 = 31000.
        /// </summary>
        public RPParams()
        {
            this._cldheadInfo = new FenrizoParams.OBDAREXHead();
            this._cldheadInfo.strFlag = "Fenrizo RPParams";
            this._cldheadInfo.magic = 19860111;
            this._cldheadInfo.mainVer = 2;
            this._cldheadInfo.ver = 0;
            this._custHead = new RPParamsHeader();
            this._custHead.maxNum = 50;
        }
        /// <summary>
        /// readFile and AnalyticXML assign a new list, so a list obtained earlier from this getter
        /// stops reflecting the object afterwards.
        /// </summary>
        public List<planInfo> plans
        {
            get { return _plans; }
            set { this._plans = value; }
        }
        /// <summary>
        /// RPParamsHeader is a struct, so the getter returns a copy and callers must assign a whole
        /// header to change it. WriteFile recomputes Num, iStart and iLength and overwrites the md5
        /// bytes, so of a caller's values only maxNum reaches the file.
        /// </summary>
        public RPParamsHeader custHead
        {
            get { return _custHead; }
            set { _custHead = value; }
        }

        private string getMD5(byte[] data)
        {
            return "";
        }

        /// <summary>
        /// Hashes the whole file at pathName and returns the 16 bytes as 32 uppercase hex digits;
        /// any failure, such as a missing or unreadable file, gives an empty string.
        /// FileShare.ReadWrite lets the file be opened while another stream is writing to it.
        /// </summary>
        private string getMD5Hash(string pathName)
        {
            string strResult = "";
            string strHashData = "";

            byte[] arrbytHashValue;
            System.IO.FileStream oFileStream = null;

            System.Security.Cryptography.MD5CryptoServiceProvider oMD5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
            try
            {

                oFileStream = new System.IO.FileStream(pathName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                arrbytHashValue = oMD5Hasher.ComputeHash(oFileStream);//计算指定Stream 对象的哈希值
                oFileStream.Close();
                //由以连字符分隔的十六进制对构成的String，其中每一对表示value 中对应的元素，如“F-2C-4A”
                strHashData = System.BitConverter.ToString(arrbytHashValue);
                //替换-
                strHashData = strHashData.Replace("-", "");
                strResult = strHashData;
            }
            catch (System.Exception) { }
            //返回十六进制字符串
            return strResult;

        }
        /// <summary>
        /// 读取路径规划文件
        /// </summary>
        /// <param name="path"></param>
        public override void readFile(string path)
        {
            // Any exception, for example a Num in the header larger than the data holds, is logged
            // and ends the read; _plans then keeps the plans completed before the failure.
            try
            {
                int pos = 0;
                byte[] byRead;
                // 首先 读取文件
                byte[] by = this.ReadFile(path);
                // 判断 文件头
                bool flag = this.ReadFenrizoHead(by, out pos);
                // A missing file, or a header that neither check accepts, returns here and leaves
                // _plans as it was.
                if (!flag) return;

                // 头信息
                byRead = new byte[FenrizoParams.RPParamsHeader.GetLength()];
                // The plan header is taken from fixed offset 68, the size of the common header.
                // After an MD5 match pos is also 68, so it becomes 68 + 32 = 100, the start of the
                // first plan.
                System.Array.Copy(by, FenrizoParams.OBDAREXHead.GetLength(), byRead, 0, byRead.Length);
                _custHead = new RPParamsHeader();
                _custHead = _custHead.GetStruct(byRead);
                pos += byRead.Length;
                //安全校验
                byte[] tmpRead = ComputeMD5(by, 96, by.Length - 96);
                bool ret = CompareBytes(_custHead.md5, tmpRead);

                // A fresh list is created only once the plan header has been read.
                _plans = new List<planInfo>();

                // 路径规划 块
                if (this._custHead.Num > 0)
                {
                    // Blocks are read in the order WriteFile writes them: name 80 bytes, three
                    // points of 52, Through 4, start 52, end 52, five points of 52, Avoid 16, 620
                    // bytes in all. Plan k therefore starts at 100 + 620 × k, so plan 2 starts at
                    // 1340.
                    for (int k = 0; k < this._custHead.Num; k++)
                    {
                        planInfo mplan = new planInfo();
                        // 名称
                        byRead = new byte[FenrizoParams.RPParamsName.GetLength()];
                        Array.Copy(by, pos, byRead, 0, byRead.Length);
                        RPParamsName name = new RPParamsName();
                        name = name.GetStruct(byRead);
                        pos += byRead.Length;
                        mplan.Name = name;
                        // 3个途经点
                        mplan.ThroughPoints = new List<RPParamsRouteplan>();
                        // Exactly three slots are read, including blank ones that WriteFile
                        // padded, so after a successful read ThroughPoints has three entries.
                        for (int icount = 0; icount < 3; icount++)
                        {
                            byRead = new byte[FenrizoParams.RPParamsRouteplan.GetLength()];
                            Array.Copy(by, pos, byRead, 0, byRead.Length);
                            RPParamsRouteplan rp = new RPParamsRouteplan();
                            rp = rp.GetStruct(byRead);
                            pos += byRead.Length;
                            mplan.ThroughPoints.Add(rp);
                        }

                        // path info
                        byRead = new byte[FenrizoParams.RPParamsThrough.GetLength()];
                        Array.Copy(by, pos, byRead, 0, byRead.Length);
                        RPParamsThrough ptpoint = new RPParamsThrough();
                        ptpoint = ptpoint.GetStruct(byRead);
                        pos += byRead.Length;
                        mplan.Through = ptpoint;

                        // start
                        byRead = new byte[FenrizoParams.RPParamsRouteplan.GetLength()];
                        Array.Copy(by, pos, byRead, 0, byRead.Length);
                        RPParamsRouteplan ptstart = new RPParamsRouteplan();
                        ptstart = ptstart.GetStruct(byRead);
                        pos += byRead.Length;
                        mplan.start = ptstart;

                        //end
                        byRead = new byte[FenrizoParams.RPParamsRouteplan.GetLength()];
                        Array.Copy(by, pos, byRead, 0, byRead.Length);
                        RPParamsRouteplan ptend = new RPParamsRouteplan();
                        ptend = ptend.GetStruct(byRead);
                        pos += byRead.Length;
                        mplan.end = ptend;

                        // 5个避让点
                        mplan.AvoidPoints = new List<RPParamsRouteplan>();
                        // Likewise five avoid slots are read regardless of Avoid.Num.
                        for (int icount = 0; icount < 5; icount++)
                        {
                            byRead = new byte[FenrizoParams.RPParamsRouteplan.GetLength()];
                            Array.Copy(by, pos, byRead, 0, byRead.Length);
                            RPParamsRouteplan ap = new RPParamsRouteplan();
                            ap = ap.GetStruct(byRead);
                            pos += byRead.Length;
                            mplan.AvoidPoints.Add(ap);
                        }

                        // Info
                        byRead = new byte[FenrizoParams.RPParamsAvoid.GetLength()];
                        Array.Copy(by, pos, byRead, 0, byRead.Length);
                        RPParamsAvoid cpinfo = new RPParamsAvoid();
                        cpinfo = cpinfo.GetStruct(byRead);
                        pos += byRead.Length;
                        mplan.Avoid = cpinfo;

                        _plans.Add(mplan);
                    }
                }
            }
            catch (System.Exception ex)
            {
                NavioneError.SaveLog("收藏", "路径规划", "读取路径规划信息出错", ex);
            }
        }

        /// <summary>
        /// Returns at once; the private overload runs on a new thread and hands the bytes to
        /// WriteAllBytes, which writes on yet another thread. The worker reads _plans, _custHead
        /// and _FilePath only when it runs, so changes made after this call can still reach the
        /// file.
        /// </summary>
        public override void WriteFile(string path)
        {
            _FilePath = path;
            Thread newThread = new Thread(new ThreadStart(this.WriteFile));
            newThread.Start();
        }

        private void WriteFile()
        {
            // 先清理对象内容，再开始工作
            this._Packs.Clear();
            // verifyLength = 68 + 32 = 100, the span from the start of the file to the end of the
            // plan header; ReadFenrizoHead hashes bytes 16 to 99 of it.
            this._cldheadInfo.verifyLength = Marshal.SizeOf(typeof(FenrizoParams.OBDAREXHead))
                                               + Marshal.SizeOf(typeof(RPParamsHeader));
            // Adding a struct to the object list boxes a copy, so its fields must be set before
            // the Add, as they are here.
            this._Packs.Add(_cldheadInfo);

            // Num equals the list count and is not limited to maxNum, while iLength describes
            // maxNum blocks rather than Num blocks.
            _custHead.Num = _plans.Count;
            _custHead.iStart = _cldheadInfo.verifyLength;  // 数据偏移位置
            _custHead.iLength = (RPParamsName.GetLength() + RPParamsThrough.GetLength() + RPParamsRouteplan.GetLength() * 10 + RPParamsAvoid.GetLength()) * _custHead.maxNum;
            this._Packs.Add(_custHead);

            // 路径规划数据
            for (int k = 0; k < _custHead.Num; k++)
            {
                planInfo pln = new planInfo();
                if (k < _plans.Count)
                    pln = _plans[k];

                // 名称
                this._Packs.Add(pln.Name);
                // 规划通过点
                for (int iwork = 0; iwork < 3; iwork++)
                {
                    // Missing through points are written as zeroed structs and points past the
                    // third are dropped, so every plan block has the same size.
                    RPParamsRouteplan rp = new RPParamsRouteplan();
                    if (iwork < pln.ThroughPoints.Count)
                        rp = pln.ThroughPoints[iwork];
                    this._Packs.Add(rp);
                }
                // 路段信息
                this._Packs.Add(pln.Through);
                // 起始点
                this._Packs.Add(pln.start);
                // 终点
                this._Packs.Add(pln.end);
                // 避让点
                for (int iwork = 0; iwork < 5; iwork++)
                {
                    // Avoid points are padded or cut to five the same way.
                    RPParamsRouteplan rp = new RPParamsRouteplan();
                    if (iwork < pln.AvoidPoints.Count)
                        rp = pln.AvoidPoints[iwork];
                    this._Packs.Add(rp);
                }
                // 避让信息
                this._Packs.Add(pln.Avoid);
            }

            //安全校验
            //md5
            {
                // makeToBytes returns null only for an empty list, and _Packs holds at least the
                // two headers here. With two plans, bytes is 100 + 2 × 620 = 1340 long.
                byte[] bytes = this.makeToBytes();
                // pos is 100, the first byte after the plan header.
                int pos = Marshal.SizeOf(this._cldheadInfo) + Marshal.SizeOf(this._custHead);
                byte[] ret = ComputeMD5(bytes, pos, bytes.Length - pos);
                // The MD5 of the plan blocks goes into bytes 84 to 99, the md5 field at the end of
                // the plan header. This step must come first, because the next hash covers those
                // bytes.
                Array.Copy(ret, 0, bytes, pos - 16, ret.Length);
                //协议体安全校验
                ret = ComputeMD5(bytes, 16, pos - 16);
                Array.Copy(ret, 0, bytes, 0, ret.Length);
                WriteAllBytes(_FilePath, bytes);
            }
        }

        /// <summary>
        /// 把路径规划对象转换成XML字符串
        /// </summary>
        /// <returns></returns>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                // The declaration names whatever encoding codeName gives; the bytes sent must
                // later be encoded to match it.
                strBuilder.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strBuilder.Append("<root>");


                // Only uid, devid, sn and the plan name pass through SecurityElement.Escape, which
                // turns <, >, &, quotes and apostrophes into entities.
                strBuilder.Append("<uid>" + System.Security.SecurityElement.Escape(uid) + "</uid>");
                strBuilder.Append("<deviceid>" + System.Security.SecurityElement.Escape(devid) + "</deviceid>");
                strBuilder.Append("<devicemark>" + System.Security.SecurityElement.Escape(sn) + "</devicemark>");
                // num is the list count, while the nested num attributes below come from
                // Through.Num and Avoid.Num rather than from the list lengths.
                strBuilder.Append("<rutes num=\"" + _plans.Count + "\">");
                for (int i = 0; i < _plans.Count; i++)
                {
                    strBuilder.Append("<rute>");
                    strBuilder.Append("<name>" + System.Security.SecurityElement.Escape(_plans[i].Name.name) + "</name>");
                    // The order of these six elements and the four that follow fixes the child
                    // positions that AnalyticXML walks by sibling: start must be seventh, then
                    // Throughs, Avoids and end.
                    strBuilder.Append("<Through>" + _plans[i].Through.Num + "</Through>");
                    strBuilder.Append("<Avoid>" + _plans[i].Avoid.Num + "</Avoid>");
                    strBuilder.Append("<SelType>" + _plans[i].Avoid.SelType + "</SelType>");
                    strBuilder.Append("<Times>" + _plans[i].Avoid.Times + "</Times>");
                    strBuilder.Append("<Distances>" + _plans[i].Avoid.Distances + "</Distances>");
                    //start
                    strBuilder.Append("<start>");
                    strBuilder.Append("<name>" + _plans[i].start.name + "</name>");
                    strBuilder.Append("<isSet>" + _plans[i].start.isSet + "</isSet>");
                    strBuilder.Append("<x>" + _plans[i].start.x + "</x>");
                    strBuilder.Append("<y>" + _plans[i].start.y + "</y>");
                    strBuilder.Append("</start>");
                    //through
                    strBuilder.Append("<Throughs num='" + _plans[i].Through.Num + "'>");
                    // Every through point goes inside one <Through> element as a flat run of name,
                    // isSet, x and y, so AnalyticXML pairs the four values by their index within
                    // that element.
                    strBuilder.Append("<Through>");
                    foreach (RPParamsRouteplan rp in _plans[i].ThroughPoints)
                    {
                        strBuilder.Append("<name>" + rp.name + "</name>");
                        strBuilder.Append("<isSet>" + rp.isSet + "</isSet>");
                        strBuilder.Append("<x>" + rp.x + "</x>");
                        strBuilder.Append("<y>" + rp.y + "</y>");
                    }
                    strBuilder.Append("</Through>");
                    strBuilder.Append("</Throughs>");
                    //avoid
                    strBuilder.Append("<Avoids num='" + _plans[i].Avoid.Num + "'>");
                    strBuilder.Append("<Avoid>");
                    foreach (RPParamsRouteplan rp in _plans[i].AvoidPoints)
                    {
                        strBuilder.Append("<name>" + rp.name + "</name>");
                        strBuilder.Append("<isSet>" + rp.isSet + "</isSet>");
                        strBuilder.Append("<x>" + rp.x + "</x>");
                        strBuilder.Append("<y>" + rp.y + "</y>");
                    }
                    strBuilder.Append("</Avoid>");
                    strBuilder.Append("</Avoids>");
                    //end
                    strBuilder.Append("<end>");
                    strBuilder.Append("<name>" + _plans[i].end.name + "</name>");
                    strBuilder.Append("<isSet>" + _plans[i].end.isSet + "</isSet>");
                    strBuilder.Append("<x>" + _plans[i].end.x + "</x>");
                    strBuilder.Append("<y>" + _plans[i].end.y + "</y>");
                    strBuilder.Append("</end>");
                    strBuilder.Append("</rute>");

                }
                strBuilder.Append("</rutes>");
                strBuilder.Append("</root>");

                return strBuilder.ToString();
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and yields an empty string.
                NavioneError.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// Builds a server-style reply: a results block with result 1 and an empty msg, then only
        /// the first plan, with num fixed at 1. With an empty _plans the index throws and the
        /// method returns an empty string.
        /// </summary>
        public string ToXMLServer(string uid, string devid, string codeName)
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strBuilder.Append("<root>");
                // This block is what AnalyticXML checks, so the output parses back into a single
                // plan.
                strBuilder.Append("<results><result>1</result><msg></msg></results>");
                strBuilder.Append("<rutes num=\"" + 1 + "\">");
                for (int i = 0; i < 1; i++)
                {
                    strBuilder.Append("<rute>");
                    strBuilder.Append("<name>" + _plans[i].Name.name + "</name>");
                    strBuilder.Append("<Through>" + _plans[i].Through.Num + "</Through>");
                    strBuilder.Append("<Avoid>" + _plans[i].Avoid.Num + "</Avoid>");
                    strBuilder.Append("<SelType>" + _plans[i].Avoid.SelType + "</SelType>");
                    strBuilder.Append("<Times>" + _plans[i].Avoid.Times + "</Times>");
                    strBuilder.Append("<Distances>" + _plans[i].Avoid.Distances + "</Distances>");
                    //start
                    strBuilder.Append("<start>");
                    strBuilder.Append("<name>" + _plans[i].start.name + "</name>");
                    strBuilder.Append("<isSet>" + _plans[i].start.isSet + "</isSet>");
                    strBuilder.Append("<x>" + _plans[i].start.x + "</x>");
                    strBuilder.Append("<y>" + _plans[i].start.y + "</y>");
                    strBuilder.Append("</start>");
                    //through
                    strBuilder.Append("<Throughs num='" + _plans[i].Through.Num + "'>");
                    strBuilder.Append("<Through>");
                    foreach (RPParamsRouteplan rp in _plans[i].ThroughPoints)
                    {
                        strBuilder.Append("<name>" + rp.name + "</name>");
                        strBuilder.Append("<isSet>" + rp.isSet + "</isSet>");
                        strBuilder.Append("<x>" + rp.x + "</x>");
                        strBuilder.Append("<y>" + rp.y + "</y>");
                    }
                    strBuilder.Append("</Through>");
                    strBuilder.Append("</Throughs>");
                    //avoid
                    strBuilder.Append("<Avoids num='" + _plans[i].Avoid.Num + "'>");
                    strBuilder.Append("<Avoid>");
                    foreach (RPParamsRouteplan rp in _plans[i].AvoidPoints)
                    {
                        strBuilder.Append("<name>" + rp.name + "</name>");
                        strBuilder.Append("<isSet>" + rp.isSet + "</isSet>");
                        strBuilder.Append("<x>" + rp.x + "</x>");
                        strBuilder.Append("<y>" + rp.y + "</y>");
                    }
                    strBuilder.Append("</Avoid>");
                    strBuilder.Append("</Avoids>");
                    //end
                    strBuilder.Append("<end>");
                    strBuilder.Append("<name>" + _plans[i].end.name + "</name>");
                    strBuilder.Append("<isSet>" + _plans[i].end.isSet + "</isSet>");
                    strBuilder.Append("<x>" + _plans[i].end.x + "</x>");
                    strBuilder.Append("<y>" + _plans[i].end.y + "</y>");
                    strBuilder.Append("</end>");
                    strBuilder.Append("</rute>");

                }
                strBuilder.Append("</rutes>");
                strBuilder.Append("</root>");

                return strBuilder.ToString();
            }
            catch (System.Exception ex)
            {
                NavioneError.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", ex.Message, ex);
                return "";
            }
        }
        /// <summary>
        /// Returns true when the first child of /root/results reads 1, even if no rutes element
        /// follows. Otherwise it returns false, with msg set to the second child's text when
        /// results exists; any exception, from bad XML or a missing element, returns false with msg
        /// empty.
        /// </summary>
        public override bool AnalyticXML(string xml, out string msg)
        {
            msg = "";
            try
            {
                // 实例化XmlDocument对象
                XmlDocument doc = new XmlDocument();
                // 加载XML
                doc.LoadXml(xml);

                //----服务器返回结果
                XmlNode nodes = doc.SelectSingleNode("/root/results");
                // _plans is emptied before the result is checked, so a failed reply leaves no
                // plans, and one that fails midway keeps only the plans completed before the
                // error.
                _plans = new List<planInfo>();
                if (nodes != null)
                {
                    // Only the text of the first child counts, whatever that child is named.
                    if (nodes.ChildNodes[0].InnerText == "1")
                    {
                        nodes = doc.SelectSingleNode("/root/rutes");
                        // 判断数据有效性
                        if (nodes != null)
                        {
                            // 路径规划集合
                            if (nodes.ChildNodes.Count > 0)
                            {
                                for (int k = 0; k < nodes.ChildNodes.Count; k++)
                                {
                                    // mNodes steps through the rute's children by position, while
                                    // the scalar fields are looked up by name. From the first
                                    // child, six NextSibling steps reach the seventh child, which
                                    // must be start; the next three steps then take Throughs,
                                    // Avoids and end.
                                    XmlNode mNodes = nodes.ChildNodes[k].FirstChild;
                                    // 基本信息
                                    planInfo mplan = new RPParams.planInfo();
                                    ////////////////////////////////////////////////////////
                                    RPParamsName name = new RPParamsName();
                                    name.name = nodes.ChildNodes[k]["name"].InnerText;
                                    mplan.Name = name;

                                    mNodes = mNodes.NextSibling;
                                    ////////////////////////////////////////////////////////
                                    RPParamsThrough tp = new RPParamsThrough();
                                    // Non-numeric text becomes 0 through ToInt, but a missing
                                    // element throws and the method returns false.
                                    tp.Num = ToInt(nodes.ChildNodes[k]["Through"].InnerText);
                                    mplan.Through = tp;
                                    mNodes = mNodes.NextSibling;
                                    ///////////////////////////////////////////////////////
                                    RPParamsAvoid avo = new RPParamsAvoid();
                                    avo.Distances = ToInt(nodes.ChildNodes[k]["Distances"].InnerText);
                                    mNodes = mNodes.NextSibling;
                                    ///////////////////////////////////////////////////////
                                    avo.Num = ToInt(nodes.ChildNodes[k]["Avoid"].InnerText);
                                    mNodes = mNodes.NextSibling;
                                    ///////////////////////////////////////////////////////
                                    avo.SelType = ToInt(nodes.ChildNodes[k]["SelType"].InnerText);
                                    mNodes = mNodes.NextSibling;
                                    ///////////////////////////////////////////////////////
                                    avo.Times = ToInt(nodes.ChildNodes[k]["Times"].InnerText);
                                    mplan.Avoid = avo;
                                    /////////////////////////////////start point///////////////////////////////////////
                                    mNodes = mNodes.NextSibling;
                                    RPParamsRouteplan sp = new RPParamsRouteplan();
                                    sp.name = mNodes["name"].InnerText;
                                    sp.isSet = ToInt(mNodes["isSet"].InnerText);
                                    sp.x = ToInt(mNodes["x"].InnerText);
                                    sp.y = ToInt(mNodes["y"].InnerText);
                                    mNodes = mNodes.NextSibling;
                                    mplan.start = sp;
                                    /////////////////////////////////through point///////////////////////////////////////
                                    mplan.ThroughPoints = new List<RPParamsRouteplan>();
                                    // Each child of Throughs is expected to hold flat name, isSet,
                                    // x, y runs. The j-th name pairs with the j-th of the other
                                    // three, and a run with fewer isSet, x or y values than names
                                    // throws.
                                    foreach (XmlNode nn in mNodes.ChildNodes)
                                    {
                                        XmlNodeList pNames = nn.SelectNodes("name"), pSets = nn.SelectNodes("isSet"), pXs = nn.SelectNodes("x"), pYs = nn.SelectNodes("y");
                                        for (int j = 0; j < pNames.Count; j++)
                                        {
                                            RPParamsRouteplan pp = new RPParamsRouteplan();
                                            pp.name = pNames[j].InnerText;
                                            pp.isSet = ToInt(pSets[j].InnerText);
                                            pp.x = ToInt(pXs[j].InnerText);
                                            pp.y = ToInt(pYs[j].InnerText);
                                            mplan.ThroughPoints.Add(pp);
                                        }
                                    }
                                    /////////////////////////////////avoid point///////////////////////////////////////
                                    mNodes = mNodes.NextSibling;
                                    mplan.AvoidPoints = new List<RPParamsRouteplan>();
                                    // The pairing is the same as for through points. The loop has
                                    // no fixed count, so a reply can give more or fewer than five
                                    // avoid points, and WriteFile later pads or cuts them to five.
                                    foreach (XmlNode nn in mNodes.ChildNodes)
                                    {
                                        XmlNodeList lNames = nn.SelectNodes("name"), lSets = nn.SelectNodes("isSet"), lXs = nn.SelectNodes("x"), lYs = nn.SelectNodes("y");
                                        for (int j = 0; j < lNames.Count; j++)
                                        {
                                            RPParamsRouteplan pl = new RPParamsRouteplan();
                                            pl.name = lNames[j].InnerText;
                                            pl.isSet = ToInt(lSets[j].InnerText);
                                            pl.x = ToInt(lXs[j].InnerText);
                                            pl.y = ToInt(lYs[j].InnerText);
                                            mplan.AvoidPoints.Add(pl);
                                        }
                                    }
                                    /////////////////////////////////end point///////////////////////////////////////
                                    mNodes = mNodes.NextSibling;
                                    RPParamsRouteplan ed = new RPParamsRouteplan();
                                    ed.name = mNodes["name"].InnerText;
                                    ed.isSet = ToInt(mNodes["isSet"].InnerText);
                                    ed.x = ToInt(mNodes["x"].InnerText);
                                    ed.y = ToInt(mNodes["y"].InnerText);
                                    mplan.end = ed;

                                    _plans.Add(mplan);
                                }
                            }
                        }
                        return true;
                    }
                    // Any result text other than 1 lands here; a results element with fewer than
                    // two children throws instead of filling msg.
                    msg = nodes.ChildNodes[1].InnerText;
                    return false;

                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Ansi with Pack=1 gives four ints and 16 md5 bytes, 32 in all. The struct follows the
        /// 68-byte common header, so md5 occupies file bytes 84 to 99.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct RPParamsHeader
        {
            public int maxNum;			//最大支持多少个路径规划
            public int Num;				//路径规划个数
            public int iStart;			//开始偏移量
            public int iLength;			//长度
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] md5;			//md5
            /// <summary>
            /// Reads the first 32 bytes of b through unmanaged memory, and a shorter array makes
            /// Marshal.Copy throw. The other structs here follow the same pattern with their own
            /// sizes.
            /// </summary>
            public RPParamsHeader GetStruct(byte[] b)
            {
                int iRetSize = Marshal.SizeOf(typeof(RPParamsHeader));
                IntPtr pStr = Marshal.AllocHGlobal(iRetSize);
                Marshal.Copy(b, 0, pStr, iRetSize);
                RPParamsHeader ns = (RPParamsHeader)Marshal.PtrToStructure(pStr, typeof(RPParamsHeader));
                Marshal.FreeHGlobal(pStr);
                return ns;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsHeader));
            }
        };

        /// <summary>
        /// CharSet.Unicode makes the 40-character name take 80 bytes, two per UTF-16 unit.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct RPParamsName
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string name;
            public RPParamsName GetStruct(byte[] b)
            {
                int iRetSize = Marshal.SizeOf(typeof(RPParamsName));
                IntPtr pStr = Marshal.AllocHGlobal(iRetSize);
                Marshal.Copy(b, 0, pStr, iRetSize);
                RPParamsName ns = (RPParamsName)Marshal.PtrToStructure(pStr, typeof(RPParamsName));
                Marshal.FreeHGlobal(pStr);
                return ns;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsName));
            }
        }

        /// <summary>
        /// 8 bytes of coordinates, then 20 UTF-16 characters as 40 bytes, then isSet, for 52 bytes.
        /// Ten of these go into each plan block: three through points, start, end and five avoid
        /// points.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct RPParamsRouteplan
        {
            public int x;
            public int y;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string name;
            public int isSet;
            public RPParamsRouteplan GetStruct(byte[] b)
            {
                int iRetSize = Marshal.SizeOf(typeof(RPParamsRouteplan));
                IntPtr pStr = Marshal.AllocHGlobal(iRetSize);
                Marshal.Copy(b, 0, pStr, iRetSize);
                RPParamsRouteplan ns = (RPParamsRouteplan)Marshal.PtrToStructure(pStr, typeof(RPParamsRouteplan));
                Marshal.FreeHGlobal(pStr);
                return ns;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsRouteplan));
            }
        }

        /// <summary>
        /// A single int of 4 bytes; ToXML writes it as the through count.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct RPParamsThrough
        {
            public int Num;
            public RPParamsThrough GetStruct(byte[] b)
            {
                int iRetSize = Marshal.SizeOf(typeof(RPParamsThrough));
                IntPtr pStr = Marshal.AllocHGlobal(iRetSize);
                Marshal.Copy(b, 0, pStr, iRetSize);
                RPParamsThrough ns = (RPParamsThrough)Marshal.PtrToStructure(pStr, typeof(RPParamsThrough));
                Marshal.FreeHGlobal(pStr);
                return ns;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsThrough));
            }
        }
        /// <summary>
        /// Four ints, 16 bytes, closing each plan block.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct RPParamsAvoid
        {
            public int Num;
            public int SelType;				//类型
            public int Distances;				//距离
            public int Times;				//时间
            public RPParamsAvoid GetStruct(byte[] b)
            {
                int iRetSize = Marshal.SizeOf(typeof(RPParamsAvoid));
                IntPtr pStr = Marshal.AllocHGlobal(iRetSize);
                Marshal.Copy(b, 0, pStr, iRetSize);
                RPParamsAvoid ns = (RPParamsAvoid)Marshal.PtrToStructure(pStr, typeof(RPParamsAvoid));
                Marshal.FreeHGlobal(pStr);
                return ns;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsAvoid));
            }
        }

        /// <summary>
        /// The lists start empty, so ThroughPoints and AvoidPoints are null only if a caller sets
        /// them so. Any count may be held in memory, but the file stores exactly three and five.
        /// </summary>
        public class planInfo
        {
            private RPParamsName _name;
            private List<RPParamsRouteplan> _ThroughPoints = new List<RPParamsRouteplan>();
            private RPParamsThrough _Through;
            private RPParamsRouteplan _start;
            private RPParamsRouteplan _end;
            private List<RPParamsRouteplan> _AvoidPoints = new List<RPParamsRouteplan>();
            private RPParamsAvoid _Avoid;
            public RPParamsName Name { get { return _name; } set { _name = value; } }
            public List<RPParamsRouteplan> ThroughPoints { get { return _ThroughPoints; } set { this._ThroughPoints = value; } }
            public RPParamsThrough Through { get { return _Through; } set { _Through = value; } }
            public RPParamsRouteplan start { get { return _start; } set { _start = value; } }
            public RPParamsRouteplan end { get { return _end; } set { _end = value; } }
            public List<RPParamsRouteplan> AvoidPoints { get { return _AvoidPoints; } set { this._AvoidPoints = value; } }
            public RPParamsAvoid Avoid { get { return _Avoid; } set { _Avoid = value; } }
        }
    }
}
