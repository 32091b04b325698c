/*
 * Reads, writes and converts one current track plus a list of history tracks. Each track is a
 * HisTrackParamsInfo record (num, isVisible, name) followed by a fixed block of 1000 points.
 * readFile walks the bytes after the inherited file header with a running offset and decodes each
 * fixed-size block through the nested structs' GetStruct methods; two head formats, chosen by
 * _ParamType, put the current track first or last. WriteFile emits the current-first order, pads
 * every track to 1000 points and patches two MD5 hashes into the headers. The XML methods turn
 * _hiss into text, and AnalyticXML rebuilds _hiss from a reply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// _custHead, _Current and _hiss are the shared state: readFile and AnalyticXML replace them,
    /// and WriteFile rewrites _custHead.Num from _hiss.Count before serializing.
    /// </summary>
    public class HisTrackParams:FenrizoParams
    {

        private HisTrackParams.HisTrackParamsHead _custHead;
        public HisTrackParams.HisTrackParamsHead custHead
        {
            get { return _custHead; }
            set { _custHead = value; }
        }
        /// <summary>
        /// Track kept apart from _hiss: in the CC layout it is the first record after the head, in
        /// the CP layout the last, and the XML methods leave it out.
        /// </summary>
        private HisTrackInfo _Current;
        public HisTrackInfo Current
        {
            get { return _Current; }
            set { _Current = value; }
        }
        /// <summary>
        /// History tracks; their count, not the previous _custHead.Num, decides how many records
        /// WriteFile emits.
        /// </summary>
        private List<HisTrackInfo> _hiss=new List<HisTrackInfo>();
        public List<HisTrackInfo> Hiss
        {
            get { return _hiss; }
            set { _hiss = value; }
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HisTrackParamsHead
        {
            public int maxNum;
            public int Num;
            public int Start;
            public int Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] Md5;

            /// <summary>
            /// Decodes from the start of b by copying exactly the marshalled size (32 bytes) into
            /// unmanaged memory and reading the struct back; the receiver's own fields are not
            /// used, and a b shorter than that size makes Marshal.Copy throw.
            /// </summary>
            public HisTrackParams.HisTrackParamsHead GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(HisTrackParams.HisTrackParamsHead));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);

                HisTrackParams.HisTrackParamsHead item = (HisTrackParams.HisTrackParamsHead)Marshal.PtrToStructure(buffer, typeof(HisTrackParams.HisTrackParamsHead));
                Marshal.FreeHGlobal(buffer);

                return item;

            }
            public static int GetLength()
            {
                // readFile uses this size to cut the head out of the file buffer and to find where
                // the first record begins.
                return Marshal.SizeOf(typeof(HisTrackParams.HisTrackParamsHead));
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HisTrackParamsHead_CP
        {
            public int lIsUnicode;//是否是Unicode 一个CP一个CC
            public int maxNum;
            public int Num;
            public int Start;
            public int Length;

            /// <summary>
            /// Same decode as the other heads, reading the first 20 bytes of b.
            /// </summary>
            public HisTrackParamsHead_CP GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(HisTrackParamsHead_CP));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);

                HisTrackParamsHead_CP item = (HisTrackParamsHead_CP)Marshal.PtrToStructure(buffer, typeof(HisTrackParamsHead_CP));
                Marshal.FreeHGlobal(buffer);

                return item;

            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HisTrackParamsHead_CP));
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct HisTrackParamsInfo
        {
            public short num;
            public short isVisible;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string name;
            /// <summary>
            /// Reads the first 44 bytes of b; readFile always passes a buffer of exactly that
            /// length.
            /// </summary>
            public HisTrackParams.HisTrackParamsInfo GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(HisTrackParams.HisTrackParamsInfo));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);

                HisTrackParams.HisTrackParamsInfo item = (HisTrackParams.HisTrackParamsInfo)Marshal.PtrToStructure(buffer, typeof(HisTrackParams.HisTrackParamsInfo));
                Marshal.FreeHGlobal(buffer);

                return item;

            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HisTrackParams.HisTrackParamsInfo));
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct HisTrackPoint
        {
            public int x;
            public int y;
            public HisTrackParams.HisTrackPoint GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(HisTrackParams.HisTrackPoint));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);

                HisTrackParams.HisTrackPoint item = (HisTrackParams.HisTrackPoint)Marshal.PtrToStructure(buffer, typeof(HisTrackParams.HisTrackPoint));
                Marshal.FreeHGlobal(buffer);

                return item;

            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HisTrackParams.HisTrackPoint));
            }
        }

        /// <summary>
        /// One track in memory: its record plus a Points list that starts empty, so readFile can
        /// append points to a fresh instance without allocating the list.
        /// </summary>
        public class HisTrackInfo
        {
            private HisTrackParams.HisTrackParamsInfo _HisTrackParams;
            public HisTrackParams.HisTrackParamsInfo HisTrackParams
            {
                get { return _HisTrackParams; }
                set { _HisTrackParams = value; }
            }
            /// <summary>
            /// Initialized here so Add works on any new instance; readFile replaces the list only
            /// for _Current.
            /// </summary>
            private List<HisTrackParams.HisTrackPoint> _Points = new List<HisTrackPoint>();
            public List<HisTrackParams.HisTrackPoint> Points
            {
                get { return _Points; }
                set { _Points = value; }
            }
              
        }

        /// <summary>
        /// Prepares an empty file: the inherited header gets fixed magic, version and flag values,
        /// the head's maxNum is 15, and _Current starts with an empty point list.
        /// </summary>
        public HisTrackParams()
        {
            _cldheadInfo = new HisTrackParams.OBDAREXHead();
            _cldheadInfo.magic = 19860111;
            _cldheadInfo.mainVer = 1;
            _cldheadInfo.ver = 0;
            _cldheadInfo.strFlag = "Fenrizo HisTrackParams";

            _custHead = new HisTrackParams.HisTrackParamsHead();
            _custHead.maxNum = 15;

            _Current = new HisTrackParams.HisTrackInfo();
        }

        /// <summary>
        /// ReadFenrizoHead must succeed first and hands back ilen; after the head size is added,
        /// ilen is the offset of the first record and grows by each decoded block's size, so every
        /// Array.Copy reads the next block in sequence.
        /// </summary>
        public override void readFile(string path)
        {
            try
            {
                byte[] custPack = null;

                int ilen = 0;
                byte[] DataBuffer = ReadFile(path);
                
                // A false result returns without touching any field.
                if (!ReadFenrizoHead(DataBuffer, out ilen))
                    return;
                // CC layout: head right after OBDAREXHead, then the current track, then
                // _custHead.Num history tracks.
                if (_ParamType == enParamType.CC)
                {
                    custPack = new byte[HisTrackParamsHead.GetLength()];
                    // The head is located with OBDAREXHead.GetLength() while the later reads go by
                    // ilen, so both have to agree on where the head starts.
                    Array.Copy(DataBuffer, FenrizoParams.OBDAREXHead.GetLength(), custPack, 0, custPack.Length);
                    _custHead = new HisTrackParamsHead();
                    _custHead = _custHead.GetStruct(custPack);
                    ilen = ilen+ custPack.Length;

                    int custHeadLen = FenrizoParams.OBDAREXHead.GetLength() + HisTrackParamsHead.GetLength();
                    // Size of the hashed record area: each track is 44 + 8 × 1000 = 8044 bytes,
                    // and there are Num histories plus the current one; with Num = 2 that is 8044
                    // × 3 = 24132 bytes.
                    int verLen = (HisTrackParamsInfo.GetLength() + HisTrackPoint.GetLength() * 1000) * (_custHead.Num + 1);
                    // Hashes the record area that starts right after both headers, the same range
                    // WriteFile hashes into the Md5 field.
                    byte[] md5Buffer = ComputeMD5(DataBuffer, custHeadLen, verLen);
                    bool test = CompareBytes(_custHead.Md5, md5Buffer);

                    // _Current is recreated here, unlike in the CP branch, which overwrites it in
                    // place.
                    _Current = new HisTrackInfo();
                    custPack = new byte[HisTrackParamsInfo.GetLength()];
                    Array.Copy(DataBuffer, ilen, custPack, 0, custPack.Length);
                    HisTrackParamsInfo md;
                    md = new HisTrackParamsInfo();
                    md = md.GetStruct(custPack);
                    _Current.HisTrackParams = md;
                    ilen += custPack.Length;

                    _Current.Points = new List<HisTrackPoint>();
                    // Exactly 1000 points are read whatever num says, so padding written by
                    // WriteFile comes back as (0, 0) entries in the list.
                    for (int k = 0; k < 1000; k++)
                    {
                        custPack = new byte[HisTrackPoint.GetLength()];
                        Array.Copy(DataBuffer, ilen, custPack, 0, custPack.Length);
                        HisTrackPoint st = new HisTrackPoint();
                        st = st.GetStruct(custPack);
                        _Current.Points.Add(st);
                        ilen += custPack.Length;
                    }

                    // Replaced rather than appended to, so tracks from an earlier read or
                    // AnalyticXML are dropped once the CC branch gets here.
                    _hiss = new List<HisTrackInfo>();

                    // A file holding fewer than Num full records makes Array.Copy throw; the catch
                    // below logs it and keeps the tracks already added.
                    for (int i = 0; i < _custHead.Num; i++)
                    {

                        HisTrackInfo vm = new HisTrackInfo();
                        custPack = new byte[HisTrackParamsInfo.GetLength()];
                        Array.Copy(DataBuffer, ilen , custPack, 0, custPack.Length);
                        HisTrackParamsInfo md1;
                        md1 = new HisTrackParamsInfo();
                        md1 = md1.GetStruct(custPack);
                        vm.HisTrackParams = md1;
                        ilen += custPack.Length;

                        for (int k2 = 0; k2 < 1000; k2++)
                        {
                            custPack = new byte[HisTrackPoint.GetLength()];
                            Array.Copy(DataBuffer, ilen , custPack, 0, custPack.Length);
                            HisTrackPoint st = new HisTrackPoint();
                            st = st.GetStruct(custPack);
                            vm.Points.Add(st);
                            ilen += custPack.Length;
                        }

                        _hiss.Add(vm);
                    }



                }
                else if (_ParamType == enParamType.CP)
                {
                    // CP layout: a 20-byte head located after OBDAREXHead_CP, then the history
                    // tracks, with the current track last.
                    custPack = new byte[HisTrackParamsHead_CP.GetLength()];
                    Array.Copy(DataBuffer, FenrizoParams.OBDAREXHead_CP.GetLength(), custPack, 0, custPack.Length);
                    HisTrackParamsHead_CP hd;
                    hd = new HisTrackParamsHead_CP();
                    hd = hd.GetStruct(custPack);
                    ilen = ilen + custPack.Length;
                    // Only these three fields are taken over; _custHead.Length and Md5 keep their
                    // earlier values.
                    _custHead.Num = hd.Num;
                    _custHead.maxNum = hd.maxNum;
                    _custHead.Start = hd.Start;

                    _hiss = new List<HisTrackInfo>();

                    // Same 8044-byte stride per track as the CC branch, so the position of the
                    // current track is 8044 × Num bytes past the end of the head.
                    for (int i = 0; i < _custHead.Num; i++)
                    {

                        HisTrackInfo vm = new HisTrackInfo();
                        custPack = new byte[HisTrackParamsInfo.GetLength()];
                        Array.Copy(DataBuffer, ilen, custPack, 0, custPack.Length);
                        HisTrackParamsInfo md1;
                        md1 = new HisTrackParamsInfo();
                        md1 = md1.GetStruct(custPack);
                        vm.HisTrackParams = md1;
                        ilen += custPack.Length;

                        for (int k2 = 0; k2 < 1000; k2++)
                        {
                            custPack = new byte[HisTrackPoint.GetLength()];
                            Array.Copy(DataBuffer, ilen, custPack, 0, custPack.Length);
                            HisTrackPoint st = new HisTrackPoint();
                            st = st.GetStruct(custPack);
                            vm.Points.Add(st);
                            ilen += custPack.Length;
                        }

                        _hiss.Add(vm);
                    }

                    // _Current is not recreated here: its record is overwritten and its point list
                    // replaced, so any other reference to the old _Current object sees the new
                    // record.
                    custPack = new byte[HisTrackParamsInfo.GetLength()];
                    Array.Copy(DataBuffer, ilen, custPack, 0, custPack.Length);
                    HisTrackParamsInfo md;
                    md = new HisTrackParamsInfo();
                    md = md.GetStruct(custPack);
                    _Current.HisTrackParams = md;
                    ilen += custPack.Length;

                    _Current.Points = new List<HisTrackPoint>();
                    for (int k = 0; k < 1000; k++)
                    {
                        custPack = new byte[HisTrackPoint.GetLength()];
                        Array.Copy(DataBuffer, ilen, custPack, 0, custPack.Length);
                        HisTrackPoint st = new HisTrackPoint();
                        st = st.GetStruct(custPack);
                        _Current.Points.Add(st);
                        ilen += custPack.Length;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure, such as a truncated file, is only logged; readFile does not
                // rethrow, so callers see no error and the fields may be partly updated.
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog("收藏", "历史轨迹", "读取历史轨迹信息出错", Ex);
            }
        }

        /// <summary>
        /// Writes in the order the CC branch of readFile expects: inherited header, head, current
        /// track, then every entry of _hiss. _Packs is cleared first so a second call does not
        /// append to the previous output.
        /// </summary>
        public override void WriteFile(string path)
        {
            _Packs.Clear();
            // verifyLength is the combined size of the two headers, which is the header struct
            // size plus 32.
            _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(HisTrackParams.OBDAREXHead)) + Marshal.SizeOf(typeof(HisTrackParamsHead));
            _Packs.Add(_cldheadInfo);

            // _custHead is a struct, so adding it stores a copy; Num has to be set before the Add
            // or the queued copy would keep the old count.
            _custHead.Num = _hiss.Count;
            _Packs.Add(_custHead);

            _Packs.Add(_Current.HisTrackParams);
            // Tracks with fewer than 1000 points are padded with (0, 0) and points past index 999
            // are dropped, keeping every record at 8044 bytes so readFile's fixed stride holds;
            // for example 250 points give 250 real entries and 750 padding entries.
            for (int k = 0; k < 1000; k++)
            {
                if (k < _Current.Points.Count)
                    _Packs.Add(_Current.Points[k]);
                else
                {
                    HisTrackPoint pt = new HisTrackPoint();
                    _Packs.Add(pt);
                }
            }

            // Same padding for each history track, in list order.
            foreach (HisTrackInfo item in _hiss)
            {
                _Packs.Add(item.HisTrackParams);
                for (int k = 0; k < 1000; k++)
                {
                    if (k < item.Points.Count)
                        _Packs.Add(item.Points[k]);
                    else
                    {
                        HisTrackPoint pt = new HisTrackPoint();
                        _Packs.Add(pt);
                    }
                }
            }

            // verifyBuffer is the byte image that WriteAllBytes stores at the end; both hashes are
            // patched into it in place before that.
            byte[] verifyBuffer = makeToBytes();
            int custHeadLen = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_custHead);
            // Record area size, computed as in readFile; with three history tracks it is 8044 × 4
            // = 32176 bytes.
            int verLen = (HisTrackParamsInfo.GetLength() + HisTrackPoint.GetLength() * 1000) * (_custHead.Num + 1);

            // The record hash is stored at offset 80 first so that the header hash computed next
            // covers it; doing these steps the other way round would leave the header hash taken
            // over the old bytes.
            byte[] md5Buffer = ComputeMD5(verifyBuffer, custHeadLen, verLen);
            Array.Copy(md5Buffer, 0, verifyBuffer, 80, md5Buffer.Length);
            // The header hash covers the bytes from 16 to the end of the head and skips the first
            // 16 bytes, which its result then overwrites, so writing the hash does not change its
            // own input.
            md5Buffer = ComputeMD5(verifyBuffer, 16, custHeadLen - 16);
            Array.Copy(md5Buffer, 0, verifyBuffer, 0, md5Buffer.Length);
            WriteAllBytes(path, verifyBuffer);
        }

        #region 新的转为XML字符串格式为一级中只有数据

        /// <summary>
        /// 转为XML的字符串格式（info中data为数据）
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="devid"></param>
        /// <param name="sn"></param>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public string ToNewXML(string uid, string devid, string sn, string codeName,string data,string type)
        {
            // Text is concatenated verbatim; codeName only fills the declaration's encoding
            // attribute and does not change how the returned string is encoded.
            try
            { 
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + uid + "</uid>");
                sb.Append("<deviceid>" + devid + "</deviceid>");
                sb.Append("<devicemark>" + sn + "</devicemark>");
              sb.Append("<data>" + data + "</data>"); //为数据块 数据XML不能转义处理且与外部XML不需要一致
                sb.Append("<type>" + type + "</type>");
                sb.Append("</root>");

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // On failure the log key is built from type and the caller gets an empty string
                // instead of an exception.
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog("FenrizoParams-"+type, "转换成XML", ex.Message, ex);
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Lists only _hiss. For each track, exactly num points are emitted from the front of
        /// Points, and only the name goes through encodeXML.
        /// </summary>
        public override string ToXML(string uid, string devid, string sn,string codeName)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + uid + "</uid>");
                sb.Append("<deviceid>" + devid + "</deviceid>");
                sb.Append("<devicemark>" + sn + "</devicemark>");

                // The num attribute carries the track count, while each points element below
                // carries the track's own num.
                sb.Append("<HisTracks num='" + _hiss.Count + "'>");
                for (int i = 0; i < _hiss.Count; i++)
                {
                    sb.Append("<HisTrack>");
                    sb.Append("<num>" + _hiss[i].HisTrackParams.num + "</num>");
                    sb.Append("<isVisible>" + _hiss[i].HisTrackParams.isVisible + "</isVisible>");
                    sb.Append("<name>" + encodeXML(_hiss[i].HisTrackParams.name) + "</name>");
                    sb.Append("<points num='" + _hiss[i].HisTrackParams.num + "'>");
                    // If num exceeds Points.Count the indexer throws, the catch logs it, and the
                    // whole method returns an empty string; a zero or negative num emits an empty
                    // points element.
                    for (int k = 0; k < _hiss[i].HisTrackParams.num; k++)
                    {
                        sb.Append("<point>");
                        sb.Append("<x>" + _hiss[i].Points[k].x + "</x>");
                        sb.Append("<y>" + _hiss[i].Points[k].y + "</y>");
                        sb.Append("</point>");
                    }
                    sb.Append("</points>");
                    sb.Append("</HisTrack>");
                }
                sb.Append("</HisTracks>");

                sb.Append("</root>");

                return sb.ToString();
            }
            catch (Exception e)
            {
                //结果记录到日志中
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", e.Message, e);
                return "";
            }
        }

        /// <summary>
        /// Produces the reply shape AnalyticXML reads: a results block with result 1 and an empty
        /// msg, then HisTracks whose children are num, isVisible, name and points in that order,
        /// the order AnalyticXML relies on to find the points.
        /// </summary>
        public string ToXMLServer(string uid,string devid,string codeName)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<results><result>1</result><msg></msg></results>");
                sb.Append("<HisTracks num='" + _hiss.Count + "'>");
                for (int i = 0; i < _hiss.Count; i++)
                {
                    sb.Append("<HisTrack>");
                    sb.Append("<num>" + _hiss[i].HisTrackParams.num + "</num>");
                    sb.Append("<isVisible>" + _hiss[i].HisTrackParams.isVisible + "</isVisible>");
                    sb.Append("<name>" + _hiss[i].HisTrackParams.name + "</name>");
                    sb.Append("<points>");
                    // Same num-bounded loop as ToXML, with the same empty-string result when num
                    // exceeds the point count.
                    for (int k = 0; k < _hiss[i].HisTrackParams.num; k++)
                    {
                        sb.Append("<point>");
                        sb.Append("<x>" + _hiss[i].Points[k].x + "</x>");
                        sb.Append("<y>" + _hiss[i].Points[k].y + "</y>");
                        sb.Append("</point>");
                    }
                    sb.Append("</points>");
                    sb.Append("</HisTrack>");
                }
                sb.Append("</HisTracks>");

                sb.Append("</root>");

                return sb.ToString();
            }
            catch (Exception e)
            {
                //结果记录到日志中
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", e.Message, e);
                return "";
            }
        }

        /// <summary>
        /// Rebuilds _hiss from a reply. Returns true only when the first child of /root/results has
        /// the text 1; otherwise it returns false, with msg set to the second child's text when
        /// results exists.
        /// </summary>
        public override bool AnalyticXML(string xml,out string msg)
        {
            msg = "";
            try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                // A null XmlResolver keeps LoadXml from fetching external DTDs or entities.
                xd.XmlResolver = null;
                xd.LoadXml(xml);
                System.Xml.XmlNode xnCharge = xd.SelectSingleNode("/root/results");
                // Emptied before the result is checked, so once the XML has loaded, even a failure
                // reply discards the previous tracks.
                _hiss = new List<HisTrackInfo>();

                if (xnCharge != null)
                {
                    // The check is positional: the first child of results is read as the result
                    // flag whatever its element name.
                    if (xnCharge.ChildNodes[0].InnerText == "1")
                    {
                        xnCharge = xd.SelectSingleNode("/root/HisTracks ");
                        if (xnCharge != null)
                        {

                            if (xnCharge.ChildNodes.Count > 0)
                            {
                                System.Xml.XmlNode node1;

                                for (int i = 0; i < xnCharge.ChildNodes.Count; i++)
                                {
                                    // node1 starts at the first child and steps over three
                                    // siblings, so the fourth child of each HisTrack is taken as
                                    // the points list; name, num and isVisible are instead looked
                                    // up by element name.
                                    node1 = xnCharge.ChildNodes[i].FirstChild;
                                    HisTrackInfo item = new HisTrackInfo();
                                    HisTrackParamsInfo hd;
                                    hd = new HisTrackParamsInfo();
                                    hd.name = decodeXML(xnCharge.ChildNodes[i]["name"].InnerText);

                                    node1 = node1.NextSibling;
                                    hd.num = ToShort(xnCharge.ChildNodes[i]["num"].InnerText);

                                    node1 = node1.NextSibling;
                                    hd.isVisible = ToShort(xnCharge.ChildNodes[i]["isVisible"].InnerText);

                                    node1 = node1.NextSibling;
                                    item.HisTrackParams = hd;

                                    // Points are taken as listed, with no padding to 1000 and no
                                    // check against num.
                                    item.Points = new List<HisTrackPoint>();
                                    foreach (System.Xml.XmlNode hdp in node1.ChildNodes)
                                    {
                                        HisTrackPoint pt = new HisTrackPoint();
                                        pt.x = ToInt(hdp["x"].InnerText);
                                        pt.y = ToInt(hdp["y"].InnerText);
                                        item.Points.Add(pt);
                                    }

                                    _hiss.Add(item);
                                }

                            }
                        }
                        // Also returned when HisTracks is missing or empty, leaving _hiss empty.
                        return true;
                    }
                    else//为0
                    {
                        // A results block with fewer than two children throws here and ends in the
                        // catch, returning false with an empty msg.
                        msg = xnCharge.ChildNodes[1].InnerText;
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
                // Any exception, for example a missing x element or malformed XML, returns false
                // with msg still empty.
                return false;
            }
        }
    }
}
