using Fenrizo.Base.FileOperation;
using System.Windows.Forms;
using GarsaVex.NetWork;
using System.Collections;
using GarsaVex.Down;
using Fenrizo.Base.FileOperation.Operation;
using System.Web;
using Fenrizo.Navione.Back;
using GarsaVex.Navione;
using ICSharpCode.SharpZipLib.Zip;

namespace Navi.Control.Autoupdate
{
    /// <param name="MaxFile">需要下载的文件的个数</param>
    /// <param name="currFile">当前正在下载的文件</param>
    /// <param name="FileName">当前正在下载的文件名称</param>
    /// <param name="filesize">当前正在下载的文件的大小</param>
    /// <param name="scale">目前的下载进度</param>
    public delegate void DownFileEvent(int MaxFile, int currFile, string FileName, long filesize, int scale);

    /// <summary>
    /// 更新类型
    /// </summary>
    public enum CheckUpdateType
    {
        /// <summary>
        /// Members take the implicit values 0 to 4 in this order, matching the int codes
        /// CheckUpdate returns, so inserting or reordering members shifts those codes.
        /// </summary>
        更新成功,
        发现新版本,
        版本相同,
        未更新,
        出错
    }

    /// <summary>
    /// CheckUpdate returns a plain int, so callers compare or cast it against CheckUpdateType
    /// themselves. The out values of the longer CheckUpdate overload line up with the DownFiles
    /// parameters of the same names. Hashtable is untyped, so its keys and values come back as
    /// object and need casting.
    /// </summary>
    public interface IAutoUpdate
    {
        /// <summary>
        /// 下载文件
        /// </summary>
        event DownFileEvent DownFile;

        /// <summary>
        /// 服务器列表
        /// </summary>
        string ServerList { get; set; }

        /// <summary>
        /// 更新文件名
        /// </summary>
        string UpdateFileName { get; set; }

        /// <summary>
        /// 检查程序是否需要更新
        /// </summary>
        /// <param name="configfile">需要检查的配置文件</param>
        /// <returns>0：升级成功 1：发现新版本 2：版本相同 3：未更新 4：出错</returns>
        int CheckUpdate(string configfile);

        /// <summary>
        /// 检查程序是否需要更新
        /// </summary>
        /// <param name="configfile">配置配置文件</param>
        /// <param name="updateUrl">服务器更新路径</param>
        /// <param name="serverLocalPath">服务器本地更新路径</param>
        /// <param name="htUpdateFile">更新文件的路径(key)及文件名(value)</param>
        /// <param name="blnzip">是否压缩包</param>
        /// <param name="appExe">App程序路径</param>
        /// <param name="msg">消息</param>
        /// <returns>0：升级成功 1：发现新版本 2：版本相同 3：未更新 4：出错</returns>
        int CheckUpdate(string configfile, out string updateUrl, out string serverLocalPath,
            out Hashtable htUpdateFile, out bool blnzip, out string appExe, out string msg);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="updateUrl">服务器更新路径</param>
        /// <param name="tempUpdatePath">临时存放的路径</param>
        /// <param name="htUpdateFile">要更新的文件列表</param>
        /// <param name="appExe">app程序路径</param>
        /// <param name="msg">消息</param>
        /// <returns>0：成功 非0：失败</returns>
        int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, string appExe, out string msg);


        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="updateUrl">服务器更新路径</param>
        /// <param name="tempUpdatePath">临时存放的路径</param>
        /// <param name="htUpdateFile">要更新的文件列表</param>
        /// <param name="blnZip">是否压缩包</param>
        /// <param name="appExe">app程序路径</param>
        /// <param name="msg">消息</param>
        /// <returns>0：成功 非0：失败</returns>
        int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, bool blnZip, string appExe, out string msg);
    }
}
