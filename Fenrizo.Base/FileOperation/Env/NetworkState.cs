/*
 * Declares the NetworkAvailableChangeEvent delegate, which passes only a NetworkEventArgs and no
 * sender, plus enums for the Windows version and a three-level network state numbered 0 to 2.
 */
using System;

namespace Fenrizo.Base.FileOperation.Env
{
    /// <summary>
    /// 网络连接改变事件；
    /// </summary>
    /// <param name="e">网络信息参数</param>
    public delegate void NetworkAvailableChangeEvent(NetworkEventArgs e);

    #region "Operating Systems Enum 操作系统信息"
    /// <summary>
    /// OS System
    /// </summary>
    public enum OSSystemState
    {
        Win95,
        Win98,
        WinMe,
        WinNT35,
        WinNT40,
        Win2000,
        Win2003,
        WinXp,
        WinVista,
        Win7,
        Win8,
        /// <summary>
        /// Win95 through Win8 take the implicit values 0 to 10, and this member is pinned to 25, so
        /// members added after Win8 continue from 11 without colliding with it.
        /// </summary>
        空 = 25
    }
    #endregion


    /// <summary>
    /// 网络状态
    /// </summary>
    public enum NetState
    {
        断网 = 0,
        无网络访问 = 1,
        网络访问 = 2
    }
}
