namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 枚举
    /// 安装任务状态
    /// </summary>
    public enum EnumSetupExecStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 任务暂停
        /// </summary>
        Suspend = 1,
        /// <summary>
        /// 任务继续
        /// </summary>
        Resume = 2,
        /// <summary>
        /// 任务错误
        /// </summary>
        Error = 3,
        /// <summary>
        /// 任务被操作者取消
        /// </summary>
        Cancel = 4,
        /// <summary>
        /// 任务结束
        /// </summary>
        End = 5
    }
}
