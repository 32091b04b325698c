namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 枚举
    /// 安装步骤的状态
    /// </summary>
    public enum EnumSetupStatus
    {
        /// <summary>
        /// 等待处理任务
        /// </summary>
        None = 1001,
        /// <summary>
        /// 任务开始
        /// </summary>
        Start = 1002,
        /// <summary>
        /// 检查
        /// </summary>
        Checking = 1003,
        /// <summary>
        /// 下载中
        /// </summary>
        Downing = 1004,
        /// <summary>
        /// 下载结束
        /// </summary>
        DownEnd = 1005,
        /// <summary>
        /// 解压中
        /// </summary>
        Compressing = 1006,
        /// <summary>
        /// 解压结束
        /// </summary>
        CompressEnd = 1007,
        /// <summary>
        /// 拷贝中
        /// </summary>
        Copying = 1008,
        /// <summary>
        /// 拷贝结束
        /// </summary>
        CopyEnd = 1009,
        /// <summary>
        /// 删除旧数据中
        /// </summary>
        DeleteOldData = 1010,
        /// <summary>
        /// 正在格式化
        /// </summary>
        Formating = 1011,
        /// <summary>
        /// 完成格式化
        /// </summary>
        FormatEnd = 1012,
        /// <summary>
        /// 任务错误
        /// </summary>
        Error = 1013,
        /// <summary>
        /// 任务被操作者取消
        /// </summary>
        Cancel = 1014,
        /// <summary>
        /// 还原中
        /// </summary>
        Restore = 1015,
        /// <summary>
        /// 急救中
        /// </summary>
        Firstaid = 1016,
        /// <summary>
        /// 登录中
        /// </summary>
        Login = 1017,
        /// <summary>
        /// 任务结束
        /// </summary>
        End = 1018,
        /// <summary>
        /// 记录数据还原中
        /// </summary>
        Reductioning = 1019,
        /// <summary>
        /// 记录数据还原结束
        /// </summary>
        ReductionEnd = 1020,
        /// <summary>
        /// 引导升级结束
        /// </summary>
        SpUpdateEnd =1021,
        /// <summary>
        /// 备份中
        /// </summary>
        Backuping = 1022,
        /// <summary>
        /// This value has no summary comment, unlike the members around it.
        /// </summary>
        Dead = 1023,
        /// <summary>
        /// 清理应用服务数据
        /// </summary>
        DeleteNaviOne = 1024, //清理引导应用数据

        /// <summary>
        /// 从云端下载还原
        /// </summary>
        KcloudUpdate = 1025,

        /// <summary>
        /// 不是有效的UUID
        /// </summary>
        NotUIID = 1026,

        // 下载的状态
        NEDD_DOWNLOAD = 1027,
        DOWNLOAD_IDLE = 1028,
        DOWNLOAD_PAUSE = 1029,
        DOWNLOAD_FAILED = 1030,
        VERSION_DETAIL = 1031,
        NEDD_INSTALL = 1032,
    }
}
