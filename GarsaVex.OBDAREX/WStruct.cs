/*
 * Declares fixed binary record layouts: file headers, address book items and groups, headers for
 * appended data with their MD5 text, frequently used addresses, track headers and coordinate
 * pairs. Each type is packed sequentially with no padding (Pack = 1) and offers GetStruct, which
 * copies the leading bytes of an array into unmanaged memory and marshals them back into a new
 * value. Types marked CharSet.Unicode store each fixed string at two bytes per character; the
 * others use the default ANSI charset at one byte per character. Every GetStruct reads from index
 * 0 of the array, so callers must pass an array that starts at the record. The types share no
 * state.
 */
using System;
using System.Runtime.InteropServices;

namespace GarsaVex.OBDAREX
{
    #region 资源文件头

    /// <summary>
    /// No CharSet is given, so strFlag is ANSI and takes 36 bytes; the record is 36 + 3 × 4 = 48
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct tagPRISARIX_RESOURCEFILEHEADER
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public string strFlag;					// 文件标识
        public int  Reserver;				
        public int  FileSize;
        public int  FileVersion;						// 授权ID
        public tagPRISARIX_RESOURCEFILEHEADER GetStruct(byte[] b)
        {

            int rawsize = Marshal.SizeOf(typeof(tagPRISARIX_RESOURCEFILEHEADER));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            // Marshal.Copy throws ArgumentNullException for a null array and
            // ArgumentOutOfRangeException when b holds fewer than rawsize bytes. Bytes past
            // rawsize are ignored.
            Marshal.Copy(b, 0, buffer, rawsize);
            // PtrToStructure builds a new value from the buffer; the instance GetStruct is called
            // on is neither read nor changed, so default(T).GetStruct(bytes) works.
            tagPRISARIX_RESOURCEFILEHEADER retobj = (tagPRISARIX_RESOURCEFILEHEADER)Marshal.PtrToStructure(buffer, typeof(tagPRISARIX_RESOURCEFILEHEADER));
            Marshal.FreeHGlobal(buffer);

            return retobj;
        }    
    };
    #endregion

    #region//////////////////////////地址簿///////////////////////////

    /// <summary>
    /// Nine ints and no strings, so the record is 36 bytes whatever the charset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct tagPRISARIX_PARAMETERSADDRESS
    {
        public int lIsUnicode;

        public int NumOfAddress;			//地址簿数目
        public int MaxNumOfAddress;		//最大地址簿数目

        public int AddressDataPtr;			//地址簿数据文件指针
        public int AddressDataLength;

        public int NumOfAddrGroup;		//组数目
        public int MaxNumOfAddrGroup;		//最数目

        public int AddrGroupDataPtr;		//文件指针
        public int AddrGroupDataLength;		//地址簿数据文件长度

        public tagPRISARIX_PARAMETERSADDRESS GetStruct(byte[] b)
        {
            int rawsize = Marshal.SizeOf(typeof(tagPRISARIX_PARAMETERSADDRESS));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            tagPRISARIX_PARAMETERSADDRESS retobj = (tagPRISARIX_PARAMETERSADDRESS)Marshal.PtrToStructure(buffer, typeof(tagPRISARIX_PARAMETERSADDRESS));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion



    #region
    /// <summary>
    /// Unicode layout of 216 bytes: x at 0, y at 4, name at 8 to 48, typecode at 48, VoiceID at 52,
    /// GroupCode at 54, then four 40-byte strings from 56 to 216.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [Serializable]
    public struct __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM
    {
        public int x, y;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string name;

        public int typecode;         //  typeInterest    typecode 被废弃

        /// <summary>
        /// Pack = 1 keeps the two shorts at offsets 52 and 54 with no padding, so UserName begins
        /// right after them at 56.
        /// </summary>
        public short VoiceID;            //  voiceid

        public short GroupCode;          //  groupCode

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string UserName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Phone;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Address;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string CustomContent;

        public __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM GetStruct(byte[] b)
        {
            // Needs at least 216 bytes in b, or the copy throws.
            int rawsize = Marshal.SizeOf(typeof(__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM retobj = (__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM)Marshal.PtrToStructure(buffer, typeof(__PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion

    #region //地址簿组
    /// <summary>
    /// GroupCode here is a 4-byte int, whereas the bookmark item records hold GroupCode as a 2-byte
    /// short.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [Serializable]
    public struct _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP
    {
        public int GroupCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string GroupName;

        public _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP GetStruct(byte[] b)
        {
            // The buffer holds the full Unicode layout of this struct, 4 + 40 chars × 2 = 84
            // bytes, and starts zeroed. At most that many bytes of b are copied in, so a shorter
            // record leaves the rest of GroupName empty.
            int rawsize = Marshal.SizeOf(typeof(_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            // AllocHGlobal does not clear the memory it returns, so this copy of a zero array is
            // what supplies the zeros; without it a short record would leave leftover bytes in the
            // string part.
            Marshal.Copy(new byte[rawsize], 0, buffer, rawsize);
            // Unlike the other GetStruct methods this one never throws for a short array: a
            // 30-byte b fills GroupCode and 13 characters of GroupName. Longer arrays are cut at
            // 84 bytes. A null b throws when Length is read.
            Marshal.Copy(b, 0, buffer, Math.Min(b.Length, rawsize));
            _PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP retobj = (_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP)Marshal.PtrToStructure(buffer, typeof(_PRISARIX_MISC_ADDRESS_BOOKMARK_GROUP));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion

    #region//////////////////定制数据////////////////////////////

    #region//////////////////Online服务器上的数据///////////////////////////
    #region resourcefile header

    /// <summary>
    /// 52 bytes in ANSI: the first 48 match tagPRISARIX_RESOURCEFILEHEADER field for field, and
    /// AddNum sits at offset 48.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct tagPRISARIX_HUAWEIHEADER
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public string strFlag;					// 文件标识
        public int  Reserver;				
        public int  FileSize;
        public int  FileVersion;						// 授权ID
        public int  AddNum;							// 添加的地址个数
        public tagPRISARIX_HUAWEIHEADER GetStruct (byte[] b)
        {
        
            int rawsize = Marshal.SizeOf(typeof(tagPRISARIX_HUAWEIHEADER));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            tagPRISARIX_HUAWEIHEADER retobj = (tagPRISARIX_HUAWEIHEADER)Marshal.PtrToStructure(buffer, typeof(tagPRISARIX_HUAWEIHEADER));
            Marshal.FreeHGlobal( buffer );
            return retobj;
        }
    };
    #endregion

    #region 书签项数据结构

    /// <summary>
    /// Unicode layout of 228 bytes. Compared with __PRISARIX_MISC_ADDRESS_BOOKMARK_ITEM, typeid1 at
    /// 52 shifts VoiceID to 56, GroupCode to 58 and the strings to 60 to 220, and typecode2 and
    /// typecode3 follow at 220 and 224, so the two item types cannot read each other's bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [Serializable]
    public struct __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM
    {
        public int x, y;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string name;

        public int typecode;         //  typeInterest    typecode 被废弃

        public int typeid1;          //  typeInterest    typecode 被废弃

        public short VoiceID;            //  voiceid

        public short GroupCode;          //  groupCode

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string UserName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Phone;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Address;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string CustomContent;

        public int typecode2;

        public int typecode3;

        public __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM GetStruct(byte[] b)
        {
            // Needs at least 228 bytes in b.
            int rawsize = Marshal.SizeOf(typeof(__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            __PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM retobj = (__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM)Marshal.PtrToStructure(buffer, typeof(__PRISARIX_MISC_GALVORIO_ADDRESS_BOOKMARK_ITEM));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion


    #endregion

    #endregion



    #region//////////////定制数据///////////////////

    #region 添加数据
    #region data
    /// <summary>
    /// ANSI layout of 160 bytes: a 64-byte prefix (16-byte flag, two ints, 32-byte parameterFile,
    /// two versions), then three 32-byte blocks at 64, 96 and 128, each holding count, running
    /// total, location and length ints followed by a 16-byte MD5 string.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct CPHeaderStruct
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string charFileHeaderOS;		//文件头标识
        public int oslength;
        public int moNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string parameterFile;		//对应修图主参数 XXX.PRM 不能大于32字符
        public int mainVersion;			//对应修图主参数版本号
        public int sungVersion;			//本地资源当前的无级修图版本号
        
        //地址数据
        public int addNum;					//本次添加的记录数
        public int addNumTotal;				//上次添加的累计数
        public int addLocation;				//本次添加的数据位置
        public int addLength;				//本次添加记录长度
        /// <summary>
        /// Marshaled as 16 bytes of ANSI text, so the checksum comes back as a string, not as a
        /// byte array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string rightAddMD5;			//本次添加数据的 MD5 值，不加密，用于与数据解密后的MD5值比较。
        
        //地址簿数据
        public int addGroupNum;				//本次添加的记录数
        public int addGroupNumTotal;			//上次添加的累计数
        public int addGroupLocation;			//本次添加的数据位置
        public int addGroupLength;			//本次添加记录长度
        /// <summary>
        /// Offset 112 to 128 of the record, ending the second block.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string rightGroupAddMD5;		//本次添加数据的 MD5 值，不加密，用于与数据解密后的MD5值比较。
        
        //地址簿组数据
        public int addCommonNum;				//本次添加的记录数
        public int addCommonNumTotal;			//上次添加的累计数
        public int addCommonLocation;			//本次添加的数据位置
        public int addCommonLength;			//本次添加记录长度
        /// <summary>
        /// Offset 144 to 160, the final field; the record ends here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string rightCommonAddMD5;		//本次添加数据的 MD5 值，不加密，用于与数据解密后的MD5值比较。
  
        public CPHeaderStruct GetStruct(byte[] b)
        {
            int rawsize = Marshal.SizeOf(typeof(CPHeaderStruct));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            CPHeaderStruct retobj = (CPHeaderStruct)Marshal.PtrToStructure(buffer, typeof(CPHeaderStruct));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion

    #region//数据文件头
    /// <summary>
    /// 52 bytes, the same layout as tagPRISARIX_HUAWEIHEADER with the count named NumOfAdd; bytes
    /// read by one type read the same through the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct tagNAV_EVRITRA_RESOURCEFILEHEADER
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public string strFlag;						// 文件标识

        public int Reserver;

        public int FileSize;

        public int FileVersion;						// 授权ID
        public int NumOfAdd;						// 添加的地址个数

        public tagNAV_EVRITRA_RESOURCEFILEHEADER GetStruct(byte[] b)
        {

            int rawsize = Marshal.SizeOf(typeof(tagNAV_EVRITRA_RESOURCEFILEHEADER));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            tagNAV_EVRITRA_RESOURCEFILEHEADER retobj = (tagNAV_EVRITRA_RESOURCEFILEHEADER)Marshal.PtrToStructure(buffer, typeof(tagNAV_EVRITRA_RESOURCEFILEHEADER));
            Marshal.FreeHGlobal(buffer);

            return retobj;
        }
    };
    #endregion
    #endregion
    #endregion


    #region
    #region//////////////////客户端数据////////////////////////////
    #region//////////////////搜索历史记录数据///////////////////////////
    #region 地址簿
    /// <summary>
    /// Unicode layout of 8 + 40 + 40 = 88 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [Serializable]
    public struct _PRISARIX_MISC_ADDRESS_USE_OFTEN
    {
        public int x, y;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string AddressName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string AddressType;

        public _PRISARIX_MISC_ADDRESS_USE_OFTEN GetStruct(byte[] b)
        {
            // Hard-coded 44 + 44 = 88, equal to the marshaled size; it must change with the
            // fields, since PtrToStructure reads the full layout from this buffer.
            int rawsize = 44 + 44;
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            _PRISARIX_MISC_ADDRESS_USE_OFTEN retobj = (_PRISARIX_MISC_ADDRESS_USE_OFTEN)Marshal.PtrToStructure(buffer, typeof(_PRISARIX_MISC_ADDRESS_USE_OFTEN));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion

    #region//最近搜索 use often 文件头
    /// <summary>
    /// ANSI layout of 112 bytes. The first 64 bytes match the CPHeaderStruct prefix; four ints
    /// follow at 64 to 80, then two 16-byte MD5 strings at 80 and 96.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct CPHisTrackHeaderStruct
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string charFileHeaderOS;		//文件头标识
        public int oslength;
        public int moNum;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string parameterFile;		//对应修图主参数 XXX.PRM 不能大于32字符
        public int mainVersion;			//对应修图主参数版本号
        public int sungVersion;			//本地资源当前的无级修图版本号

        //地址数据
        public int largeNumOfHisTrack;	//最大地址数
        public int numOfHisTrack;			//本次添加的累计数
        public int hisTrackLocation;		//本次添加的数据位置
        public int hisTrackLength;			//本次添加记录长度
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string rightHisTrackMD5;	//本次添加数据的 MD5 值，不加密，用于与数据解密后的MD5值比较。

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string nowHisTrackMD5;		//本次添加数据的 MD5 值，不加密，用于与数据解密后的MD5值比较。

        public CPHisTrackHeaderStruct GetStruct(byte[] b)
        {
            int rawsize = Marshal.SizeOf(typeof(CPHisTrackHeaderStruct));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            CPHisTrackHeaderStruct retobj = (CPHisTrackHeaderStruct)Marshal.PtrToStructure(buffer, typeof(CPHisTrackHeaderStruct));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion



    #region 历史轨迹文件头和文件数据
    /// <summary>
    /// Unicode layout of 68 bytes: strFlag is 18 characters, so 36 bytes, then three ints end at
    /// 48.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode), Serializable]
    public struct tagPRISARIX_GALVORIO_PARAMRESOURCE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
        public string strFlag;						// 文件标识

        public int Reserver;

        public int FileSize;

        public int FileVersion;

        /// <summary>
        /// Eight consecutive shorts fill offsets 48 to 64 with no padding, and NumOfTrack follows
        /// at 64.
        /// </summary>
        public short IsSaveTrack;						// 是否要保存轨迹
        public short TrackNum;						// 最大轨迹数
        public short LastTrackNum;					// 上次使用内存时添加的轨迹数,修改本结构 变量的最佳位置

        public short StrPtr;							// 保留
        public short TrackOfCalculation;				// 记录数据在移动中端发送位置 为1 表示计算方发送的  
        public short TrackOfPrisarix;						// 记录数据在移动中端发送位置 为2 表示导航方发送的 
        public short NumOf;							// 保留
        public short IsTrackInPrisarix;						// 是否在导航图层显示

        public int NumOfTrack;						// 轨迹条数


        public tagPRISARIX_GALVORIO_PARAMRESOURCE GetStruct(byte[] b)
        {
            int rawsize = Marshal.SizeOf(typeof(tagPRISARIX_GALVORIO_PARAMRESOURCE));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            tagPRISARIX_GALVORIO_PARAMRESOURCE retobj = (tagPRISARIX_GALVORIO_PARAMRESOURCE)Marshal.PtrToStructure(buffer, typeof(tagPRISARIX_GALVORIO_PARAMRESOURCE));
            Marshal.FreeHGlobal(buffer);

            return retobj;
        }
    };


    /// <summary>
    /// A class with sequential layout, marshaled as 2 + 2 + 40 + 4 = 48 bytes; as a reference type
    /// it is passed by reference in managed code, unlike the structs here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode), Serializable]
    public class __PRISARIX_GALVORIO_CARTRACK_ITEM
    {
        public short NumOfPoints;						// 轨迹点数
        public short IsDisplayTrack;						// 是否显示这条轨迹

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String Name;							// 轨迹名称

        public int Color;


        public __PRISARIX_GALVORIO_CARTRACK_ITEM()
        {


        }
        public __PRISARIX_GALVORIO_CARTRACK_ITEM GetStruct(byte[] b)
        {
            int rawsize = Marshal.SizeOf(typeof(__PRISARIX_GALVORIO_CARTRACK_ITEM));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            // Returns a new object; the instance GetStruct is called on keeps its old field
            // values.
            __PRISARIX_GALVORIO_CARTRACK_ITEM retobj = (__PRISARIX_GALVORIO_CARTRACK_ITEM)Marshal.PtrToStructure(buffer, typeof(__PRISARIX_GALVORIO_CARTRACK_ITEM));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion

    #endregion



    #region//////////////////记录轨迹数据///////////////////////////
    #region 文件头
    /// <summary>
    /// Unicode layout of 72 bytes: 36-byte strFlag, then nine ints from 36 to 72.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode), Serializable]
    public struct tagPRISARIX_PARAMRESOURCE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
        public string strFlag;						// 文件标识
        public int  Reserver;
        public int  FileSize;
        public int  FileVersion;
        public int IsUnicode;
        public int MaxOfItem;
        public int NumOfItem;
        public int DatePtr;
        public int DateLength;
        public tagPRISARIX_PARAMRESOURCE GetStruct(byte[] b)
        {
        
            int rawsize = Marshal.SizeOf(typeof(tagPRISARIX_PARAMRESOURCE));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            tagPRISARIX_PARAMRESOURCE retobj = (tagPRISARIX_PARAMRESOURCE)Marshal.PtrToStructure(buffer, typeof(tagPRISARIX_PARAMRESOURCE));
            Marshal.FreeHGlobal( buffer );
        
            return retobj; 
        }
    };
    #endregion

    #region //轨迹点结构体
    /// <summary>
    /// Two 4-byte ints, 8 bytes; with no strings, CharSet has no effect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode), Serializable]
    public struct __COOD_PAIR
    {
        public int x;
        public int y;
        public __COOD_PAIR GetStruct(byte[] b)
        {
            // A points array can be read one pair at a time by passing 8-byte slices that start at
            // each pair, since GetStruct reads from index 0.
            int rawsize = Marshal.SizeOf(typeof(__COOD_PAIR));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            __COOD_PAIR retobj = (__COOD_PAIR)Marshal.PtrToStructure(buffer, typeof(__COOD_PAIR));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion

    #region 轨迹头信息
    /// <summary>
    /// 44 bytes, laid out like the first 44 bytes of __PRISARIX_GALVORIO_CARTRACK_ITEM but without
    /// the trailing Color.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode), Serializable]
    public class __PRISARIX_CARTRACK_ITEM
    {
        public short NumOfPoints;						// 轨迹点数
        public short IsDisplayTrack;						// 是否显示这条轨迹

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String Name;							// 轨迹名称

        public __PRISARIX_CARTRACK_ITEM()
        {
        }
        public __PRISARIX_CARTRACK_ITEM GetStruct(byte[] b)
        {
            int rawsize = Marshal.SizeOf(typeof(__PRISARIX_CARTRACK_ITEM));
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(b, 0, buffer, rawsize);
            // Like the other class type, this yields a fresh object rather than filling the one
            // GetStruct was called on.
            __PRISARIX_CARTRACK_ITEM retobj = (__PRISARIX_CARTRACK_ITEM)Marshal.PtrToStructure(buffer, typeof(__PRISARIX_CARTRACK_ITEM));
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    };
    #endregion


    #endregion
    #endregion
    #endregion
}
