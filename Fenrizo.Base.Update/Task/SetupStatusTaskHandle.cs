/*
 * Runs a status-notification step: it copies the setupTaskStatus status onto the task, pauses,
 * waits out any suspension, then reports success.
 */
using System.Threading;
using System.Diagnostics;

using Fenrizo.Base.Update.Task;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 状态更新任务句柄
    /// </summary>
  public  class SetupStatusTaskHandle:SetupTaskHandle
    {
        setupTaskStatus item = null;

        public SetupStatusTaskHandle()
        {
            this.curStepName = "状态更新通知";
        }
        /// <summary>
        /// 状态更新任务句柄执行
        /// </summary>
        /// <returns></returns>
        public override bool ExecSetup()
        {
            bool success = true;


            // Only cancel ends the step here; a suspended step goes on and waits in the loop
            // below.
            if (this._bolCancle)
            {
                this.msg = this.curStepName + "暂停状态则直接退出";
                System.Diagnostics.Debug.WriteLine(this.msg);
                return success;
            }

            this.msg = "状态更新通知";
            TipText(this.msg);

            item = this.TaskInfo.TaskParameter as setupTaskStatus;
            if (item == null)
                return success;


            this.TaskInfo.status = item.status;

            // SleepSecond is passed straight to Thread.Sleep, which counts milliseconds.
            if (item.SleepSecond > 0)
                Thread.Sleep(item.SleepSecond);


            //存在暂停状态则等待（给其他业务进程处理时间）
            while (this._bolSuspend)
            {
                // Cancelling while suspended returns true without calling the success handler.
                if (this._bolCancle)
                {
                    this.msg = this.curStepName + "取消状态则直接退出";
                    System.Diagnostics.Debug.WriteLine(this.msg);
                    return success;
                }
                Thread.Sleep(500);
            }


            OnSuccessHandler(this.TaskInfo);
            return success;
        }
    }
}
