/*
 * Reads and writes a binary history-track file and converts its stored tracks to and from XML. The
 * file holds a base header, a customer head with track counts and an MD5, then blocks of one info
 * header plus exactly 1000 point slots each. readFile branches on the _ParamType that
 * ReadFenrizoHead reports. The CC layout puts the current track before the Num stored tracks, and
 * the CP layout puts the stored tracks first and the current track last. WriteFile packs
 * _cldheadInfo, _custHead, _Current and _hiss in the CC order and stamps two MD5 digests into the
 * packed buffer. The XML methods work only on _hiss.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 历史轨迹参数类
    /// </summary>
    public class HisTrackParams : FenrizoParams
    {
        /// <summary>
        /// Track-count header; readFile replaces it in the CC branch and patches three of its
        /// fields in the CP branch, and WriteFile overwrites Num before packing it.
        /// </summary>
        private HisTrackParamsHead _custHead = new HisTrackParamsHead();
        /// <summary>
        /// The track block that is stored apart from the numbered list, read and written as its own
        /// 1000-slot block.
        /// </summary>
        private HisTrackParams.HisTrackInfo _Current = new HisTrackParams.HisTrackInfo();
        /// <summary>
        /// Stored tracks; their count becomes _custHead.Num on write and the HisTracks num
        /// attribute in XML.
        /// </summary>
        private List<HisTrackParams.HisTrackInfo> _hiss = new List<HisTrackParams.HisTrackInfo>();

        public HisTrackParams()
        {
            // Fills the inherited base header that WriteFile packs first; its fixed numbers are
            // written as given.
            _cldheadInfo = new FenrizoParams.OBDAREXHead();
            _cldheadInfo.magic = 19860111;
            _cldheadInfo.mainVer = 0x0001;
            _cldheadInfo.ver = 0x0000;
            _cldheadInfo.strFlag = "Fenrizo HisTrackParams";
            _custHead = new HisTrackParamsHead();
            // Default capacity written into the file header by WriteFile; readFile replaces it
            // with the value found in the file.
            _custHead.maxNum = 15;
            _Current = new HisTrackInfo();
        }

        public HisTrackParamsHead custHead
        {
            get { return _custHead; }
            set { _custHead = value; }
        }

        public HisTrackInfo Current
        {
            get { return _Current; }
            set { _Current = value; }
        }

        /// <summary>
        /// Replacing the list is enough for WriteFile, which takes Num from its Count rather than
        /// from custHead.
        /// </summary>
        public List<HisTrackInfo> Hiss
        {
            get { return _hiss; }
            set { _hiss = value; }
        }

        /// <summary>
        /// 读取历史轨迹信息
        /// </summary>
        /// <param name="path"></param>
        public override void readFile(string path)
        {
            try
            {
                // The whole file is loaded into one buffer, and every later read is an Array.Copy
                // from it at a running offset.
                byte[] fileBuffer = ReadFile(path);
                int mark = 0;
                // On a failed base-header check the method returns with no field changed;
                // otherwise mark comes back pointing past the base header.
                if (!ReadFenrizoHead(fileBuffer, out mark)) return;

                if (_ParamType == enParamType.CC)
                {
                    //客户头
                    byte[] b = new byte[HisTrackParamsHead.GetLength()];
                    // The customer head is read at a fixed offset just after OBDAREXHead, not at mark,
                    // so mark and this offset must agree for the reads below to line up.
                    Array.Copy(fileBuffer, OBDAREXHead.GetLength(), b, 0, b.Length);
                    _custHead = new HisTrackParamsHead();
                    _custHead = _custHead.GetStruct(b);
                    mark += b.Length;

                    //计算内容的MD5并与头部比较
                    int startMd5 = OBDAREXHead.GetLength() + HisTrackParamsHead.GetLength();
                    // Each block is one info header plus 1000 points. For Num = 2 that is 3 blocks
                    // of 44 + 1000 × 8 = 8044 bytes, so 24132 bytes are hashed. This formula must
                    // match the one in WriteFile.
                    int lenMd5 = (HisTrackParamsInfo.GetLength() + (1000 * HisTrackPoint.GetLength())) * (_custHead.Num + 1);
                    byte[] newmd5 = ComputeMD5(fileBuffer, startMd5, lenMd5);
                    bool md5Bl = CompareBytes(_custHead.Md5, newmd5);

                    //读当前路线的头部
                    _Current = new HisTrackInfo();
                    b = new byte[HisTrackParamsInfo.GetLength()];
                    Array.Copy(fileBuffer, mark, b, 0, b.Length);
                    HisTrackParamsInfo hisparam = new HisTrackParamsInfo();
                    hisparam = hisparam.GetStruct(b);
                    _Current.HisTrackParams = hisparam;
                    mark += b.Length;

                    _Current.Points = new List<HisTrackPoint>();
                    // Exactly 1000 slots are read whatever hisparam.num says, so Points always
                    // ends with 1000 entries, including the zeroed padding that WriteFile adds.
                    // Only the first num entries are real points, which is why the XML methods
                    // loop to num.
                    for (int j = 0; j < 1000; j++)
                    {
                        b = new byte[HisTrackPoint.GetLength()];
                        Array.Copy(fileBuffer, mark, b, 0, b.Length);
                        HisTrackPoint point = new HisTrackPoint();
                        point = point.GetStruct(b);
                        _Current.Points.Add(point);
                        mark += b.Length;
                    }
                    //读各个有位置的路线
                    _hiss = new List<HisTrackInfo>();
                    // The stored blocks follow the current block back to back, so mark simply
                    // keeps advancing; a Num larger than the file holds makes Array.Copy throw,
                    // and the catch below handles that.
                    for (int i = 0; i < _custHead.Num; i++)
                    {
                        HisTrackInfo his = new HisTrackInfo();
                        b = new byte[HisTrackParamsInfo.GetLength()];
                        Array.Copy(fileBuffer, mark, b, 0, b.Length);
                        HisTrackParamsInfo hisparam2 = new HisTrackParamsInfo();
                        hisparam2 = hisparam2.GetStruct(b);
                        his.HisTrackParams = hisparam2;
                        mark += b.Length;

                        for (int j = 0; j < 1000; j++)
                        {
                            b = new byte[HisTrackPoint.GetLength()];
                            Array.Copy(fileBuffer, mark, b, 0, b.Length);
                            HisTrackPoint point = new HisTrackPoint();
                            point = point.GetStruct(b);
                            // No new list is needed here, because HisTrackInfo starts with an
                            // empty Points list.
                            his.Points.Add(point);
                            mark += b.Length;
                        }
                        _hiss.Add(his);
                    }
                }
                else if (_ParamType == enParamType.CP)
                {
                    byte[] b;
                    b = new byte[HisTrackParamsHead_CP.GetLength()];
                    // The CP head has its own size and sits after the CP base header. It carries
                    // an encoding flag and no MD5, so no checksum is computed in this branch.
                    Array.Copy(fileBuffer, OBDAREXHead_CP.GetLength(), b, 0, b.Length);
                    var head = new HisTrackParamsHead_CP();
                    head = head.GetStruct(b);
                    mark += b.Length;
                    // Only Num, maxNum and Start are kept; _custHead.Md5 and Length stay as they
                    // were before the read.
                    _custHead.Num = head.Num;
                    _custHead.maxNum = head.maxNum;
                    _custHead.Start = head.Start;
                    //读各个有位置的路线
                    _hiss = new List<HisTrackInfo>();
                    // In the CP layout the stored tracks come directly after the head, and the
                    // current track is read only after all Num of them.
                    for (int i = 0; i < _custHead.Num; i++)
                    {
                        HisTrackInfo his = new HisTrackInfo();
                        b = new byte[HisTrackParamsInfo.GetLength()];
                        Array.Copy(fileBuffer, mark, b, 0, b.Length);
                        HisTrackParamsInfo hisparam2 = new HisTrackParamsInfo();
                        hisparam2 = hisparam2.GetStruct(b);
                        his.HisTrackParams = hisparam2;
                        mark += b.Length;

                        for (int j = 0; j < 1000; j++)
                        {
                            b = new byte[HisTrackPoint.GetLength()];
                            Array.Copy(fileBuffer, mark, b, 0, b.Length);
                            HisTrackPoint point = new HisTrackPoint();
                            point = point.GetStruct(b);
                            his.Points.Add(point);
                            mark += b.Length;
                        }
                        _hiss.Add(his);
                    }
                    b = new byte[HisTrackParamsInfo.GetLength()];
                    Array.Copy(fileBuffer, mark, b, 0, b.Length);
                    HisTrackParamsInfo hisparam = new HisTrackParamsInfo();
                    hisparam = hisparam.GetStruct(b);
                    // Unlike the CC branch, the existing _Current object is reused here, and only
                    // its info header and its Points list are replaced.
                    _Current.HisTrackParams = hisparam;
                    mark += b.Length;

                    _Current.Points = new List<HisTrackPoint>();
                    for (int j = 0; j < 1000; j++)
                    {
                        b = new byte[HisTrackPoint.GetLength()];
                        Array.Copy(fileBuffer, mark, b, 0, b.Length);
                        HisTrackPoint point = new HisTrackPoint();
                        point = point.GetStruct(b);
                        _Current.Points.Add(point);
                        mark += b.Length;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and swallowed, for example a truncated file that makes
                // Array.Copy run past the end. Fields assigned before the failure keep their new
                // values, and the caller gets no signal.
                NavioneError.SaveLog("收藏", "历史轨迹", "读取历史轨迹信息出错", ex);
            }
        }

        /// <summary>
        /// 写入历史轨迹文件
        /// </summary>
        /// <param name="path"></param>
        public override void WriteFile(string path)
        {
            // _Packs collects the structs that makeToBytes turns into one buffer. Clearing it
            // first stops a second WriteFile call from carrying over blocks from the first, and
            // the add order below must match the offsets used for the MD5s and in readFile.
            _Packs.Clear();

            //attach cldhead info
            _cldheadInfo.verifyLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(OBDAREXHead)) +
            System.Runtime.InteropServices.Marshal.SizeOf(typeof(HisTrackParamsHead));
            // verifyLength equals the combined size of the two heads, the same value as startMd5
            // further down.
            _Packs.Add(_cldheadInfo);

            // Num is taken from the list just before the head is packed, so readFile's loop count
            // matches the blocks written after it.
            _custHead.Num = _hiss.Count;
            _Packs.Add(_custHead);

            _Packs.Add(_Current.HisTrackParams);
            // Every block is padded with zeroed points up to exactly 1000 slots, and points past
            // index 999 are not written. This keeps each block the fixed size that the readers and
            // the MD5 length depend on.
            for (int i = 0; i < 1000; i++)
            {
                if (i < _Current.Points.Count)
                    _Packs.Add(_Current.Points[i]);
                else
                    _Packs.Add(new HisTrackPoint());
            }
            foreach (HisTrackInfo t in _hiss)
            {
                _Packs.Add(t.HisTrackParams);
                for (int i = 0; i < 1000; i++)
                {
                    if (i < t.Points.Count)
                        _Packs.Add(t.Points[i]);
                    else
                        _Packs.Add(new HisTrackPoint());
                }
            }
            // The buffer is built before either digest is computed, because both MD5s are patched
            // into this byte array in place rather than into the structs.
            byte[] packbufs = makeToBytes();

            // The content digest starts right after the two heads, which is the same startMd5 that
            // readFile computes from GetLength.
            int startMd5 = System.Runtime.InteropServices.Marshal.SizeOf(_cldheadInfo) + System.Runtime.InteropServices.Marshal.SizeOf(_custHead);
            int lenMd5 = (HisTrackParamsInfo.GetLength() + (1000 * HisTrackPoint.GetLength())) * (_custHead.Num + 1);
            //modify md5 in file buffers custHeadInfo
            byte[] md5s = ComputeMD5(packbufs, startMd5, lenMd5);
            // The first MD5 covers every track block, current plus Num stored tracks, each one
            // info header and exactly 1000 point slots; it is written into the customer head at
            // byte 80, which is where Md5 sits when OBDAREXHead is 64 bytes and the four ints of
            // HisTrackParamsHead come before it. Changing either struct's layout moves this
            // offset.
            Array.Copy(md5s, 0, packbufs, 80, md5s.Length);

            // modify md5 in cldheadInfo verify length is custHeadInfo and custParams
            md5s = ComputeMD5(packbufs, 16, startMd5 - 16);
            // The second digest covers the bytes from 16 to the end of the customer head, which
            // includes the content MD5 written just above. The content MD5 must therefore be
            // placed first. The result goes into bytes 0–15, which its own range skips.
            Array.Copy(md5s, 0, packbufs, 0, md5s.Length);
            WriteAllBytes(path, packbufs);
        }


        /**
         * 转换成XML格式
         * <root> 
          <uid></uid> 
          <deviceid>   </deviceid> 
          <devicemark>  </devicemark> 
          <HisTracks num="22">
          <HisTrack>
          <num>15</num> 
          <isVisible>1</isVisible> 
          <name>fff</name> 
          <points num="15">
          <point>
              <x>12</x>
              <y>123444</y> 
          </point>
          <point>
              <x>34</x> 
              <y>34</y> 
            </point>
          </points>
          </HisTrack> 
         </HisTracks>
         </root>
         */
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // codeName only labels the declared encoding; the method returns a .NET string and
                // performs no encoding itself.
                sb.Append("<?xml version='1.0' encoding='" + SecurityElement.Escape(codeName) + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + SecurityElement.Escape(uid) + "</uid>");
                sb.Append("<deviceid>" + SecurityElement.Escape(devid) + "</deviceid>");
                sb.Append("<devicemark>" + SecurityElement.Escape(sn) + "</devicemark>");
                // Only _hiss is emitted; the current track never appears in the XML.
                sb.Append("<HisTracks num='" + _hiss.Count + "'>");
                for (int i = 0; i < _hiss.Count; i++)
                {
                    sb.Append("<HisTrack>");
                    sb.Append("<num>" + _hiss[i].HisTrackParams.num + "</num>");
                    sb.Append("<isVisible>" + _hiss[i].HisTrackParams.isVisible + "</isVisible>");
                    sb.Append("<name>" + SecurityElement.Escape(_hiss[i].HisTrackParams.name) + "</name>");
                    sb.Append("<points num='" + _hiss[i].HisTrackParams.num.ToString() + "'>");
                    // The loop runs to the header's num, not to Points.Count, so the padding slots
                    // read from a file are left out. If num is larger than Points.Count, the index
                    // throws and the method returns "".
                    for (int j = 0; j < _hiss[i].HisTrackParams.num; j++)
                    {
                        sb.Append("<point>");
                        sb.Append("<x>" + _hiss[i].Points[j].x + "</x>");
                        sb.Append("<y>" + _hiss[i].Points[j].y + "</y>");
                        sb.Append("</point>");
                    }
                    sb.Append("</points>");
                    sb.Append("</HisTrack>");
                }
                sb.Append("</HisTracks>");
                sb.Append("</root>");
                return sb.ToString();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", ex.Message, ex);
                // Every failure yields an empty string after logging, so callers must treat "" as
                // an error.
                return "";
            }
        }

        /**
         * 用于服务器接口传输
         */
        public string ToXMLServer(string uid, string devid, string codeName)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("<?xml version='1.0' encoding='" + SecurityElement.Escape(codeName) + "' ?>");
                sb.Append("<root>");
                // A fixed success block whose first child is "1" and whose second is an empty
                // message, the shape AnalyticXML checks first.
                sb.Append("<results><result>1</result><msg></msg></results>");
                sb.Append("<HisTracks num='" + _hiss.Count + "'>");
                for (int i = 0; i < _hiss.Count; i++)
                {
                     sb.Append("<HisTrack>");
                    sb.Append("<num>" + _hiss[i].HisTrackParams.num + "</num>");
                    sb.Append("<isVisible>" + _hiss[i].HisTrackParams.isVisible + "</isVisible>");
                    sb.Append("<name>" + SecurityElement.Escape(_hiss[i].HisTrackParams.name) + "</name>");
                    // Unlike ToXML, the points element has no num attribute; the count is carried
                    // only in the num element.
                    sb.Append("<points>");
                    for (int j = 0; j < _hiss[i].HisTrackParams.num; j++)
                    {
                        sb.Append("<point>");
                        sb.Append("<x>" + _hiss[i].Points[j].x + "</x>");
                        sb.Append("<y>" + _hiss[i].Points[j].y + "</y>");
                        sb.Append("</point>");
                    }
                    sb.Append("</points>");
                    sb.Append("</HisTrack>");
                }
                sb.Append("</HisTracks>");
                sb.Append("</root>");
                return sb.ToString();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog("FenrizoParams-HisTrackParams", "历史轨迹转换成XML", ex.Message, ex);
                return "";
            }
        }

        public override bool AnalyticXML(string xml, out string msg)
        {
            msg = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.LoadXml(xml);
                //解析出错误的结果代码
                XmlNode node = xmlDoc.SelectSingleNode("/root/results");
                // The list is cleared before the reply is checked, so a failure reply or a parse
                // error leaves _hiss empty or only partly filled.
                _hiss = new List<HisTrackInfo>();
                if (node != null)
                {
                    // The first child of results is the result code; any text other than "1" is
                    // treated as failure.
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = xmlDoc.SelectSingleNode("/root/HisTracks ");
                        if (node != null)
                        {
                            if (node.ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    // name, num and isVisible are looked up by element name, but
                                    // the points list is found by position. Three NextSibling
                                    // steps from the first child land on the fourth child, so each
                                    // HisTrack must list points fourth, as ToXMLServer writes it.
                                    XmlNode nodeinfo = node.ChildNodes[i].FirstChild;
                                    HisTrackInfo temphis = new HisTrackInfo();
                                    HisTrackParams.HisTrackParamsInfo o = new HisTrackParamsInfo();
                                    o.name = node.ChildNodes[i]["name"].InnerText;
                                    nodeinfo = nodeinfo.NextSibling;
                                    o.num =ToShort(node.ChildNodes[i]["num"].InnerText);
                                    nodeinfo = nodeinfo.NextSibling;
                                    o.isVisible = ToShort(node.ChildNodes[i]["isVisible"].InnerText);
                                    nodeinfo = nodeinfo.NextSibling;
                                    temphis.HisTrackParams = o;
                                    temphis.Points = new List<HisTrackPoint>();
                                    // Every point element is taken without checking it against num
                                    // or against the 1000-slot limit; WriteFile later drops any
                                    // point past index 999.
                                    foreach (XmlNode point in nodeinfo.ChildNodes)
                                    {
                                        HisTrackParams.HisTrackPoint tempo = new HisTrackPoint();
                                        tempo.x = ToInt(point["x"].InnerText);
                                        tempo.y = ToInt(point["y"].InnerText);
                                        temphis.Points.Add(tempo);
                                    }
                                    _hiss.Add(temphis);
                                }
                            }
                        }
                        // Success is returned even when no HisTracks node exists, in which case
                        // _hiss stays empty.
                        return true;//返回成功
                    }
                    // On failure the second child of results supplies the message, so a failure
                    // reply must have at least two children.
                    msg = node.ChildNodes[1].InnerText;
                    return false;
                }
                // A document without /root/results counts as failure, and msg stays "".
                return false;//更新失败
            }
            catch (Exception)
            {
                // Malformed XML or a missing element both end here with false and an empty msg.
                return false;
            }
        }

        #region structs
        /// <summary>
        /// 历史轨迹头部结构
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable()]
        public struct HisTrackParamsHead
        {
            /// <summary>
            /// Pack = 1 with four ints and a 16-byte array gives a 32-byte head, and the Md5 array
            /// follows the ints directly.
            /// </summary>
            public int maxNum;     //最大的轨迹条数
            public int Num;    //现在轨迹总条数
            public int Start;  //从第几条开始读，如果不支持分段读，则相应写0和Num
            public int Length;    //读段长度
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] 
            public byte[] Md5; //md5验证，也是内容的验证

            /// <summary>
            /// 返回指定字节的结构信息
            /// </summary>
            /// <param name="b">存放结构信息的字节数组</param>
            /// <returns>返回结构体</returns>
            public HisTrackParamsHead GetStruct(byte[] b)
            {
                // Only the first psize bytes of b are used, so b must hold at least psize bytes or
                // Marshal.Copy throws. The bytes are copied into unmanaged memory and marshalled
                // back into a new struct.
                int psize = Marshal.SizeOf(typeof(HisTrackParamsHead));
                IntPtr ptr = Marshal.AllocHGlobal(psize);
                Marshal.Copy(b, 0, ptr, psize);
                HisTrackParamsHead info = (HisTrackParamsHead)Marshal.PtrToStructure(ptr, typeof(HisTrackParamsHead));
                Marshal.FreeHGlobal(ptr);
                return info;
            }

            /// <summary>
            /// 结构大小
            /// </summary>
            /// <returns>返回结构大小（字节）</returns>
            public static int GetLength()
            {
                // Sizes come from the marshalled layout, not from managed field sizes; readFile's
                // offsets and MD5 lengths rely on this.
                return Marshal.SizeOf(typeof(HisTrackParamsHead));
            }
        }
        /// <summary>
        /// 历史轨迹头部结构
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable()]
        public struct HisTrackParamsHead_CP
        {
            /// <summary>
            /// Five packed ints give a 20-byte head, so it has a different size from
            /// HisTrackParamsHead and the CP reader must use this type's GetLength.
            /// </summary>
            public int lIsUnicode;//字节数 如果 ＝ 0 则为byte ．1则为GB2312, 2:UTF-16, 3:CP1252, 4:BIG5
            public int maxNum;     //最大的轨迹条数
            public int Num;    //现在轨迹总条数
            public int Start;  //从第几条开始读，如果不支持分段读，则相应写0和Num
            public int Length;    //读段长度

            /// <summary>
            /// 返回指定字节的结构信息
            /// </summary>
            /// <param name="b">存放结构信息的字节数组</param>
            /// <returns>返回结构体</returns>
            public HisTrackParamsHead_CP GetStruct(byte[] b)
            {
                // Works the same way as the other GetStruct methods; b must be at least 20 bytes
                // long.
                int psize = Marshal.SizeOf(typeof(HisTrackParamsHead_CP));
                IntPtr ptr = Marshal.AllocHGlobal(psize);
                Marshal.Copy(b, 0, ptr, psize);
                HisTrackParamsHead_CP info = (HisTrackParamsHead_CP)Marshal.PtrToStructure(ptr, typeof(HisTrackParamsHead_CP));
                Marshal.FreeHGlobal(ptr);
                return info;
            }

            /// <summary>
            /// 结构大小
            /// </summary>
            /// <returns>返回结构大小（字节）</returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HisTrackParamsHead_CP));
            }
        }
        /// <summary>
        /// 轨迹参数结构体
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        [Serializable()]
        public struct HisTrackParamsInfo
        {
            /// <summary>
            /// With CharSet.Unicode, the 20-character name field takes 40 bytes, so each info
            /// header is 2 + 2 + 40 = 44 bytes. That number feeds every block-size calculation.
            /// </summary>
            public short num; //总点数
            public short isVisible;  //是否可见
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string name;       //路线名称                       

            /// <summary>
            /// 返回指定字节的结构信息
            /// </summary>
            /// <param name="b">存放结构信息的字节数组</param>
            /// <returns>返回结构体</returns>
            public HisTrackParamsInfo GetStruct(byte[] b)
            {
                // The name is unmarshalled from UTF-16 as a fixed-width field, so the input must
                // hold the full 44 bytes even for a short name.
                int psize = Marshal.SizeOf(typeof(HisTrackParamsInfo));
                IntPtr ptr = Marshal.AllocHGlobal(psize);
                Marshal.Copy(b, 0, ptr, psize);
                HisTrackParamsInfo info = (HisTrackParamsInfo)Marshal.PtrToStructure(ptr, typeof(HisTrackParamsInfo));
                Marshal.FreeHGlobal(ptr);
                return info;
            }

            /// <summary>
            /// 结构大小
            /// </summary>
            /// <returns>返回结构大小（字节）</returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HisTrackParamsInfo));
            }
        }

        /// <summary>
        /// 历史每一点的结构体
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        [Serializable()]
        public struct HisTrackPoint
        {
            /// <summary>
            /// Two packed ints give 8 bytes per point; a default-constructed point is all zeros,
            /// and that is what WriteFile pads with.
            /// </summary>
            public int x; //X偏移
            public int y;  //Y偏移

            /// <summary>
            /// 返回指定字节的结构信息
            /// </summary>
            /// <param name="b">存放结构信息的字节数组</param>
            /// <returns>返回结构体</returns>
            public HisTrackPoint GetStruct(byte[] b)
            {
                // Called 1000 times per block by readFile, each time on a fresh 8-byte slice at
                // the current offset.
                int psize = Marshal.SizeOf(typeof(HisTrackPoint));
                IntPtr ptr = Marshal.AllocHGlobal(psize);
                Marshal.Copy(b, 0, ptr, psize);
                HisTrackPoint info = (HisTrackPoint)Marshal.PtrToStructure(ptr, typeof(HisTrackPoint));
                Marshal.FreeHGlobal(ptr);
                return info;
            }

            /// <summary>
            /// 结构大小
            /// </summary>
            /// <returns>返回结构大小（字节）</returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HisTrackPoint));
            }
        }
        #endregion

        /// <summary>
        /// 一条轨迹信息实体（头部+所有点设置）
        /// </summary>
        public class HisTrackInfo
        {
            /// <summary>
            /// Pairs one info header with its point list; the header's num is the count that the
            /// XML writers trust, not the list length.
            /// </summary>
            private HisTrackParamsInfo _HisTrackParams;

            /// <summary>
            /// 轨迹参数头
            /// </summary>
            public HisTrackParamsInfo HisTrackParams
            {
                get { return _HisTrackParams; }
                set { _HisTrackParams = value; }
            }

            /// <summary>
            /// 轨迹点集合
            /// </summary>
            public List<HisTrackPoint> Points
            {
                get { return _Points; }
                set { _Points = value; }
            }
            /// <summary>
            /// Starting with an empty list lets readFile Add points without creating a list first,
            /// though both branches replace _Current's list themselves.
            /// </summary>
            private List<HisTrackPoint> _Points = new List<HisTrackPoint>();
        }
    }
}
