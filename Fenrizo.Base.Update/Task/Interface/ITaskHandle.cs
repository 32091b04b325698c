using System;

namespace Fenrizo.Base.Update.Task.Interface
{
    /// <summary>
    /// A common contract for task handlers. Progress is read through TotalLength, DoneBytes and
    /// LastTick.
    /// </summary>
    public interface ITaskHandle
    {
        DelegateContainer delegates { get; set; }

        /// <summary>
        /// 执行成功时的操作
        /// </summary>
        event TaskRunEventHandler OnSuccess;

        /// <summary>
        /// 执行错误时的操作
        /// </summary>
        event TaskRunEventHandler OnError;

        TaskInfo TaskInfo { get; set; }
        
        /// <summary>
        /// 总数据量
        /// </summary>
        Int64 TotalLength { get; }
        /// <summary>
        /// 已下载数据量
        /// </summary>
        Int64 DoneBytes { get; }
        /// <summary>
        /// 续传支撑变量
        /// </summary>
        Int64 LastTick { get; }
        /// <summary>
        /// Current transfer speed.
        /// </summary>
        Double Speed { get; }

        /// <summary>
        /// 拷贝还需要时间（秒）
        /// </summary>
        Int64 CopySurplusSeconds { get; }
        /// <summary>
        /// 开始任务。
        /// </summary>
        /// <returns></returns>
        Boolean Start();
        /// <summary>
        /// 停止任务
        /// </summary>
        void Stop();
        /// <summary>
        /// 暂停任务。
        /// </summary>
        void Suspend();
        /// <summary>
        /// 恢复任务中的下载部分。
        /// </summary>
        void Resume();
        /// <summary>
        /// Precondition check that runs before the task.
        /// </summary>
        Boolean Check();

    }

    /// <summary>
    /// 任务处理状态。
    /// </summary>
    public enum TaskHandleStatus
    {
        /// <summary>
        /// 任务等待开始。
        /// </summary>
        等待开始,
        /// <summary>
        /// 正在执行。
        /// </summary>
        正在执行,
        /// <summary>
        /// 已经停止。
        /// </summary>
        已经停止,
        /// <summary>
        /// 执行完成。
        /// </summary>
        执行完成,
        /// <summary>
        /// 出现错误。
        /// </summary>
        出现错误,
        /// <summary>
        /// 正在停止。
        /// </summary>
        正在停止,
        /// <summary>
        /// These later states have no summary comment. Their order sets their numbers, so new
        /// values go at the end.
        /// </summary>
        已删除,
        部分完成,
        正在暂停,
        已经暂停,
        正在检查,
        /// <summary>
        /// 等待BT下载失败后改用HTTP下载
        /// </summary>
        NeedToHttp,
    }

    /// <summary>
    /// 任务处理器类型。
    /// </summary>
    [Flags]
    [Serializable]
    public enum TaskHandleType
    {
        None = 0,
        Check = 1, //检查
        Down = 2, //下载
        HttpDown = 3, //http下载
        Compress = 4, //解压
        Copy = 5, //拷贝
        Verify = 6, //校验
        Web = 7, //网络
        Apk = 8, //APK
        ADBCopy = 9,
        BatchDown = 10,  //Http批量下载
        Status = 11, //Status
        InstallAPK = 12 ,//InstallAPK
        torrent = Down, //BT下载
        ztorrent = BatchDown, //种子包批量下载
    }
}
