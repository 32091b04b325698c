/*
 * Builds typed report records from the machine environment, the current user and the linked
 * device, and hands each one to the ReportMessageManange queue. The PutToMessage overloads differ
 * only in parameter types, so the argument types decide which record is produced. For example,
 * PutToMessage(1, "x") picks the (int, string) startup overload, and PutToMessage(1, 0) picks the
 * run-state overload with remark left null. PutToMessage(1.5, "x") picks the speed-detail
 * overload. Start, Stop, TimelySendReport and SendQueueCount pass straight through to the same
 * queue manager, which holds all the shared sending state.
 */
using System;
using Fenrizo.Base.FileOperation.Env;
using Fenrizo.Base.FileOperation.Enums;
using GarsaVex.NetWork;
using GarsaVex.NaviOneDetector;


namespace Fenrizo.Base.Core
{
    /// <summary>
    /// 报表汇报统计使用
    /// </summary>
    public static class ReportManager
    {
        #region Private Values

        /// <summary>
        /// Resolved once, when the class is first touched, and reused by every startup report
        /// afterwards, so later network changes are not reflected in the IP, city or net type sent.
        /// </summary>
        static IPAddress ipAddress = NetUtil.GetIP();
        #endregion

        #region Public fields

        /// <summary>
        /// Keeps no count of its own; the value is read live from the queue manager on each access.
        /// </summary>
        public static int SendQueueCount
        {
            get
            {
                return ReportMessageManange.SendQueueCount;
            }
        }

        #endregion

        #region Public Fuctions

        /// <summary>
        /// 上报启动环境
        /// </summary>
        public static void PutToMessage(int type, string remark)
        {
            // Numeric arguments are stored as strings, so type 3 is sent as "3".
            NaviSetupInfo setupInfo = new NaviSetupInfo();
            
            setupInfo.Mac = AppEnvironment.MacAddressStr;
            setupInfo.IP = ipAddress.ip;
            setupInfo.OSVersion = AppEnvironment.OSSystemState.ToString();
            setupInfo.Type = type.ToString();
            setupInfo.City = ipAddress.city;
            setupInfo.NetType = ipAddress.nettype;
            setupInfo.DotNetVersion = AppEnvironment.DotNetVersion;
            setupInfo.ManchineName = AppEnvironment.ManchineName;
            setupInfo.Remark = remark;


            ReportMessageManange.PutToQueue(setupInfo);
        }



        /// <summary>
        /// 上报运行状态信息
        /// IsRun 启动状态（0-停止，1-启动）
        /// CurrentState 当前状态（0-待机，1-下载，2-更新等）
        /// </summary>
        public static void PutToMessage(int IsRun, int CurrentState, string remark = null)
        {
            // Login state is judged from a non-empty ukey, not from uid, and CoreManager.CurrUser
            // must already be set. When no one is logged in, uid and username go out as empty
            // strings rather than null.
            bool isLogin = !string.IsNullOrEmpty(CoreManager.CurrUser.ukey);
            string uid = "";
            string username = "";
            if (isLogin)
            {
                uid = CoreManager.CurrUser.uid;
                username = CoreManager.CurrUser.username;
            }

            NaviRunInfo naviRunInfo = new NaviRunInfo();
            naviRunInfo.IsRun = IsRun;
            naviRunInfo.Mac = AppEnvironment.MacAddressStr;
            naviRunInfo.Remark = remark;
            naviRunInfo.CurrentState = CurrentState;
            // The record carries login state as an integer flag, 1 or 0, rather than a bool.
            naviRunInfo.IsLogin = isLogin ? 1 : 0;
            naviRunInfo.UID = uid;
            naviRunInfo.UserName = username;
            ReportMessageManange.PutToQueue(naviRunInfo);
        }

        /// <summary>
        /// 上报发生异常信息
        /// </summary>
        public static void PutToMessage(NavieErorErrorEnum errorCode, NavieErorOperationEnum operationCode, string remark = null)
        {
            NaviErrorInfo naviErrorInfo = new NaviErrorInfo();

            naviErrorInfo.Mac = AppEnvironment.MacAddressStr;
            // Enum members are sent as their underlying numbers in string form, so a member whose
            // value is 12 becomes "12"; renaming members leaves the report unchanged, but
            // renumbering them changes it.
            naviErrorInfo.ErrorCode = ((int)errorCode).ToString();
            naviErrorInfo.OperationCode = ((int)operationCode).ToString();
            naviErrorInfo.Remark = remark;
            ReportMessageManange.PutToQueue(naviErrorInfo);
        }

        //1002 用户操作统计表
        public static void PutToMessage(UserOpstatFunctionEnum functionCode, UserOpstatModuleEnum moduleCode, string remark = null)
        {
            UserOpstatInfo info = new UserOpstatInfo();
            info.Mac = AppEnvironment.MacAddressStr;
            // Unlike the run-state overload, the uid is copied without checking ukey, so whatever
            // CurrUser holds is reported.
            info.UID = CoreManager.CurrUser.uid;
            info.Remark = remark;
            info.FunctionCode = ((int)functionCode).ToString();
            // The method type is always reported as Click, whatever the caller did.
            info.MethodType = ((int)UserOpstatMethodEnum.Click).ToString();
            info.ModuleCode = ((int)moduleCode).ToString();

            ReportMessageManange.PutToQueue(info);
        }



