/*
 * Keeps a list of saved route plans and moves it between a fixed-layout binary file and XML.
 * readFile walks the file as a base header, then an RPParamsHeader, then one fixed-size record per
 * plan, and marshals each piece into the nested structs. WriteFile puts the same pieces into
 * _Packs in the same order, serializes them with makeToBytes, stamps two MD5 digests into the
 * headers and writes the result on a background thread. ToXML and ToXMLServer turn the plans into
 * XML, and AnalyticXML rebuilds the plans from a reply laid out in the order those methods write
 * it. Each of these methods reads or replaces the shared _plans list and _custHead header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using System.Threading;
using Fenrizo.Base.FileOperation.Util;
using ICSharpCode.SharpZipLib.Zip;
using SevenZip;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// Binary and XML form of the route plan list, built on the FenrizoParams file helpers
    /// (ReadFile, makeToBytes, ComputeMD5, WriteAllBytes).
    /// </summary>
    public class RPParams : FenrizoParams
    {
        /// <summary>
        /// Read by the background writer and by both XML builders; readFile and AnalyticXML replace
        /// the whole list instead of clearing it.
        /// </summary>
        private List<planInfo> _plans = new List<planInfo>();
        /// <summary>
        /// Header written after the base header. readFile swaps it for the one stored in the file,
        /// so a later WriteFile reuses the file's maxNum rather than the 50 set here.
        /// </summary>
        private RPParamsHeader _custHead;
        /// <summary>
        /// Taken by each background write so that two writes never share _Packs or _FilePath at the
        /// same time.
        /// </summary>
        private readonly object _writeLock = new object();
        public RPParams()
        {
            // These base header values are what WriteFile puts first in every file, through
            // _cldheadInfo.
            _cldheadInfo = new OBDAREXHead();
            _cldheadInfo.strFlag = "Fenrizo RPParams";
            _cldheadInfo.magic = 19860111;
            _cldheadInfo.mainVer = 2;
            _cldheadInfo.ver = 0;
            _custHead = new RPParamsHeader();
            // maxNum sizes only the iLength field in WriteFile; the count of records written
            // follows _plans.Count.
            _custHead.maxNum = 50;
        }

        public List<planInfo> plans { get { return _plans; } set { _plans = value; } }
        public RPParamsHeader custHead { get { return _custHead; } set { _custHead = value; } }

        string getMD5(byte[] data)
        {
            return "";
        }

        /// <summary>
        /// 获取文件MD5
        /// </summary>
        /// <param name="pathName">文件路径</param>
        /// <returns></returns>
        string getMD5Hash(string pathName)
        {
            // Returns the file's MD5 as uppercase hex without separators, 32 characters, or an
            // empty string if the file can't be opened or read.
            string strResult = "";
            string strHashData = "";
            byte[] arrbytHashValue;
            FileStream oFileStream = null;
            System.Security.Cryptography.MD5CryptoServiceProvider oMD5Hasher
                      = new System.Security.Cryptography.MD5CryptoServiceProvider();
            try
            {
                // FileShare.ReadWrite lets the hash be taken while another handle still has the
                // file open for writing.
                oFileStream = new FileStream(pathName, System.IO.FileMode.Open,
                           System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                arrbytHashValue = oMD5Hasher.ComputeHash(oFileStream); //计算指定Stream对象的哈希值 
                oFileStream.Close();
                //由以连字符分隔的十六进制对构成的String，其中每一对表示value 中对应的元素；例如“F-2C-4A” 
                strHashData = System.BitConverter.ToString(arrbytHashValue);
                //替换-
                strHashData = strHashData.Replace("-", "");
                strResult = strHashData;
            }
            catch (Exception ex)
            {
            }
            return strResult;
        }

        public override void readFile(string path)
        {
            try
            {
                FileLog.WriteLog("RPParams readFile", "读文件 "+path);
                int pointer = 0;
                byte[] bs;
                // ReadFenrizoHead checks the base header and sets pointer; if it fails, the
                // current plans and header are left as they were.
                byte[] paras = ReadFile(path);
                if (!ReadFenrizoHead(paras, out pointer)) return;
                bs = new byte[RPParamsHeader.GetLength()];
                // The RPParamsHeader is taken at the fixed offset OBDAREXHead.GetLength(), while
                // pointer from ReadFenrizoHead is only moved past it; all plan records after this
                // are read from pointer.
                Array.Copy(paras, OBDAREXHead.GetLength(), bs, 0, bs.Length);
                _custHead = new RPParamsHeader();
                _custHead = _custHead.GetStruct(bs);
                pointer += bs.Length;
                // Hashes everything from byte 96 to the end, which matches WriteFile's body digest
                // when the two headers together take 96 bytes. The result of the comparison does
                // not stop the load.
                byte[] md5 = ComputeMD5(paras, 16 + 80, paras.Length - 96);
                bool b = CompareBytes(_custHead.md5, md5);

                _plans = new List<planInfo>();

                // Each plan record is, in order: name, 3 through-point slots, through struct,
                // start, end, 5 avoid-point slots, avoid struct. This is the same order WriteFile
                // uses.
                if (_custHead.Num > 0)
                {
                    RPParamsRouteplan _RPParamsRouteplan;
                    RPParamsName _RPParamsName;
                    planInfo plan;
                    RPParamsThrough _RPParamsThrough;
                    // Num comes from the file. If the file holds fewer records, Array.Copy throws,
                    // the catch logs it, and _plans keeps the plans read up to that point.
                    for (int i = 0; i < _custHead.Num; i++)
                    {
                        plan = new planInfo();
                        bs = new byte[RPParamsName.GetLength()];
                        Array.Copy(paras, pointer, bs, 0, bs.Length);
                        _RPParamsName = new RPParamsName();
                        _RPParamsName = _RPParamsName.GetStruct(bs);
                        pointer += bs.Length;
                        plan.Name = _RPParamsName;

                        plan.ThroughPoints = new List<RPParamsRouteplan>();
                        // All 3 slots are read, empty ones included, so a loaded plan always has 3
                        // through points. The count in Through is kept separately and does not
                        // trim the list.
                        for (int j = 0; j < 3; j++)
                        {
                            bs = new byte[RPParamsRouteplan.GetLength()];
                            Array.Copy(paras, pointer, bs, 0, bs.Length);
                            _RPParamsRouteplan = new RPParamsRouteplan();
                            _RPParamsRouteplan = _RPParamsRouteplan.GetStruct(bs);
                            pointer += bs.Length;
                            plan.ThroughPoints.Add(_RPParamsRouteplan);
                        }
                        bs = new byte[RPParamsThrough.GetLength()];
                        Array.Copy(paras, pointer, bs, 0, bs.Length);
                        _RPParamsThrough = new RPParamsThrough();
                        _RPParamsThrough = _RPParamsThrough.GetStruct(bs);
                        pointer += bs.Length;
                        plan.Through = _RPParamsThrough;

                        bs = new byte[RPParamsRouteplan.GetLength()];
                        Array.Copy(paras, pointer, bs, 0, bs.Length);
                        _RPParamsRouteplan = new RPParamsRouteplan();
                        _RPParamsRouteplan = _RPParamsRouteplan.GetStruct(bs);
                        pointer += bs.Length;
                        plan.start = _RPParamsRouteplan;

                        bs = new byte[RPParamsRouteplan.GetLength()];
                        Array.Copy(paras, pointer, bs, 0, bs.Length);
                        _RPParamsRouteplan = new RPParamsRouteplan();
                        _RPParamsRouteplan = _RPParamsRouteplan.GetStruct(bs);
                        pointer += bs.Length;
                        plan.end = _RPParamsRouteplan;

                        plan.AvoidPoints = new List<RPParamsRouteplan>();
                        // Likewise all 5 avoid slots are read, so AvoidPoints always holds 5
                        // entries after loading.
                        for (int j = 0; j < 5; j++)
                        {
                            bs = new byte[RPParamsRouteplan.GetLength()];
                            Array.Copy(paras, pointer, bs, 0, bs.Length);
                            _RPParamsRouteplan = new RPParamsRouteplan();
                            _RPParamsRouteplan = _RPParamsRouteplan.GetStruct(bs);
                            pointer += bs.Length;
                            plan.AvoidPoints.Add(_RPParamsRouteplan);
                        }
                        bs = new byte[RPParamsAvoid.GetLength()];
                        Array.Copy(paras, pointer, bs, 0, bs.Length);
                        RPParamsAvoid _RPParamsAvoid;
                        _RPParamsAvoid = new RPParamsAvoid();
                        _RPParamsAvoid = _RPParamsAvoid.GetStruct(bs);
                        pointer += bs.Length;
                        plan.Avoid = _RPParamsAvoid;

                        _plans.Add(plan);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; callers can't tell a failed read from a short
                // file.
                FileLog.SaveLog("收藏", "路径规划", "读取路径规划信息出错", ex);
            }
        }
        /// <summary>
        /// Returns at once; the file is written on a background thread. Writes run one at a time,
        /// each to the path it was called with.
        /// </summary>
        public override void WriteFile(string path)
        {
            FileLog.WriteLog("RPParams WriteFile", "写文件 " + path);
            // Set here as well as inside the thread. Each thread sets it again under the lock, so
            // it writes to its own path even if a later call has changed the field in the
            // meantime.
            _FilePath = path;
            // The lock orders writes one at a time but not by call order. _plans is read when the
            // thread runs, not when WriteFile is called, so changes made in between end up in the
            // file.
            new Thread(() => { lock (_writeLock) { _FilePath = path; WriteFile(); } }) { IsBackground = true }.Start();
        }

        private void WriteFile()
        {
            // _Packs is the ordered list makeToBytes serializes; clearing it drops any pieces left
            // from a previous write.
            _Packs.Clear();
            // verifyLength is the combined size of both headers, and the same value becomes
            // iStart, where the first plan record begins.
            _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(RPParamsHeader));
            _Packs.Add(_cldheadInfo);
            // Num always equals the list count here, so every plan in _plans is written, with no
            // cap at maxNum.
            _custHead.Num = _plans.Count;
            _custHead.iStart = _cldheadInfo.verifyLength;
            // The size of one plan record times maxNum. With Pack = 1 that is 80 (name) + 4
            // (through) + 52 × 10 (route points) + 16 (avoid) = 620 bytes, and 620 × 50 = 31000
            // with the default maxNum.
            _custHead.iLength = (Marshal.SizeOf(typeof(RPParamsName))
                + Marshal.SizeOf(typeof(RPParamsThrough))
                + Marshal.SizeOf(typeof(RPParamsRouteplan)) * 10
                + Marshal.SizeOf(typeof(RPParamsAvoid)))
                * _custHead.maxNum;
            _Packs.Add(_custHead);
            int i = 0, j;
            planInfo plan;
            RPParamsRouteplan rp;

            for (; i < _custHead.Num; i++)
            {
                if (i < _plans.Count)
                    plan = _plans[i];
                else
                    plan = new planInfo();
                _Packs.Add(plan.Name);
                j = 0;
                // Pads with empty points up to 3 and drops any beyond the third, so each record
                // keeps its fixed size.
                for (; j < 3; j++)
                {
                    if (j < plan.ThroughPoints.Count)
                        rp = plan.ThroughPoints[j];
                    else
                        rp = new RPParamsRouteplan();
                    _Packs.Add(rp);
                }
                _Packs.Add(plan.Through);
                _Packs.Add(plan.start);
                _Packs.Add(plan.end);
                j = 0;
                // Same rule for avoid points: exactly 5 slots per record, padded or cut.
                for (; j < 5; j++)
                {
                    if (j < plan.AvoidPoints.Count)
                        rp = plan.AvoidPoints[j];
                    else
                        rp = new RPParamsRouteplan();
                    _Packs.Add(rp);
                }
                _Packs.Add(plan.Avoid);
            }
            // The order matters. First the body after both headers is hashed into the last 16
            // bytes of the RPParamsHeader, which is its md5 field. Then bytes 16 up to the end of
            // the headers, now holding that digest, are hashed into the first 16 bytes of the
            // file.
            byte[] bs = makeToBytes();
            Int32 ILength1 = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_custHead);
            byte[] md5 = ComputeMD5(bs, ILength1, bs.Length - ILength1);
            Array.Copy(md5, 0, bs, ILength1 - 16, md5.Length);
            md5 = ComputeMD5(bs, 16, ILength1 - 16);
            Array.Copy(md5, 0, bs, 0, md5.Length);
            // Writes the finished buffer to the path this thread fixed under the lock.
            WriteAllBytes(_FilePath, bs);
        }
        /// <summary>
        /// Builds the upload XML for every plan. Only the plan name goes through encodeXML; point
        /// names are escaped with SecurityElement.Escape and numbers are written as they are.
        /// </summary>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            try
            {
                StringBuilder xmlstr = new StringBuilder();
                // codeName only fills the encoding declaration. The returned string is a .NET
                // string, and the caller must encode it with the same encoding for the declaration
                // to be true.
                xmlstr.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                xmlstr.Append("<root>");
                xmlstr.Append("<uid>" + uid + "</uid>");
                xmlstr.Append("<deviceid>" + devid + "</deviceid>");
                xmlstr.Append("<devicemark>" + sn + "</devicemark>");
                // The num attribute is the real plan count, while the Throughs and Avoids num
                // attributes below copy the stored counts, which need not equal the list sizes.
                xmlstr.Append("<rutes num=\"" + _plans.Count + "\">");
                for (int i = 0; i < _plans.Count; i++)
                {
                    xmlstr.Append("<rute>");
                    xmlstr.Append("<name>" + encodeXML(_plans[i].Name.name) + "</name>");
                    xmlstr.Append("<Through>" + _plans[i].Through.Num + "</Through>");
                    xmlstr.Append("<Avoid>" + _plans[i].Avoid.Num + "</Avoid>");
                    xmlstr.Append("<SelType>" + _plans[i].Avoid.SelType + "</SelType>");
                    xmlstr.Append("<Times>" + _plans[i].Avoid.Times + "</Times>");
                    xmlstr.Append("<Distances>" + _plans[i].Avoid.Distances + "</Distances>");

                    // The child order name, Through, Avoid, SelType, Times, Distances, start,
                    // Throughs, Avoids, end is required by AnalyticXML, which walks start,
                    // Throughs, Avoids and end by position.
                    xmlstr.Append("<start>");
                    xmlstr.Append("<name>" + System.Security.SecurityElement.Escape(_plans[i].start.name) + "</name>");
                    xmlstr.Append("<isSet>" + _plans[i].start.isSet + "</isSet>");
                    xmlstr.Append("<x>" + _plans[i].start.x + "</x>");
                    xmlstr.Append("<y>" + _plans[i].start.y + "</y>");
                    xmlstr.Append("</start>"); ;

                    xmlstr.Append("<Throughs num='" + _plans[i].Through.Num + "'>"); ;
                    xmlstr.Append("<Through>");
                    // Every point goes into a single <Through> element as repeated name/isSet/x/y
                    // siblings with no wrapper per point. AnalyticXML pairs them back up using the
                    // following-sibling axis.
                    foreach (var rp in _plans[i].ThroughPoints)
                    {
                        var v1 = rp;
                        xmlstr.Append("<name>" + System.Security.SecurityElement.Escape(v1.name) + "</name>");
                        xmlstr.Append("<isSet>" + v1.isSet + "</isSet>");
                        xmlstr.Append("<x>" + v1.x + "</x>");
                        xmlstr.Append("<y>" + v1.y + "</y>");
                    }
                    xmlstr.Append("</Through>");
                    xmlstr.Append("</Throughs>");
                    xmlstr.Append("<Avoids num='" + _plans[i].Avoid.Num + "'>");
                    xmlstr.Append("<Avoid>");
                    foreach (var rp in _plans[i].AvoidPoints)
                    {
                        var v1 = rp;
                        xmlstr.Append("<name>" + System.Security.SecurityElement.Escape(v1.name) + "</name>");
                        xmlstr.Append("<isSet>" + v1.isSet + "</isSet>");
                        xmlstr.Append("<x>" + v1.x + "</x>");
                        xmlstr.Append("<y>" + v1.y + "</y>");
                    }
                    xmlstr.Append("</Avoid>");
                    xmlstr.Append("</Avoids>");

                    xmlstr.Append("<end>");
                    xmlstr.Append("<name>" + System.Security.SecurityElement.Escape(_plans[i].end.name) + "</name>");
                    xmlstr.Append("<isSet>" + _plans[i].end.isSet + "</isSet>");
                    xmlstr.Append("<x>" + _plans[i].end.x + "</x>");
                    xmlstr.Append("<y>" + _plans[i].end.y + "</y>");
                    xmlstr.Append("</end>"); ;
                    xmlstr.Append("</rute>");
                }
                xmlstr.Append("</rutes>");
                xmlstr.Append("</root>");

                return xmlstr.ToString();
            }
            catch (Exception ex)
            {
                // On any exception the error is logged and an empty string is returned instead of
                // partial XML.
                FileLog.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", ex.Message, ex);
                return "";
            }
        }
        /// <summary>
        /// Builds a reply in the form AnalyticXML accepts: a results block with result 1, followed
        /// by the first plan only. Names are inserted without encodeXML or Escape.
        /// </summary>
        public string ToXMLServer(string uid, string devid, string codeName)
        {
            try
            {
                StringBuilder xmlstr = new StringBuilder();
                xmlstr.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                xmlstr.Append("<root>");
                // AnalyticXML treats the text of the first child of results, "1" here, as success.
                xmlstr.Append("<results><result>1</result><msg></msg></results>");
                xmlstr.Append("<rutes num=\"" + 1 + "\">");
                // Only _plans[0] is written. With an empty list the indexer throws, and the catch
                // returns an empty string.
                for (int i = 0; i < 1; i++)
                {
                    xmlstr.Append("<rute>");
                    xmlstr.Append("<name>" + _plans[i].Name.name + "</name>");
                    xmlstr.Append("<Through>" + _plans[i].Through.Num + "</Through>");
                    xmlstr.Append("<Avoid>" + _plans[i].Avoid.Num + "</Avoid>");
                    xmlstr.Append("<SelType>" + _plans[i].Avoid.SelType + "</SelType>");
                    xmlstr.Append("<Times>" + _plans[i].Avoid.Times + "</Times>");
                    xmlstr.Append("<Distances>" + _plans[i].Avoid.Distances + "</Distances>");

                    xmlstr.Append("<start>");
                    xmlstr.Append("<name>" + _plans[i].start.name + "</name>");
                    xmlstr.Append("<isSet>" + _plans[i].start.isSet + "</isSet>");
                    xmlstr.Append("<x>" + _plans[i].start.x + "</x>");
                    xmlstr.Append("<y>" + _plans[i].start.y + "</y>");
                    xmlstr.Append("</start>"); ;

                    xmlstr.Append("<Throughs num='" + _plans[i].Through.Num + "'>"); ;
                    xmlstr.Append("<Through>");
                    foreach (var v in _plans[i].ThroughPoints)
                    {
                        var v1 = v;
                        xmlstr.Append("<name>" + v1.name + "</name>");
                        xmlstr.Append("<isSet>" + v1.isSet + "</isSet>");
                        xmlstr.Append("<x>" + v1.x + "</x>");
                        xmlstr.Append("<y>" + v1.y + "</y>");
                    }
                    xmlstr.Append("</Through>");
                    xmlstr.Append("</Throughs>");
                    xmlstr.Append("<Avoids num='" + _plans[i].Avoid.Num + "'>");
                    xmlstr.Append("<Avoid>");
                    foreach (var v in _plans[i].AvoidPoints)
                    {
                        var v1 = v;
                        xmlstr.Append("<name>" + v1.name + "</name>");
                        xmlstr.Append("<isSet>" + v1.isSet + "</isSet>");
                        xmlstr.Append("<x>" + v1.x + "</x>");
                        xmlstr.Append("<y>" + v1.y + "</y>");
                    }
                    xmlstr.Append("</Avoid>");
                    xmlstr.Append("</Avoids>");

                    xmlstr.Append("<end>");
                    xmlstr.Append("<name>" + _plans[i].end.name + "</name>");
                    xmlstr.Append("<isSet>" + _plans[i].end.isSet + "</isSet>");
                    xmlstr.Append("<x>" + _plans[i].end.x + "</x>");
                    xmlstr.Append("<y>" + _plans[i].end.y + "</y>");
                    xmlstr.Append("</end>"); ;
                    xmlstr.Append("</rute>");
                }
                xmlstr.Append("</rutes>");
                xmlstr.Append("</root>");

                return xmlstr.ToString();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// Fills _plans from a reply. It returns false with msg set when the result is not "1", and
        /// false with no message when there is no results node or parsing fails.
        /// </summary>
        public override bool AnalyticXML(string xml, out string msg)
        {
            msg = "";
            try
            {
                XmlDocument xd = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // reply.
                xd.XmlResolver = null;
                xd.LoadXml(xml);
                XmlNode node = xd.SelectSingleNode("/root/results");
                // Cleared before any check, so every failure path leaves _plans empty or holding
                // only the plans parsed before the error.
                _plans = new List<planInfo>();
                if (node != null)
                {
                    // Only the exact text "1" counts as success. Any other value sends the second
                    // child's text back as msg.
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xd.SelectSingleNode("/root/rutes");
                        if (node != null)
                        {
                            XmlNode v;
                            planInfo plan;
                            RPParamsName namee;
                            RPParamsRouteplan _Routeplan;
                            RPParamsThrough _Through;
                            RPParamsAvoid _Avoid;
                            if (node.ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    // v steps through the children of each rute by position, while
                                    // the scalar values are looked up by element name. So only
                                    // start, Throughs, Avoids and end depend on order.
                                    v = node.ChildNodes[i].FirstChild;
                                    plan = new planInfo();
                                    namee = new RPParamsName();
                                    // The indexer returns the first direct child named name, which
                                    // is the route name, not the name inside start or end. Only
                                    // this value goes through decodeXML.
                                    namee.name = decodeXML(node.ChildNodes[i]["name"].InnerText);
                                    plan.Name = namee;
                                    v = v.NextSibling;
                                    _Through = new RPParamsThrough();
                                    _Through.Num = ToInt(node.ChildNodes[i]["Through"].InnerText);
                                    plan.Through = _Through;
                                    v = v.NextSibling;
                                    _Avoid = new RPParamsAvoid();
                                    _Avoid.Distances = ToInt(node.ChildNodes[i]["Distances"].InnerText);
                                    v = v.NextSibling;
                                    _Avoid.Num = ToInt(node.ChildNodes[i]["Avoid"].InnerText);
                                    v = v.NextSibling;
                                    _Avoid.SelType = ToInt(node.ChildNodes[i]["SelType"].InnerText);
                                    v = v.NextSibling;
                                    _Avoid.Times = ToInt(node.ChildNodes[i]["Times"].InnerText);
                                    plan.Avoid = _Avoid;
                                    // After six NextSibling steps from the first child (name,
                                    // Through, Avoid, SelType, Times, Distances), v sits on the
                                    // seventh child, expected to be start.
                                    v = v.NextSibling;
                                    _Routeplan = new RPParamsRouteplan();
                                    _Routeplan.name = v["name"].InnerText;
                                    _Routeplan.isSet = ToInt(v["isSet"].InnerText);
                                    _Routeplan.x = ToInt(v["x"].InnerText);
                                    _Routeplan.y = ToInt(v["y"].InnerText);
                                    // v moves to the Throughs element; its num attribute is not
                                    // read, and the points come from its children.
                                    v = v.NextSibling;
                                    plan.start = _Routeplan;
                                    plan.ThroughPoints = new List<RPParamsRouteplan>();
                                    RPParamsRouteplan rp;
                                    // The loop walks the name elements inside each child of
                                    // <Throughs>, so one point is added per name element.
                                    foreach (XmlNode v1 in v.ChildNodes)
                                    {
                                        foreach (XmlNode n in v1.SelectNodes("name"))
                                        {
                                            rp = new RPParamsRouteplan();
                                            rp.name = n.InnerText;
                                            // Each point is the name element plus the nearest
                                            // isSet, x and y after it. A missing sibling gives
                                            // null, which throws and ends the parse with false.
                                            rp.isSet = ToInt(n.SelectSingleNode("following-sibling::isSet[1]").InnerText);
                                            rp.x = ToInt(n.SelectSingleNode("following-sibling::x[1]").InnerText);
                                            rp.y = ToInt(n.SelectSingleNode("following-sibling::y[1]").InnerText);
                                            plan.ThroughPoints.Add(rp);
                                        }
                                    }
                                    // The element after Throughs is taken as Avoids and read the
                                    // same way.
                                    v = v.NextSibling;
                                    plan.AvoidPoints = new List<RPParamsRouteplan>();
                                    foreach (XmlNode v1 in v.ChildNodes)
                                    {
                                        foreach (XmlNode n in v1.SelectNodes("name"))
                                        {
                                            rp = new RPParamsRouteplan();
                                            rp.name = n.InnerText;
                                            rp.isSet = ToInt(n.SelectSingleNode("following-sibling::isSet[1]").InnerText);
                                            rp.x = ToInt(n.SelectSingleNode("following-sibling::x[1]").InnerText);
                                            rp.y = ToInt(n.SelectSingleNode("following-sibling::y[1]").InnerText);
                                            plan.AvoidPoints.Add(rp);
                                        }
                                    }
                                    // The element after Avoids is taken as end. A missing child
                                    // here makes v null and the parse fails.
                                    v = v.NextSibling;
                                    rp = new RPParamsRouteplan();
                                    rp.name = v["name"].InnerText;
                                    rp.isSet = ToInt(v["isSet"].InnerText);
                                    rp.x = ToInt(v["x"].InnerText);
                                    rp.y = ToInt(v["y"].InnerText);
                                    plan.end = rp;
                                    _plans.Add(plan);
                                }
                            }
                        }
                        return true;
                    }
                    else
                    {
                        // On a non-"1" result the second child of results carries the message; if
                        // it is absent the indexer returns null, and the resulting exception
                        // returns false.
                        msg = node.ChildNodes[1].InnerText;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any parse or conversion error lands here, with msg left empty.
                return false;
            }
        }

        #region 内部结构
        /// <summary>
        /// Fixed 32-byte header with no padding (Pack = 1): four ints, then the 16-byte body digest
        /// written by WriteFile.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct RPParamsHeader
        {
            public int maxNum;
            public int Num;
            public int iStart;
            public int iLength;
            /// <summary>
            /// Must hold exactly 16 bytes when marshalled; WriteFile sets it in the byte buffer
            /// rather than in this field.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] md5;
            /// <summary>
            /// Copies the bytes into unmanaged memory and marshals them back as a struct. b needs
            /// at least the struct's size in bytes, or Marshal.Copy throws. The instance it is
            /// called on is ignored.
            /// </summary>
            public RPParamsHeader GetStruct(byte[] b)
            {
                int count = Marshal.SizeOf(typeof(RPParamsHeader));
                IntPtr ptr = Marshal.AllocHGlobal(count);
                Marshal.Copy(b, 0, ptr, count);
                RPParamsHeader object1 = (RPParamsHeader)Marshal.PtrToStructure(ptr, typeof(RPParamsHeader));
                Marshal.FreeHGlobal(ptr);
                return object1;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsHeader));
            }
        }
        /// <summary>
        /// A 40-character Unicode field, 80 bytes on disk. Marshalling keeps the string within that
        /// fixed width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1), Serializable]
        public struct RPParamsName
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string name;
            public RPParamsName GetStruct(byte[] b)
            {
                int count = Marshal.SizeOf(typeof(RPParamsName));
                IntPtr ptr = Marshal.AllocHGlobal(count);
                Marshal.Copy(b, 0, ptr, count);
                RPParamsName object1 = (RPParamsName)Marshal.PtrToStructure(ptr, typeof(RPParamsName));
                Marshal.FreeHGlobal(ptr);
                return object1;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsName));
            }
        }
        /// <summary>
        /// 52 bytes with Pack = 1: x and y (8), a 20-character Unicode name (40) and isSet (4).
        /// Each plan record holds ten of these.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1), Serializable]
        public struct RPParamsRouteplan
        {
            public int x;
            public int y;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string name;
            public int isSet;
            public RPParamsRouteplan GetStruct(byte[] b)
            {
                int count = Marshal.SizeOf(typeof(RPParamsRouteplan));
                IntPtr ptr = Marshal.AllocHGlobal(count);
                Marshal.Copy(b, 0, ptr, count);
                RPParamsRouteplan object1 = (RPParamsRouteplan)Marshal.PtrToStructure(ptr, typeof(RPParamsRouteplan));
                Marshal.FreeHGlobal(ptr);
                return object1;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsRouteplan));
            }
        }
        /// <summary>
        /// A single 4-byte count stored in each plan record between the through points and the
        /// start point.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct RPParamsThrough
        {
            public int Num;
            public RPParamsThrough GetStruct(byte[] b)
            {
                int count = Marshal.SizeOf(typeof(RPParamsThrough));
                IntPtr ptr = Marshal.AllocHGlobal(count);
                Marshal.Copy(b, 0, ptr, count);
                RPParamsThrough object1 = (RPParamsThrough)Marshal.PtrToStructure(ptr, typeof(RPParamsThrough));
                Marshal.FreeHGlobal(ptr);
                return object1;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsThrough));
            }
        }
        /// <summary>
        /// 16 bytes stored last in each plan record; AnalyticXML fills all four fields from
        /// separately named elements.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct RPParamsAvoid
        {
            public int Num;
            public int SelType;
            public int Distances;
            public int Times;
            public RPParamsAvoid GetStruct(byte[] b)
            {
                int count = Marshal.SizeOf(typeof(RPParamsAvoid));
                IntPtr ptr = Marshal.AllocHGlobal(count);
                Marshal.Copy(b, 0, ptr, count);
                RPParamsAvoid object1 = (RPParamsAvoid)Marshal.PtrToStructure(ptr, typeof(RPParamsAvoid));
                Marshal.FreeHGlobal(ptr);
                return object1;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(RPParamsAvoid));
            }
        }
        /// <summary>
        /// In-memory form of one plan record. The lists start empty here, and readFile and
        /// AnalyticXML replace them with freshly built lists.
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
            /// <summary>
            /// 路线名称
            /// </summary>
            public RPParamsName Name { get { return _name; } set { _name = value; } }
            /// <summary>
            /// 经过点列表
            /// </summary>
            public List<RPParamsRouteplan> ThroughPoints { get { return _ThroughPoints; } set { _ThroughPoints = value; } }
            /// <summary>
            /// 经过点
            /// </summary>
            public RPParamsThrough Through { get { return _Through; } set { _Through = value; } }
            /// <summary>
            /// 起点
            /// </summary>
            public RPParamsRouteplan start { get { return _start; } set { _start = value; } }
            /// <summary>
            /// 终点
            /// </summary>
            public RPParamsRouteplan end { get { return _end; } set { _end = value; } }
            /// <summary>
            /// 避让点列表
            /// </summary>
            public List<RPParamsRouteplan> AvoidPoints { get { return _AvoidPoints; } set { _AvoidPoints = value; } }
            /// <summary>
            /// 避让点
            /// </summary>
            public RPParamsAvoid Avoid { get { return _Avoid; } set { _Avoid = value; } }
        }
        #endregion
    }
}
