/*
 * FileSizeUnit runs from Bytes (0) up to YB (8), one step per thousand-fold unit, followed by one
 * extra member valued 9.
 */
using Fenrizo.Base.FileOperation.Model;

namespace Fenrizo.Base.FileOperation.Util
{
    /// <summary>
    /// 容量大小的显示单位;
    /// </summary>
    public enum FileSizeUnit
    {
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
}
