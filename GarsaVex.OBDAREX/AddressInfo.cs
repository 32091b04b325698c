/*
 * Reads and writes navigation bookmark files in several binary layouts, holding the parsed header
 * structs and the Address, Group and Often lists in one object. ReadAddressInfo tries the CP
 * reader, then the 48+36-byte header reader, and only then picks a reader from the first letters
 * of the two '-'-separated parts of the version string, recording the layout in type.
 * WriteAddressInfo goes the other way: it picks a byte builder from type or, when type is 0, from
 * the version string, and writes the whole image with File.WriteAllBytes. Every builder lays
 * records out by marshalling each struct through StructToBytes into fixed-size slots. Both public
 * methods catch all exceptions, so a failure shows up only as a false or null result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace GarsaVex.OBDAREX
{
    /// <summary>
    /// Holds one bookmark file in whichever layout `type` names. The CP and 84-byte readers fill
    /// Address, Group and, for CP, Often. The Galvorio, Symbian and Evritra readers fill Address only.
    /// </summary>
    [Serializable]
    public class AddressInfo
    {

        /// <summary>
        /// Set only by ReadCP from the start of the file; its addNum, addNumTotal, addGroupNum and
        /// addCommonNum locate and bound the address, group and often sections.
        /// </summary>
        private CPHeaderStruct m_CPHeaderStruct;

        public CPHeaderStruct CPHeaderStruct
        {
            get { return m_CPHeaderStruct; }
            set { m_CPHeaderStruct = value; }
        }

        /// <summary>
        /// Set by ReadEvritraInfo; its NumOfAdd is the number of entries read from offset 52
        /// onward.
        /// </summary>
        private tagNAV_EVRITRA_RESOURCEFILEHEADER m_Evritra_FileHead;

        public tagNAV_EVRITRA_RESOURCEFILEHEADER Evritra_FileHead
        {
            get { return m_Evritra_FileHead; }
            set { m_Evritra_FileHead = value; }
        }


        /// <summary>
        /// Set by ReadGalvorio; its AddNum bounds the 228-byte entries that follow the header.
        /// </summary>
        private tagPRISARIX_HUAWEIHEADER m_GalvoRio_FileHead;

        public tagPRISARIX_HUAWEIHEADER GalvoRio_FileHead
        {
            get { return m_GalvoRio_FileHead; }
            set { m_GalvoRio_FileHead = value; }
        }

        private __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM m_GalvoRio_Parameters;

        public __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM GalvoRio_Parameters
        {
            get { return m_GalvoRio_Parameters; }
            set { m_GalvoRio_Parameters = value; }
        }
        /// <summary>
        /// Filled by ReadInfo from the first 48 bytes; GetBytesByAddressinfo replaces it with a
        /// freshly built header on the object being written.
        /// </summary>
        private tagPRISARIX_RESOURCEFILEHEADER m_FileHead;

        public tagPRISARIX_RESOURCEFILEHEADER FileHead
        {
            get { return m_FileHead; }
            set { m_FileHead = value; }
        }
        /// <summary>
        /// Filled by ReadInfo from bytes 48 to 83. GetBytesByAddressinfo keeps only NumOfAddress
        /// and NumOfAddrGroup from it, and the Evritra writer sizes its output by NumOfAddress, so
        /// these counts must be set before writing.
        /// </summary>
        private tagPRISARIX_PARAMETERSADDRESS m_Parameters;

        public tagPRISARIX_PARAMETERSADDRESS Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        private List<__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM> m_GalvoRioAddress;

        public List<__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM> GalvoRioAddress
        {
            get { return m_GalvoRioAddress; }
            set { m_GalvoRioAddress = value; }
        }
        /// <summary>
        /// Every reader replaces this list with a new one, and the writers serialize it in list
        /// order, so entry i lands at a fixed slot such as 84 + 216 * i or 52 + 228 * i.
        /// </summary>
        private List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM> m_Address;

        public List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM> Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }
        private List<_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP> m_Group;

        public List<_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP> Group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }
        /// <summary>
        /// Only ReadCP fills this list; GetBytesByAddressinfo accepts null here and then writes 440
        /// zero bytes for the section.
        /// </summary>
        private List<_PRISARIX_MISC_ADDRESS_USE_OFTEN> m_Often;

        public List<_PRISARIX_MISC_ADDRESS_USE_OFTEN> Often
        {
            get { return m_Often; }
            set { m_Often = value; }
        }

        

        /// <summary>
        /// 类型0 cp型版本未知;1 cp型;2 皓朗型;3 华为;4 塞班;5 联想
        /// </summary>
         private int _type=0;

         /// <summary>
         /// 类型
         /// </summary>
        public int type
        {
            // ReadAddressInfo stores 1 or 2 after detection and 3, 4 or 5 from the version; its
            // other paths leave 0, which makes WriteAddressInfo parse the version string instead.
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// 写入收藏夹文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="version"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool WriteAddressInfo(string path, string version, AddressInfo item)
        {
            // Any exception is turned into false: a null version (its Length throws), a version
            // without '-', more entries than a fixed section holds, or a failed write.
            try
            {
                byte[] temp;
                string str0, str1;
                // A version shorter than 17 characters forces every nonzero type to 1, so only a
                // version of 17 or more characters lets types 2 to 5 choose their own writer. With
                // a short non-empty version, type 0 stays 0 and reaches the version parsing below.
                if (version == "" || version.Length < 17)
                {
                    if (item.type == 0) { }
                    else item.type = 1;
                }
                // An empty version also turns type 0 into 1, so an empty version always writes the
                // 84-byte-header layout and never parses the string.
                if (version == "")
                {
                    if (item.type == 0) item.type = 1;
                }
                // Types 1 and 2 share the 84-byte-header writer; 3, 4 and 5 each have their own
                // builder.
                if (item.type == 1)
                {
                    temp = GetBytesByAddressinfo(item);
                    File.WriteAllBytes(path, temp);
                    return true;
                }
                else if (item.type == 2)
                {
                    temp = GetBytesByAddressinfo(item);
                    File.WriteAllBytes(path, temp);
                    return true;
                }
                else if (item.type == 3)
                {
                    temp = GetBytesByGalvoRioAddressinfo(item);
                    File.WriteAllBytes(path, temp);
                    return true;
                }
                else if (item.type == 4)
                {
                    temp = GetBytesBySymbianAddressinfo(item);
                    File.WriteAllBytes(path, temp);
                    return true;
                }
                else if (item.type == 5)
                {
                    temp = GetBytesByLenoveAddressinfo(item);
                    File.WriteAllBytes(path, temp);
                    return true;
                }
                else
                {
                    // Only the first character of each of the first two '-'-separated parts
                    // matters, compared in upper case, so "p-x" and "P-Xyz" choose the same
                    // branch.
                    str0 = version.Split('-')[0].Substring(0, 1).ToUpper();
                    str1 = version.Split('-')[1].Substring(0, 1).ToUpper();

                    switch (str0)
                    {
                        case "P":
                            switch (str1)
                            {
                                case "T":
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                                case "X":
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                                case "M":
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;

                                case "E":
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                                default:
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                            }
                            break;
                        // Under "M", the second letter S selects the Galvorio builder, N the
                        // two-byte-count builder and E the Evritra builder; every other letter,
                        // and every other first letter, falls back to GetBytesByAddressinfo.
                        case "M":
                            switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                            {
                                case "S":
                                    temp = GetBytesByGalvoRioAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                                case "N":
                                    temp = GetBytesBySymbianAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                                case "M":
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                            
                                case "E":
                                    temp = GetBytesByLenoveAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                                default:
                                    temp = GetBytesByAddressinfo(item);
                                    File.WriteAllBytes(path, temp);
                                    break;
                            }
                            break;
                        default:
                            temp = GetBytesByAddressinfo(item);
                            File.WriteAllBytes(path, temp);
                            break;
                    }
                }
                // Reached only after a version-based write; each type-based branch has already
                // returned.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 读入收藏夹文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public AddressInfo ReadAddressInfo(string path, string version)
        {
            // Any exception, such as a null version or one without '-', makes the method return
            // null.
            try
            {
                AddressInfo item = new AddressInfo();
                // ReadCP is tried first whatever the version; a result counts only if it holds at
                // least one address, so an empty read falls through to the next attempt.
                item = ReadCP(path);
                if (item != null && item.Address.Count > 0) { item.type = 1; return item; }
                // Second attempt uses the 48-byte header and 36-byte parameter block; again a
                // result with no addresses is not accepted.
                item = ReadInfo(path);
                if (item != null && item.Address.Count > 0) { item.type = 2; return item;}
                // Reached only when neither generic reader found addresses, so the version letters
                // decide the remaining layout.
                string str0 = version.Split('-')[0].Substring(0, 1).ToUpper();

                switch (str0)
                {
                    // The "P" branch and the "M"/"M" case re-run readers already tried above and
                    // leave type at 0, so writing such a result goes through the version string
                    // again.
                    case "P":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "T":
                                item = ReadInfo(path);
                                break;
                            case "X":
                                item = ReadInfo(path);
                                break;
                            case "M":
                                item = ReadInfo(path);
                                break;
                            case "E":
                                item = ReadInfo(path);
                                break;
                            default:
                                item = ReadCP(path);
                                break;
                        }
                        break;
                    case "M":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            // Types 3, 4 and 5 are stored only here, and only when the specific
                            // reader returned an object.
                            case "S":
                                item = ReadGalvorio(path);
                                if (item != null) item.type = 3;
                                break;
                            case "N":
                                item = ReadCFGInfo(path);
                                 if (item != null) item.type = 4;
                                break;
                            case "M":
                                item = ReadInfo(path);
                                break;
                            case "E":
                                item = ReadEvritraInfo(path);
                                 if (item != null) item.type = 5;
                                break;
                            default:
                                item = ReadCP(path);
                                break;
                        }
                        break;
                    default:
                       
                        item = ReadCP(path);
                        break;
                }
                // May be null, or an object with an empty Address list, when no reader matched the
                // file.
                return item;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        #region 写入收藏文件

        /// <summary>
        /// Builds a fixed 433404-byte image: 48-byte header, 36-byte parameters, 2000 address slots
        /// of 216 bytes, 20 groups of 44 and 5 often entries of 88, since 48 + 36 + 432000 + 880 +
        /// 440 = 433404.
        /// </summary>
        private byte[] GetBytesByAddressinfo(AddressInfo item)
        {
            tagPRISARIX_RESOURCEFILEHEADER head = new tagPRISARIX_RESOURCEFILEHEADER();
            tagPRISARIX_PARAMETERSADDRESS param = new tagPRISARIX_PARAMETERSADDRESS();
            // These header and parameter values are written unchanged on every call; only the two
            // counts below come from the caller.
            head.FileVersion = 20081009;
            head.Reserver = -1;
            head.strFlag = "Fenrizo Parameters Address";
            // The lengths and pointers here match the offsets used below: 2000 * 216 = 432000
            // starting at 84, and groups at 84 + 432000 = 432084 with 20 * 44 = 880 bytes.
            param.AddressDataLength = 432000;
            param.AddressDataPtr = 84;
            param.AddrGroupDataLength = 880;
            param.AddrGroupDataPtr = 432084;
            param.lIsUnicode = 1;
            param.MaxNumOfAddress = 2000;
            param.MaxNumOfAddrGroup = 20;
            // The counts come from item.Parameters, not from the list sizes, so they must already
            // agree with Address and Group.
            param.NumOfAddress = item.Parameters.NumOfAddress;
            param.NumOfAddrGroup = item.Parameters.NumOfAddrGroup;
            // Assigning to item changes the object the caller passed in, so its FileHead and
            // Parameters hold the written values afterwards.
            item.FileHead = head;
            item.Parameters = param;
            byte[] adres = new byte[433404];

            byte[] _headbytes = StructToBytes(item.FileHead, 48);
            byte[] _parambytes = StructToBytes(item.Parameters, 36);
            byte[] _addressbytes = new byte[432000];
            byte[] tempbytes = new byte[216];
            // More than 2000 addresses makes Array.Copy throw past the 432000-byte buffer; unused
            // slots stay zero.
            for (int i = 0; i < item.Address.Count; i++)
            {
                tempbytes = StructToBytes(item.Address.ToArray()[i], 216);
                Array.Copy(tempbytes, 0, _addressbytes, 216 * i, tempbytes.Length);
            }
            byte[] _groupbytes = new byte[880];
            byte[] arr = new byte[44];
            // More than 20 groups overflows the 880-byte section and throws; a null Group list
            // throws as well.
            for (int i = 0; i < item.Group.Count; i++)
            {
                arr = StructToBytes(item.Group.ToArray()[i], 44);
                Array.Copy(arr, 0, _groupbytes, 44 * i, arr.Length);
            }

            byte[] _oftenbytes = new byte[440];
            byte[] bstr = new byte[88];
            // More than 5 often entries overflows the 440-byte section; a null list leaves the
            // section zeroed.
            if (item.Often != null)
            {
                for (int i = 0; i < item.Often.Count; i++)
                {
                    bstr = StructToBytes(item.Often.ToArray()[i], 88);
                    Array.Copy(bstr, 0, _oftenbytes, 88 * i, bstr.Length);
                }
            }
            // Sections go to offsets 0, 48, 84, 432084 and 432964, each the previous offset plus
            // the previous section's length.
            Array.Copy(_headbytes, adres, 48);
            Array.Copy(_parambytes, 0, adres, 48, _parambytes.Length);
            Array.Copy(_addressbytes, 0, adres, 84, _addressbytes.Length);
            Array.Copy(_groupbytes, 0, adres, 432084, _groupbytes.Length);
            Array.Copy(_oftenbytes, 0, adres, 432964, _oftenbytes.Length);
            return adres;
        }

        /// <summary>
        /// Builds a 43202-byte image: a 2-byte count followed by 200 slots of 216 bytes.
        /// </summary>
        private byte[] GetBytesBySymbianAddressinfo(AddressInfo item)
        {
            byte[] adres = new byte[43202];

            // BitConverter uses machine byte order, so on a little-endian machine a count of 3
            // gives bytes 03 00; short.Parse throws above 32767, which WriteAddressInfo reports as
            // false.
            byte[] _head = System.BitConverter.GetBytes(short.Parse(item.Address.Count.ToString()));
            adres[0] = _head[0];
            adres[1] = _head[1];

            byte[] _addressbytes = new byte[43200];
            byte[] tempbytes = new byte[216];
            // More than 200 entries overflows the 43200-byte area and throws; unused slots stay
            // zero.
            for (int i = 0; i < item.Address.Count; i++)
            {
                tempbytes = StructToBytes(item.Address.ToArray()[i], 216);
                Array.Copy(tempbytes, 0, _addressbytes, 216 * i, tempbytes.Length);
            }

            Array.Copy(_addressbytes, 0, adres, 2, _addressbytes.Length);

            return adres;
        }

        /// <summary>
        /// Output length follows the list: a 52-byte header plus 228 bytes per address, so 3
        /// addresses give 52 + 684 = 736 bytes.
        /// </summary>
        private byte[] GetBytesByGalvoRioAddressinfo(AddressInfo item)
        {
            __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM _bitem = new __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM();
            List<__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM> _listGALVORIOBytes = new List<__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM>(100);
            tagPRISARIX_HUAWEIHEADER _head = new tagPRISARIX_HUAWEIHEADER();
            _head.strFlag = "Fenrizo Parameters Address";
            _head.Reserver = 1;
            _head.FileVersion = 90223;
            _head.FileSize = 1;
            // AddNum is the only header field taken from the data; ReadGalvorio reads the same
            // field back to know how many entries follow.
            _head.AddNum = item.Address.Count;
            byte[] _addressbytes = new byte[52 + 228 * _head.AddNum];
            byte[] _headbytes = StructToBytes(_head, 52);
            Array.Copy(_headbytes, 0, _addressbytes, 0, _headbytes.Length);
            byte[] tempbytes;
            for (int i = 0; i < item.Address.Count; i++)
            {
                // Each address is marshalled into a 228-byte slot right after the header, at 52 +
                // 228 * i.
                tempbytes = StructToBytes(item.Address.ToArray()[i], 228);
                Array.Copy(tempbytes, 0, _addressbytes, 52 + 228 * i, tempbytes.Length);
            }
            return _addressbytes;
        }

        /// <summary>
        /// Same 52 + 228 * n shape as the Galvorio layout. Here n is Parameters.NumOfAddress, not
        /// Address.Count.
        /// </summary>
        private byte[] GetBytesByLenoveAddressinfo(AddressInfo item)
        {
            tagNAV_EVRITRA_RESOURCEFILEHEADER head = new tagNAV_EVRITRA_RESOURCEFILEHEADER();
            // FileSize is the same constant whatever the number of entries, unlike the buffer size
            // computed below.
            head.FileSize = 21652;
            head.FileVersion = 20080402;
            head.Reserver = -1;
            head.strFlag = "Fenrizo Parameters Address";

            head.NumOfAdd = item.Parameters.NumOfAddress;
            byte[] _addressbytes = new byte[52 + 228 * head.NumOfAdd];
            byte[] _headbytes = StructToBytes(head, 52);
            Array.Copy(_headbytes, 0, _addressbytes, 0, _headbytes.Length);
            byte[] tempbytes;
            // The loop runs over Address.Count while the buffer is sized by NumOfAdd, so more
            // addresses than NumOfAdd makes Array.Copy throw and fewer leaves zero-filled slots at
            // the end.
            for (int i = 0; i < item.Address.Count; i++)
            {
                tempbytes = StructToBytes(item.Address.ToArray()[i], 228);
                Array.Copy(tempbytes, 0, _addressbytes, 52 + 228 * i, tempbytes.Length);
            }
            return _addressbytes;
        }
        /// <summary>
        /// 结构转成Byte[]
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private byte[] StructToBytes(object obj, int size)
        {
            // Converts a marshalable struct into exactly size bytes by way of an unmanaged block.
            byte[] _bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            // fDeleteOld is false because the block was just allocated and holds no earlier
            // structure to release.
            Marshal.StructureToPtr(obj, structPtr, false);
            // Exactly size bytes are copied, so size sets the slot width the caller lays out, such
            // as 216 or 228.
            Marshal.Copy(structPtr, _bytes, 0, size);
            Marshal.FreeHGlobal(structPtr);
            return _bytes;
        }

        #endregion
        #region 读取收藏文件
        /// <summary>
        /// 读取联想收藏
        /// </summary>
        /// <param name="File"></param>
        /// <returns></returns>
        private AddressInfo ReadEvritraInfo(string File)
        {
            // Reads the Evritra layout: header at offset 0, then NumOfAdd entries of the address
            // struct starting at byte 52.
            AddressInfo info = new AddressInfo();
            info.Address = new List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM>();
            try
            {
                // Inside these readers the parameter named File hides System.IO.File, so File
                // means the path string here.
                FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                byte[] Adress_TotalBuf = reader.ReadBytes((int)fs.Length);
                byte[] arr_header;
                int m_FilePtr_Address = 0;

                info.Evritra_FileHead = new tagNAV_EVRITRA_RESOURCEFILEHEADER();
                arr_header = new byte[Marshal.SizeOf(info.Evritra_FileHead)];
                // The header is parsed from the first Marshal.SizeOf bytes of the header struct,
                // but entries always start at the fixed offset 52 set next.
                Array.Copy(Adress_TotalBuf, m_FilePtr_Address, arr_header, 0, Marshal.SizeOf(info.Evritra_FileHead));
                m_FilePtr_Address = 52;
                info.Evritra_FileHead = info.Evritra_FileHead.GetStruct(arr_header);

                __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM COMBINECP_Address;
                // Unlike the other readers, this loop does not stop at an entry whose x is 0; a
                // file too short for NumOfAdd entries throws and yields null.
                for (int i = 0; i < info.Evritra_FileHead.NumOfAdd; i++)
                {
                    COMBINECP_Address = new __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM();
                    arr_header = new byte[Marshal.SizeOf(COMBINECP_Address)];
                    Array.Copy(Adress_TotalBuf, m_FilePtr_Address, arr_header, 0, Marshal.SizeOf(COMBINECP_Address));
                    COMBINECP_Address = COMBINECP_Address.GetStruct(arr_header);
                    m_FilePtr_Address += Marshal.SizeOf(COMBINECP_Address);
                    info.Address.Add(COMBINECP_Address);
                }
                return info;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 读取收藏
        /// </summary>
        /// <param name="file"></param>
        private AddressInfo ReadInfo(string File)
        {
            // Reads the layout GetBytesByAddressinfo writes: 48-byte header, 36-byte parameters,
            // then address and group sections placed by the parameter pointers.
            AddressInfo info = new AddressInfo();
            try
            {
                FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                byte[] array = reader.ReadBytes((int)fs.Length);
                byte[] parr;
                int ptr = 0;
                //读文件头
                ptr = 0;
                parr = new byte[48];
                Array.Copy(array, ptr, parr, 0, 48);
                info.FileHead = info.FileHead.GetStruct(parr);
                ptr = 48;
                //读参数头
                parr = new byte[36];
                Array.Copy(array, ptr, parr, 0, 36);
                info.Parameters = info.Parameters.GetStruct(parr);
                // A pointer below 1 counts as missing and falls back to 84, where addresses start
                // right after the two headers.
                if (info.Parameters.AddressDataPtr < 1)
                {
                    if (info.Parameters.AddressDataPtr < 1) ptr = 84;
                    else ptr = info.Parameters.AddressDataPtr;
                }
                else
                    ptr = info.Parameters.AddressDataPtr;
                // MaxNumOfAddress below 1 falls back to 2000; it is used only to find the group
                // section when AddrGroupDataPtr is missing.
                int recordCounts = 2000;
                if (info.Parameters.MaxNumOfAddress < 1) recordCounts = 2000;
                else recordCounts = info.Parameters.MaxNumOfAddress;
                info.Address = new List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM>();
                //读地址
                int i = 0;
                // At most NumOfAddress entries are read, and the first entry with x equal to 0
                // ends the list, so later entries are ignored.
                while (i < info.Parameters.NumOfAddress)
                {
                    parr = new byte[216];
                    Array.Copy(array, ptr, parr, 0, 216);
                    __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM item;
                    item = new __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM();
                    item = item.GetStruct(parr);
                    ptr = ptr + 216;
                    if (item.x == 0) break;
                    info.Address.Add(item);
                    i = i + 1;
                }
                // With no group pointer, groups are taken to follow all address slots: 2000 * 216
                // + 84 = 432084, the same offset the writer uses.
                if (info.Parameters.AddrGroupDataPtr < 1)
                {
                    if (recordCounts < 1) ptr = 432084;
                    else ptr = recordCounts * (216) + 84;
                }
                else
                    ptr = info.Parameters.AddrGroupDataPtr;
                info.Group = new List<_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP>();
                //读组
                i = 0;
                // The first group with an empty GroupName ends the list. Often is never read here
                // and stays null.
                while (i < info.Parameters.NumOfAddrGroup)
                {
                    parr = new byte[44];
                    Array.Copy(array, ptr, parr, 0, 44);
                    _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP gitem = new _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP();
                    gitem = gitem.GetStruct(parr);
                    ptr = ptr + 44;
                    if (gitem.GroupName == "") break;
                    info.Group.Add(gitem);
                    i = i + 1;
                }
                fs.Close();
            }
            catch
            {
                // A file shorter than any offset it reads makes Array.Copy throw, and the result
                // is null.
                return null;
            }
            return info;
        }

        /// <summary>
        /// Reads the layout GetBytesBySymbianAddressinfo writes: addresses in 216-byte slots
        /// starting at byte 2, with no header struct.
        /// </summary>
        private AddressInfo ReadCFGInfo(string File)
        {
            AddressInfo info = new AddressInfo();
            try
            {
                FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                byte[] array = reader.ReadBytes((int)fs.Length);
                byte[] parr;
                int ptr = 0;
                //读文件头
                ptr = 2;
                parr = new byte[216];

                info.Address = new List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM>();
                //读地址
                int i = 0;
                // The bound is the sum of the first two bytes; for a count under 256 written low
                // byte first, the high byte is 0, so a count of 3 (03 00) gives a bound of 3.
                while (i < (array[0] + array[1]))
                {
                    parr = new byte[216];
                    Array.Copy(array, ptr, parr, 0, 216);
                    __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM item;
                    item = new __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM();
                    item = item.GetStruct(parr);
                    ptr = ptr + 216;
                    // An entry with x equal to 0 ends the list early.
                    if (item.x == 0) break;
                    info.Address.Add(item);
                    i = i + 1;
                }
            }
            catch
            {
                // Exceptions such as reading past the end of the file give null.
                return null;
            }
            return info;
        }

        /// <summary>
        /// 读取华为收藏
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private AddressInfo ReadGalvorio(string File)
        {
            // Reads the Galvorio layout and converts each 228-byte entry into the common address
            // struct field by field.
            AddressInfo info = new AddressInfo();
            try
            {
                FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                byte[] array = reader.ReadBytes((int)fs.Length);
                byte[] parr;
                int ptr = 0;

                //读文件头
                parr = new byte[Marshal.SizeOf(info.GalvoRio_FileHead)];
                // The header length is taken from the header struct's marshalled size, and entries
                // start right after it.
                Array.Copy(array, 0, parr, 0, Marshal.SizeOf(info.GalvoRio_FileHead));
                info.GalvoRio_FileHead = info.GalvoRio_FileHead.GetStruct(parr);


                info.Address = new List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM>();

                ptr = Marshal.SizeOf(info.GalvoRio_FileHead);
                //读地址
                int i = 0;
                __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM item = new __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM();
                // AddNum from the header bounds the loop, matching the AddNum that
                // GetBytesByGalvoRioAddressinfo writes.
                while (i < info.GalvoRio_FileHead.AddNum)
                {
                    parr = new byte[228];
                    Array.Copy(array, ptr, parr, 0, 228);
                    __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM hw_item = new __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM();
                    hw_item = hw_item.GetStruct(parr);
                    //转换
                    item.Address = hw_item.Address;
                    item.CustomContent = hw_item.CustomContent;
                    item.GroupCode = hw_item.GroupCode;
                    item.name = hw_item.name;
                    item.Phone = hw_item.Phone;
                    item.typecode = hw_item.typecode;
                    item.UserName = hw_item.UserName;
                    item.VoiceID = hw_item.VoiceID;
                    item.x = hw_item.x;
                    item.y = hw_item.y;
                    ptr = ptr + 228;
                    // An entry with x equal to 0 ends the list.
                    if (item.x == 0) break;
                    info.Address.Add(item);
                    i = i + 1;
                }
            }
            catch (Exception ex)
            {
            }
            // Exceptions are swallowed here, so the method returns whatever was filled; Address is
            // still null if the header itself could not be read.
            return info;
        }


        /// <summary>
        /// 读 cp新版本收藏
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private AddressInfo ReadCP(string File)
        {
            // Reads the CP layout: a header at offset 0, addresses from byte 160, then groups and
            // often entries at offsets derived from addNumTotal.
            AddressInfo info = new AddressInfo();
            try
            {
                FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                byte[] array = reader.ReadBytes((int)fs.Length);
                byte[] parr;
                int ptr = 0;

                // The whole file is already in memory, so the stream can be closed before any
                // parsing.
                fs.Close();
                //读头
                ptr = 160;
                parr = new byte[Marshal.SizeOf(info.m_CPHeaderStruct)];
                Array.Copy(array, 0, parr, 0, Marshal.SizeOf(info.m_CPHeaderStruct));
                info.m_CPHeaderStruct = new CPHeaderStruct();
                info.m_CPHeaderStruct = info.CPHeaderStruct.GetStruct(parr);

                //读地址
                info.Address = new List<__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM>();
                int i = 0;
                while (i < info.m_CPHeaderStruct.addNum)
                {
                    __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM item = new __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM();
                    parr = new byte[Marshal.SizeOf(item)];
                    Array.Copy(array, ptr, parr, 0, Marshal.SizeOf(item));
                    item = item.GetStruct(parr);
                    ptr = ptr + Marshal.SizeOf(item);
                    // An address with x equal to 0 ends the list before addNum is reached.
                    if (item.x == 0) break;
                    info.Address.Add(item);
                    i = i + 1;
                }

                //读组
                ptr = info.m_CPHeaderStruct.addNumTotal * 216 + 160;
                info.Group = new List<_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP>();
                i = 0;
                while (i < info.m_CPHeaderStruct.addGroupNum)
                {
                    _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP gitem = new _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP();
                    parr = new byte[Marshal.SizeOf(gitem)];
                    Array.Copy(array, ptr, parr, 0, Marshal.SizeOf(gitem));
                    gitem = gitem.GetStruct(parr);
                    ptr = ptr + Marshal.SizeOf(gitem);
                    // Unlike ReadInfo, an empty group name is skipped and reading goes on until
                    // addGroupNum entries have been visited.
                    if (gitem.GroupName != "") info.Group.Add(gitem);
                    i = i + 1;
                }

                //读常用
                ptr = info.m_CPHeaderStruct.addNumTotal * 216 + 160 + 880;
                info.Often = new List<_PRISARIX_MISC_ADDRESS_USE_OFTEN>();
                i = 0;
                while (i < info.m_CPHeaderStruct.addCommonNum)
                {
                    _PRISARIX_MISC_ADDRESS_USE_OFTEN oitem = new _PRISARIX_MISC_ADDRESS_USE_OFTEN();
                    parr = new byte[Marshal.SizeOf(oitem)];
                    Array.Copy(array, ptr, parr, 0, Marshal.SizeOf(oitem));
                    oitem = oitem.GetStruct(parr);
                    ptr = ptr + Marshal.SizeOf(oitem);
                    if (oitem.AddressName != "") info.Often.Add(oitem);
                    i = i + 1;
                }
                return info;
            }
            catch (Exception ex)
            {
                // A file too short for the header or any section throws, and null lets
                // ReadAddressInfo go on to ReadInfo.
                return null;
            }
        }


        #endregion
    }
}
