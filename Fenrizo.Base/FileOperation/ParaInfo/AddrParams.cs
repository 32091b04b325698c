/*
 * Reads, writes and converts an address book made of three sections: address entries, groups and
 * common places. readFile takes the shared header from the inherited ReadFenrizoHead. It then
 * reads one of two binary layouts, CC or CP, and appends the fixed-size records it finds into the
 * three lists. WriteFile works the other way round. It rebuilds the counts and offsets in
 * _custHead from the lists and packs every record, padded to the maximum slot counts. It then
 * stamps MD5 digests into the serialized bytes and writes the file. ToXML and ToXMLServer turn the
 * entry and group lists into XML text, and AnalyticXML parses a server reply back into those two
 * lists, so all methods share the lists and _custHead as their state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Threading;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// 地址簿参数 
    /// </summary>
    public class AddrParams : FenrizoParams
    {
        //4.2.2以后参数头
        private AddrHead _custHead;
        //常见地点列表
        private List<CommonInfo> _commons = new List<CommonInfo>();
        //地址簿列表
        private List<AddrInfo> _adds = new List<AddrInfo>();
        //分组列表
        private List<GroupInfo> _Groups = new List<GroupInfo>();
        /// <summary>
        /// 地址簿构造函数
        /// </summary>
        public AddrParams()
        {

            // Fills the inherited header that the private WriteFile places first in _Packs; of
            // these values, only verifyLength is changed later, at write time.
            this._cldheadInfo = new OBDAREXHead();
            this._cldheadInfo.magic = 19860111;
            this._cldheadInfo.strFlag = "Fenrizo AddrParams";
            this._cldheadInfo.mainVer = 1;
            this._cldheadInfo.ver = 0;

            // These maxima fix how many slots each section takes on disk. With 500, 20 and 8 slots
            // and records of 216, 44 and 88 bytes, the sections span 108000, 880 and 704 bytes.
            // readFile of a CC file replaces them with the file's own values.
            this._custHead = new AddrHead();
            this._custHead.AddMaxnum = 500;
            this._custHead.commonMax = 8;
            this._custHead.GroupMax = 20;
        }
        /// <summary>
        /// 地址簿的头
        /// </summary>
        public AddrHead custHead
        {
            // AddrHead is a struct, so this getter hands out a copy; changes take effect only when
            // a whole head is assigned back through the setter.
            get
            {
                return _custHead;
            }
            set
            {
                _custHead = value;
            }
        }
        /// <summary>
        /// 地址簿列表
        /// </summary>
        public List<AddrInfo> adds
        {
            // Returns the live list, whose Count becomes AddNum on the next write; AnalyticXML
            // swaps in a new list, so a reference taken earlier stops tracking this object.
            get
            {
                return _adds;
            }
            set
            {
                _adds = value;
            }
        }
        /// <summary>
        /// 分组列表
        /// </summary>
        public List<GroupInfo> Groups
        {
            // Like adds, this list is replaced by AnalyticXML, and its Count becomes GroupNum when
            // the file is written.
            get
            {
                return _Groups;
            }
            set
            {
                _Groups = value;
            }
        }

        /// <summary>
        /// 常见地点列表
        /// </summary>
        public List<CommonInfo> commons
        {
            // Neither XML method reads or sets common places; they come only from a binary file or
            // from this setter.
            get
            {
                return _commons;
            }
            set
            {
                _commons = value;
            }
        }

        /// <summary>
        /// 是否是本格式参数
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual bool IsOldObdarexParam(String path)
        {
            // Stays false unless the header check succeeds.
            bool flag = false;
            try
            {
                FileLog.WriteLog("FenrizoParams IsOldObdarexParam", "是否是导航参数 读文件 " + path);
                byte[] temp = ReadFile(path);
                int offset = 0;
                // Only the shared header is checked and the rest of the file is not parsed; any
                // exception from reading, such as a missing file, gives false.
                if (this.ReadFenrizoHead(temp, out offset))
                    flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 读取地址簿参数
        /// </summary>
        /// <param name="path">地址簿路径</param>
        public override void readFile(string path)
        {
            // Every failure, including a buffer too short for a copy, is logged and swallowed, so
            // callers see no exception and may get partly filled lists. Records are appended to
            // the current lists, which are not cleared here.
            try
            {
                FileLog.WriteLog("AddrParams readFile", "读文件 " + path);
                byte[] buf = this.ReadFile(path);
                int offset = 0;
                // ReadFenrizoHead sets _ParamType and advances offset past the shared header, so
                // the section reads below continue from there.
                if (this.ReadFenrizoHead(buf,out offset))
                {
                    int j;
                    // Only the CC and CP types are parsed; for any other type, the lists and
                    // _custHead are left as they were.
                    if (this._ParamType == enParamType.CC)
                    {
                        //custhead
                        byte[] temp = new byte[AddrHead.GetLength()];
                        // The head is copied from just after OBDAREXHead, independent of offset, while
                        // the record loops below rely on offset; both must agree on where the head
                        // ends.
                        Array.Copy(buf, OBDAREXHead.GetLength(), temp, 0, temp.Length);
                        // GetStruct ignores the instance it is called on and returns a new value,
                        // so the result is assigned back.
                        this._custHead = new AddrHead();
                        this._custHead = this._custHead.GetStruct(temp);
                        offset += temp.Length;
                        //校验地址簿
                        byte[] tempMd5 = ComputeMD5(buf, this._custHead.AddStart, this._custHead.AddNum * AddrInfo.GetLength());
                        bool c = CompareBytes(this._custHead.AddMd5, tempMd5);
                        tempMd5 = ComputeMD5(buf, this._custHead.GroupStart, this._custHead.GroupNum * GroupInfo.GetLength());
                        bool d = CompareBytes(this._custHead.GroupMd5, tempMd5);
                        tempMd5 = ComputeMD5(buf, this._custHead.commonStart, this._custHead.commonNum * CommonInfo.GetLength());
                        bool e = CompareBytes(this._custHead.CommonMd5, tempMd5);
                        // Entries lie one after another straight after AddrHead, so offset moves
                        // by one record per iteration.
                        for (j = 0; j < this._custHead.AddNum; ++j)
                        {
                            temp = new byte[AddrInfo.GetLength()];
                            Array.Copy(buf, offset, temp, 0, temp.Length);
                            AddrInfo Addr = new AddrInfo();
                            Addr = Addr.GetStruct(temp);
                            this._adds.Add(Addr);
                            offset += temp.Length;
                        }
                        // Skips the empty slots so that offset lands on the group section. With
                        // AddMaxnum 500 and AddNum 3, 648 bytes are read and 497 * 216 = 107352
                        // are skipped, 108000 in total.
                        offset += AddrInfo.GetLength() * (this._custHead.AddMaxnum - this._custHead.AddNum);

                        // Groups are read the same way, starting where the address section ends.
                        for (j = 0; j < this._custHead.GroupNum; ++j)
                        {
                            temp = new byte[GroupInfo.GetLength()];
                            Array.Copy(buf, offset, temp, 0, temp.Length);
                            GroupInfo additional = new GroupInfo();
                            additional = additional.GetStruct(temp);
                            this._Groups.Add(additional);
                            offset += temp.Length;
                        }
                        // For example, GroupMax 20 and GroupNum 2 skip 18 * 44 = 792 bytes.
                        offset += GroupInfo.GetLength() * (this._custHead.GroupMax - this._custHead.GroupNum);
                        // Only the commonNum places in use are read; the empty slots after them
                        // are skipped below.
                        for (j = 0; j < this._custHead.commonNum; ++j)
                        {
                            temp = new byte[CommonInfo.GetLength()];
                            Array.Copy(buf, offset, temp, 0, temp.Length);
                            CommonInfo del = new CommonInfo();
                            del = del.GetStruct(temp);
                            this._commons.Add(del);
                            offset += temp.Length;
                        }
                        // After this step, offset marks the end of the common section and is not
                        // used further.
                        offset += CommonInfo.GetLength() * (this._custHead.commonMax - this._custHead.commonNum);
                    }
                    else if (this._ParamType == enParamType.CP)
                    {

                        // The CP head is nine Int32 values, 36 bytes, taken from just after
                        // OBDAREXHead_CP; this layout carries no MD5 fields, so no digest is
                        // checked.
                        byte[] temp = new byte[AddrHead_CP.GetLength()];
                        Array.Copy(buf, OBDAREXHead_CP.GetLength(), temp, 0, temp.Length);
                        AddrHead_CP cp = new AddrHead_CP();
                        cp = cp.GetStruct(temp);
                        //custhead
                        offset += temp.Length;
                        // Only the counts and positions are carried into _custHead; lIsUnicode is
                        // not copied.
                        this._custHead.AddNum = cp.AddNum;
                        this._custHead.AddMaxnum = cp.AddMaxnum;
                        this._custHead.AddStart = cp.AddStart;
                        this._custHead.AddLength = cp.AddLength;
                        this._custHead.GroupNum = cp.GroupNum;
                        this._custHead.GroupMax = cp.GroupMax;
                        this._custHead.GroupStart = cp.GroupStart;
                        this._custHead.GroupLength = cp.GroupLength;
                        // The CP layout has no common-place fields in its head, so a fixed five
                        // slots is assumed.
                        this._custHead.commonMax = 5;
                        for (j = 0; j < this._custHead.AddNum; ++j)
                        {
                            temp = new byte[AddrInfo.GetLength()];
                            Array.Copy(buf, offset, temp, 0, temp.Length);
                            AddrInfo Addr = new AddrInfo();
                            Addr = Addr.GetStruct(temp);
                            this._adds.Add(Addr);
                            offset += temp.Length;
                        }
                        offset += AddrInfo.GetLength() * (this._custHead.AddMaxnum - this._custHead.AddNum);

                        for (j = 0; j < this._custHead.GroupNum; ++j)
                        {
                            temp = new byte[GroupInfo.GetLength()];
                            Array.Copy(buf, offset, temp, 0, temp.Length);
                            GroupInfo additional = new GroupInfo();
                            additional = additional.GetStruct(temp);
                            this._Groups.Add(additional);
                            offset += temp.Length;
                        }
                        offset += GroupInfo.GetLength() * (this._custHead.GroupMax - this._custHead.GroupNum);
                        // Reads all commonMax slots, so five CommonInfo values are appended, blank
                        // slots included.
                        for (j = 0; j < this._custHead.commonMax; ++j)
                        {
                            temp = new byte[CommonInfo.GetLength()];
                            Array.Copy(buf, offset, temp, 0, temp.Length);
                            CommonInfo del = new CommonInfo();
                            del = del.GetStruct(temp);
                            this._commons.Add(del);
                            offset += temp.Length;
                        }
                        // commonNum is not taken from the CP head, so this skip uses whatever
                        // value _custHead already held.
                        offset += CommonInfo.GetLength() * (this._custHead.commonMax - this._custHead.commonNum);
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the method returns normally.
                FileLog.SaveLog("收藏", "地址簿", "读取地址簿出错", ex);
            }
        }
        /// <summary>
        /// 将地址簿写文件
        /// </summary>
        /// <param name="path">地址簿路径</param>
        public override void WriteFile(string path)
        {
            // The thread method takes no parameter, so the target path travels through this field.
            _FilePath = path;

            FileLog.WriteLog("AddrParams WriteFile", "写文件 " + path);

            // The write runs on a separate thread that is joined before this returns; the file
            // path is passed through _FilePath.
            Thread workthread = new Thread(this.WriteFile);

            // A background thread does not keep the process alive, and Join blocks the caller
            // until the write finishes, so the call behaves synchronously.
            workthread.IsBackground = true;

            workthread.Start();
            workthread.Join();

        }
        private void WriteFile()
        {
            try
            {
            // _Packs is rebuilt from scratch, and the order of the Add calls below is the byte
            // order in the file: both heads, then entries, groups and common places.
            this._Packs.Clear();
            // verifyLength is the combined size of both headers, which is the range the header
            // digest at the end covers.
            this._cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(AddrHead));
            this._Packs.Add(this._cldheadInfo);
            // Counts and offsets are recomputed from the lists. With a 64-byte OBDAREXHead and the
            // default maxima, AddStart is 160, GroupStart is 108160 and commonStart is 109040.
            this._custHead.AddNum = this._adds.Count;
            this._custHead.AddStart = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(AddrHead));
            this._custHead.AddLength = Marshal.SizeOf(typeof(AddrInfo)) * this._custHead.AddMaxnum;
            this._custHead.GroupStart = this._custHead.AddStart + this._custHead.AddLength;
            this._custHead.GroupLength = Marshal.SizeOf(typeof(GroupInfo)) * this._custHead.GroupMax;
            this._custHead.GroupNum = this._Groups.Count;
            this._custHead.commonNum = this._commons.Count;
            this._custHead.commonStart = this._custHead.GroupStart + this._custHead.GroupLength;
            this._custHead.commonLength = Marshal.SizeOf(typeof(CommonInfo)) * this._custHead.commonMax;
            // The head is added only after its fields are set. Its MD5 fields still hold old
            // values here and are overwritten in the serialized bytes below.
            this._Packs.Add(this._custHead);

            foreach (AddrInfo a in this._adds)
            {
                AddrInfo tmpaddr = a;
                this._Packs.Add(tmpaddr);
            }

            // Padding keeps each section exactly its maximum slot count long, so the next Start
            // offset matches. When a list already holds the maximum or more, no padding is added.
            for (int i = 0; i < this._custHead.AddMaxnum - this._adds.Count; i++)
            {
                AddrInfo tmpaddr = new AddrInfo();
                this._Packs.Add(tmpaddr);
            }
            foreach (GroupInfo additional in this._Groups)
            {
                GroupInfo tmpadd = additional;
                this._Packs.Add(tmpadd);
            }
            for (int i = 0; i < this._custHead.GroupMax - this._Groups.Count; i++)
            {
                GroupInfo tmpadd = new GroupInfo();
                this._Packs.Add(tmpadd);
            }
            foreach (CommonInfo c in this._commons)
            {
                CommonInfo tmpadd = c;
                this._Packs.Add(tmpadd);
            }
            for (int i = 0; i < this._custHead.commonMax - this._commons.Count; i++)
            {
                CommonInfo tmpadd = new CommonInfo();
                this._Packs.Add(tmpadd);
            }
            // The packed records become one byte array here, and the digests below are patched
            // into that array before it is written.
            byte[] all = this.makeToBytes();

            int HeadLen = Marshal.SizeOf(this._cldheadInfo) + Marshal.SizeOf(this._custHead);
            // Section digests cover only the used records, for example GroupNum * 44 bytes from
            // GroupStart, which matches the ranges readFile checks.
            byte[] temp = ComputeMD5(all, this._custHead.AddStart, this._custHead.AddNum * Marshal.SizeOf(typeof(AddrInfo)));
            // 0x50, 0x70 and 0x90 are the file positions of AddMd5, GroupMd5 and CommonMd5: within
            // AddrHead those fields sit at 16, 48 and 80, so these constants hold only while
            // OBDAREXHead is 64 bytes long.
            Array.Copy(temp, 0, all, 0x50, temp.Length);
            temp = ComputeMD5(all, this._custHead.GroupStart, this._custHead.GroupNum * Marshal.SizeOf(typeof(GroupInfo)));
            Array.Copy(temp, 0, all, 0x70, temp.Length);
            temp = ComputeMD5(all, this._custHead.commonStart, this._custHead.commonNum * Marshal.SizeOf(typeof(CommonInfo)));
            Array.Copy(temp, 0, all, 0x90, temp.Length);
            // The header digest spans byte 16 to the end of AddrHead, so it includes the three
            // section digests and must be computed after them. It is stored in bytes 0 to 15,
            // which lie outside its own range.
            temp = ComputeMD5(all, 16, HeadLen - 16);
            Array.Copy(temp, 0, all, 0, temp.Length);
            this.WriteAllBytes(this._FilePath, all);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the public WriteFile returns normally even when
                // nothing was written.
                FileLog.SaveLog("收藏", "地址簿", "写地址簿出错", ex);
            }
        }
        /// <summary>
        /// 地址簿转xml
        /// </summary>
        /// <param name="uid">uid</param>
        /// <param name="devid">设备id</param>
        /// <param name="sn">设备sn</param>
        /// <param name="codeName">字符编码(gb2312,utf-8,等)</param>
        /// <returns></returns>
        public override String ToXML(String uid, String devid, String sn, String codeName)
        {
            
            try
            {
                StringBuilder sb = new StringBuilder();
                // codeName only labels the declaration; the returned string is not encoded, so the
                // caller must encode its bytes to match.
                sb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + uid + "</uid>");
                sb.Append("<deviceid>" + devid + "</deviceid>");
                sb.Append("<devicemark>" + sn + "</devicemark>");
                sb.Append("<addressbooks>");
                // Each entry becomes one addbook element; the name goes through encodeXML, while
                // the other values are appended as they are.
                for (int i = 0; i < this._adds.Count; i++)
                {
                    sb.Append("<addbook>");
                    sb.Append("<addname>" + encodeXML(this._adds[i].name) + "</addname>");
                    sb.Append("<x>" + this._adds[i].x + "</x>");
                    sb.Append("<y>" + this._adds[i].y + "</y>");
                    sb.Append("<phone>" + this._adds[i].Phone + "</phone>");
                    sb.Append("<address>" + this._adds[i].Address + "</address>");
                    sb.Append("<groupid>" + this._adds[i].GroupCode + "</groupid>");
                    sb.Append("<typecode>" + this._adds[i].typecode + "</typecode>");
                    sb.Append("<voiceid>" + this._adds[i].VoiceID + "</voiceid>");
                    sb.Append("</addbook>");
                }
                sb.Append("</addressbooks>");
                sb.Append("<addgroups>");
                // Groups are listed by their code and name only.
                for (int i = 0; i < this._Groups.Count; i++)
                {
                    sb.Append("<addgroup>");
                    sb.Append("<groupid>" + this._Groups[i].GroupCode + "</groupid>");
                    sb.Append("<groupname>" + this._Groups[i].GroupName + "</groupname>");
                    sb.Append("</addgroup>");
                }
                sb.Append("</addgroups>");
                sb.Append("</root>");
                return sb.ToString();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog("FenrizoParams-AddrParams", "地址簿转换成" , ex.Message, ex);
                // On failure the error is logged and an empty string is returned instead of XML.
                return "";
            }
        }

        /// <summary>
        /// 将地址簿转成服务器所需要的xml格式(用于用户注册)
        /// </summary>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public string ToXMLServer(String uid,String devid, String codeName)
        {
            
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                sb.Append("<root>");
                // A fixed success block, result 1 with an empty msg, has the same shape that
                // AnalyticXML checks, so this output parses back. Because it has no voiceid,
                // AnalyticXML falls back to 0.
                sb.Append("<results><result>1</result><msg></msg></results>");
                
                sb.Append("<addressbooks>");
                for (int i = 0; i < this._adds.Count; i++)
                {
                    sb.Append("<addbook>");
                    sb.Append("<addname>" + this._adds[i].name + "</addname>");
                    sb.Append("<x>" + this._adds[i].x + "</x>");
                    sb.Append("<y>" + this._adds[i].y + "</y>");
                    sb.Append("<phone>" + this._adds[i].Phone + "</phone>");
                    sb.Append("<address>" + this._adds[i].Address + "</address>");
                    sb.Append("<groupid>" + this._adds[i].GroupCode + "</groupid>");
                    sb.Append("<typecode>" + this._adds[i].typecode + "</typecode>");
                    sb.Append("</addbook>");
                }
                sb.Append("</addressbooks>");
                sb.Append("<addgroups>");
                for (int i = 0; i < this._Groups.Count; i++)
                {
                    sb.Append("<addgroup>");
                    sb.Append("<groupid>" + this._Groups[i].GroupCode + "</groupid>");
                    sb.Append("<groupname>" + this._Groups[i].GroupName + "</groupname>");
                    sb.Append("</addgroup>");
                }
                sb.Append("</addgroups>");
                sb.Append("</root>");
                return sb.ToString();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog("FenrizoParams-AddrParams", "地址簿转换成", ex.Message, ex);
                return "";
            }
        }
        /// <summary>
        /// 从服务器获取的xml解析成对应的数据
        /// </summary>
        /// <param name="xml">解析的xml</param>
        /// <returns>成功返回true 失败返回false</returns>
        public override bool AnalyticXML(string xml, out String msg)
        {
            msg = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources such as DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                XmlNode node = doc.SelectSingleNode("/root/results");
                // Both lists are replaced before the result is known, so a false return can leave
                // adds and Groups empty; commons is never touched.
                this._adds = new List<AddrInfo>();
                this._Groups = new List<GroupInfo>();
                if (node != null)
                {
                    // The first child of results is the result flag and the second is the message,
                    // as in the block ToXMLServer writes.
                    if (node.ChildNodes[0].InnerText == "1")
                    {
                        node = doc.SelectSingleNode("/root/addressbooks");
                        if (node != null)
                        {
                            // Entries are read only if addressbooks has children and its first
                            // child has elements of its own.
                            if (node.ChildNodes.Count > 0 && node.ChildNodes[0].ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    AddrInfo  addr = new AddrInfo();
                                    // Each field is looked up by element name. A missing element
                                    // gives null, the access throws, and the catch turns that into
                                    // false.
                                    addr.name = decodeXML(node.ChildNodes[i]["addname"].InnerText);
                                    addr.x = ToInt(node.ChildNodes[i]["x"].InnerText);
                                    addr.y = ToInt(node.ChildNodes[i]["y"].InnerText);
                                    addr.Phone = node.ChildNodes[i]["phone"].InnerText;
                                    addr.Address = node.ChildNodes[i]["address"].InnerText;
                                    addr.GroupCode = ToShort(node.ChildNodes[i]["groupid"].InnerText);
                                    addr.typecode = ToInt(node.ChildNodes[i]["typecode"].InnerText);
                                    // voiceid is optional and defaults to 0 when absent.
                                    addr.VoiceID = (short)ToInt(node.ChildNodes[i]["voiceid"]!=null?node.ChildNodes[i]["voiceid"].InnerText: "0");
                                    this._adds.Add(addr);
                                }
                            }
                        }
                        node = doc.SelectSingleNode("/root/addgroups");
                        // addgroups is read without a null check, so a reply without it ends in
                        // the catch and returns false.
                        if (node.ChildNodes.Count > 0)
                        {
                            for (int j = 0; j < node.ChildNodes.Count; j++)
                            {
                                GroupInfo temp1 = new GroupInfo();
                                temp1.GroupCode = ToInt(node.ChildNodes[j]["groupid"].InnerText);
                                temp1.GroupName =node.ChildNodes[j]["groupname"].InnerText;
                                this._Groups.Add(temp1);
                            }
                        }
                        return true;
                    }
                    else
                    {
                        // When the result is not "1", the server message is passed out and false
                        // is returned.
                        msg = node.ChildNodes[1].InnerText;
                        return false;
                    }
                }

                // A reply without a results node counts as failure, with msg left empty.
                return false;
            }
            catch (Exception ex)
            {
                // Any parse or lookup exception gives false with an empty msg.
                return false;
            }
        }
        /// <summary>
        /// 地址簿头
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AddrHead
        {
            /// <summary>
            /// 地址簿数量
            /// </summary>
            public int AddNum;
            /// <summary>
            /// 地址簿最大数量
            /// </summary>
            public int AddMaxnum;
            /// <summary>
            /// 地址簿起始位置
            /// </summary>
            public int AddStart;
            /// <summary>
            /// 地址簿长度
            /// </summary>
            public int AddLength;
            /// <summary>
            /// 地址簿md5校验
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] AddMd5;
            /// <summary>
            /// 分组数量
            /// </summary>
            public int GroupNum;
            /// <summary>
            /// 分组最大数量
            /// </summary>
            public int GroupMax;
            /// <summary>
            /// 分组起始地址
            /// </summary>
            public int GroupStart;
            /// <summary>
            /// 分组长度
            /// </summary>
            public int GroupLength;
            /// <summary>
            /// 分组MD5校验
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] GroupMd5;
            /// <summary>
            /// 常见地点数量
            /// </summary>
            public int commonNum;
            /// <summary>
            /// 常见地点最大数量
            /// </summary>
            public int commonMax;
            /// <summary>
            /// 常见地点起始位置
            /// </summary>
            public int commonStart;
            /// <summary>
            /// 常见地点长度
            /// </summary>
            public int commonLength;
            /// <summary>
            /// 常见地点md5校验
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] CommonMd5;
            /// <summary>
            /// 获得这个结构体
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public AddrHead GetStruct(byte[] b)
            {
                // b must hold at least len bytes from index 0; readFile passes arrays of exactly
                // that length. The bytes are copied to unmanaged memory so PtrToStructure can lay
                // them out field by field.
                int len = Marshal.SizeOf(typeof(AddrHead));
                IntPtr temp = Marshal.AllocHGlobal(len);
                Marshal.Copy(b, 0, temp, len);
                AddrHead ret = (AddrHead)Marshal.PtrToStructure(temp, typeof(AddrHead));
                Marshal.FreeHGlobal(temp);
                return ret;
            }
            /// <summary>
            /// 获得长度
            /// </summary>
            /// <returns></returns>
            public static int GetLength()
            {
                // The head is 96 bytes: twelve Int32 values and three 16-byte digests, packed with
                // no gaps.
                return Marshal.SizeOf(typeof(AddrHead));
            }
        }
        /// <summary>
        /// 地址簿信息结构体
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct AddrInfo
        {
            /// <summary>
            /// 地址簿x坐标
            /// </summary>
            public int x;
            /// <summary>
            /// 地址簿y坐标
            /// </summary>
            public int y;
            /// <summary>
            /// 地址簿名字
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String name;
            /// <summary>
            /// 地址簿图片类型
            /// </summary>
            public Int32 typecode;
            /// <summary>
            /// 地址簿VoiceID
            /// </summary>
            public Int16 VoiceID;
            /// <summary>
            /// 地址簿分组
            /// </summary>
            public Int16 GroupCode;
            /// <summary>
            /// 地址簿用户名
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String UserName;
            /// <summary>
            /// 地址簿电话号码
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String Phone;
            /// <summary>
            /// 地址簿地址
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String Address;
            /// <summary>
            /// 自定义内容
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String CustomContent;
            /// <summary>
            /// 获得这个结构体
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public AddrInfo GetStruct(byte[] b)
            {
                // The entry is 216 bytes. The five 20-character Unicode strings take 40 bytes
                // each, and at most 19 characters survive marshaling because of the terminator.
                int len = Marshal.SizeOf(typeof(AddrInfo));
                IntPtr temp = Marshal.AllocHGlobal(len);
                Marshal.Copy(b, 0, temp, len);
                AddrInfo ret = (AddrInfo)Marshal.PtrToStructure(temp, typeof(AddrInfo));
                Marshal.FreeHGlobal(temp);
                return ret;
            }
            /// <summary>
            /// 获得长度
            /// </summary>
            /// <returns></returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(AddrInfo));
            }
        }
        /// <summary>
        /// 分组信息
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential,  Pack = 1, CharSet = CharSet.Unicode)]
        public struct GroupInfo
        {
            /// <summary>
            /// 分组id
            /// </summary>
            public int GroupCode;
            /// <summary>
            /// 分组名字
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String GroupName;
            /// <summary>
            /// 获得这个结构体
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public GroupInfo GetStruct(byte[] b)
            {
                // A group is 44 bytes: the code plus a 40-byte Unicode name.
                int len = Marshal.SizeOf(typeof(GroupInfo));
                IntPtr temp = Marshal.AllocHGlobal(len);
                Marshal.Copy(b, 0, temp, len);
                GroupInfo ret = (GroupInfo)Marshal.PtrToStructure(temp, typeof(GroupInfo));
                Marshal.FreeHGlobal(temp);
                return ret;
            }
            /// <summary>
            /// 获得长度
            /// </summary>
            /// <returns></returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(GroupInfo));
            }
        }
        /// <summary>
        /// 常见地点信息
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct CommonInfo
        {
            /// <summary>
            /// x坐标
            /// </summary>
            public int x;
            /// <summary>
            /// y坐标
            /// </summary>
            public int y;
            /// <summary>
            /// 常见地点名称大小
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String AddressName;
            /// <summary>
            /// 常见地点类型大小
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String AddressType;
            /// <summary>
            /// 获得这个结构体
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public CommonInfo GetStruct(byte[] b)
            {
                // A common place is 88 bytes: two coordinates plus two 40-byte Unicode strings.
                int len = Marshal.SizeOf(typeof(CommonInfo));
                IntPtr temp = Marshal.AllocHGlobal(len);
                Marshal.Copy(b, 0, temp, len);
                CommonInfo ret = (CommonInfo)Marshal.PtrToStructure(temp, typeof(CommonInfo));
                Marshal.FreeHGlobal(temp);
                return ret;
            }
            /// <summary>
            /// 获得长度
            /// </summary>
            /// <returns></returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(CommonInfo));
            }
        }

        /// <summary>
        /// 地址簿参数头(CP格式)
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AddrHead_CP
        {
            /// <summary>
            /// This leading flag shifts every other field by four bytes compared with AddrHead;
            /// readFile does not use it.
            /// </summary>
            public Int32 lIsUnicode;
            public Int32 AddNum;//地址簿数量
            public Int32 AddMaxnum;//地址簿最大数量
            public Int32 AddStart;//地址簿起始位置
            public Int32 AddLength;//地址簿长度

            public Int32 GroupNum;//分组数量
            public Int32 GroupMax;//分组最大数量
            public Int32 GroupStart;//分组起始地址
            public Int32 GroupLength;//分组长度

            /// <summary>
            /// 获得这个结构体
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public AddrHead_CP GetStruct(byte[] b)
            {
                // Same pattern as the other GetStruct methods, over the 36-byte CP head.
                int len = Marshal.SizeOf(typeof(AddrHead_CP));
                IntPtr temp = Marshal.AllocHGlobal(len);
                Marshal.Copy(b, 0, temp, len);
                AddrHead_CP ret = (AddrHead_CP)Marshal.PtrToStructure(temp, typeof(AddrHead_CP));
                Marshal.FreeHGlobal(temp);
                return ret;
            }
            /// <summary>
            /// 获得长度
            /// </summary>
            /// <returns></returns>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(AddrHead_CP));
            }
        }
    }
}
