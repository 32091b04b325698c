/*
 * Declares delegate types for navigation callbacks and for device state and device count
 * notifications; they carry no logic or state, so handlers need only match the signatures.
 */
using System.IO.Ports;
using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Core;
using GarsaVex.NaviOneDetector;
using GarsaVex.Navione;

using GarsaVex.NetWork;
using Fenrizo.Base.Update;
using Fenrizo.Base.Model.Enums;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation.Operation;
namespace Fenrizo.Navione.Update
{
    /// <summary>
    /// DelegateNavigateHandler and NavigateHandler have the same signature but are distinct types,
    /// so a method group converts to either, while an instance of one cannot be assigned to the
    /// other without wrapping.
    /// </summary>
    public delegate void DelegateNavigateHandler(string url);

    /// <summary>
    /// 应用程序导航处理函数
    /// </summary>
    /// <param name="url"></param>
    public delegate void NavigateHandler(string url);

    /// <summary>
    /// 设备状态改变事件
    /// </summary>
    /// <param name="deivceID"></param>
    /// <param name="deviceState"></param>
    public delegate void EventDeviceStateChange(int deivceID, string deviceState);

    /// <summary>
    /// 设备个数改变
    /// </summary>
    /// <param name="deivceCount"></param>
    public delegate void EventDeviceCountChange(int deivceCount);
    
}
