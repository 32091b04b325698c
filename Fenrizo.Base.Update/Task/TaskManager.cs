/*
 * Runs queued setup tasks one at a time on a background worker thread, in list order, picking a
 * handler class from each parameter's SetupType. AddTask and InsertTask put TaskInfo objects into
 * a locked list. Start launches Run, which repeatedly takes the first task still in 等待开始 and asks
 * its RunBefore subscribers. It then wires a new handler to the shared delegate container and to
 * the task's Success/Error callbacks, and runs it synchronously. Status moves from 等待开始 through
 * 正在执行 to 执行完成 or 出现错误, and a failure stops the rest of the queue. Error, detail and speed
 * delegates forward to ReportManager; the others do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Fenrizo.Base.Core;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.Update.Task.Interface;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 任务管理：按加入顺序在工作线程上逐个执行任务，由任务参数的类型选择处理器
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// The list doubles as its own lock object for every read and change.
        /// </summary>
        private readonly List<TaskInfo> _tasks = new List<TaskInfo>();
        private Thread _worker;
        /// <summary>
        /// The handler now running, kept so that Stop on another thread can cancel it; null between
        /// tasks.
        /// </summary>
        private ITaskHandle _current;
        private volatile bool _stop;

        public TaskManager()
        {
            // 处理器调用委托前不判空：界面委托先为空操作，界面可再挂接；错误、明细及速度上报交给上报服务
            TaskDelegate none = p => { };
            Delegates = new UIDelegateContainer(none, none, none, none, none, ReportError, none, none, ReportDetail, ReportSpeed);
        }

        /// <summary>
        /// 交给每个处理器的委托
        /// </summary>
        public UIDelegateContainer Delegates { get; private set; }

        public List<TaskInfo> Tasks
        {
            // A snapshot, so callers can iterate while the worker changes the list; the TaskInfo
            // objects inside are the same shared instances.
            get { lock (_tasks) return new List<TaskInfo>(_tasks); }
        }

        public bool IsRunning
        {
            // False once Run has returned, so a later Start begins a new pass over the tasks still
            // waiting.
            get { return _worker != null && _worker.IsAlive; }
        }

        /// <summary>
        /// 任务加入队尾
        /// </summary>
        public TaskInfo AddTask(setupTaskBase taskParameter)
        {
            TaskInfo task = new TaskInfo(taskParameter);
            lock (_tasks) _tasks.Add(task);
            return task;
        }

        /// <summary>
        /// 任务插在等待执行的任务之前
        /// </summary>
        public TaskInfo InsertTask(setupTaskBase taskParameter)
        {
            TaskInfo task = new TaskInfo(taskParameter);
            lock (_tasks)
            {
                // Places the new task in front of the first waiting one so it runs next. For
                // example, statuses [执行完成, 正在执行, 等待开始] give index 2. With no waiting task the
                // index is -1 and the task is appended.
                int index = _tasks.FindIndex(t => t.TaskHandleStatus == TaskHandleStatus.等待开始);
                _tasks.Insert(index < 0 ? _tasks.Count : index, task);
            }
            return task;
        }

        /// <summary>
        /// BT下载失败：放行等待改用HTTP下载的任务
        /// </summary>
        public void BtToHttp()
        {
            lock (_tasks)
                foreach (TaskInfo task in _tasks)
                    if (task.TaskHandleStatus == TaskHandleStatus.NeedToHttp)
                        task.TaskHandleStatus = TaskHandleStatus.等待开始;
        }

        /// <summary>
        /// 更换设备后，未执行的任务改用新的导航路径
        /// </summary>
        public void EditTask(string naviPath)
        {
            lock (_tasks)
                foreach (TaskInfo task in _tasks)
                {
                    // Only tasks not yet started, whether waiting or parked in NeedToHttp, get the
                    // new path; running and finished tasks keep theirs.
                    if (task.TaskHandleStatus != TaskHandleStatus.等待开始 && task.TaskHandleStatus != TaskHandleStatus.NeedToHttp) continue;
                    // Copy tasks take the path as their target and check tasks as their device
                    // path; other parameter types are left as they are.
                    if (task.TaskParameter is setupTaskCopy) ((setupTaskCopy)task.TaskParameter).target = naviPath;
                    if (task.TaskParameter is setupTaskCheck) ((setupTaskCheck)task.TaskParameter).NavionePath = naviPath;
                }
        }

        /// <summary>
        /// 开始执行队列
        /// </summary>
        public void Start()
        {
            // A second Start while the worker is alive is ignored; _stop is reset only when a new
            // pass begins.
            if (IsRunning) return;
            _stop = false;
            _worker = new Thread(Run) { IsBackground = true };
            _worker.Start();
        }

        /// <summary>
        /// 停止执行：当前任务取消，其余任务不再执行
        /// </summary>
        public void Stop()
        {
            _stop = true;
            // Read once into a local, because the worker may null _current between a check and the
            // call.
            ITaskHandle current = _current;
            if (current != null) current.Stop();
        }

        private TaskInfo Next()
        {
            // Returns the first task in 等待开始, skipping NeedToHttp and the other states; null when
            // nothing waits, which ends Run.
            lock (_tasks) return _tasks.Find(t => t.TaskHandleStatus == TaskHandleStatus.等待开始);
        }

        private static SetupTaskHandle CreateHandle(SetupType type)
        {
            switch (type)
            {
                case SetupType.BTFile: return new SetupDownTaskHandle();
                case SetupType.ZipFile: return new SetupZipTaskHandle();
                case SetupType.CopyFile: return new SetupCopyTaskHandle();
                case SetupType.Check: return new SetupCheckTaskHandle();
                case SetupType.Web: return new SetupRefreshWebTaskHandle();
                case SetupType.ADBCopy: return new SetupADBCopyTaskHandle();
                case SetupType.BatchDown: return new SetupBatchDownTaskHandle();
                case SetupType.Status: return new SetupStatusTaskHandle();
                case SetupType.HttpDown: return new SetupHttpDownTaskHandle();
                case SetupType.InstallAPK: return new SetupAPKTaskHandle();
                // An unknown type gives null, which Run treats as an error that stops the queue.
                default: return null;
            }
        }

        private void Run()
        {
            TaskInfo task;
            // _stop is checked only between tasks; Stop cancels the running one through its
            // handler.
            while (!_stop && (task = Next()) != null)
            {
                // Marked as running before RunBefore, so Next and InsertTask no longer treat it as
                // waiting.
                task.TaskHandleStatus = TaskHandleStatus.正在执行;
                RunBeforeEnums before = task.RunBefore();
                // Skip marks only this task as stopped and moves on to the next one.
                if (before == RunBeforeEnums.Skip)
                {
                    task.TaskHandleStatus = TaskHandleStatus.已经停止;
                    continue;
                }
                SetupTaskHandle handle = CreateHandle(task.TaskParameter.type);
                // Error from RunBefore, or a type with no handler, fails this task and leaves the
                // loop, so later tasks stay waiting until the next Start.
                if (before == RunBeforeEnums.Error || handle == null)
                {
                    task.TaskHandleStatus = TaskHandleStatus.出现错误;
                    break;
                }
                handle.TaskInfo = task;
                handle.delegates = Delegates;
                // The handler's outcome events reach the task's own OnSuccess and OnError
                // subscribers through TaskInfo.Success and Error.
                handle.OnSuccess += task.Success;
                handle.OnError += task.Error;
                task.Handle = handle;
                // Published so Stop can reach the handler while it runs.
                _current = handle;
                Delegates.Start(new ParaStart(task));
                bool ok;
                try
                {
                    // Runs the whole task synchronously on this worker thread; an exception is
                    // kept in LastError and counts as failure.
                    ok = handle.Start();
                }
                catch (Exception ex)
                {
                    task.LastError = ex;
                    ok = false;
                }
                // Cleared as soon as the handler returns, so a Stop arriving now does not reach a
                // finished handler.
                _current = null;
                // 处理器返回失败则停止队列；出错而返回成功的（如BT失败转HTTP下载）继续执行后面的任务
                task.TaskHandleStatus = !ok || task.TaskHandleStatus == TaskHandleStatus.出现错误 ? TaskHandleStatus.出现错误 : TaskHandleStatus.执行完成;
                Delegates.Finish(new ParaFinish(task, ok));
                // A failed task ends the pass, and every task after it stays in 等待开始.
                if (!ok) break;
            }
            // Raised however the loop ended: queue empty, Stop, or a failure.
            Delegates.AllFinished(new DelegateParameter());
        }

        private static void ReportError(DelegateParameter para)
        {
            // Each cast expects the parameter type matching this delegate slot; any other type
            // throws InvalidCastException.
            ParaError error = (ParaError)para;
            if (error.TaskError != null)
                ReportManager.PutToMessage(error.TaskError.ErrorEnum, error.TaskError.OperationEnum, error.TaskError.msg);
        }

        private static void ReportDetail(DelegateParameter para)
        {
            ParaDetailReport report = (ParaDetailReport)para;
            ReportManager.PutToMessage(report.Detail, report.BusinessEnum, report.OperationEnum, report.msg);
        }

        private static void ReportSpeed(DelegateParameter para)
        {
            ParaDownSpeed speed = (ParaDownSpeed)para;
            // With aggregated figures, the max, min and average are reported; otherwise the single
            // speed value is converted to double and reported with the order number.
            if (speed.downSpeed != null)
                ReportManager.PutToMessage(speed.downSpeed.MaxValue, speed.downSpeed.MinValue, speed.downSpeed.AvgValue, speed.OrderNo, speed.msg);
            else
                ReportManager.PutToMessage(Convert.ToDouble(speed.speed), speed.OrderNo, speed.msg);
        }
    }
}
