/*
 * Runs the update-status step: it executes the task's Order with the stored status and advances
 * progress from 0 to 1. Stop sets the cancel flag and cancels the Order if one exists.
 */
using System.Threading;
using Fenrizo.Base.Update.Task.Interface;

namespace Fenrizo.Base.Update.Task
{
    public class SetupRefreshWebTaskHandle : SetupTaskHandle
    {
        private setupTaskWeb item = null;

        public SetupRefreshWebTaskHandle()
        {
            curStepName = "更新升级状态";
        }

        public override bool ExecSetup()
        {
            bool result = true;

            // A suspended or cancelled task skips the step and reports success.
            if (_bolSuspend || _bolCancle)
            {
                msg = "暂停状态或取消则直接退出";
                System.Diagnostics.Debug.WriteLine(msg);
                return result;
            }

            msg = "更新升级状态";
            this.TipText(msg);
            System.Diagnostics.Debug.WriteLine(msg);

            msg = "检查是否存在RefreshWeb任务!";
            TipText(msg);
            item = TaskInfo.TaskParameter as setupTaskWeb;
            Thread.Sleep(100);
            // With no setupTaskWeb parameter there is nothing to do, so the step succeeds without
            // touching progress.
            if (item == null)
            {
                return result;
            }

            TaskProgress.TotalLength = 1;
            TaskProgress.DoneBytes = 0;

            this.TaskInfo.Title = this.TaskInfo.Title + " " + curStepName;
            Thread.Sleep(100);

            result = this.RefreshWeb();
            bolCompleted = true;

            return result;
        }

        private bool RefreshWeb()
        {
            bool result = true;

            // A null Order is skipped, but progress is still marked done.
            if (item.Order != null)
                item.Order.Exec(item.status);

            TaskProgress.DoneBytes = 1;
            this.RefreshTaskHandleInfo();

            return result;
        }

        /// <summary>
        /// Cancels the Order only if ExecSetup has already loaded item.
        /// </summary>
        public override void Stop()
        {
            _bolCancle = true;
            if (item != null && item.Order != null)
                item.Order.Cancle();
        }
    }
}