        /// <summary>
        /// 上报任务失败计数表
        /// </summary>
        public static void PutToMessage(TaskErrorErrorEnum errorCode,TaskErrorOperationEnum operationCode, string remark = null)
        {
            // When no device is linked, a freshly constructed NavioneInfo is used instead, so
            // DevId and SN carry that object's default values rather than failing.
            NavioneInfo navioneInfo = CoreManager.LinkNavione != null ? CoreManager.LinkNavione : new NavioneInfo();
            TaskErrorInfo info = new TaskErrorInfo();
            info.Mac = AppEnvironment.MacAddressStr;
            info.DeviceID = navioneInfo.DevId.ToString();
            info.SN = navioneInfo.SN;
            info.UID = CoreManager.CurrUser.uid;
            info.Remark = remark;
            info.ErrorCode = ((int)errorCode).ToString();
            info.OperationCode = ((int)operationCode).ToString();

            ReportMessageManange.PutToQueue(info);
        }

        /// <summary>
        /// 上报任务失败明细表
        /// </summary>
        public static void PutToMessage(Fenrizo.Base.FileOperation.Model.ErrorDetail errorDetail,
            TaskErrorDetailBusinessEnum businessCode,TaskErrorDetailOperationEnum operationCode, string remark = null)
        {
           
            // A null detail is swapped for an empty one so the field copies below can run; the
            // record then reports that object's default sizes, URLs and progress.
            if (errorDetail == null)
                errorDetail = new Fenrizo.Base.FileOperation.Model.ErrorDetail();
            NavioneInfo navioneInfo = CoreManager.LinkNavione != null ? CoreManager.LinkNavione : new NavioneInfo();

            TaskErrorDetail info = new TaskErrorDetail();
            info.UID = CoreManager.CurrUser.uid;
            info.DeviceID = navioneInfo.DevId.ToString();
            info.Mac = AppEnvironment.MacAddressStr;
            info.SN = navioneInfo.SN;
            info.BusinessCode = ((int)businessCode).ToString();
            info.OperationCode = ((int)operationCode).ToString();
            info.DoneSize = errorDetail.DoneSize;
            info.FileSize = errorDetail.FileSize;
            info.LocalURL = errorDetail.LocalURL;
            info.Progress = errorDetail.Progress;
            info.Remark = remark;
            info.SourceURL = errorDetail.SourceURL;
            info.Speed = errorDetail.Speed;
            info.State = errorDetail.State;
            info.TaskKey = errorDetail.TaskKey;
            info.UpdateVersion = errorDetail.UpdateVersion;
            ReportMessageManange.PutToQueue(info);
        }

        /// <summary>
        /// 增加上报 速度
        /// 1005 速度统计列表
        /// </summary>
        public static void PutToMessage(double MaxValue, double MinValue, double AvgValue, string OrderNo, string remark = null)
        {
            // The three statistics are copied as given, with no check that the minimum, average
            // and maximum are in order.
            Download_Speed ds = new Download_Speed();
            ds.Remark = remark;
            ds.Mac = AppEnvironment.MacAddressStr;
            ds.OrderNo = OrderNo;
            ds.AvgValue = AvgValue;
            ds.MaxValue = MaxValue;
            ds.MinValue = MinValue;
            ReportMessageManange.PutToQueue(ds);
        }
     

        /// <summary>
        /// 1006 速度明细统计表
        /// </summary>
        public static void PutToMessage(double Speed, string OrderNo, string remark = null)
        {
            // One record is queued per call, so each speed sample becomes its own report row tied
            // to the order number.
            Download_Speed_Detail ds = new Download_Speed_Detail();
            ds.Mac = AppEnvironment.MacAddressStr;
            ds.OrderNO = OrderNo;
            ds.Speed = Speed;
            ds.Remark = remark;
            ReportMessageManange.PutToQueue(ds);
        }



        /// <summary>
        /// 1007 APK升级记录表
        /// </summary>
        public static void PutToMessage(string content, string OrderNo, string remark = null)
        {
            // The update content is queued as a single string field, together with the order
            // number and MAC address.
            Updatelog ds = new Updatelog();
            ds.Mac = AppEnvironment.MacAddressStr;
            ds.OrderNO = OrderNo;
            ds.Content = content;
            ds.Remark = remark;
            ReportMessageManange.PutToQueue(ds);
        }

         
        /// <summary>
        /// 启动服务
        /// </summary>
        public static void Start()
        {
            // Starts the queue manager's sending.
            ReportMessageManange.Start();
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public static void Stop()
        {
            // Stops the queue manager's sending.
            ReportMessageManange.Stop();
        }

        /// <summary>
        /// 即时推送
        /// </summary>
        public static void TimelySendReport()
        {
            // Asks the queue manager to send now instead of waiting for its own schedule.
            ReportMessageManange.TimelySendReport();
        }

        #endregion
    }
}
