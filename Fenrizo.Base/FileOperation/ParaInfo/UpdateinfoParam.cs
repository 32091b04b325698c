/*
 * Holds HMI update information as one HMIUpdateParam, optionally followed by an
 * HMIUpdateParam_GALNOTEC, after the 64-byte OBDAREXHead. Read takes a buffer and readFile takes a
 * path. Both accept the data only after ReadFenrizoHead succeeds, then marshal the structs at
 * fixed offsets behind the header. WriteFile chooses the verify length from the header's ver, lays
 * out the header and structs through _Packs, writes the MD5 into the first 16 bytes and hands the
 * buffer to the background writer. The XML conversions are not supported.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// hmi升级信息
    /// </summary>
    public class UpdateinfoParam : FenrizoParams
    {
        /// <summary>
        /// With Pack = 1 and Ansi strings, the layout is 780 bytes. The numeric fields before
        /// reserve take 12, and the strings and ints after them add 768.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct HMIUpdateParam
        {
            public Int16 year; //Beg:为此文件制作时间，线上Card升级文件有效格式　Y：M：D 
            public Byte month;
            public Byte day;
            public Byte UpdateTipCount; //已提醒次数（目前只用于Card方式升级功能）
            public Byte PatchNo;
            public Int16 reserveTemp;
            public Int32 CameraVersion;   //电子眼数据库的版本

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string reserve;


            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string mapVersion;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string sn;//SN码

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string asn;//原始SN码

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string allVersion;

            public Int32 naviType;//导航类型

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string outVersion;



            public Int16 width;
            public Int16 height;
            public Int32 baudRate;
            
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string gpsPort;
            public Int32 encryptID;


            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string cardPath;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string innerPath;

            public Int32 pid;


            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string systemType;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string systemVersion;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string userAgent;


            /// <summary>
            /// Reads only the first 780 bytes of b. A shorter array makes Marshal.Copy throw.
            /// </summary>
            public HMIUpdateParam GetStruct(byte[] b)
            {
                int iSize = Marshal.SizeOf(typeof(HMIUpdateParam));

                IntPtr ptr = Marshal.AllocHGlobal(iSize);
                Marshal.Copy(b, 0, ptr, iSize);
                HMIUpdateParam ret = (HMIUpdateParam)Marshal.PtrToStructure(ptr, typeof(HMIUpdateParam));
                Marshal.FreeHGlobal(ptr);

                return ret;

            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HMIUpdateParam));
            }
        }

        /// <summary>
        /// 3 × 20 + 2 × 32 + 3 × 64 + 4 + 4 = 324 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        public struct HMIUpdateParam_GALNOTEC
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string navTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string DevOSVer;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string ReleaseTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string CheckVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string ISBN;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string VerName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Production;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Publish;
            public Int32 PatchNo;
            public Int32 CameraVersion;


            public HMIUpdateParam_GALNOTEC GetStruct(byte[] b)
            {
                int iSize = Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));

                IntPtr ptr = Marshal.AllocHGlobal(iSize);
                Marshal.Copy(b, 0, ptr, iSize);
                HMIUpdateParam_GALNOTEC ret = (HMIUpdateParam_GALNOTEC)Marshal.PtrToStructure(ptr, typeof(HMIUpdateParam_GALNOTEC));
                Marshal.FreeHGlobal(ptr);

                return ret;

            }

            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
            }

        }

        /// <summary>
        /// Filled by Read or readFile and written out by WriteFile. Both keep their previous values
        /// when a read fails before they are assigned.
        /// </summary>
        private HMIUpdateParam _Updateinfo;
        private HMIUpdateParam_GALNOTEC _Updateinfo_galnotec;
        public HMIUpdateParam Updateinfo
        {
            get { return _Updateinfo; }
            set { _Updateinfo = value; }
        }
        public HMIUpdateParam_GALNOTEC Updateinfo_galnotec
        {
            get { return _Updateinfo_galnotec; }
            set { _Updateinfo_galnotec = value; }
        }


        /// <summary>
        /// Same parsing as readFile, but on a caller's buffer, and with a result: false on header
        /// failure or on any exception.
        /// </summary>
        public bool Read(byte[] byDatas)
        {
            try
            {
                int iStart = 0;

                if (!ReadFenrizoHead(byDatas, out iStart))
                    return false;

                byte[] temp = new byte[HMIUpdateParam.GetLength()];
                // Copies up to 780 bytes that follow the 64-byte header. A buffer of 64 + 100
                // bytes copies 100 bytes and leaves the rest of temp zero, so the missing fields
                // come back as 0 or empty strings. A buffer shorter than 64 bytes never gets here,
                // because ReadFenrizoHead has already failed.
                Array.Copy(byDatas, OBDAREXHead.GetLength(), temp, 0, byDatas.Length >= temp.Length + OBDAREXHead.GetLength() ? temp.Length : byDatas.Length - OBDAREXHead.GetLength());
                _Updateinfo = new HMIUpdateParam();
                _Updateinfo = _Updateinfo.GetStruct(temp);
                iStart += temp.Length;
                // The trailing struct is read only when ver is exactly 1.
                if (_cldheadInfo.ver == 1)
                {
                    temp = new byte[HMIUpdateParam_GALNOTEC.GetLength()];
                    // Offsets are taken from OBDAREXHead sizes, not from iStart. A OBDAREXHead_CP header
                    // of a different size would read from the wrong place.
                    Array.Copy(byDatas, OBDAREXHead.GetLength() + HMIUpdateParam.GetLength(), temp, 0,
                               temp.Length);
                    _Updateinfo_galnotec = new HMIUpdateParam_GALNOTEC();
                    _Updateinfo_galnotec = _Updateinfo_galnotec.GetStruct(temp);
                    iStart += temp.Length;
                }
                return true; ;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog("收藏", "配置信息", "读取配置信息出错", ex);
                return false;
            }
        }
        /// <summary>
        /// Returns without a result. On header failure or an exception it leaves earlier field
        /// values in place, and exceptions are logged.
        /// </summary>
        public override void readFile(string path)
        {
            try
            {
                byte[] byDatas = ReadFile(path);
                int iStart = 0;

                if (!ReadFenrizoHead(byDatas, out iStart))
                    return;

                byte[] temp = new byte[HMIUpdateParam.GetLength()];
                Array.Copy(byDatas, OBDAREXHead.GetLength(), temp, 0, byDatas.Length >= temp.Length + OBDAREXHead.GetLength() ? temp.Length : byDatas.Length - OBDAREXHead.GetLength());
                _Updateinfo = new HMIUpdateParam();
                _Updateinfo = _Updateinfo.GetStruct(temp);
                iStart += temp.Length;
                if (_cldheadInfo.ver == 1)
                {
                    temp = new byte[HMIUpdateParam_GALNOTEC.GetLength()];
                    // This copy has no length guard. A buffer shorter than 64 + 780 + 324 = 1168
                    // bytes throws into the catch after _Updateinfo has already been replaced.
                    Array.Copy(byDatas, OBDAREXHead.GetLength() + HMIUpdateParam.GetLength(), temp, 0, temp.Length);
                    _Updateinfo_galnotec = new HMIUpdateParam_GALNOTEC();
                    _Updateinfo_galnotec = _Updateinfo_galnotec.GetStruct(temp);
                    iStart += temp.Length; ;
                }
            }
            catch (Exception ex)
            {
               
                FileLog.SaveLog("收藏", "配置信息", "读取配置信息出错", ex);

            }
        }

        public override void WriteFile(string path)
        {
            FileLog.WriteLog("UpdateinfoParam WriteFile", "写文件 " + path);
            // Cleared so repeated writes do not append packs again.
            _Packs.Clear();
            if (_cldheadInfo.ver == 0)
            {

                // Set before the header is added to _Packs, because Add boxes a copy. ver 0 gives
                // 64 + 780 = 844. Any other ver gives 844 + 324 = 1168.
                _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam));               
            }
            else
            {
                _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam)) +
                                            Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
            }
            // The order added here is the byte order in the file.
            _Packs.Add(_cldheadInfo);
            _Packs.Add(_Updateinfo);
           
            if (_cldheadInfo.ver != 0)
            {
              
                // Included for any nonzero ver.
                _Packs.Add(_Updateinfo_galnotec);
            }
            byte[] bt = makeToBytes();

            //计算MD5校验码
            int VerifyLength;
            if (_cldheadInfo.ver != 0)
            {
                // Must equal the verifyLength set above. A mismatch writes a checksum that
                // ReadFenrizoHead rejects.
                VerifyLength = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo) + Marshal.SizeOf(_Updateinfo_galnotec);
        
            }
            else
            {
                // Instance sizes equal the type sizes, so this is 844, matching verifyLength for
                // ver 0.
                VerifyLength = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo);
            }

            // Hashes bt[16 .. VerifyLength), for example 828 bytes for ver 0. The 16-byte digest
            // then overwrites whatever verifyCode marshalled into bytes 0–15.
            byte[] digestData = ComputeMD5(bt, 16, VerifyLength - 16);
            Array.Copy(digestData, 0, bt, 0, digestData.Length);

            // Returns before the data reaches storage.
            WriteAllBytes(path, bt);
        }

        /// <summary>
        /// Both XML conversions throw NotSupportedException for this parameter type.
        /// </summary>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            throw new NotSupportedException();
        }

        public override bool AnalyticXML(string xml, out string msg)
        {
            throw new NotSupportedException();
        }
    }
}
