/*
 * Hosts the device web page and turns core events into upgrade work. Detector events are handled
 * on the UI thread: they change the linked device and point the page at it. LinkUnit keeps
 * CoreManager.LinkNavione and _UpdateParameters.DevItem in step, and _UpdateParameters also feeds
 * every page URL. When the page signals Start, the service package for that device is fetched, its
 * tasks are sorted and queued into a new TaskManager, and the manager is started. CoreManager
 * subscriptions are dropped when the form is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Fenrizo.Base.Core;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Operation;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Model.Enums;
using Fenrizo.Base.Model.OBDAREXShell;
using Fenrizo.Base.Update;
using Fenrizo.Base.Update.Task;
using GarsaVex.NaviOneDetector;
using Newtonsoft.Json;

namespace Fenrizo.Navione.Update
{
    /// <summary>
    /// 我的设备（原厂设备）：显示设备页面（AppNavi的frmWeb），把页面的命令转给主窗体，页面开始升级时执行升级任务
    /// </summary>
    public class frmDevice : Form
    {
        private readonly AppNavi.UIControl.frmWeb web = new AppNavi.UIControl.frmWeb();
        /// <summary>
        /// Replaced on each accepted start; while one is running, further start signals are
        /// ignored.
        /// </summary>
        private TaskManager _TaskManager;

        /// <summary>
        /// Read by UpdateUrlFactory for every request, so the device id and item must be set before
        /// navigating.
        /// </summary>
        public UpdateTransferParameters _UpdateParameters = new UpdateTransferParameters();

        public event EventGotoModule onGotoModule;
        public event EventComponentEvent onComponentEvent;

        public frmDevice()
        {
            FormBorderStyle = FormBorderStyle.None;
            web.Dock = DockStyle.Fill;
            Controls.Add(web);
            CoreManager.Instance.OnLoginExit += CoreManager_OnLoginExit;
            CoreManager.Instance.OnDocumentCompleted += CoreManager_OnDocumentCompleted;
            CoreManager.Instance.OnDeviceChange += CoreManager_OnDeviceChange;
            CoreManager.Instance.OnDeviceShift += CoreManager_OnDeviceShift;
            // The handlers hold this form, so they are removed on dispose to keep the shared
            // CoreManager from calling into a disposed form.
            Disposed += (s, e) =>
            {
                CoreManager.Instance.OnLoginExit -= CoreManager_OnLoginExit;
                CoreManager.Instance.OnDocumentCompleted -= CoreManager_OnDocumentCompleted;
                CoreManager.Instance.OnDeviceChange -= CoreManager_OnDeviceChange;
                CoreManager.Instance.OnDeviceShift -= CoreManager_OnDeviceShift;
            };
        }

        /// <summary>
        /// 设备连接变化（检测线程）：在窗口线程上处理。接入的设备成为连接设备，页面转到该设备；
        /// 拔出或无设备时清除连接设备；多台设备或换了设备时选择要连接的设备
        /// </summary>
        private void CoreManager_OnDeviceChange(object sender, DeviceStateChangeEventArgs e)
        {
            // BeginInvoke needs a window handle, so events that arrive before the form has one are
            // dropped.
            if (!IsHandleCreated) return;
            BeginInvoke(new MethodInvoker(delegate
            {
                switch (e.DeviceState)
                {
                    case EnumDeviceState.Multiple:
                    case EnumDeviceState.DeviceChanged:
                        // Modal on the top-level window; this UI-thread callback waits until the
                        // dialog closes.
                        using (AppNavi.UIForm.formSelDevice select = new AppNavi.UIForm.formSelDevice())
                            select.ShowDialog(TopLevelControl);
                        break;
                    case EnumDeviceState.Outed:
                    case EnumDeviceState.DisConnect:
                        CoreManager.LinkNavione = null;
                        break;
                    // Offline keeps the current linked device.
                    case EnumDeviceState.Offline:
                        break;
                    default:
                        // 设备在连接期间每次检测都会再报告一次：只在连接的设备变了时转到它
                        if (CoreManager.LinkNavione != null && CoreManager.LinkNavione.SN == e.LinkNaviOne.SN) break;
                        LinkUnit(e.LinkNaviOne);
                        // The event name is passed along, but the page is shown with status None
                        // for the new device id.
                        InNavione(EventName.InNavione, e.LinkNaviOne.DevId);
                        break;
                }
            }));
        }

        /// <summary>
        /// 选择了设备（formSelDevice）：该设备成为连接设备和页面的设备，刷新页面，页面据设备转移开始升级
        /// </summary>
        private void CoreManager_OnDeviceShift(NavioneInfo linkInfo, bool isValidate)
        {
            LinkUnit(linkInfo);
            _UpdateParameters.linkDeviceId = linkInfo.DevId;
            // Cleared again when a start is accepted.
            CoreManager.IsDeviceShift = true;
            web.RefreshWeb();
        }

        private void LinkUnit(NavioneInfo navi)
        {
            CoreManager.LinkNavione = navi;
            _UpdateParameters.DevItem = navi;
        }

        /// <summary>
        /// 页面开始升级：取服务端该设备订单的下载服务包，按任务序号排入升级任务并执行；
        /// 解压排在“解压中”通知之后，拷贝（及安装程序）排在“拷贝中”通知之后
        /// </summary>
        private void CoreManager_OnDocumentCompleted(EnumUpdateUrlType flag)
        {
            NavioneInfo navi = _UpdateParameters.DevItem;
            // Only Start is handled, and only with a device and no running manager, so repeated
            // start signals do not queue a second run.
            if (flag != EnumUpdateUrlType.Start || navi == null || (_TaskManager != null && _TaskManager.IsRunning)) return;
            TaskService service = null;
            try
            {
                // Request and parse failures are logged and end at the null check below.
                service = JsonConvert.DeserializeObject<TaskService>(OBDAREXMethod.getHtmlInfo(UpdateUrlFactory.Instance.GetReqURL(_UpdateParameters, EnumSetupStatus.Start)));
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            if (service == null) return;
            // 订单的设备：下载完成（1005）后等它接入；设备转移已用于这次开始
            CoreManager.LinkNavione = CoreManager.UpLinkNavione = navi;
            CoreManager.IsDeviceShift = false;
            // Trailing separators are trimmed first, because Path.GetFileName of "D:\Navi\"
            // returns an empty string, while after trimming it gives "Navi".
            string naviPathPath = Path.GetFileName(navi.NaviPath.TrimEnd('\\', '/'));
            // Temporary files are kept per device under a folder named by its serial number.
            string tempPath = Path.Combine(FileLog.TempPath, navi.SN);
            bool bttoHttp = service.bttohttp == 1;
            _TaskManager = new TaskManager();
            TaskCommon common = new TaskCommon(_TaskManager, navi.NaviPath, service, this, tempPath, naviPathPath);
            List<TaskBase> tasks = new List<TaskBase>();
            tasks.AddRange(service.TaskCheck);
            tasks.AddRange(service.TaskStatusNotice);
            tasks.AddRange(service.TaskDownBatch);
            tasks.AddRange(service.TaskDownBT);
            tasks.AddRange(service.TaskAppHttp);
            // The five lists are merged unordered; TaskSort alone decides the run order of checks,
            // notices and downloads.
            tasks.Sort(new TaskSort());
            foreach (TaskBase task in tasks)
            {
                // Items of the four other lists match these checks; everything else reaches the
                // final branch and is cast to TaskStatusNoticeModel.
                if (task is TaskCheckModel)
                    common.TaskCheck(task, service.AreaCode, service.ChangeCard, DataConvetUtil.TryParseDoble(service.NeedSize, 0), naviPathPath, service.OrderID, tempPath, service.VerCode, this);
                else if (task is TaskDownBatchModel)
                    common.TaskDownBatch(task, tempPath, service.OrderID, service.VerName, naviPathPath, bttoHttp, service.lowspeedtime, service.lowspeed);
                else if (task is TaskDownBTModel)
                    common.TaskDownBT(task, service.OrderID, service.VerCode, bttoHttp, service.lowspeedtime, service.lowspeed);
                else if (task is TaskAppHttpModel)
                    common.TaskDownHttp(task, service.OrderID, service.VerCode, bttoHttp);
                else
                {
                    // The notice is queued before its follow-up tasks, so unzip or copy runs after
                    // it.
                    common.TaskStatusNotice(task);
                    EnumSetupStatus status = ((TaskStatusNoticeModel)task).Status;
                    if (status == EnumSetupStatus.Compressing)
                        foreach (ZipTaskModel zip in common.zipList) common.TaskZip(zip.FilePath, tempPath, "解压" + Path.GetFileName(zip.FilePath));
                    if (status == EnumSetupStatus.Copying)
                    {
                        // Android devices get their own copy routine; otherwise the folder named
                        // after NaviPath inside tempPath is copied into NaviPath.
                        if (navi.IsAndorid)
                            common.TaskCopyAndroid(service.OnlyAPP, tempPath, false, "拷贝到设备");
                        else
                            common.TaskCopyWinCE(Path.Combine(tempPath, naviPathPath), navi.NaviPath, "拷贝到设备");
                        // APK install is queued only after a copy, so a package without a Copying
                        // notice installs nothing.
                        if (service.isAPK)
                            common.TaskInstallAPK(tempPath, "安装程序", service.naviName);
                    }
                }
            }
            // Queuing only builds the list; no task runs until Start.
            _TaskManager.Start();
        }

        /// <summary>
        /// 页面要求重新登录：请主窗体打开登录窗口
        /// </summary>
        private void CoreManager_OnLoginExit(bool reLogin)
        {
            // The login module is opened with Source as its only parameter.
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
            // The URL reads _UpdateParameters, so the id is set first.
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
            // Does nothing before the first start.
            if (_TaskManager != null) _TaskManager.Stop();
        }
    }
}
