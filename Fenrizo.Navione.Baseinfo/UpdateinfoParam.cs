/*
 * Loads and saves one update-information file made of a 64-byte OBDAREXHead and a 780-byte
 * HMIUpdateParam, plus a 316-byte HMIUpdateParam_GALNOTEC when the header's ver is non-zero.
 * readFile checks the header through the base class and unmarshals the blocks at fixed offsets.
 * WriteFile packs the same blocks through _Packs, stamps the MD5 and writes on a background
 * thread. Both methods switch on ver, so a file read with one ver and saved with another changes
 * length. The XML methods throw NotSupportedException.
 */
using System;
using System.Runtime.InteropServices;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 保存路由更新文件信息
    /// </summary>
    
    public class UpdateinfoParam : FenrizoParams
    {
        /// <summary>
        /// 自定义结构体
        /// </summary>
        private HMIUpdateParam _Updateinfo;
        /// <summary>
        /// Filled by readFile only when the header's ver is non-zero; otherwise it keeps its
        /// previous or default value.
        /// </summary>
        private HMIUpdateParam_GALNOTEC _Updateinfo_galnotec;

        /// <summary>
        /// 获取或设置信息
        /// </summary>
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
        /// 读取用的
        /// </summary>
        public override void readFile(string path)
        {
            try
            {
                byte[] bFullSystemContent = base.ReadFile(path);

                int iPos = 0;

                // On a failed check the method returns without touching the two body fields, but
                // _cldheadInfo already holds whatever the header parse produced.
                bool bl = base.ReadFenrizoHead(bFullSystemContent, out iPos);
                if (bl == false) return;

                //读取文件头部信息
                byte[] b = new byte[HMIUpdateParam.GetLength()];
                // Body offsets are fixed from the OBDAREXHead size (68), not taken from iPos, so a
                // CP-header file would be read as if its header were 68 bytes long.
                Array.Copy(bFullSystemContent, OBDAREXHead.GetLength(), b, 0, b.Length);
                // The copy above needs the data to reach byte 844. Shorter data throws before this
                // assignment, and the catch logs the error.
                _Updateinfo = new HMIUpdateParam();
                _Updateinfo = _Updateinfo.GetStruct(b);
                iPos += b.Length;

                // The extra block is read for any ver other than 0, the same rule WriteFile uses
                // when it writes the block.
                if (_cldheadInfo.ver != 0)
                {
                    b = new byte[HMIUpdateParam_GALNOTEC.GetLength()];
                    // The extra block starts at 64 + 780 = 844 and ends at byte 1160.
                    Array.Copy(bFullSystemContent, OBDAREXHead.GetLength() + HMIUpdateParam.GetLength(), b, 0, b.Length);
                    _Updateinfo_galnotec = new HMIUpdateParam_GALNOTEC();
                    _Updateinfo_galnotec = _Updateinfo_galnotec.GetStruct(b);

                    iPos += b.Length;
                }
            }
            catch (Exception error)
            {
                // Errors are logged and swallowed, so the caller cannot tell a failed read from a
                // successful one.
                NavioneError.SaveLog( "收藏", "配置信息", "读取配置信息出错",error);
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="path"></param>
        public override void  WriteFile(string path)
        {
            // Cleared first so that a second save does not append to the blocks from the first.
            _Packs.Clear();
            if (_cldheadInfo.ver == 0)
            {
                // verifyLength is set before the header is added, because _Packs.Add boxes a copy
                // of the struct and a later change would not reach the bytes. Example: ver 0 gives
                // 64 + 780 = 844, and any other ver gives 844 + 316 = 1160.
                _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam));
            }
            else
            {
                _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam)) + Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
            }
            _Packs.Add(_cldheadInfo);
            _Packs.Add(_Updateinfo);
            if (_cldheadInfo.ver != 0)
            {
                _Packs.Add(_Updateinfo_galnotec);
            }
            // b holds the header, body and optional block back to back, and is leng bytes long.
            byte[] b = makeToBytes();

            int leng = 0;
            if (_cldheadInfo.ver != 0)
            {
                // leng comes out to the same value just stored in verifyLength.
                leng = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo) + Marshal.SizeOf(_Updateinfo_galnotec);
            }
            else
            {
                leng = Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo);
            }
            // Hashes from byte 16 through the end of the body and then writes the 16 byte MD5 over
            // the verifyCode slot at offset 0, which is the same range ReadFenrizoHead checks.
            byte[] l = ComputeMD5(b, 16, leng - 16);

            Array.Copy(l, 0, b, 0, l.Length);

            // Saving happens on a background thread, so the file may not exist yet when WriteFile
            // returns.
            WriteAllBytes(path, b);
        }

        /// <summary>
        /// 继承方法，不支持
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="devid"></param>
        /// <param name="sn"></param>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public override string ToXML(string uid, string devid, string sn, string codeName)
        {
            // Callers going through FenrizoParams get NotSupportedException from both XML methods
            // on this type.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 继承方法，不支持
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool  AnalyticXML(string xml, out string msg)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 文件更新结构体
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HMIUpdateParam
        {
            /// <summary>
            /// Field order and sizes define the on-disk layout. With Pack=1 there is no padding and
            /// the struct marshals to 780 bytes. Each ByValTStr field holds at most SizeConst-1
            /// characters plus a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string navTime;	//上一次导航的时间
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string mapVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string sn;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string asn;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string allVersion;
            public int naviType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string outVersion;
            /// <summary>
            /// Int16 fields take 2 bytes each. Changing any field's type here shifts every later
            /// offset and no longer matches existing files.
            /// </summary>
            public Int16 width; //宽度
            public Int16 height; //高度
            public int baudRate;  //gps波特率
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string gpsPort;	//gps端口
            public int encryptID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string cardPath;	//卡片路径
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string innerPath;	//内存路径
            public int pid; //产品id
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string systemType; //系统类型
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string systemVersion; //系统版本
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string userAgent;	//导航系统的userAgent表示
            /// <summary>
            /// Unmarshals the first 780 bytes of b into a new struct; the instance it is called on
            /// is not used.
            /// </summary>
            public HMIUpdateParam GetStruct(byte[] b)
            {
                int structsize = Marshal.SizeOf(typeof(HMIUpdateParam));
                IntPtr buffer = Marshal.AllocHGlobal(structsize);
                Marshal.Copy(b, 0, buffer, structsize);
                HMIUpdateParam bi = (HMIUpdateParam)Marshal.PtrToStructure(buffer, typeof(HMIUpdateParam));
                Marshal.FreeHGlobal(buffer);
                return bi;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HMIUpdateParam));
            }
        }

        /// <summary>
        /// 文件更新结构体
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HMIUpdateParam_GALNOTEC
        {
            /// <summary>
            /// Extra block of eight fixed ANSI text fields, 20+20+20+32+32+64+64+64 = 316 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string navTime;	//上一次导航的时间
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
            /// <summary>
            /// Same copy-and-unmarshal step over the first 316 bytes of b.
            /// </summary>
            public HMIUpdateParam_GALNOTEC GetStruct(byte[] b)
            {
                int structsize = Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
                IntPtr buffer = Marshal.AllocHGlobal(structsize);
                Marshal.Copy(b, 0, buffer, structsize);
                HMIUpdateParam_GALNOTEC bi = (HMIUpdateParam_GALNOTEC)Marshal.PtrToStructure(buffer, typeof(HMIUpdateParam_GALNOTEC));
                Marshal.FreeHGlobal(buffer);
                return bi;
            }
            public static int GetLength()
            {
                return Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
            }
        }
    }
}
