/*
 * Reads and writes a binary file of user-defined camera records, and converts the records to and
 * from XML. The file holds a generic header kept by the base class, then a CameraHead with counts,
 * offsets and an MD5, then num fixed-size CameraItem records. readFile checks the generic header,
 * decodes CameraHead, checks the MD5 over the record block, and then decodes the records in order.
 * WriteFile serializes on a background thread through the shared _Packs list in that same order.
 * ToXML and AnalyticXML move the record list to and from XML text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 自定义电子眼
    /// </summary>
    public class CustomCamera : FenrizoParams
    {
        /// <summary>
        /// Rebuilt on every write: num, index and length are recomputed there, while max stays at
        /// the 500 set by the constructor.
        /// </summary>
        private CameraHead _custHead = new CameraHead();
        private List<CameraItem> _Items = new List<CameraItem>();
        
        /// <summary>
        /// Fills the generic header's identifying fields that the base class writes, and fixes max
        /// at 500 records, which drives the reserved length on every write.
        /// </summary>
        public CustomCamera()
        {
            this._cldheadInfo = new OBDAREXHead();
            this._cldheadInfo.strFlag = "Fenrizo CustomCameraParms";
            this._cldheadInfo.magic = 19860111;
            this._cldheadInfo.mainVer = 1;
            this._cldheadInfo.ver = 0;
            this._custHead = new CameraHead();
            this._custHead.max = 500;
        }

        /// <summary>
        /// 电子眼文件头
        /// </summary>
        public CameraHead custHead
        {
            get { return _custHead; }
            set { _custHead = value; }
        }
        /// <summary>
        /// 电子眼结构集合
        /// </summary>
        public List<CameraItem> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public override void readFile(string path)
        {
            try
            {
                byte[] b = ReadFile(path);
                int i = 0;
                // The records are later read from i, so this relies on i ending where the camera
                // head is copied from, right after the generic header.
                if (!ReadFenrizoHead(b, out i)) return;
                byte[] bhead = new byte[CameraHead.GetLength()];
                Array.Copy(b, OBDAREXHead.GetLength(), bhead, 0, bhead.Length);
                this._custHead = new CameraHead();
                this._custHead = this._custHead.GetStruct(bhead);
                i += bhead.Length;
                // The hash covers only num records, not max. With num = 3 and a 100-byte
                // CameraItem, it covers 300 bytes that start right after both headers.
                byte[] bmd5 = ComputeMD5(b, OBDAREXHead.GetLength() + CameraHead.GetLength(), CameraItem.GetLength() * this._custHead.num);
                bool equals = CompareBytes(this._custHead.md5,bmd5);
                // On a mismatch the method returns quietly and keeps the previous Items list. Any
                // exception, such as a file shorter than num records, is only logged.
                if (!equals) return;

                // The list is replaced only after the checksum passes.
                this._Items = new List<CameraItem>();
		for (int x = 0; x < this._custHead.num; x++) 
                {
                    byte[] Camerabyte = new byte[CameraItem.GetLength()];
                    Array.Copy(b, i, Camerabyte, 0, Camerabyte.Length);
                    CameraItem item = new CustomCamera.CameraItem();
                    item = item.GetStruct(Camerabyte);
                    this._Items.Add(item);
                    i += Camerabyte.Length;
                }
            }
            catch (Exception ex) { NavioneError.SaveLog("收藏", "电子眼", "读取电子眼信息出错", ex); }
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public override void WriteFile(string path)
        {
            // Stores the path in the shared _FilePath and returns at once. The worker thread reads
            // _FilePath and _Items later, so changing them right after this call affects what gets
            // written, and the caller is not told when the write ends.
            _FilePath = path;
            System.Threading.Thread thd = new System.Threading.Thread(WriteFile);
            thd.Start();
        }
        /// <summary>
        /// 写文件方法
        /// </summary>
        void WriteFile()
        {
            // _Packs is the shared list that makeToBytes serializes. The order of the adds below
            // sets the byte layout that readFile expects.
            this._Packs.Clear();

            // verifyLength equals the size of both headers, which is the offset of the first
            // record.
            _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(CameraHead));
            this._Packs.Add(_cldheadInfo);

            // num is taken from Items.Count here, so the head always matches the records added
            // below.
            this._custHead.num = this._Items.Count;
            this._custHead.index = this._cldheadInfo.verifyLength;
            // The reserved length uses max and not num: 500 × 100 = 50000 bytes, whatever the
            // number of items.
            this._custHead.length = Marshal.SizeOf(typeof(CameraItem)) * this._custHead.max;
            this._Packs.Add(this._custHead);

            foreach (CameraItem item in _Items)
            {
                this._Packs.Add(item);
            }

            byte[] b = makeToBytes();
            // md5 is the last 16 bytes of the packed CameraHead, so len - 16 is its offset in the
            // output.
            int len = Marshal.SizeOf(this._cldheadInfo) + Marshal.SizeOf(this._custHead);
            byte[] bmd5 = ComputeMD5(b, len, CameraItem.GetLength() * this._custHead.num);
            // The record hash is stamped into the head first so that the header hash below covers
            // it. Swapping these two steps would leave the header hash stale.
            Array.Copy(bmd5, 0, b, len - 16, bmd5.Length);
            // The second MD5 covers bytes 16 up to len - 16 and is written over the first 16 bytes
            // of the output.
            bmd5 = ComputeMD5(b, 16, len - 16);
            Array.Copy(bmd5, 0, b, 0, bmd5.Length);
            WriteAllBytes(_FilePath, b);
        }

        #region 扩展功能
        /// <summary>
        /// 电子眼转换成XML格式内容
        /// </summary>
        /// <returns>XML内容</returns>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            try
            {
                // codeName only fills the encoding declaration; the result is an ordinary .NET
                // string. Values are added as their ToString text, so isTip appears as True or
                // False. On any exception the error is logged and an empty string is returned.
                StringBuilder strb = new StringBuilder();

                strb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strb.Append("<root>");
                strb.Append("<uid>" + uid + "</uid>");
                strb.Append("<deviceid>" + devid + "</deviceid>");
                strb.Append("<devicemark>" + sn + "</devicemark>");
		// The num attribute always equals the number of CustomCamera elements that follow.
		strb.Append("<CustomCameras num='" + _Items.Count + "'>");
		for (int i = 0; i < _Items.Count; i++)
                {
                    strb.Append("<CustomCamera>");
                    strb.Append("<type>" + _Items[i].type + "</type>");
                    strb.Append("<x>" + _Items[i].x + "</x>");
                    strb.Append("<y>" + _Items[i].y + "</y>");
                    strb.Append("<height>" + _Items[i].height + "</height>");
                    strb.Append("<direction>" + _Items[i].direction + "</direction>");
                    strb.Append("<rate>" + _Items[i].rate + "</rate>");
                    strb.Append("<distance>" + _Items[i].distance + "</distance>");
                    strb.Append("<name>" + _Items[i].name + "</name>");
                    strb.Append("<isTip>" + _Items[i].isTip + "</isTip>");
                    strb.Append("<tipdistance>" + _Items[i].tipdistance + "</tipdistance>");
                    strb.Append("</CustomCamera>");
                }
                strb.Append("</CustomCameras>");
                strb.Append("</root>");
                return strb.ToString();

            }
            catch (Exception ex) { NavioneError.SaveLog("FenrizoParams-CustomCamera", "电子眼转换成", ex.Message, ex); return ""; }

        }
                /// <summary>
        ///模拟电子眼转换成XML格式内容
        /// </summary>
        /// <returns>XML内容</returns>
        public string ToXMLServer(string uid, string devid, string codeName)
        {
            try
            {
                // Builds a reply in the shape AnalyticXML parses: a success results block, then
                // exactly the first three items. With fewer than three items the indexing throws,
                // and the catch returns an empty string.
                StringBuilder strb = new StringBuilder();

                strb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strb.Append("<root>");
                // AnalyticXML treats a first child of results with text 1 as success and reads the
                // second child as the message.
                strb.Append("<results><result>1</result><msg></msg></results>");
                strb.Append("<CustomCameras num=\""+3+"\">");
                for (int i = 0; i < 3; i++)
                {
                    strb.Append("<CustomCamera>");
                    strb.Append("<type>" + _Items[i].type + "</type>");
                    strb.Append("<x>" + _Items[i].x + "</x>");
                    strb.Append("<y>" + _Items[i].y + "</y>");
                    strb.Append("<height>" + _Items[i].height + "</height>");
                    strb.Append("<direction>" + _Items[i].direction + "</direction>");
                    strb.Append("<rate>" + _Items[i].rate + "</rate>");
                    strb.Append("<distance>" + _Items[i].distance + "</distance>");
                    strb.Append("<name>" + _Items[i].name + "</name>");
                    strb.Append("<isTip>" + _Items[i].isTip + "</isTip>");
                    strb.Append("<tipdistance>" + _Items[i].tipdistance + "</tipdistance>");
                    strb.Append("</CustomCamera>");
                }
                strb.Append("</CustomCameras>");
                strb.Append("</root>");
                return strb.ToString();

            }
            catch (Exception ex) { NavioneError.SaveLog("FenrizoParams-CustomCamera", "电子眼转换成", ex.Message, ex); return ""; }

        }

       
        #endregion

        #region 服务器功能
        /// <summary>
        /// 解析XML数据
        /// </summary>
        /// <param name="xml">XML数据</param>
        /// <param name="msg">返回的错误信息</param>
        public override bool AnalyticXML(string xml, out string msg)
        {
            msg = "";
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xml);
                System.Xml.XmlNode node;
                node = doc.SelectSingleNode("/root/results");
                // The list is cleared before the status check, so a failure reply or a parse error
                // leaves Items empty or only partly filled.
                _Items = new List<CameraItem>();
                if ((node != null) && (node.ChildNodes[0].InnerText == "1"))
                {
                    node = doc.SelectSingleNode("/root/CustomCameras");
                    // The records are parsed only when the first CustomCamera element has child
                    // elements. An empty CustomCameras element still returns true, with no items.
                    if ((node != null) && (node.ChildNodes.Count > 0 && node.ChildNodes[0].ChildNodes.Count > 0))
                    {
                        for (int i = 0; i < node.ChildNodes.Count; i++)
                        {
                            CameraItem item = new CameraItem();
                            // Each field is looked up by element name. If an element is missing,
                            // the null access throws, the catch returns false, and the items
                            // already added stay in the list.
                            item.type = ToInt(node.ChildNodes[i]["type"].InnerText);
                            item.x = ToInt(node.ChildNodes[i]["x"].InnerText);
                            item.y = ToInt(node.ChildNodes[i]["y"].InnerText);
                            item.height = ToInt(node.ChildNodes[i]["height"].InnerText);
                            item.direction = ToInt(node.ChildNodes[i]["direction"].InnerText);
                            item.rate = ToShort(node.ChildNodes[i]["rate"].InnerText); ;
                            item.distance = ToInt(node.ChildNodes[i]["distance"].InnerText);
                            item.name = node.ChildNodes[i]["name"].InnerText;
                            item.isTip = ToBool(node.ChildNodes[i]["isTip"].InnerText);
                            item.tipdistance = ToInt(node.ChildNodes[i]["tipdistance"].InnerText);
                            _Items.Add(item);
                        }
                    }
                    return true;
                }
                else
                {
                    // If results is missing, node is null here and the exception ends in the
                    // catch, which returns false with msg left empty.
                    msg = node.ChildNodes[1].InnerText;
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 自定义电子眼的文件头
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack =1)]
        public struct CameraHead
        {
            /// <summary>
            /// Packed with Pack = 1: four ints and a 16-byte md5 give a 32-byte head.
            /// </summary>
            public int max;
            public int num;
            public int index;
            public int length;
            /// <summary>
            /// md5 must hold 16 bytes for marshaling; readFile compares it with the record hash.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst =16)]
            public byte[] md5;

            /// <summary>
            /// Copies the first 32 bytes of b into unmanaged memory and marshals them back as a new
            /// struct. The instance it is called on is not changed; the decoded copy is returned.
            /// </summary>
            public CameraHead GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(CameraHead));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);
                CameraHead ss = (CameraHead)Marshal.PtrToStructure(buffer, typeof(CameraHead));
                Marshal.FreeHGlobal(buffer);
                return ss;
            }
            /// <summary>
            /// 类长度
            /// </summary>
            /// <returns>长度</returns>
            public static int GetLength()
            {
                int size = Marshal.SizeOf(typeof(CameraHead));
                return size;
            }
        }
        /// <summary>
        /// 自定义电子眼的结构
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct CameraItem
        {
            /// <summary>
            /// Packed layout: seven ints (28 bytes), a 64-byte name, a 4-byte bool and one int, 100
            /// bytes in all.
            /// </summary>
            public int type;
            public int x;
            public int y;
            public int height;
            public int direction;
            public int rate;
            public int distance;
            /// <summary>
            /// Stored inline as 32 UTF-16 characters, 64 bytes, because of CharSet.Unicode.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string name;
            /// <summary>
            /// With no MarshalAs attribute, the bool is marshaled as a 4-byte value.
            /// </summary>
            public bool isTip;
            public int tipdistance;

            /// <summary>
            /// Same approach as CameraHead.GetStruct, but it reads 100 bytes, so b must hold at
            /// least one whole record.
            /// </summary>
            public CameraItem GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(CameraItem));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);
                CameraItem ss = (CameraItem)Marshal.PtrToStructure(buffer, typeof(CameraItem));
                Marshal.FreeHGlobal(buffer);
                return ss;
            }

            /// <summary>
            /// 类长度
            /// </summary>
            /// <returns>长度</returns>
            public static int GetLength()
            {
                int size = Marshal.SizeOf(typeof(CameraItem));
                return size;
            }
        }
    }
}
