using System.Collections;

namespace Fenrizo.Base.Model.OBDAREXShell
{
    #region "自编写定义事件参数"
    /// <summary>
    /// Raised to go to a module of the shell app by name.
    /// </summary>
    public delegate void EventGotoModule(string shellAppName, parameterEventArgs parameters);

    /// <summary>
    /// Events reported by app components; None is the last value.
    /// </summary>
    public enum EventName
    {
        /// <summary>
        /// “进入了导航一”
        /// </summary>
        InNavione = 0,
        /// <summary>
        /// 退出了导航一.
        /// </summary>
        OutNavione = 1,
        /// <summary>
        /// “导引装置发生变化”
        /// </summary>
        DeviceChange = 2,
        /// <summary>
        /// 登陆用户
        /// </summary>
        BindUser = 3,
        /// <summary>
        /// 解绑用户
        /// </summary>
        unBindUser = 4,
        /// <summary>
        /// 安装完成
        /// </summary>
        SteupOver = 5,
        /// <summary>
        /// 绑定对应设备
        /// </summary>
        BindNavione = 6,
        /// <summary>
        ///  解除绑定对应设别
        /// </summary>
        unBindNavione = 7,
        None = 8,
        LOGIN = 9,
        BIND = 10,
        DEVICELOGOUT = 11,
        SELFUPDATE = 12,
        DEVICEREFRESH = 13,
        EventName_Login = 14,
        EventName_LogOut = 15,
        升级地图 = 16,
        返回当前位置 = 17,
    }
    /// <summary>
    /// Carries the event, its parameters and a status.
    /// </summary>
    public delegate void EventComponentEvent(EventName EventName, Hashtable parameters, StatusInfo status);
    #endregion
}
