/*
 * Maps a packed byte layout onto a struct. With Pack = 1 the fields take 4+4+1+4+4+4+2 = 23 bytes
 * with no padding. GetStruct pins a byte array and copies its first 23 bytes into a new instance.
 */
using System;
using System.Runtime.InteropServices;

namespace GarsaVex.ADB
{
    /// <summary>
    /// 导航降级数据（设备文件 tflash/NaviUpdata/NaviUpdataParams.obdarex 的前23字节）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NaviUpdataParams
    {
        /// <summary>当前升级信息条数</summary>
        public int count;
        /// <summary>第一条升级版本所占空间的大小</summary>
        public int size;
        /// <summary>当前下载进度，0--100</summary>
        public byte progress;
        /// <summary>当前下载偏移ID</summary>
        public int id;
        /// <summary>当前下载偏移的大小</summary>
        public int psize;
        /// <summary>升级版本描述信息的长度</summary>
        public int length;
        /// <summary>
        /// A fixed two-byte array marshalled inline, bringing the total to 23 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserve;

        public NaviUpdataParams GetStruct(byte[] bytes)
        {
            // Pinning stops the array from moving while its address is read, and Free in finally
            // releases the pin even if marshalling throws; the array needs at least 23 bytes.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (NaviUpdataParams)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(NaviUpdataParams));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
