/*
 * Reads and writes navigation parameter files that consist of a marshalled header followed by
 * packed structs. A subclass loads the bytes with ReadFile, which reads the local disk or, when
 * NaviSysType is Android, goes through ADBFileManager. It checks them with ReadFenrizoHead, which
 * fills _cldheadInfo and may switch _ParamType, and then marshals its own structs from the bytes
 * that follow. To write, a subclass fills _Packs in file order, flattens them with makeToBytes,
 * puts an MD5 into the first 16 bytes and passes the buffer to WriteAllBytes, which writes on a
 * background thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Serialization;
using Fenrizo.Base.Model.Enums;
using Fenrizo.Base.FileOperation.Util;
namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// Base for the navigation unit's binary parameter files. A file is a OBDAREXHead followed by
    /// packed structs, and the MD5 in the head covers every byte after its own 16.
    /// </summary>
    public abstract class FenrizoParams
    {
        /// <summary>
        /// Boxed structs in the order they go into the file. makeToBytes marshals each one with
        /// Marshal.SizeOf, so every entry must be a struct with a marshallable layout. Boxing
        /// copies the value, so later changes to the original struct are not picked up.
        /// </summary>
        protected List<object> _Packs = new List<object>();
        protected string _FilePath = "";
        /// <summary>
        /// Starts as CC and becomes CP only when ReadFenrizoHead accepts the alternate 48-byte
        /// header. Nothing here sets it back to CC.
        /// </summary>
        protected enParamType _ParamType = enParamType.CC;
        /// <summary>
        /// Chooses ADB or local file access in ReadFile and _WriteAllBytes.
        /// </summary>
        private EnumNaviSysType _NaviSysType;

        public EnumNaviSysType NaviSysType
        {
            get { return _NaviSysType; }
            set { _NaviSysType = value; }
        }

        public OBDAREXHead headInfo
        {
            get { return _cldheadInfo; }
            set { _cldheadInfo = value; }
        }

        #region CLDHEAD

        /// <summary>
        /// With Pack = 1 and the default Ansi strings, the fields take 16 + 4 + 4 + 32 + 4 + 4 = 64
        /// bytes, which is the value GetLength returns. The marshaller keeps a terminating null in
        /// strFlag, so at most 31 characters survive a round trip.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct OBDAREXHead
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] verifyCode;		// 校验值头部设为16 Byte的 md5校验码。后续数据需要校验内容，作为Hash重新计算。此代码校验主要防止文件下载使用，有可能丢失、修改。
            public int verifyLength;		//  校验长度。用于校验文件是否完整，该变量设置为校验值之后Buffer包括该变量的长度。如果校验长度错误则校验码错误。
            public int magic;				// 位置标记。目前无意义。
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string strFlag;			//最大32字符串长度

            public int mainVer;		    // 如果文件已经存在，检查高版本覆盖低版本，保证导航软件优化，补丁升级。
            public int ver;             //附加信息

            /// <summary>
            /// Reads only the first SizeOf(OBDAREXHead) bytes of b. A shorter array makes Marshal.Copy
            /// throw.
            /// </summary>
            public OBDAREXHead GetStruct(byte[] b)
            {
                // Goes through unmanaged memory. The instance it is called on is not read, and the
                // parsed header comes back as a new value.
                int iSize = Marshal.SizeOf(typeof(OBDAREXHead));

                IntPtr ptr = Marshal.AllocHGlobal(iSize);
                Marshal.Copy(b, 0, ptr, iSize);
                OBDAREXHead ret = (OBDAREXHead)Marshal.PtrToStructure(ptr, typeof(OBDAREXHead));
                Marshal.FreeHGlobal(ptr);
               
                return ret;
            }


            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(OBDAREXHead));
            }
        }

        /// <summary>
        /// Alternate header with no checksum: 36 + 4 + 4 + 4 = 48 bytes. ReadFenrizoHead accepts it
        /// by strFlag alone.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct OBDAREXHead_CP
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string strFlag;
            public int Reserver;
            public int FileSize;      //附加信息
            public int FileVersion;      //附加信息

            public OBDAREXHead_CP GetStruct(byte[] b)
            {
                int iSize = Marshal.SizeOf(typeof(OBDAREXHead_CP));

                IntPtr ptr = Marshal.AllocHGlobal(iSize);
                Marshal.Copy(b, 0, ptr, iSize);
                OBDAREXHead_CP ret = (OBDAREXHead_CP)Marshal.PtrToStructure(ptr, typeof(OBDAREXHead_CP));
                Marshal.FreeHGlobal(ptr);

                return ret;
            }


            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(OBDAREXHead_CP));
            }
        }
        /// <summary>
        /// Filled by ReadFenrizoHead and edited by subclass writers. headInfo returns a copy of
        /// this struct, so callers must assign a whole modified header back.
        /// </summary>
        protected OBDAREXHead _cldheadInfo;

        #endregion


        #region 读取和写入文件

        /// <summary>
        /// Subclass entry points. readFile has no result, so failures are handled inside each
        /// implementation.
        /// </summary>
        public abstract void readFile(string path);
        public abstract void WriteFile(string path);

        #endregion

       

        #region 通用函数


        #region 方法

        /// <summary>
        /// 读取CHead和验证层
        /// </summary>
        ///<returns></returns>
        public virtual bool ReadFenrizoHead(byte[] byDatas, out int iStart)
        {
            // iStart is meaningful only when the method returns true: 64 after a checksum match,
            // 48 after a recognised CP header.
            iStart = 0;
            try
            {
                iStart = 0;
                byte[] byTemp = new byte[OBDAREXHead.GetLength()];
                // If the buffer is shorter than 64 bytes, this copy throws and the catch returns
                // false, so an empty array from ReadFile fails here.
                Array.Copy(byDatas, iStart, byTemp, 0, byTemp.Length);
                _cldheadInfo = new OBDAREXHead();
                _cldheadInfo = _cldheadInfo.GetStruct(byTemp);
                iStart += byTemp.Length;

                bool isOk = false;
                // A buffer shorter than the declared verifyLength skips the hash and falls through
                // to the CP check. Bytes beyond verifyLength are not hashed.
                if (byDatas.Length >= _cldheadInfo.verifyLength)
                {
                    // The hash covers byDatas[16 .. verifyLength). For example, verifyLength 844
                    // hashes 828 bytes. A verifyLength under 16 gives a negative count, which
                    // throws and returns false without trying the CP check.
                    byte[] newStr = this.ComputeMD5(byDatas, 16, _cldheadInfo.verifyLength - 16);
                    isOk = this.CompareBytes(_cldheadInfo.verifyCode, newStr);
                }

                if (!isOk)
                {
                    // Falls back to reading the first 48 bytes as OBDAREXHead_CP. _cldheadInfo
                    // keeps the values parsed from the first 64 bytes.
                    iStart = 0;

                    byTemp = new byte[OBDAREXHead_CP.GetLength()];
                    Array.Copy(byDatas, iStart, byTemp, 0, byTemp.Length);
                    OBDAREXHead_CP cp_cldheadInfo;
                    cp_cldheadInfo = new OBDAREXHead_CP();
                    cp_cldheadInfo = cp_cldheadInfo.GetStruct(byTemp);

                    iStart += byTemp.Length;


                    if (cp_cldheadInfo.strFlag == "Fenrizo AddressBook parameter file" ||
                        cp_cldheadInfo.strFlag == "Fenrizo Parameters HistoryTrack"
                        || cp_cldheadInfo.strFlag == "Fenrizo Parameters CustomCamera"
                        || cp_cldheadInfo.strFlag == "Fenrizo Parameters RoutePlan")
                    {
                        _ParamType = enParamType.CP;
                        isOk = true;
                    }
                    else
                        isOk = false;
                }

                return isOk;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A missing local file or a failed ADB read gives an empty array, and ReadFenrizoHead then
        /// rejects it.
        /// </summary>
        protected virtual byte[] ReadFile(string filePath)
        {
            if (this.NaviSysType == EnumNaviSysType.Android)
            {
                byte[] bReadData = new byte[0];
                string message=null;
                if (GarsaVex.ADB.ADBFileManager.ReadAdbFile(filePath, out bReadData,out message))
                    return bReadData;
                else
                    return new byte[] { };
            }
            else
            {
                if (!File.Exists(filePath))
                    return new byte[0];

                // The whole file is read in one call. Disposing the BinaryReader also closes the
                // stream, so the explicit Close only makes that earlier.
                FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                using (BinaryReader stream = new BinaryReader(file))
                {
                    byte[] data = stream.ReadBytes((int)file.Length);
                    file.Close();

                    return data;
                }
            }
        }


        /// <summary>
        /// Shared state for the background write. Each thread sets these fields and writes while
        /// holding _writeLock, so one write at a time uses them.
        /// </summary>
        private string _path = "";
        private byte[] _writeData;
        private readonly object _writeLock = new object();
        /// <summary>
        /// Returns the 16-byte digest of input[offset .. offset + count). It is virtual so a
        /// subclass can replace the checksum used by both reading and writing.
        /// </summary>
        protected virtual byte[] ComputeMD5(byte[] input, int offset, int count)
        {
            MD5 md5 = MD5.Create();

            md5.ComputeHash(input, offset, count);

            return md5.Hash;
        }

        /// <summary>
        /// Compares length and then each byte, stopping at the first difference. A null argument
        /// throws inside the try and yields false.
        /// </summary>
        protected bool CompareBytes(byte[] data1, byte[] data2)
        {
            try
            {
                if (data1.Length != data2.Length)
                    return false;

                for (int i = 0; i < data1.Length; i++)
                {
                    if (data1[i] != data2[i])
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        //结构体转换为byte数组
        protected byte[] StructToBytes(Object obj, int size)
        {
            byte[] b = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, b, 0, size);
            Marshal.FreeHGlobal(ptr);
            return b;
        }


        /// <summary>
        /// Returns as soon as the thread starts, so the caller never learns whether the write
        /// succeeded. Failures are only logged. Writes from several calls take turns through
        /// _writeLock. As background threads, they can be stopped when the process exits.
        /// </summary>
        protected void WriteAllBytes(string path, byte[] writeData)
        {
            Thread th = new Thread(() =>
            {
                lock (_writeLock)
                {
                    _path = path;
                    _writeData = writeData;
                    _WriteAllBytes();
                }
            });
            th.IsBackground = true;
            th.Start();

           
        }

        /// <summary>
        /// Reads _path and _writeData, so it must run only inside the lock in WriteAllBytes. ADB
        /// errors are swallowed without a log entry.
        /// </summary>
        private void _WriteAllBytes()
        {
            try
            {
                if (this.NaviSysType == EnumNaviSysType.Android)
                {
                    try
                    {
                        GarsaVex.ADB.ADBFileManager.WriteAdbFile(_path,_writeData);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The data goes to a temporary file first, so a failed write leaves the old
                    // file in place.
                    string tmpPath = _path + ".tmp";
                    File.WriteAllBytes(tmpPath, _writeData);
                    try
                    {
                        // A failed delete is logged, and the overwriting copy below is still
                        // attempted.
                        if (File.Exists(_path))
                            File.Delete(_path);
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }
                    // If the copy throws, the .tmp file stays on disk and the outer catch logs the
                    // error.
                    File.Copy(tmpPath, _path, true);
                    File.Delete(tmpPath);
                }
                
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }
        #endregion


        #region  数据类型转换函数

        /// <summary>
        /// Any parse failure, such as null, empty, non-numeric or out-of-range text, gives 0.
        /// </summary>
        protected int ToInt(string value)
        {
            try
            {
                return int.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// For example, "40000" overflows short and yields 0.
        /// </summary>
        protected short ToShort(string value)
        {
            try
            {
                return short.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Accepts "true" or "false" in any letter case. Any other text gives false.
        /// </summary>
        protected bool ToBool(string value)
        {
            try
            {
                return bool.Parse(value);
            }
            catch
            {
                return false;
            }
        }

        #endregion


        #endregion

        #region XML转换


        public abstract string ToXML(string uid, string devid, string sn, string codeName);
        public abstract bool AnalyticXML(string xml, out string msg);

        #endregion


        /// <summary>
        /// "&amp;" is replaced first so the entities added by the later replacements are not
        /// escaped again. For example, "a&lt;b" becomes "a&amp;lt;b", not "a&amp;amp;lt;b". A null
        /// source throws.
        /// </summary>
        protected string encodeXML(string strSource)
        {
            string strText = strSource;

            strText = strText.Replace("&", "&amp;");
            strText = strText.Replace("<", "&lt;");
            strText = strText.Replace(">", "&gt;");
            strText = strText.Replace("'", "&apos;");
            strText = strText.Replace("\"", "&quot;");

            return strText;
        }

        protected string decodeXML(string strSource)
        {
            string strText = strSource;


            // "&amp;" is decoded first, so "&amp;lt;" comes back as "<" instead of "&lt;".
            strText = strText.Replace("&amp;", "&");
            // The remaining entities are each replaced in turn over the whole string.
            strText = strText.Replace("&lt;", "<");
            strText = strText.Replace("&gt;", ">");
            strText = strText.Replace("&apos;", "'");
            strText = strText.Replace("&quot;", "\"");


            return strText;
        }
        #region param 解析和制作

        /// <summary>
        /// 生成界面需要的param buffer
        /// </summary>
        /// <returns></returns>
        protected byte[] makeToBytes()
        {
            // Returns null, not an empty array, when there are no packs. Otherwise it concatenates
            // each pack's marshalled bytes, for example a 64-byte header and a 780-byte payload
            // give 844 bytes.
            byte[] bt = new byte[0];
            byte[] oldBt = new byte[0];
            byte[] newBt = new byte[0];

            if (_Packs == null || _Packs.Count < 1)
                return null;

            for (int i = 0; i < _Packs.Count; i++)
            {
               
                // Prints each pack's marshalled size to the console.
                Console.Write(Marshal.SizeOf(_Packs[i])+"\r\n");
                bt = StructToBytes(_Packs[i], Marshal.SizeOf(_Packs[i]));
             

                newBt = new byte[oldBt.Length + bt.Length];
                Array.Copy(oldBt, 0, newBt, 0, oldBt.Length);
                Array.Copy(bt, 0, newBt, oldBt.Length, bt.Length);

                // oldBt carries the bytes gathered so far into the next iteration.
                oldBt = new byte[newBt.Length];
                Array.Copy(newBt, oldBt, newBt.Length);
            }

            return newBt;
        }
        #endregion
    }
}
