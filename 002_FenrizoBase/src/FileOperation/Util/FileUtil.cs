using Fenrizo.Base.FileOperation.Model;

namespace Fenrizo.Base.FileOperation.Util
{
    /// <summary>
    /// 磁盘信息结构.包括磁盘名称，磁盘空间总大小，已用空间大小等
    /// </summary>
    public struct DiskInfo
    {
        /// <summary>
        /// Free space, total size and total free space are counted in bytes.
        /// </summary>
        public long FreeBytesAvailable;
        public long TotalBytes;
        public long TotalFreeBytes;
        public string DiskName;
    }

    /// <summary>
    /// 容量大小的显示单位;
    /// </summary>
    public enum FileSizeUnit
    {
        /// <summary>
        /// Size units in ascending order of 1024 steps; the last member marks an invalid unit.
        /// </summary>
        Bytes,
        KB,
        MB,
        GB,
        TB,
        PB,
        EB,
        ZB,
        YB,
        错误
    }

    /// <summary>
    /// 错误级别
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// Lower value means higher urgency.
        /// </summary>
        A_Urgent = 0,
        B_VeryHigh = 1,
        C_High = 2,
        D_Medium = 3,
        E_Low = 4,
        F_Debug = 5
    }
}
