/*
 * Declares the delete-side handler delegates for completion, error, indexing complete, item
 * indexed and item deleted, each taking a sender and its own event-args type. Also declares
 * DeleteFileStatus, whose stages Stopped, Started, Indexing, DelingFolders and DelingFiles are
 * numbered 0 to 4. Those numbers match CopyFileStatus one for one, so a stage number means the
 * same step in both enums.
 */
using Fenrizo.Base.Model.OBDAREXShell;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.FileOperation.Env;
using Fenrizo.Base.FileOperation.Model;
using GarsaVex.ADB;

namespace Fenrizo.Base.FileOperation.Operation
{
    #region "删除制定目录委托操作事件参数"
    public delegate void DeleteCompleteEventHandler(object sender, DeleteCompleteEventArgs e);
    public delegate void DeleteErrorEventHandler(object sender, DeleteErrorEventArgs e);

    public delegate void DelIndexCompleteEventHandler(object sender, delIndexCompleteEventArgs e);
    public delegate void DelIndexedEventHandler(object sender, delIndexedEventArgs e);
    public delegate void ItemDeledEventHandler(object sender, ItemDeledEventArgs e);
    #endregion

     #region "DeleteFileStatus把要删除的目录转化为枚举"
    /// <summary>
    /// 文件删除的状态枚举类型
    /// </summary>
    public enum DeleteFileStatus
    {
        /// <summary>
        /// 已停止
        /// </summary>
        Stopped = 0,
        /// <summary>
        /// 已开始
        /// </summary>
        Started = 1,
        /// <summary>
        /// 已计算所有文件描述
        /// </summary>
        Indexing = 2,
        /// <summary>
        /// 已删除目录
        /// </summary>
        DelingFolders = 3,
        /// <summary>
        /// 已删除文件
        /// </summary>
        DelingFiles = 4
    }
    #endregion

}
