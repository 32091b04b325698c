/*
 * Defines AsnInfo, a header struct laid out sequentially with 1-byte packing so its fields sit
 * back to back with no padding, and converts it to and from byte arrays through unmanaged memory.
 * GetStruct reads only the first Marshal.SizeOf bytes of the array, and ToBytes produces exactly
 * that many.
 */
using System;
using System.Runtime.InteropServices;


namespace Fenrizo.Base.FileOperation.ParaInfo
{
    public static class NaviInfoFactory<T>
    {
    }

    /// <summary>
    /// 年PAK包的头结构,Asn文件？
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]//序列化
    public struct AsnInfo
    {
        /// <summary>
        /// 36 标识
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public String strFlag;//标识

        public int Reserver; //保留字段 可不填0
        public int FileSize; //asn文件大小
        public int FileVersion;// 2014070101是2014年 2014年 7月 1号 01版本

        public int iLiCheckVer; // 如果导入了灵犀数据包，则这个用于

        public UInt16 asnlen;    //asn后面包含的汉字长度

        public AsnInfo GetStruct(byte[] b)
        {
            // With the default ANSI character set the size is 36 bytes of flag text, four ints of
            // 4 bytes and a 2-byte UInt16: 36 + 16 + 2 = 54 bytes. An array shorter than that
            // makes Marshal.Copy throw.
            Int32 size = Marshal.SizeOf(typeof(AsnInfo));
            IntPtr allocIntPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(b, 0, allocIntPtr, size);
            AsnInfo info = (AsnInfo)Marshal.PtrToStructure(allocIntPtr, typeof(AsnInfo));
            Marshal.FreeHGlobal(allocIntPtr);
            return info;
        }

        public byte[] ToBytes(AsnInfo item)
        {
            int size = Marshal.SizeOf(typeof(AsnInfo));
            byte[] buffer = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(item, structPtr, false);
            Marshal.Copy(structPtr, buffer, 0, size);
            Marshal.FreeHGlobal(structPtr);
            return buffer;

        }
    }
}
