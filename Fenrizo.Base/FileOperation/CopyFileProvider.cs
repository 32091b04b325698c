/*
 * Declares the handler delegates for a file copy operation, each taking a sender and its own
 * event-args type: completion, error, indexing complete, item indexed and item copied. Also
 * declares the CopyFileStatus enum of operation stages, numbered 0 to 4 in the order Stopped,
 * Started, Indexing, CopyingFolders, CopyingFiles, so any code that stores or casts these values
 * depends on those numbers.
 */
using Fenrizo.Base.Model.OBDAREXShell;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.FileOperation.Env;
using Fenrizo.Base.FileOperation.Model;
using GarsaVex.ADB;
using System.Management;


namespace Fenrizo.Base.FileOperation
{
    /// <summary>
    /// 文件拷贝操作的所有事件的委托类型
    /// </summary>
   

    public delegate void CopyCompleteEventHandler(object sender, CopyCompleteEventArgs e);
    public delegate void CopyErrorEventHandler(object sender, CopyErrorEventArgs e);

    public delegate void IndexCompleteEventHandler(object sender, IndexCompleteEventArgs e);
    public delegate void ItemIndexedEventHandler(object sender, ItemIndexedEventArgs e);
    public delegate void ItemCopiedEventHandler(object sender, ItemCopiedEventArgs e);

    /// <summary>
    /// 文件操作的状态枚举类型
    /// </summary>
    public enum CopyFileStatus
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
        /// 已拷贝目录
        /// </summary>
        CopyingFolders = 3,
        /// <summary>
        /// 已拷贝文件
        /// </summary>
        CopyingFiles = 4
    }
}
