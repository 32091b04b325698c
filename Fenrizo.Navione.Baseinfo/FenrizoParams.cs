/*
 * Reads, validates and writes fixed-layout binary parameter files whose records are Pack=1 structs
 * marshalled straight to and from bytes. A subclass's readFile loads the whole file with ReadFile
 * and calls ReadFenrizoHead. That method accepts either an OBDAREXHead checked by MD5 or a 48-byte
 * OBDAREXHead_CP whose flag string matches a known name, and the subclass then unmarshals its own
 * structs after the header. To write, a subclass such as UpdateinfoParam fills _Packs with the
 * header and its body structs, flattens them with makeToBytes, stamps an MD5 into the first 16
 * bytes, and passes the buffer to WriteAllBytes. WriteAllBytes saves it on a background thread
 * through a temporary file. _cldheadInfo is shared by the read and write paths, so its ver and
 * verifyLength set the layout both ways.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Collections.Generic;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 参数文件的相关父类，用于读取和写入参数文件
    /// 每个子类必须复写 readFile方法、WriteFile方法
    /// </summary>
    public abstract  class FenrizoParams
    {
        #region 保护变量

        /// <summary>
        /// 保存的文件路径
        /// </summary>
        string _path = "";

         /// <summary>
        /// 头部信息
        /// </summary>
        protected OBDAREXHead _cldheadInfo;
        
        /// <summary>
        /// 保存的内容
        /// </summary>
        byte[] _writeData;
        
        /// <summary>
        /// CP 参数结构信息
        /// </summary>
        protected List<object> _Packs = new List<object>();

        /// <summary>
        /// 保存的路劲
        /// </summary>
        protected string _FilePath = "";
        /// <summary>
        /// 参数类型
        /// </summary>
        protected enParamType _ParamType = enParamType.CC;

        #endregion

        #region 抽象方法

        /// <summary>
        /// 读取文件，父类没有实现次方法，需要子类实现
        /// </summary>
        /// <param name="path">参数文件保存路径</param>
        public abstract void readFile(string path);

        /// <summary>
        /// 写入文件，父类没有实现次方法，需要子类实现
        /// </summary>
        /// <param name="path">参数文件保存路径</param>
        public abstract void WriteFile(string path);

        /// <summary>
        /// 转化为服务器上传格式的XML数据，父类没有实现次方法，需要子类实现
        /// </summary>
        /// <param name="uid">客户在系统中的ID</param>
        /// <param name="devid">作为客户配置信息的代理商的ID</param>
        /// <param name="sn">品牌机序列号或6D的ID</param>
        /// <param name="codeName">系统代号</param> 
        /// <returns>可上传到服务器的字符串形式的XML数据</returns>
        public abstract string ToXML(string uid, string devid, string sn, string codeName);
        /// <summary>
        /// 解析从服务器下载的XML数据，父类没有实现次方法，需要子类实现
        /// </summary>
        /// <param name="xml">从服务器下载的XML数据字符串</param>
        /// <param name="msg">解析XML数据时返回的说明信息</param>
        /// <returns>布尔类型，正确返回FALSE，失败时返回TRUE</returns>
        public abstract bool AnalyticXML(string xml, out string msg);

        #endregion

        /// <summary>
        /// 获取或设置头部信息
        /// </summary>
        public OBDAREXHead headInfo
        {
            // OBDAREXHead is a struct, so the getter returns a copy. To change a field such as
            // ver, get the header, edit the copy and set it back, otherwise the stored header is
            // left as it was.
            get { return _cldheadInfo; }
            set { _cldheadInfo = value; }
        }

        #region 头部CLDHEAD 参数

        /// <summary>
        /// 头部信息
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct OBDAREXHead
        {
            /// <summary>
            /// Holds the MD5 of file bytes 16 up to verifyLength. Because this field is first and
            /// 16 bytes long, it is exactly the region the hash skips, so the hash never covers
            /// itself. With Pack=1 the whole header is 16+4+4+32+4+4 = 64 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] verifyCode;

            /// <summary>
            /// Count of bytes from the file start to the end of the hashed region, for example 844
            /// for an UpdateinfoParam file with ver 0 (a 64-byte header plus a 780-byte body).
            /// </summary>
            public int verifyLength;

            public int magic;

            /// <summary>
            /// Marshalled as a fixed 32-byte ANSI field. On read the string stops at the first zero
            /// byte, and on write a longer string is cut so that a terminator fits.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string strFlag;

            public int mainVer;

            /// <summary>
            /// UpdateinfoParam reads and writes its extra block whenever this value is non-zero.
            /// </summary>
            public int ver;

            /// <summary>
            /// Copies the first 64 bytes of b into unmanaged memory and unmarshals them into a new
            /// struct. The instance it is called on is ignored, so the caller must keep the
            /// returned value. A b shorter than 64 bytes makes Marshal.Copy throw.
            /// </summary>
            public OBDAREXHead GetStruct(byte[] b) //读取地址簿文件时使用该方法
            {
                int structsize = Marshal.SizeOf(typeof(OBDAREXHead));
                IntPtr buffer = Marshal.AllocHGlobal(structsize);
                Marshal.Copy(b, 0, buffer, structsize);
                OBDAREXHead bi = (OBDAREXHead)Marshal.PtrToStructure(buffer, typeof(OBDAREXHead));
                Marshal.FreeHGlobal(buffer);
                return bi;
            }

            /// <summary>
            /// Returns 64 for this layout, which is also the offset where a subclass body starts.
            /// </summary>
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(OBDAREXHead));
            }
        }
        /// <summary>
        /// Alternate header of 36+4+4+4 = 48 bytes, recognised by its strFlag text instead of by a
        /// hash.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct OBDAREXHead_CP
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string strFlag;

            public int Reserver;

            public int FileSize;

            public int FileVersion;     //版本号：CP中为1.0, 在使用的时候需要放大100倍，取整后面.另外这个属性在路线参数文件中已经弃用。

            /// <summary>
            /// Same copy-and-unmarshal step as OBDAREXHead.GetStruct, over the first 48 bytes of b.
            /// </summary>
            public OBDAREXHead_CP GetStruct(byte[] b) //读取地址簿文件时使用该方法
            {
                int structsize = Marshal.SizeOf(typeof(OBDAREXHead_CP));
                IntPtr buffer = Marshal.AllocHGlobal(structsize);
                Marshal.Copy(b, 0, buffer, structsize);
                OBDAREXHead_CP bi = (OBDAREXHead_CP)Marshal.PtrToStructure(buffer, typeof(OBDAREXHead_CP));
                Marshal.FreeHGlobal(buffer);
                return bi;
            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(OBDAREXHead_CP));
            }
        }
        #endregion
      
        #region 保护方法
        /// <summary>
        /// 读取头信息
        /// </summary>
        /// <param name="byDatas">带读取的字节流</param>
        /// <param name="iStart">起始位置</param>
        /// <returns>是否为有效的数据</returns>
        public virtual bool ReadFenrizoHead(byte[] byDatas,out int iStart)
        {
            // Set before the try so the out parameter is assigned on the catch path too. On
            // success iStart ends just past the accepted header: 64 after an MD5 match, 48 after a
            // CP flag match. Any exception, for example from too few bytes, gives false.
            iStart = 0;
            try
            {
                iStart = 0;
                
                //读取文件头部信息
                byte[] b = new byte[OBDAREXHead.GetLength()];
                Array.Copy(byDatas, iStart, b, 0, b.Length);
                _cldheadInfo = new OBDAREXHead();
                _cldheadInfo = _cldheadInfo.GetStruct(b);
                iStart += b.Length;

                bool bl = false;
                // The hash is only tried when the data reaches verifyLength, and a shorter file
                // goes straight to the CP test. A verifyLength under 16 makes the count negative,
                // so ComputeMD5 throws and the method returns false.
                if (byDatas.Length >= _cldheadInfo.verifyLength)
                {

                    //计算顶部验证码
                    byte[] verifyCode;
                    // Example: a verifyLength of 844 hashes bytes 16 to 843 (count 828), and the
                    // result must equal the stored verifyCode byte for byte.
                    verifyCode = ComputeMD5(byDatas, 16, _cldheadInfo.verifyLength - 16);
                    bl = CompareBytes(_cldheadInfo.verifyCode, verifyCode);
                }
                //判断是否是CP参数
                if (!bl)
                {
                    // Re-reads the start of the data as the other layout. The 64-byte parse is
                    // dropped from the result, but _cldheadInfo keeps what it parsed.
                    iStart = 0;

                    //读取文件头部信息
                    b = new byte[OBDAREXHead_CP.GetLength()];
                    Array.Copy(byDatas, iStart, b, 0, b.Length);
                    OBDAREXHead_CP cp = new OBDAREXHead_CP();
                    cp = cp.GetStruct(b);
                    iStart += b.Length;

                    // The flag must equal one of these four strings exactly, after marshalling has
                    // dropped everything from the first zero byte onward.
                    if (cp.strFlag == "Fenrizo AddressBook parameter file"
                        || cp.strFlag == "Fenrizo Parameters HistoryTrack"
                        || cp.strFlag == "Fenrizo Parameters CustomCamera"
                        || cp.strFlag == "Fenrizo Parameters RoutePlan")
                    {
                        // Within this class _ParamType is set only here. A file that passes the
                        // MD5 check leaves it at its current value, which is CC by default.
                        _ParamType = enParamType.CP;
                        bl = true;
                    }
                    else bl = false;
                }
                return bl;
            }
            catch
            {
                return false;
            }
        } 
        /// <summary>
        /// 读取文件的所有字节流
        /// </summary>
        /// <param name="filePath">带读取的文件路径</param>
        /// <returns>返回文件的所有字节流</returns>
        protected virtual byte[] ReadFile(string filePath)
        {
            // A missing file returns an empty array. ReadFenrizoHead then fails in the catch and
            // returns false.
            if (!File.Exists(filePath)) return new byte[0];

            FileStream fsStream = new FileStream(
               filePath,
               FileMode.Open,
               FileAccess.Read);

            BinaryReader bstreamReader = new BinaryReader(fsStream);

            // The whole file is read in one call, and the length is cast to int, so the file is
            // expected to be under 2 GB.
            byte[] bModelData = bstreamReader.ReadBytes(
                (int)fsStream.Length);

            fsStream.Close();
            return bModelData;

        }

        /// <summary>
        /// 指纹计算
        /// </summary>
        /// <param name="input">带计算的字节流</param>
        /// <param name="offset">计算的起始位置</param>
        /// <param name="count">从起始位置计算的总个数</param>
        /// <returns>返回md5 指纹信息</returns>
        protected virtual byte[] ComputeMD5(byte[] input, int offset, int count)
        {
            // Returns the 16-byte MD5 of input[offset .. offset+count-1]. ct.Hash holds the same
            // value that ComputeHash returned. A negative count, or a range past the end of the
            // array, throws.
            MD5 ct = MD5.Create();
            byte[] output = ct.ComputeHash(input, offset, count);
            return ct.Hash;
        }

        /// <summary>
        /// 比较字节流是否一致,长度和内容都要一致
        /// </summary>
        /// <param name="data1">比较的字节流1</param>
        /// <param name="data2">比较的字节流2</param>
        /// <returns>返回比较结果</returns>
        protected bool CompareBytes(byte[] data1, byte[] data2)
        {
            try
            {
                // A null array throws on .Length and lands in the catch, so null on either side
                // compares as unequal, even when both are null.
                if (data1.Length != data2.Length) return false;

                for (int i = 0; i < data1.Length; i++)
                {
                    if (data1[i] != data2[i]) return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// 结构体转字节流
        /// </summary>
        /// <param name="obj">要转的结构体</param>
        /// <param name="size">结构体的长度</param>
        /// <returns>返回结构体的字节流</returns>
        protected byte[] StructToBytes(Object obj, int size)
        {
            // size must be at least the marshalled size of obj, and callers pass
            // Marshal.SizeOf(obj). fDeleteOld is false because the buffer is freshly allocated and
            // holds nothing to release.
            Byte[] data_bytes = new byte[size];
            IntPtr data_buffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, data_buffer, false);
            Marshal.Copy(data_buffer, data_bytes, 0, size);
            Marshal.FreeHGlobal(data_buffer);
            return data_bytes;
        }

        /// <summary>
        /// 输出字节的内容，用于测试
        /// </summary>
        /// <param name="data">要输出的字节流</param>
        protected void PrintBytes(byte[] data)
        {
            // Writes each byte as a decimal number on its own line, between start and end markers.
            Console.WriteLine("start");
            for (int i = 0; i < data.Length; i++)
            {
                Console.WriteLine((int)data[i]);
            }
            Console.WriteLine("end");
        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="path">要保存的文件路径</param>
        /// <param name="writeData">要保存的字节流</param>
        protected void WriteAllBytes(string path, byte[] writeData)
        {
            // The path and data reach the thread through these two fields, so the thread writes
            // whatever they hold when it runs. The method returns as soon as the thread starts,
            // and the caller gets no result or error.
            _path = path;
            _writeData = writeData;

            Thread th = new Thread(new ThreadStart(_WriteAllBytes));
            th.Start();
        }

        /// <summary>
        /// 写入文件线程执行的方法
        /// </summary>
        private void _WriteAllBytes()
        {
            try
            {
                //保存
                string tmpPath = _path + ".tmp";
                // Example: saving to a.dat writes a.dat.tmp first, then replaces a.dat with it and
                // removes a.dat.tmp. Any failure ends the method silently and leaves whichever of
                // the files exist at that point.
                File.WriteAllBytes(tmpPath, _writeData);

                //将就的数据删除
                try
                {
                    // The delete is in its own try so that a failed delete still lets
                    // the copy try to overwrite the file.
                    if (File.Exists(_path))
                        File.Delete(_path);
                }
                catch { }

                File.Copy(tmpPath, _path, true);
                File.Delete(tmpPath);
            }
            catch { }
        }
        #region 类型转换

        /// <summary>
        /// 把字符创转换成整型，失败时返回0
        /// </summary>       
        protected int ToInt(string value)
        {
            try
            {
                // Int32.Parse uses the current culture. Null, non-numeric text and values outside
                // the int range all give 0, so a real 0 cannot be told apart from a failed parse.
                return Int32.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 把字符创转换成Short类型，失败时返回0
        /// </summary>        
        protected Int16 ToShort(string value)
        {
            try
            {
                // Example: "40000" is beyond Int16's maximum of 32767, so it returns 0.
                return Int16.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 把字符创转换成Bool类型，失败时返回False
        /// </summary>        
        protected bool ToBool(string value)
        {
            try
            {
                // bool.Parse accepts only true or false, in any letter case and with surrounding
                // spaces, so "1" or "yes" gives false.
                return bool.Parse(value);
            }
            catch
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 把父类_Packs中存储的结构体转换为字节流
        /// </summary>
        /// <returns>返回所有结构体对应的字节流</returns>
        protected byte[] makeToBytes()
        {
            // Flattens _Packs in list order into one array, each item marshalled at its own
            // Marshal.SizeOf. An empty or null list gives null rather than an empty array.
            // Example: a 64-byte header followed by a 780-byte body yields 844 bytes, with the
            // body at offset 64.
            byte[] b1 = new byte[0];
            byte[] tmpBuff = new byte[0];
            byte[] buff = new byte[0];

            if (_Packs == null || _Packs.Count < 1) return null;
            for (int i = 0; i < _Packs.Count; i++)
            {
                // Writes each item's marshalled size to the console.
                Console.Write(Marshal.SizeOf(_Packs[i]) + "\r\n");
                b1 = StructToBytes(_Packs[i], Marshal.SizeOf(_Packs[i]));
                // Each pass builds buff from the bytes so far plus this item, then copies it back
                // into tmpBuff for the next pass, so after the loop buff holds every item.
                buff = new byte[tmpBuff.Length + b1.Length];
                Array.Copy(tmpBuff, 0, buff, 0, tmpBuff.Length);
                Array.Copy(b1, 0, buff, tmpBuff.Length, b1.Length);
                tmpBuff = new byte[buff.Length];
                Array.Copy(buff, tmpBuff, buff.Length);

            }

            return buff;
        }
        #endregion
    }
}
