/*
 * Holds the detection states and the notice kinds that detector events carry; Add and Remove mark
 * attach and detach, and Multi marks more than one Android unit.
 */
namespace GarsaVex.NaviOneDetector
{
    /// <summary>
    /// NaviOne检测状态
    /// </summary>
    public enum CheckNavioneState
    {
        IsNaviOne = 0,
        IsNewNaviOne = 1,
        IsValidNaviOne = 2,
        IsNonNaviOne = 3,
        IsMutiNaviOne = 4
    }

    /// <summary>
    /// 通知类型
    /// </summary>
    public enum NotfiyType
    {
        Add = 0,
        Remove = 1,
        Offline = 2,
        Multi = 3,
        // CoreManager 读取的名称
        Changed = Add,
        /// <summary>
        /// Outing and OffLine share Remove's and Offline's values, so they compare equal to them.
        /// </summary>
        Outing = Remove,
        OffLine = Offline,
        NoConectedDevice = 4
    }
}
