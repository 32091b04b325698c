using System;
using System.Collections;
using System.Windows.Forms;
using Fenrizo.Base.Core;
using Fenrizo.Base.Model.Enums;
using Fenrizo.Base.Model.OBDAREXShell;
using Fenrizo.Base.Update;
using Fenrizo.Base.Update.Task;

namespace Fenrizo.Navione.Update
{
    /// <summary>
    /// 我的设备（原厂设备）：显示设备页面（AppNavi的frmWeb），把页面的命令转给主窗体
    /// </summary>
    public class frmDevice : Form
    {
        private readonly AppNavi.UIControl.frmWeb web = new AppNavi.UIControl.frmWeb();
        private TaskManager _TaskManager;

        public UpdateTransferParameters _UpdateParameters = new UpdateTransferParameters();

        public event EventGotoModule onGotoModule;
        public event EventComponentEvent onComponentEvent;

        public frmDevice()
        {
            FormBorderStyle = FormBorderStyle.None;
            web.Dock = DockStyle.Fill;
            Controls.Add(web);
            CoreManager.Instance.OnLoginExit += CoreManager_OnLoginExit;
            Disposed += (s, e) => CoreManager.Instance.OnLoginExit -= CoreManager_OnLoginExit;
        }

        /// <summary>
        /// 页面要求重新登录：请主窗体打开登录窗口
        /// </summary>
        private void CoreManager_OnLoginExit(bool reLogin)
        {
            Hashtable h = new Hashtable();
            h.Add("Source", "shellFenrizoDevice");
            if (onGotoModule != null) onGotoModule("Login", new parameterEventArgs(false, h));
        }

        /// <summary>
        /// 设备接入或拔出：显示该设备的页面
        /// </summary>
        public void InNavione(EventName eventName, int deviceId)
        {
            _UpdateParameters.linkDeviceId = deviceId;
            RefreshWeb(EnumSetupStatus.None);
        }

        /// <summary>
        /// 显示升级状态对应的页面
        /// </summary>
        public void RefreshWeb(EnumSetupStatus status)
        {
            web.NavigateUrl(UpdateUrlFactory.Instance.GetReqURL(_UpdateParameters, status));
        }

        /// <summary>
        /// 停止正在执行的升级任务
        /// </summary>
        public void StopAllTask()
        {
            if (_TaskManager != null) _TaskManager.Stop();
        }
    }
}
