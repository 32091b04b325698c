/*
 * Holds an address book of address entries, groups and a short list of common places, and moves it
 * between a fixed-slot binary file and XML text. readFile picks one of two binary layouts by
 * _ParamType once ReadFenrizoHead accepts the header, and appends the parsed records to the three
 * lists. WriteFile does the reverse: it queues both headers and each slot, padding included, into
 * _Packs, turns them into bytes with makeToBytes, then patches MD5 hashes into those bytes. ToXML
 * and ToXMLServer export addresses and groups, and AnalyticXML parses a reply shaped like
 * ToXMLServer's output back into the lists. The capacities in _custHead decide how many slots each
 * file section reserves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Security;
using System.Xml;
using System.Web;
using Fenrizo.Common;
using Fenrizo.Common.Param;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// The three lists are what WriteFile and the XML methods read from, and each save recomputes
    /// _custHead's counts and offsets from them.
    /// </summary>
    public class AddrParams : FenrizoParams
    {
        /// <summary>
        /// AddMaxnum, GroupMax and commonMax fix how many slots each file section reserves. The
        /// Num, Start, Length and hash fields are rewritten by WriteFile and loaded from the file
        /// by readFile.
        /// </summary>
        private AddrHead _custHead;
        private List<AddrInfo> _adds = new List<AddrInfo>();
        private List<GroupInfo> _Groups = new List<GroupInfo>();
        private List<CommonInfo> _commons = new List<CommonInfo>();
        /// <summary>
        /// WriteFile(path) holds this lock, so two saves through it cannot interleave their use of
        /// _FilePath and _Packs.
        /// </summary>
        private readonly object _writeLock = new object();

        public AddrParams()
        {
            // WriteFile emits this header as the first pack and fills in its verifyLength at save
            // time.
            _cldheadInfo = new OBDAREXHead();
            _cldheadInfo.magic = 19860111;
            _cldheadInfo.strFlag = "Fenrizo AddrParams";
            _cldheadInfo.mainVer = 1;
            _cldheadInfo.ver = 0;
            _custHead = new AddrHead();
            // These are the default capacities for a new book. Saved with them, a file holds
            // 500*216 + 20*44 + 8*88 = 109584 bytes of slots after the two headers, using the
            // record sizes fixed by the structs below.
            _custHead.AddMaxnum = 500;
            _custHead.commonMax = 8;
            _custHead.GroupMax = 20;
        }

        #region 属性

        /// <summary>
        /// AddrHead is a struct, so the getter returns a copy. To change a capacity, read it,
        /// modify the copy and assign it back, or the change is lost.
        /// </summary>
        public AddrHead custHead
        {
            get { return _custHead; }
            set { _custHead = value; }
        }

        /// <summary>
        /// 地址信息列表。
        /// </summary>
        public List<AddrInfo> adds
        {
            get { return _adds; }
            // Assigning null makes the next save or XML export fail when it reads Count.
            // AnalyticXML replaces this list wholesale when it succeeds.
            set { _adds = value; }
        }

        /// <summary>
        /// 分组信息列表。
        /// </summary>
        public List<GroupInfo> Groups
        {
            get { return _Groups; }
            // The file reserves custHead.GroupMax group slots, so the layout computed in WriteFile
            // assumes this list holds no more than that.
            set { _Groups = value; }
        }

        /// <summary>
        /// 通用地点（脱机版本）。
        /// </summary>
        public List<CommonInfo> commons
        {
            get { return _commons; }
            // Only the binary file carries these entries. Neither XML export writes them, and
            // AnalyticXML leaves them as they are.
            set { _commons = value; }
        }

        #endregion

        #region 序列化

        /// <summary>
        /// This is a fixed 96-byte header that follows OBDAREXHead. It has three 32-byte sections,
        /// for addresses, groups and common places. Each section holds the filled-slot count, the
        /// capacity, the absolute file offset, the byte length (capacity times record size) and a
        /// 16-byte MD5 of the filled records only. Pack = 1 keeps the offsets exactly as summed,
        /// with no alignment gaps.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AddrHead
        {
            public Int32 AddNum;
            public int AddMaxnum;
            public Int32 AddStart;
            public Int32 AddLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] AddMd5;

            public Int32 GroupNum;
            public Int32 GroupMax;
            public Int32 GroupStart;
            public Int32 GroupLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] GroupMd5;

            public Int32 commonNum;
            public Int32 commonMax;
            public Int32 commonStart;
            public Int32 commonLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] CommonMd5;

            /// <summary>
            /// Builds a new AddrHead from the first GetLength() bytes of b by copying them to
            /// unmanaged memory and marshaling them back. The instance it is called on is ignored.
            /// b must hold at least that many bytes, or Marshal.Copy throws; any extra bytes are
            /// ignored.
            /// </summary>
            public AddrHead GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(AddrHead));
                IntPtr AllocIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, AllocIntPtr, size);
                AddrHead o = (AddrHead)Marshal.PtrToStructure(AllocIntPtr, typeof(AddrHead));
                Marshal.FreeHGlobal(AllocIntPtr);
                return o;
            }

            /// <summary>
            /// With Pack = 1 this is 12 Int32 fields plus three 16-byte arrays, 96 bytes in all.
            /// readFile uses it to size the header buffer and to advance its read position.
            /// </summary>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(AddrHead));
            }
        }

        /// <summary>
        /// One address slot of 216 bytes: two ints, an int, two shorts and five ByValTStr strings.
        /// Because CharSet is Unicode, each string is 20 UTF-16 characters, or 40 bytes. The buffer
        /// includes the terminating null, so a longer string is cut and at most 19 characters come
        /// back.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct AddrInfo
        {
            public int x;
            public int y;
            /// <summary>
            /// 收藏点名。
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string name;
            /// <summary>
            /// 地址类型。
            /// </summary>
            public int typecode;
            /// <summary>
            /// VoiceID passes through the binary file, ToXML and AnalyticXML. ToXMLServer omits it,
            /// and AnalyticXML tolerates that by defaulting a missing voiceid to 0.
            /// </summary>
            public short VoiceID;
            /// <summary>
            /// 所属分组。
            /// </summary>
            public Int16 GroupCode;
            /// <summary>
            /// UserName and CustomContent appear in neither XML export. AnalyticXML builds fresh
            /// entries, so after a server import both fields are null and only readFile and
            /// WriteFile carry them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string UserName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Phone;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string CustomContent;

            /// <summary>
            /// Uses the same marshaling round trip as AddrHead.GetStruct and reads the first 216
            /// bytes of b. readFile passes it a buffer of exactly that size for each slot.
            /// </summary>
            public AddrInfo GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(AddrInfo));
                IntPtr AllocIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, AllocIntPtr, size);
                AddrInfo o = (AddrInfo)Marshal.PtrToStructure(AllocIntPtr, typeof(AddrInfo));
                Marshal.FreeHGlobal(AllocIntPtr);
                return o;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(AddrInfo));
            }
        }

        /// <summary>
        /// A 44-byte group slot: a 4-byte code and a 40-byte UTF-16 name. The code is Int32 here
        /// but Int16 in AddrInfo.GroupCode, so AnalyticXML parses groupid with ToInt for groups and
        /// with ToShort for addresses.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct GroupInfo
        {
            /// <summary>
            /// 分组编码。
            /// </summary>
            public Int32 GroupCode;
            /// <summary>
            /// 分组名称。
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string GroupName;

            public GroupInfo GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(GroupInfo));
                IntPtr AllocIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, AllocIntPtr, size);
                GroupInfo o = (GroupInfo)Marshal.PtrToStructure(AllocIntPtr, typeof(GroupInfo));
                Marshal.FreeHGlobal(AllocIntPtr);
                return o;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(GroupInfo));
            }
        }

        /// <summary>
        /// An 88-byte slot with two ints and two 40-byte UTF-16 strings. The CP layout stores no
        /// count for these, so readFile reads a fixed number of them in that branch.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct CommonInfo
        {
            public int x;
            public int y;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string AddressName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string AddressType;

            public CommonInfo GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(CommonInfo));
                IntPtr AllocIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, AllocIntPtr, size);
                CommonInfo o = (CommonInfo)Marshal.PtrToStructure(AllocIntPtr, typeof(CommonInfo));
                Marshal.FreeHGlobal(AllocIntPtr);
                return o;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(CommonInfo));
            }
        }

        /// <summary>
        /// A 36-byte header of nine ints used by the CP layout. A leading int is followed by the
        /// address and group count, capacity, offset and length. It has no hashes and no
        /// common-place fields. readFile copies its eight section fields into _custHead.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AddrHead_CP
        {
            public int lIsUnicode;
            public int AddNum;
            public int AddMaxnum;
            public int AddStart;
            public int AddLength;
            public int GroupNum;
            public int GroupMax;
            public int GroupStart;
            public int GroupLength;

            public AddrHead_CP GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(AddrHead_CP));
                IntPtr AllocIntPtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, AllocIntPtr, size);
                AddrHead_CP o = (AddrHead_CP)Marshal.PtrToStructure(AllocIntPtr, typeof(AddrHead_CP));
                Marshal.FreeHGlobal(AllocIntPtr);
                return o;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(AddrHead_CP));
            }
        }

        #endregion

        #region 文件存取

        /// <summary>
        /// Records are appended to the lists, which are not cleared first, so reading into an
        /// instance that already holds entries keeps the old entries ahead of the new ones. Any
        /// exception, such as a count that reaches past the end of the buffer, is caught and
        /// logged, and the records added before the failure stay in the lists.
        /// </summary>
        public override void readFile(string path)
        {
            try
            {
                //读取文件。
                byte[] b = ReadFile(path);
                int _index = 0;

                // When ReadFenrizoHead returns false, nothing is loaded and nothing is logged.
                bool flag = ReadFenrizoHead(b, out _index);

                if (flag)
                {
                    // A _ParamType other than CC or CP also loads nothing.
                    if (_ParamType == enParamType.CC)
                    {
                        byte[] _str = new byte[AddrHead.GetLength()];
                        // The AddrHead is read straight after OBDAREXHead, at a fixed offset.
                        Array.Copy(b, OBDAREXHead.GetLength(), _str, 0, _str.Length);
                        _custHead = new AddrHead();
                        // This replaces the whole header, so the capacities stored in the file,
                        // not the constructor defaults, decide how many padding slots are skipped
                        // below.
                        _custHead = _custHead.GetStruct(_str);
                        // From here on _index is the read position for the records. The Start
                        // offsets in the header are not used to find them, so the records are read
                        // as if they follow the header directly.
                        _index += _str.Length;

                        //校验MD5.
                        byte[] md5 = ComputeMD5(b, _custHead.AddStart, _custHead.AddNum * AddrInfo.GetLength());
                        bool addFlag = CompareBytes(_custHead.AddMd5, md5);
                        //移动位置。
                        md5 = ComputeMD5(b, _custHead.GroupStart, _custHead.GroupNum * GroupInfo.GetLength());
                        bool grpFlag = CompareBytes(_custHead.GroupMd5, md5);

                        md5 = ComputeMD5(b, _custHead.commonStart, _custHead.commonNum * CommonInfo.GetLength());
                        bool commonFlag = CompareBytes(_custHead.CommonMd5, md5);

                        // Each slot is copied into its own buffer and marshaled. With AddNum = 3,
                        // _index advances by 3*216 = 648 bytes.
                        for (int i = 0; i < _custHead.AddNum; i++)
                        {
                            _str = new byte[AddrInfo.GetLength()];
                            Array.Copy(b, _index, _str, 0, _str.Length);
                            AddrInfo _addInfo = new AddrInfo();
                            _addInfo = _addInfo.GetStruct(_str);
                            _adds.Add(_addInfo);
                            _index += _str.Length;
                        }

                        // Skips the empty padding slots so that _index lands on the group section.
                        // With AddMaxnum 500 and AddNum 3 that is 497*216 = 107352 bytes.
                        _index += AddrInfo.GetLength() * (_custHead.AddMaxnum - _custHead.AddNum);

                        for (int i = 0; i < _custHead.GroupNum; i++)
                        {
                            _str = new byte[GroupInfo.GetLength()];
                            Array.Copy(b, _index, _str, 0, _str.Length);
                            GroupInfo _grpInfo = new GroupInfo();
                            _grpInfo = _grpInfo.GetStruct(_str);
                            _Groups.Add(_grpInfo);
                            _index += _str.Length;
                        }

                        // Skips the unused group slots in the same way, for example (20 - 2)*44 =
                        // 792 bytes.
                        _index += GroupInfo.GetLength() * (_custHead.GroupMax - _custHead.GroupNum);

                        for (int i = 0; i < _custHead.commonNum; i++)
                        {
                            _str = new byte[CommonInfo.GetLength()];
                            Array.Copy(b, _index, _str, 0, _str.Length);
                            CommonInfo _commonInfo = new CommonInfo();
                            _commonInfo = _commonInfo.GetStruct(_str);
                            _commons.Add(_commonInfo);
                            _index += _str.Length;
                        }

                        _index += CommonInfo.GetLength() * (_custHead.commonMax - _custHead.commonNum);
                    }
                    else if (_ParamType == enParamType.CP)
                    {
                        byte[] _str = new byte[AddrHead_CP.GetLength()];
                        // In the CP format the header follows OBDAREXHead_CP, not OBDAREXHead.
                        Array.Copy(b, OBDAREXHead_CP.GetLength(), _str, 0, _str.Length);

                        AddrHead_CP addrhead_cp = new AddrHead_CP();
                        addrhead_cp = addrhead_cp.GetStruct(_str);

                        // _index then points at the first address record in the CP layout.
                        _index += _str.Length;

                        // Only the address and group fields map across. The hash arrays,
                        // commonNum, commonStart and commonLength keep whatever _custHead held
                        // before, which for a fresh instance is the constructor state.
                        _custHead.AddNum = addrhead_cp.AddNum;
                        _custHead.AddMaxnum = addrhead_cp.AddMaxnum;
                        _custHead.AddStart = addrhead_cp.AddStart;
                        _custHead.AddLength = addrhead_cp.AddLength;

                        _custHead.GroupNum = addrhead_cp.GroupNum;
                        _custHead.GroupMax = addrhead_cp.GroupMax;
                        _custHead.GroupStart = addrhead_cp.GroupStart;
                        _custHead.GroupLength = addrhead_cp.GroupLength;

                        // With no common count in the CP header, exactly five common slots are
                        // read below, empty ones included, and each becomes an entry in _commons.
                        // A later WriteFile then writes five common slots instead of the default
                        // eight.
                        _custHead.commonMax = 5;

                        for (int i = 0; i < _custHead.AddNum; i++)
                        {
                            _str = new byte[AddrInfo.GetLength()];
                            Array.Copy(b, _index, _str, 0, _str.Length);
                            AddrInfo _addInfo = new AddrInfo();
                            _addInfo = _addInfo.GetStruct(_str);
                            _adds.Add(_addInfo);
                            _index += _str.Length;
                        }

                        _index += AddrInfo.GetLength() * (_custHead.AddMaxnum - _custHead.AddNum);

                        for (int i = 0; i < _custHead.GroupNum; i++)
                        {
                            _str = new byte[GroupInfo.GetLength()];
                            Array.Copy(b, _index, _str, 0, _str.Length);
                            GroupInfo _grpInfo = new GroupInfo();
                            _grpInfo = _grpInfo.GetStruct(_str);
                            _Groups.Add(_grpInfo);
                            _index += _str.Length;
                        }

                        _index += GroupInfo.GetLength() * (_custHead.GroupMax - _custHead.GroupNum);

                        for (int i = 0; i < _custHead.commonMax; i++)
                        {
                            _str = new byte[CommonInfo.GetLength()];
                            Array.Copy(b, _index, _str, 0, _str.Length);
                            CommonInfo _commonInfo = new CommonInfo();
                            _commonInfo = _commonInfo.GetStruct(_str);
                            _commons.Add(_commonInfo);
                            _index += _str.Length;
                        }

                        _index += CommonInfo.GetLength() * (_custHead.commonMax - _custHead.commonNum);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog("收藏", "地址簿", "读取地址簿出错", ex);
            }
        }

        public override void WriteFile(string path)
        {
            lock (_writeLock)
            {
                // _FilePath must be set before the worker starts, because the private WriteFile
                // takes its target path from it.
                _FilePath = path;
                // Saving runs on a separate thread, and this call waits for it, so the file exists
                // on disk when it returns. One save runs at a time.
                System.Threading.Thread wfObj = new System.Threading.Thread(new System.Threading.ThreadStart(WriteFile));
                wfObj.Start();
                // Join does not rethrow an exception raised in the worker, so a failed save does
                // not reach this caller as an exception.
                wfObj.Join();
            }
        }

        /// <summary>
        /// Writes the fixed-size layout: OBDAREXHead, then AddrHead, then AddMaxnum address slots,
        /// GroupMax group slots and commonMax common slots. Unused slots are filled with empty
        /// records. With the defaults that is 500*256 + 20*44 + 8*88 bytes after the headers.
        /// </summary>
        private void WriteFile()
        {
            // _Packs is the ordered list of structs that makeToBytes turns into bytes. Clearing it
            // keeps a previous save's records out of this one, and the Add order below is the byte
            // order in the file.
            _Packs.Clear();

            // This is the combined length of both headers, 96 bytes more than OBDAREXHead's size.
            _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(AddrHead));

            _Packs.Add(_cldheadInfo);

            // Counts and offsets are set before _custHead is added to _Packs. Add boxes a copy of
            // the struct, so any change made after that line would not reach the file.
            _custHead.AddNum = _adds.Count;
            _custHead.AddStart = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(AddrHead));
            // With the defaults, AddLength = 216*500 = 108000, so GroupStart = AddStart + 108000.
            // Then GroupLength = 44*20 = 880, commonStart = GroupStart + 880 and commonLength =
            // 88*8 = 704.
            _custHead.AddLength = Marshal.SizeOf(typeof(AddrInfo)) * _custHead.AddMaxnum;

            _custHead.GroupStart = _custHead.AddStart + _custHead.AddLength;
            _custHead.GroupLength = Marshal.SizeOf(typeof(GroupInfo)) * _custHead.GroupMax;
            _custHead.GroupNum = _Groups.Count;

            _custHead.commonNum = _commons.Count;
            _custHead.commonStart = _custHead.GroupStart + _custHead.GroupLength;
            _custHead.commonLength = Marshal.SizeOf(typeof(CommonInfo)) * _custHead.commonMax;

            _Packs.Add(_custHead);

            foreach (AddrInfo item in _adds)
            {
                _Packs.Add(item);
            }

            AddrInfo addinfo = new AddrInfo();
            // Default records pad the section up to AddMaxnum slots. The offsets above hold only
            // while _adds.Count is at most AddMaxnum; a larger count adds no padding, writes every
            // entry and shifts the later sections.
            for (int i = 0; i < _custHead.AddMaxnum - _adds.Count; i++)
            {
                _Packs.Add(addinfo);
            }

            foreach (GroupInfo item in _Groups)
            {
                _Packs.Add(item);
            }

            GroupInfo groupinfo = new GroupInfo();
            // For example, 2 groups leave 18 empty 44-byte slots.
            for (int i = 0; i < _custHead.GroupMax - _Groups.Count; i++)
            {
                _Packs.Add(groupinfo);
            }

            foreach (CommonInfo item in _commons)
            {
                _Packs.Add(item);
            }

            CommonInfo commonnfo = new CommonInfo();
            // Pads the common section to commonMax slots, which matches the commonLength recorded
            // in the header.
            for (int i = 0; i < _custHead.commonMax - _commons.Count; i++)
            {
                _Packs.Add(commonnfo);
            }

            // _file now holds both headers followed by every slot; the hash bytes are still to be
            // patched in place below.
            byte[] _file = makeToBytes();
            // lengh is the combined header length, which bounds the whole-header hash further
            // down.
            int lengh = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_custHead);

            //ADDR
            byte[] md5 = ComputeMD5(_file, _custHead.AddStart, _custHead.AddNum * Marshal.SizeOf(typeof(AddrInfo)));
            // The offsets 80, 112 and 144 are where AddMd5, GroupMd5 and CommonMd5 sit in the
            // written file. Inside AddrHead they are at 16, 48 and 80, because each section has
            // four Int32 fields and then a 16-byte hash (32 bytes per section), so these offsets
            // assume OBDAREXHead is 64 bytes long. If either header layout changes, these constants
            // must change with it.
            Array.Copy(md5, 0, _file, 80, md5.Length);
            //GROUP
            md5 = ComputeMD5(_file, _custHead.GroupStart, _custHead.GroupNum * Marshal.SizeOf(typeof(GroupInfo)));
            Array.Copy(md5, 0, _file, 112, md5.Length);
            //COMMON
            md5 = ComputeMD5(_file, _custHead.commonStart, _custHead.commonNum * Marshal.SizeOf(typeof(CommonInfo)));
            Array.Copy(md5, 0, _file, 144, md5.Length);

            //FILE
            md5 = ComputeMD5(_file, 16, lengh - 16);
            // This hash spans from byte 16 to the end of AddrHead, a range that includes the three
            // section hashes patched above, so those must be written first. The result goes into
            // bytes 0 to 15, the one range it leaves out.
            Array.Copy(md5, 0, _file, 0, md5.Length);
            // Writes the finished bytes to the path that WriteFile(path) stored.
            WriteAllBytes(_FilePath, _file);
        }

        #endregion

        #region 格式转换

        /// <summary>
        /// 转换XML。
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="devid"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            try
            {
                StringBuilder strXml = new StringBuilder();

                // codeName is inserted unescaped and only names the encoding. The text comes back
                // as a .NET string, so the caller's byte conversion has to use that same encoding.
                strXml.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strXml.Append("<root>");
                // Text values pass through SecurityElement.Escape, which turns XML special
                // characters into entities. Numeric fields are written in their default ToString
                // form.
                strXml.Append("<uid>" + SecurityElement.Escape(uid) + "</uid>");
                strXml.Append("<deviceid>" + SecurityElement.Escape(devid) + "</deviceid>");
                strXml.Append("<devicemark>" + SecurityElement.Escape(sn) + "</devicemark>");

                strXml.Append("<addressbooks>");
                // Only addresses and groups are exported; common places are not.
                for (int i = 0; i < _adds.Count; i++)
                {
                    strXml.Append("<addbook>");
                    strXml.Append("<addname>" + SecurityElement.Escape(_adds[i].name) + "</addname>");
                    strXml.Append("<x>" + _adds[i].x + "</x>");
                    strXml.Append("<y>" + _adds[i].y + "</y>");
                    strXml.Append("<phone>" + SecurityElement.Escape(_adds[i].Phone) + "</phone>");
                    strXml.Append("<address>" + SecurityElement.Escape(_adds[i].Address) + "</address>");
                    strXml.Append("<groupid>" + _adds[i].GroupCode + "</groupid>");
                    strXml.Append("<typecode>" + _adds[i].typecode + "</typecode>");
                    strXml.Append("<voiceid>" + _adds[i].VoiceID + "</voiceid>");
                    strXml.Append("</addbook>");
                }
                strXml.Append("</addressbooks>");

                strXml.Append("<addgroups>");
                for (int i = 0; i < _Groups.Count; i++)
                {
                    strXml.Append("<addgroup>");
                    strXml.Append("<groupid>" + _Groups[i].GroupCode + "</groupid>");
                    strXml.Append("<groupname>" + SecurityElement.Escape(_Groups[i].GroupName) + "</groupname>");
                    strXml.Append("</addgroup>");
                }
                strXml.Append("</addgroups>");

                strXml.Append("</root>");

                return strXml.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while building is logged and reported as an empty string instead of
                // being thrown.
                NavioneError.SaveLog("FenrizoParams-AddrParams", "地址簿转换成", ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// Produces the reply shape that AnalyticXML accepts: a results block whose first child is
        /// 1 and whose second child is the message, then the addresses without voiceid, then the
        /// groups.
        /// </summary>
        public string ToXMLServer(string uid, string devid, string codeName)
        {
            try
            {
                StringBuilder strXml = new StringBuilder();

                strXml.Append("<?xml version='1.0' encoding='" + codeName + "' ?>");
                strXml.Append("<root>");
                strXml.Append("<results><result>1</result><msg></msg></results>");

                strXml.Append("<addressbooks>");
                for (int i = 0; i < _adds.Count; i++)
                {
                    strXml.Append("<addbook>");
                    strXml.Append("<addname>" + SecurityElement.Escape(_adds[i].name) + "</addname>");
                    strXml.Append("<x>" + _adds[i].x + "</x>");
                    strXml.Append("<y>" + _adds[i].y + "</y>");
                    strXml.Append("<phone>" + SecurityElement.Escape(_adds[i].Phone) + "</phone>");
                    strXml.Append("<address>" + SecurityElement.Escape(_adds[i].Address) + "</address>");
                    strXml.Append("<groupid>" + _adds[i].GroupCode + "</groupid>");
                    strXml.Append("<typecode>" + _adds[i].typecode + "</typecode>");
                    strXml.Append("</addbook>");
                }
                strXml.Append("</addressbooks>");

                strXml.Append("<addgroups>");
                for (int i = 0; i < _Groups.Count; i++)
                {
                    strXml.Append("<addgroup>");
                    strXml.Append("<groupid>" + _Groups[i].GroupCode + "</groupid>");
                    strXml.Append("<groupname>" + SecurityElement.Escape(_Groups[i].GroupName) + "</groupname>");
                    strXml.Append("</addgroup>");
                }
                strXml.Append("</addgroups>");

                strXml.Append("</root>");

                return strXml.ToString();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog("FenrizoParams-AddrParams", "地址簿转换成", ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// 将字符串转换成参数。
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="msg">如果解析错误，返回提示信息。</param>
        /// <returns></returns>
        public override bool AnalyticXML(string xml, out string msg)
        {
            // As an out parameter, msg must be assigned before any return. It stays empty on every
            // path except a result other than 1.
            msg = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);

                // Without /root/results the call returns false and msg stays empty.
                XmlNode results = xmlDoc.SelectSingleNode(@"/root/results");
                // Entries are collected in new lists, so the current ones are replaced only after
                // both sections parse.
                List<AddrInfo> newAdds = new List<AddrInfo>() ;
                List<GroupInfo> newGroups = new List<GroupInfo>();
                if (results != null)
                {
                    if (results.ChildNodes[0].InnerText == "1")
                    {
                        results = xmlDoc.SelectSingleNode(@"/root/addressbooks");
                        if (results != null)
                        {
                            // The loop runs only when the first child of addressbooks has child
                            // elements. Each child must then contain addname, x, y, phone,
                            // address, groupid and typecode; a missing one yields a null element,
                            // the access throws and the catch returns false.
                            if (results.ChildNodes[0].ChildNodes.Count > 0)
                            {
                                for (int i = 0; i < results.ChildNodes.Count; i++)
                                {
                                    AddrInfo _info = new AddrInfo();
                                    _info.name = results.ChildNodes[i]["addname"].InnerText;
                                    _info.x = ToInt(results.ChildNodes[i]["x"].InnerText);
                                    _info.y = ToInt(results.ChildNodes[i]["y"].InnerText);
                                    _info.Phone = results.ChildNodes[i]["phone"].InnerText;
                                    _info.Address = results.ChildNodes[i]["address"].InnerText;
                                    _info.GroupCode = ToShort(results.ChildNodes[i]["groupid"].InnerText);
                                    _info.typecode = ToInt(results.ChildNodes[i]["typecode"].InnerText);
                                    // voiceid is optional and defaults to 0 because ToXMLServer
                                    // does not emit it. The parsed value is narrowed to short by a
                                    // cast.
                                    _info.VoiceID = (short)ToInt(results.ChildNodes[i]["voiceid"] != null ? results.ChildNodes[i]["voiceid"].InnerText : "0");
                                    newAdds.Add(_info);
                                }
                            }
                        }
                        results = xmlDoc.SelectSingleNode(@"/root/addgroups");
                        // /root/addgroups is required. If it is absent, results is null, the
                        // access throws and the method returns false without changing the lists.
                        if (results.ChildNodes.Count > 0)
                        {
                            for (int i = 0; i < results.ChildNodes.Count; i++)
                            {
                                GroupInfo _info = new GroupInfo();
                                _info.GroupCode = ToInt(results.ChildNodes[i]["groupid"].InnerText);
                                _info.GroupName = results.ChildNodes[i]["groupname"].InnerText;
                                newGroups.Add(_info);
                            }
                        }
                        // Both lists are swapped in together, and _commons is left untouched.
                        _adds = newAdds;
                        _Groups = newGroups;
                        return true;
                    }
                    else
                        msg = results.ChildNodes[1].InnerText;
                    return false;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                // Malformed XML or any other exception gives false, with msg left empty.
                return false;
            }
        }

        #endregion
    }
}
