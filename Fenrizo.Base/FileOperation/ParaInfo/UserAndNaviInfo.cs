/*
 * Reads and writes a fixed-layout binary config made of an 82-byte user block followed by 284-byte
 * navigation slots, at most 20 of them in the written form. ReadCFGInfo loads a whole file into a
 * new UserAndNaviInfo and decodes the blocks through the nested structs' GetStruct methods.
 * GetBytesByNaviInfo goes the other way through StructToBytes into a 5764-byte image. The static
 * naviCount is overwritten by each read and is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    public class UserAndNaviInfo
    {
        private List<StructMyNaviInfo> m_NaviInfo;
        public List<StructMyNaviInfo> NaviInfo
        {
            get { return m_NaviInfo; }
            set { m_NaviInfo = value; }

        }
        public string username;
        public string password;
        public string easyLogin;

        /// <summary>
        /// Static, so each ReadCFGInfo call overwrites the value seen by every instance; the read
        /// loop does not use it as its bound.
        /// </summary>
        public static int naviCount = 0;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable]
        public struct StructUserInfo
        {
            public int strCount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
            public string strEasyLogin;

            /// <summary>
            /// Decodes from the start of b using the struct's marshalled size; the instance it is
            /// called on only serves as a receiver.
            /// </summary>
            public StructUserInfo GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(StructUserInfo));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);

                StructUserInfo ed = (StructUserInfo)Marshal.PtrToStructure(buffer, typeof(StructUserInfo));
                Marshal.FreeHGlobal(buffer);

                return ed;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable]
        public struct StructMyNaviInfo
        {
            public int strID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strNaviName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strNaviInfo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strBackTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strRestoreTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strUpdateBackTime;

            /// <summary>
            /// ReadCFGInfo passes a 284-byte slot, and only the struct's marshalled size is read
            /// from the front of it.
            /// </summary>
            public StructMyNaviInfo GetStruct(byte[] b)
            {
                int size = Marshal.SizeOf(typeof(StructMyNaviInfo));
                IntPtr buffer = Marshal.AllocHGlobal(size);
                Marshal.Copy(b, 0, buffer, size);

                StructMyNaviInfo ed = (StructMyNaviInfo)Marshal.PtrToStructure(buffer, typeof(StructMyNaviInfo));
                Marshal.FreeHGlobal(buffer);

                return ed;
            }
        }

        /// <summary>
        /// Builds the 5764-byte image: the user block in bytes 0 to 81, then 20 slots of 284 bytes
        /// (5680 bytes) from offset 82. Only item's list is used, not this instance's; records past
        /// the twentieth are dropped and unused slots stay zero. Any exception, including a null
        /// NaviInfo list on item, is logged and gives null.
        /// </summary>
        public byte[] GetBytesByNaviInfo(UserAndNaviInfo item, StructUserInfo user)
        {
            try
            {
                byte[] naviV1 = new byte[5764];
                byte[] userBytes = new byte[82];
                userBytes = StructToBytes(user, 82);
                Array.Copy(userBytes, 0, naviV1, 0, userBytes.Length);

                byte[] naviBytes = new byte[5680];
                byte[] naviBytes1 = new byte[284];
                for (int i = 0; i < item.m_NaviInfo.Count; i++)
                {
                    if (i > 19)
                        break;
                    naviBytes1 = StructToBytes(item.m_NaviInfo.ToArray()[i], 284);
                    // Record i ends up at 82 + 284 × i in the final image; for example, i = 2
                    // starts at byte 650.
                    Array.Copy(naviBytes1, 0, naviBytes, 284 * i, naviBytes1.Length);
                }
                Array.Copy(naviBytes, 0, naviV1, 82, naviBytes.Length);
                return naviV1;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog("MyNaviInfo.cs->GetBytesByNaviInfo", "示例导航", "读取设备信息出错", ex);
                return null;
            }
        }

        /// <summary>
        /// Fills and returns a new instance rather than this one; on any failure, such as a file
        /// shorter than the blocks it claims, the error is logged and null is returned.
        /// </summary>
        public UserAndNaviInfo ReadCFGInfo(string File)
        {
            UserAndNaviInfo u = new UserAndNaviInfo();
            try
            {
                FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                byte[] buffer = br.ReadBytes((int)fs.Length);
                #region user info

                StructUserInfo userInfo = new StructUserInfo();
                byte[] v1Userbytes = new byte[82];
                Array.Copy(buffer, 0, v1Userbytes, 0, v1Userbytes.Length);
                u.easyLogin = userInfo.GetStruct(v1Userbytes).strEasyLogin;
                // naviCount is set from the user block even if a later step fails.
                naviCount = userInfo.GetStruct(v1Userbytes).strCount;
                #endregion

                // 开始读取82个字节之后的导航信息
                #region navi info
                int offsetReadLen = 82;//82

                byte[] bytes = new byte[284];

                u.NaviInfo = new List<StructMyNaviInfo>();

                // The loop bound is the sum of the first two bytes of the file, not naviCount; for
                // example, bytes 3 and 0 allow up to three records starting at 82, 366 and 650.
                for (int i = 0; i < (Convert.ToInt32(buffer[0]) + Convert.ToInt32(buffer[1])); i++)
                {

                    bytes = new byte[284];
                    Array.Copy(buffer, offsetReadLen, bytes, 0, 284);
                    StructMyNaviInfo nvi = new StructMyNaviInfo();
                    nvi = nvi.GetStruct(bytes);
                    offsetReadLen = offsetReadLen + 284;
                    // An empty name ends the list early, so zero-filled slots are not returned as
                    // records.
                    if (nvi.strNaviName == "")
                        break;
                    u.NaviInfo.Add(nvi);
                }

                fs.Close();
                br.Close();
                #endregion
            }
            catch (System.Exception ex)
            {
                FileLog.SaveLog("MyNaviInfo.cs->ReadCFGInfo", "示例导航", "读取设备信息出错", ex);
                return null;
            }
            return u;
        }

        /// <summary>
        /// Marshals obj into a size-byte unmanaged buffer and copies size bytes back, so the
        /// caller, not the struct, decides the slot length (82 or 284).
        /// </summary>
        private byte[] StructToBytes(object obj, int size)
        {
            byte[] bytes = new byte[size];
            IntPtr structPointer = Marshal.AllocHGlobal(size);
            // false because the newly allocated buffer holds no earlier structure whose contents
            // would need freeing first.
            Marshal.StructureToPtr(obj, structPointer, false);
            Marshal.Copy(structPointer, bytes, 0, size);
            Marshal.FreeHGlobal(structPointer);
            return bytes;
        }

       
    }
}
