/*
 * Declares delegates for added, removed and ended download events, each taking a BaseDownInfo,
 * plus enums for transfer type and download state.
 */
namespace GarsaVex.Down
{
    public delegate void EventDownloadAdded(BaseDownInfo item);
    public delegate void EventDownloadRemoved(BaseDownInfo item);
    public delegate void EventDownloadEnded(BaseDownInfo item);

    public enum DownType
    {
        FTP = 0,
        HTTP = 1,
        P2P = 2,
    }

    public enum StateType
    {
        空 = 0,
        初始化 = 1,
        检查文件 = 2,
        下载种子 = 3,
        下载中 = 4,
        暂停 = 5,
        下载完成 = 6,
        供种中 = 7,
        分配存储空间 = 8,
        /// <summary>
        /// The error state is 100, set apart from the consecutive values 0 to 8.
        /// </summary>
        出错 = 100,
    }
}
