/*
 * Base class for update step handlers. Start sends a tip, runs the overridable ExecSetup and, if
 * that throws, raises OnError before rethrowing. Subclasses share the _bolCancle and _bolSuspend
 * flags, the curSetupStatus and curSetupExecStatus states, the msg buffer and the TaskProgress
 * counters with their worker callbacks; Stop, Suspend and Resume here only set flags that those
 * callbacks read. Results reach the host through OnSuccess and OnError, which run each subscriber
 * on its ISynchronizeInvoke target when that is required. They also go through the delegates
 * container, whose calls are skipped when it is null; detail, speed and error reports are sent
 * only when it is a UIDelegateContainer.
 */
using System;

using Fenrizo.Base.Update.Task.Interface;
using System.Diagnostics;
using System.ComponentModel;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.SeviceProxy;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 任务执行类
    /// </summary>
    public abstract class SetupTaskHandle :  ITaskHandle
    {
        /// <summary>
        /// Set true by a subclass's ExecSetup only after its work has finished.
        /// </summary>
        protected bool bolCompleted = false;
        public bool IsCompleted { get { return bolCompleted; } }

         
        /// <summary>
        /// Every handle starts not completed, not suspended, not cancelled, in the Normal exec
        /// state and the None setup status.
        /// </summary>
        public SetupTaskHandle()
        {
            bolCompleted = false;
            _bolSuspend = false;
            _bolCancle = false;
            curSetupExecStatus = EnumSetupExecStatus.Normal;
            curSetupStatus = EnumSetupStatus.None;
        }

        #region 任务信息段 

        public string curStepName;
        public string curStepMessage;
        public string curStepError;

        /// <summary>
        /// Subclass progress callbacks stop their worker when this is Error or Cancel.
        /// </summary>
        public EnumSetupStatus curSetupStatus;

        /// <summary>
        /// Records whether the worker has actually been suspended (Suspend) or is running (Normal),
        /// as distinct from the _bolSuspend request flag.
        /// </summary>
        public EnumSetupExecStatus curSetupExecStatus;
        #endregion

        #region 任务执行段
        //参数定义
        public string msg;
        /// <summary>
        /// 任务状态机 
        /// </summary>
        public virtual bool ExecSetup()
        {
            // The base version only logs and returns true, whether or not the handle is suspended
            // or cancelled.
            bool retVal = true;

            msg = "安装步骤!";
           Debug.WriteLine(msg);

            if (_bolSuspend || _bolCancle)
            {

                msg = curStepName + "暂停状态则直接退出";
               Debug.WriteLine(msg);

                return retVal;
            }


               
            return retVal;
        }

        private ServiceProxyFactory serviceProxyFactory = null;
        //下载代理工厂
        public ServiceProxyFactory ServiceProxyFactory
        {
            get
            {
                return serviceProxyFactory;
            }
            set
            {
                serviceProxyFactory = value;
            }
        }
       
       
        #endregion
        
         
        #region ITaskHandle Members
        /// <summary>
        /// Set by Stop and never cleared in this class; subclass wait loops and callbacks test it
        /// to end their work.
        /// </summary>
        protected bool _bolCancle = false;
        protected bool _bolSuspend = false;
        /// <summary>
        /// 任务详细信息
        /// </summary>
        TaskInfo _TaskInfo;
        /// <summary>
        /// Must be set before Start, because subclass ExecSetup and AddError use it without a null
        /// check.
        /// </summary>
        public TaskInfo TaskInfo
        {
            get
            {
                return _TaskInfo;
            }
            set
            {
                _TaskInfo = value;
            }
        }

        /// <summary>
        /// 任务执行接口
        /// </summary>
        DelegateContainer _delegates;
        /// <summary>
        /// Optional; when null, refresh, tip, part and task notifications are skipped.
        /// </summary>
        public DelegateContainer delegates
        {
            get
            {
                return _delegates;
            }
            set
            {
                _delegates = value;
            }
        }
        #endregion

        
       

        #region 事件
        /// <summary>
        /// 任务完成回调
        /// </summary>
        public event TaskRunEventHandler OnSuccess;
        public event TaskRunEventHandler OnError;

        protected virtual void OnSuccessHandler(Object para)
        {
            if (OnSuccess != null)
            {
                // Each subscriber is called separately, so a handler that throws is logged and the
                // remaining handlers still run.
                foreach (TaskRunEventHandler handle in OnSuccess.GetInvocationList())
                {
                    ISynchronizeInvoke syncInvoke = handle.Target as ISynchronizeInvoke;

                    try
                    {
                        // Invoke here passes only the single handler, so each subscriber runs
                        // once on the marshalled thread.
                        if (syncInvoke != null && syncInvoke.InvokeRequired)
                            syncInvoke.Invoke(handle, new object[] { (Object)para });
                        else
                            handle(para);
                    }
                    catch (System.Exception ex)
                    {
                        FileLog.WriteLog("", ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches errors the same way OnSuccessHandler dispatches success.
        /// </summary>
        protected virtual void OnErrorHandler(Object para)
        {
            if (OnError != null)
            {

                foreach (TaskRunEventHandler handle in OnError.GetInvocationList())
                {
                    ISynchronizeInvoke syncInvoke = handle.Target as ISynchronizeInvoke;

                    try
                    {
                        // Invoke here passes only the single handler, the same as in
                        // OnSuccessHandler.
                        if (syncInvoke != null && syncInvoke.InvokeRequired)

                            syncInvoke.Invoke(handle, new object[] { (Object)para });

                        else
                            handle(para);
                    }
                    catch (System.Exception ex)
                    {
                        FileLog.WriteLog("", ex.Message);
                    }
                }
            }
        }
        #endregion

        #region 任务拷贝进度
        /// <summary>
        /// Like the progress properties below, this reads 0 when TaskProgress is null.
        /// </summary>
        public virtual long TotalLength
        {
            get
            {
                if (TaskProgress != null)
                {
                    return TaskProgress.TotalLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        public virtual long DoneBytes
        {
            get
            {
                if (TaskProgress != null)
                {
                    return TaskProgress.DoneBytes;
                }
                else
                {
                    return 0;
                }
            }
        }



        /// <summary>
        /// Reading this has a side effect: it returns the stored LastTick and replaces it with
        /// DoneBytes. Example: with LastTick 3000 and DoneBytes 5000, it returns 3000, and the next
        /// read returns 5000 if no bytes were added.
        /// </summary>
        public virtual long LastTick
        {
            get
            {
                if (TaskProgress != null)
                {
                    long returnValue = TaskProgress.LastTick;
                    TaskProgress.LastTick = TaskProgress.DoneBytes;
                    return returnValue;
                }
                else
                {
                    return 0;
                }
            }

        }

        public virtual double Speed
        {
            get
            {
                if (TaskProgress != null)
                {
                    return TaskProgress.Speed;
                }
                else
                {
                    return 0;
                }
            }
        }

        public virtual long CopySurplusSeconds
        {
            get
            {
                if (TaskProgress != null)
                {
                    return TaskProgress.CopySurplusSeconds;
                }
                else
                {
                    return 0;
                }
            }
        }


        #region 任务功能执行约定


        /// <summary>
        /// 任务进度
        /// </summary>
        protected TaskProgressParameter TaskProgress = new TaskProgressParameter();

        /// <summary>
        /// Setting this replaces the object that TotalLength, DoneBytes, LastTick, Speed and
        /// CopySurplusSeconds read.
        /// </summary>
        protected TaskProgressParameter p
        {
            get
            {
                return TaskProgress;
            }
            set
            {
                TaskProgress = value;
            }
        }
        #endregion
        #endregion 定义段
        #region 任务功能执行约定

        /// <summary>
        /// Returns ExecSetup's result. An exception from ExecSetup raises OnError with TaskInfo and
        /// is then rethrown to the caller.
        /// </summary>
        public virtual bool Start()
        {
            bool bolResult = false;
            // The tip is sent to the container directly, not through TipText, so it is not written
            // to the console.
            if (delegates != null) delegates.TipText(new ParaTipText(TaskInfo, "正在执行" + curStepName));
            
            try
            {
                bolResult = ExecSetup();
            }
            catch (System.Exception ex)
            {

                OnErrorHandler((Object)TaskInfo);  //出错
                throw ex;
            }
            

           
            return bolResult;
        }





        public virtual void Stop()
        {
            // Only sets the flag; subclasses override this to stop their worker as well.
            _bolCancle = true;
            Debug.WriteLine("停止");
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public virtual void Suspend()
        {
            // Only records the request; a subclass progress callback suspends the worker on its
            // next call.
            _bolSuspend = true;
            Debug.WriteLine("暂停");
        }

        /// <summary>
        /// 恢复
        /// </summary>
        public virtual void Resume()
        {
            // Clears the request; subclass overrides also resume the worker themselves.
            _bolSuspend = false;
            Debug.WriteLine("恢复");
        }

        public bool IsSuspend
        {
            get
            {
                return _bolSuspend;
            }
        }



        /// <summary>
        /// 执行完成后检查本任务的执行情况
        /// </summary>
        public virtual bool Check()
        {

            Debug.WriteLine("执行完成后检查本任务的执行情况");
            // The base check always reports success.
            return true;
        }

        #region 任务执行过程中会用到的文件操作方法
        /// <summary>
        /// 刷新当前窗口中的任务执行信息
        /// </summary>
        protected void RefreshTaskHandleInfo()
        {
           
            // Writes whatever msg holds, so callers set msg before calling.
            Console.WriteLine(msg);
            if (delegates != null) delegates.Refresh(new ParaRefresh(TaskInfo));
        }

       
        protected void AddTaskDetailReport(Fenrizo.Base.FileOperation.Model.ErrorDetail Detail, Fenrizo.Base.FileOperation.Enums.TaskErrorDetailBusinessEnum BusinessEnum, Fenrizo.Base.FileOperation.Enums.TaskErrorDetailOperationEnum OperationEnum, string msg = null)
        {
            // Detail reports are sent only when the container is a UIDelegateContainer; otherwise
            // they are dropped.
            UIDelegateContainer delegates2 = delegates as UIDelegateContainer;// 框架执行器
            if (delegates2 != null)
            {
                delegates2.TaskDetailReport(new ParaDetailReport(TaskInfo, Detail, BusinessEnum, OperationEnum, msg));
            }
        }

        protected void DownSpeedReport(Fenrizo.Base.FileOperation.Model.DownSpeed downSpeed, string speed, string OrderNo, string msg = null)
        {
            UIDelegateContainer delegates2 = delegates as UIDelegateContainer;// 框架执行器
            if (delegates2 != null)
            {
                delegates2.DownSpeedReport(new ParaDownSpeed(TaskInfo, downSpeed, speed, OrderNo, msg));
            }
        }



        /// <summary>
        /// 覆盖任务的错误异常
        /// </summary>
        /// <param name="msg"></param>
        protected void AddError(string msg, Fenrizo.Base.FileOperation.Model.TaskError taskError)
        {
            // Marks the task as partly finished, with msg as both its detail and LastError. It
            // refreshes through any container, and the ParaError carrying taskError goes only to a
            // UIDelegateContainer.
            Console.WriteLine(msg);
            TaskInfo.PartialFinished = true;
            TaskInfo.PartialFinishedDetail = msg;
            TaskInfo.LastError = new Exception(msg);

             
            if (delegates != null) delegates.Refresh(new ParaRefresh(TaskInfo));

            UIDelegateContainer delegates2 = delegates as UIDelegateContainer;// 框架执行器
            if (delegates2 != null)
            {
                delegates2.Error(new ParaError(TaskInfo, new Exception(msg), taskError));
            }
           
        }

        protected void NewPart(int partNumber, int totalCount)
        {
            // The count and index are stored on TaskInfo before the notification, so listeners
            // read the new values.
            TaskInfo.PartCount = totalCount;
            TaskInfo.CurrentPart = partNumber;

            if (delegates != null) delegates.NewPart(new ParaNewPart(TaskInfo, partNumber));
        }

        protected void Refresh()
        {
            if (delegates != null) delegates.Refresh(new ParaRefresh(TaskInfo));
        }

        protected void NewTask(setupTaskBase taskBase)
        {
            if (delegates != null) delegates.NewTask(new ParaNewTask(taskBase, TaskInfo));
        }

        protected void TipText(string text)
        {

            // Null or empty text is dropped without any console or container output.
            if (String.IsNullOrEmpty(text)) return;
            Console.WriteLine(text);
            if (delegates != null) delegates.TipText(new ParaTipText(TaskInfo, text));
        }
        #endregion 任务执行过程中会用到的方法

        #endregion
    }


}
