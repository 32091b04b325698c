/*
 * Keeps a list of fixed-size camera records and moves it between three forms: a binary file, a
 * client XML document and a server XML reply. The binary layout is a base header, a 32-byte
 * CameraHead, then one 100-byte CameraItem per entry. readFile marshals these bytes back into
 * structs. WriteFile builds them as packs on a background thread, then stamps two MD5 digests into
 * the bytes. ToXML and ToXMLServer turn Items into text, and AnalyticXML replaces Items from a
 * reply whose results block signals success; Items is the state every one of these paths reads or
 * replaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// 电子眼
    /// </summary>
    public class CustomCamera : FenrizoParams
    {
        /// <summary>
        /// Serialises background writes from WriteFile(string), so only one thread at a time sets
        /// _FilePath, rebuilds _Packs and writes the file.
        /// </summary>
        private readonly object _writeLock = new object();
        /// <summary>
        /// Pack = 1 with four ints and a 16-byte array gives a fixed 32-byte header. md5 is the
        /// last field, so it takes the header's final 16 bytes, which WriteFile relies on when it
        /// stores the record digest at headLength - 16.
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CameraHead
        {
            public int max;
            public int num;
            public int index;
            public int length;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] md5;

            /// <summary>
            /// Copies the first 32 bytes of b into unmanaged memory and reads a new struct from
            /// them. b must hold at least that many bytes or Marshal.Copy throws, and the instance
            /// this is called on is left unchanged.
            /// </summary>
            public CameraHead GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(CameraHead));
                IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, bufferIntPtr, size);
                CameraHead obj = (CameraHead)Marshal.PtrToStructure(bufferIntPtr, typeof(CameraHead));
                Marshal.FreeHGlobal(bufferIntPtr);
                return obj;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(CameraHead));
            }
        }
        /// <summary>
        /// Each record marshals to 100 bytes: seven ints (28), name as a by-value Unicode string of
        /// 32 chars (64), isTip as a 4-byte Windows BOOL by default, and tipdistance (4).
        /// </summary>
        [Serializable()]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct CameraItem
        {
            //类型
            public int type;
            //经度
            public int x;
            //纬度
            public int y;

            public int height;

            public int direction;

            public int rate;

            public int distance;
            //电子眼名称 需要
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string name;

            public bool isTip;

            public int tipdistance;

            /// <summary>
            /// Same unmanaged round trip as CameraHead.GetStruct, but over the first 100 bytes of
            /// b.
            /// </summary>
            public CameraItem GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(CameraItem));
                IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, bufferIntPtr, size);
                CameraItem obj = (CameraItem)Marshal.PtrToStructure(bufferIntPtr, typeof(CameraItem));
                Marshal.FreeHGlobal(bufferIntPtr);
                return obj;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(CameraItem));
            }
        }

        /// <summary>
        /// On read, every field comes from the file; on write, num, index, length and md5 are
        /// recomputed and only max is kept.
        /// </summary>
        private CameraHead _custHead;
        /// <summary>
        /// Records in file order; their count becomes CameraHead.num on write.
        /// </summary>
        private List<CameraItem> _Items = new List<CameraItem>();
        public CustomCamera()
        {
            _cldheadInfo = new OBDAREXHead();
            _cldheadInfo.strFlag = "Fenrizo CustomCameraParms";
            _cldheadInfo.magic = 19860111;
            _cldheadInfo.mainVer = 1;
            _cldheadInfo.ver = 0;

            _custHead = new CameraHead();
            // Default capacity, used only to size the reserved length on write; readFile
            // overwrites it with the stored value.
            _custHead.max = 500;
        }
        public CameraHead custHead
        {
            get { return _custHead; }
            set { _custHead = value; }
        }
        /// <summary>
        /// 电子眼信息
        /// </summary>
        public List<CameraItem> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }
        public override void readFile(string path)
        {
            try
            {
                Util.FileLog.WriteLog("CustomCamera readFile", "读文件 " + path);
                byte[] fileBytes;
                fileBytes = base.ReadFile(path);

                int startIndex;

                //读取头部
                if (base.ReadFenrizoHead(fileBytes, out startIndex) == false)
                {
                    return;
                }

                //解析头部
                byte[] heads = new byte[CameraHead.GetLength()];
                // The head is taken at the fixed offset OBDAREXHead.GetLength(), not at
                // startIndex, so both must agree for the records to be read from right after it.
                Array.Copy(fileBytes, OBDAREXHead.GetLength(), heads, 0, heads.Length);
                _custHead = new CameraHead();
                _custHead = _custHead.GetStruct(heads);
                startIndex += heads.Length;

                //MD5校验数据库
                byte[] bytes = ComputeMD5(fileBytes, 96, CameraItem.GetLength() * _custHead.num);
                bool b = CompareBytes(_custHead.md5, bytes);


                byte[] poiBytes;
                _Items = new List<CameraItem>();
                // Records are read back to back from startIndex, one per num. A file shorter than
                // num × 100 bytes past the heads makes Array.Copy throw, which is caught below and
                // leaves Items holding the records read so far.
                for (int i = 0; i < _custHead.num; i++)
                {
                    poiBytes = new byte[CameraItem.GetLength()];
                    Array.Copy(fileBytes, startIndex, poiBytes, 0, poiBytes.Length);

                    CameraItem cusInfo = new CameraItem();
                    cusInfo = cusInfo.GetStruct(poiBytes);
                    _Items.Add(cusInfo);

                    startIndex += poiBytes.Length;
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged; the caller gets no signal that reading failed.
                Util.FileLog.SaveLog("收藏", "电子眼", "读取电子眼信息出错", ex);
            }
        }
        /// <summary>
        /// 生成二进制文件（多线程）
        /// </summary>
        /// <param name="path"></param>
        public override void WriteFile(string path)
        {
            //读取数据
            Util.FileLog.WriteLog("CustomCamera WriteFile", "写文件 " + path);
            // One write at a time, each to its own path, since the writes share the packs.
            System.Threading.Thread thr = new System.Threading.Thread(() => { lock (_writeLock) { _FilePath = path; WriteFile(); } });
            // The thread runs the private WriteFile, which reads Items when it runs rather than
            // when this call is made. This method returns before the file is written.
            thr.IsBackground = true;
            thr.Start();
        }
        /// <summary>
        /// 生成二进制文件 
        /// </summary>
        private void WriteFile()
        {
            // _Packs is base-class state, so it is cleared first. Packs are then added in file
            // order: base header, CameraHead, then each record.
            _Packs.Clear();
            // verifyLength is the size of both heads together, which is also the offset where the
            // records begin; index copies it.
            _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(CameraHead));
            _Packs.Add(_cldheadInfo);

            ////信息
            //cusHead

            _custHead.num = _Items.Count;
            _custHead.index = _cldheadInfo.verifyLength;
            // Records the space for max records, not for num. With max 500 this is 50000 bytes,
            // whatever Items.Count is.
            _custHead.length = Marshal.SizeOf(typeof(CameraItem)) * _custHead.max;
            _Packs.Add(_custHead);
            //custInfo
            foreach (CameraItem prsonInfo in _Items)
            {
                _Packs.Add(prsonInfo);
            }
            byte[] allBytes = makeToBytes();


            int headLength = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_custHead);

            // The first digest covers the records, 100 × num bytes from headLength, and is written
            // over the md5 field in the last 16 bytes of CameraHead. Example: num 2 hashes 200
            // bytes and stores the result at headLength - 16.
            byte[] infoBytes = ComputeMD5(allBytes, headLength, CameraItem.GetLength() * _custHead.num);
            Array.Copy(infoBytes, 0, allBytes, headLength - 16, infoBytes.Length);


            // The second digest covers the heads from byte 16 to headLength and is written over
            // the first 16 bytes. Because that range includes the record digest just stored, this
            // step must come after the first digest.
            infoBytes = ComputeMD5(allBytes, 16, headLength - 16);
            Array.Copy(infoBytes, 0, allBytes, 0, infoBytes.Length);


            ////生成二进制文件
            WriteAllBytes(_FilePath, allBytes);
        }
        /// <summary>
        /// 把类转换成XML文本
        /// </summary>
        /// <returns></returns>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            try
            {
                StringBuilder strb = new StringBuilder();
                // codeName only goes into the declaration. The result is a .NET string, so whoever
                // encodes it to bytes must use the encoding it names.
                strb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strb.Append("<root>");
                strb.Append("<uid>" + uid + "</uid>");
                strb.Append("<deviceid>" + devid + "</deviceid>");
                strb.Append("<devicemark>" + sn + "</devicemark>");
                strb.Append("<CustomCameras num='" + _Items.Count + "'>");
                // Each record becomes one element with all ten fields. isTip is written by bool
                // concatenation as "True" or "False", and name passes through encodeXML.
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
                    strb.Append("<name>" + encodeXML(_Items[i].name) + "</name>");
                    strb.Append("<isTip>" + _Items[i].isTip + "</isTip>");
                    strb.Append("<tipdistance>" + _Items[i].tipdistance + "</tipdistance>");
                    strb.Append("</CustomCamera>");
                }
                strb.Append("</CustomCameras>");
                strb.Append("</root>");
                return strb.ToString();
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and an empty string is returned in place of
                // XML.
                Util.FileLog.SaveLog("FenrizoParams-CustomCamera", "电子眼转换成", ex.Message, ex);
                return "";
            }
        }
        /// <summary>
        /// 把类转换成XML文本-有服务器发送
        /// </summary>
        /// <returns></returns>
        public string ToXMLServer(string uid, string devid, string codeName)
        {
            try
            {
                StringBuilder strb = new StringBuilder();
                strb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strb.Append("<root>");
                // This block has the shape AnalyticXML checks: the first child of /root/results
                // reads "1", and the second child carries the message.
                strb.Append("<results><result>1</result><msg></msg></results>");
                strb.Append("<CustomCameras num=\"" + _Items.Count + "\">");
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
                    // Here name is appended as it stands, without the encodeXML step used in
                    // ToXML.
                    strb.Append("<name>" + _Items[i].name + "</name>");
                    strb.Append("<isTip>" + _Items[i].isTip + "</isTip>");
                    strb.Append("<tipdistance>" + _Items[i].tipdistance + "</tipdistance>");
                    strb.Append("</CustomCamera>");

                }
                strb.Append("</CustomCameras>");
                strb.Append("</root>");
                return strb.ToString();
            }
            catch (Exception ex)
            {
                Util.FileLog.SaveLog("FenrizoParams-CustomCamera", "电子眼转换成", ex.Message, ex);
                return "";
            }
        }
        /// <summary>
        /// 解析XML
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public override bool AnalyticXML(string xml, out string msg)
        {
            msg = "";
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(xml);
                System.Xml.XmlNode xmlNode = xmlDoc.SelectSingleNode("/root/results");
                // Items is replaced before any check, so a failed or broken reply still leaves the
                // list empty or partly filled.
                _Items = new List<CameraItem>();
                if (xmlNode != null)
                {
                    // Children are read by position, not by name. The first child of results is
                    // the status; on any value other than "1", the second child's text becomes
                    // msg.
                    if (xmlNode.ChildNodes[0].InnerText == "1")
                    {
                        xmlNode = xmlDoc.SelectSingleNode("/root/CustomCameras");
                        if (xmlNode != null)
                        {
                            if (xmlNode.ChildNodes.Count > 0)
                            {
                                // Records are read only when the first CustomCamera element has
                                // children. Every child of CustomCameras is then treated as a
                                // record and its fields are looked up by element name, so a
                                // missing field throws and is caught below.
                                if (xmlNode.ChildNodes[0].ChildNodes.Count > 0)
                                {
                                    for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                                    {
                                        CameraItem cameraItem = new CameraItem();
                                        cameraItem.type = ToInt(xmlNode.ChildNodes[i]["type"].InnerText);
                                        cameraItem.x = ToInt( xmlNode.ChildNodes[i]["x"].InnerText);
                                        cameraItem.y = ToInt(xmlNode.ChildNodes[i]["y"].InnerText);
                                        cameraItem.height = ToInt(xmlNode.ChildNodes[i]["height"].InnerText);
                                        cameraItem.direction = ToInt(xmlNode.ChildNodes[i]["direction"].InnerText);
                                        // rate is parsed through ToShort and then stored in the
                                        // int field.
                                        cameraItem.rate = ToShort(xmlNode.ChildNodes[i]["rate"].InnerText);
                                        cameraItem.distance = ToInt(xmlNode.ChildNodes[i]["distance"].InnerText);
                                        cameraItem.name = decodeXML(xmlNode.ChildNodes[i]["name"].InnerText);
                                        cameraItem.isTip = ToBool(xmlNode.ChildNodes[i]["isTip"].InnerText);
                                        cameraItem.tipdistance = ToInt(xmlNode.ChildNodes[i]["tipdistance"].InnerText);
                                       
                                        _Items.Add(cameraItem);
                                    }
                                }
                            }
                        }
                        // Success is returned even when CustomCameras is absent or empty, leaving
                        // Items empty.
                        return true;
                    }
                    else
                    {
                        msg = xmlNode.ChildNodes[1].InnerText;
                        return false;
                    }
                }
                else
                {
                    return false;
                }


            }
            catch (Exception)
            {
                // Any exception, such as malformed XML or a missing field, yields false with msg
                // still empty.
                return false;
            }
        }
    }
}
