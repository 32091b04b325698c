/*
 * Maps fixed binary records read from device files onto structs by copying bytes straight into
 * their packed, sequential layout. Each GetStruct ignores its own instance and returns a new value
 * built by Bytes.ToStruct from the start of the array.
 */
using System;
using System.Runtime.InteropServices;

namespace GarsaVex.Navione
{
    /// <summary>
    /// 设备号文件 tflash/deviceId.dll：类型（0 K530，1 D630，2 H650）与设备唯一号，24或27字节
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceIdInfo
    {
        /// <summary>
        /// With Pack = 1 the record is read as 27 bytes: 4 for type in the machine's byte order,
        /// then 23 for tNO.
        /// </summary>
        public int type;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 23)]
        public string tNO;

        public DeviceIdInfo GetStruct(byte[] b)
        {
            return (DeviceIdInfo)Bytes.ToStruct(b, typeof(DeviceIdInfo));
        }
    }

    /// <summary>
    /// 专题信息（NAVISUB.OBDAREX）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SubjectInfo
    {
        public int ExistsSubject;
        public int SubjectFileVer;
        public int SubjectDate;

        public SubjectInfo GetStruct(byte[] b)
        {
            return (SubjectInfo)Bytes.ToStruct(b, typeof(SubjectInfo));
        }
    }

    internal static class Bytes
    {
        public static object ToStruct(byte[] b, Type type)
        {
            // Pinning stops the garbage collector from moving the array while its address is read,
            // and the finally releases the pin even when marshaling throws.
            GCHandle handle = GCHandle.Alloc(b, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
