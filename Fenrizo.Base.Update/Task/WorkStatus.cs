namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 系统工作状态
    /// </summary>
    public enum WorkStatus
    {
        /// <summary>
        /// The default value, meaning no special work mode.
        /// </summary>
        None = 0, 
        /// <summary>
        /// 更新状态
        /// </summary>
        Update = 1,
        KcloudUpdate =2,
        Pause = 3,
        Download = 4
    }
}
