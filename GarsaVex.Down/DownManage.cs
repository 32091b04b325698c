/*
 * Keeps one static table of download tasks keyed by task key, and drives two kinds of transfer:
 * FTP/HTTP tasks through DownloadManager downloaders and P2P tasks through the DLBT native calls.
 * The static constructor builds the extension list and event hooks, starts the P2P engine,
 * launches two background loops and reloads saved P2P tasks from p2pdown.xml through Add. Callers
 * add, pause, resume, remove and query tasks by key or name, and most of these operations switch
 * on DownType and cast the stored BaseDownInfo to FTPDownInfo or P2PDownInfo. A one-second loop
 * copies progress, rate and sizes into the stored info objects and raises the completion event,
 * while a thirty-second loop adds a fixed peer source to unfinished P2P tasks. On exit, PreDispose
 * and then Dispose end the loops through the exit flags, shut the P2P engine down and write the
 * P2P tasks back to the XML file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using GarsaVex.Core;
using GarsaVex.NetWork;
using GarsaVex.Core.Extensions;
using GarsaVex.Extension.Protocols;
using GarsaVex.Extension.WindowsIntegration;
using GarsaVex.Extension.PersistedList;
using GarsaVex.Extension.SpeedLimit;
using GarsaVex.Extension.AutoDownloads;
using System.Xml;
using System.Threading;
using System.Security;
namespace GarsaVex.Down
{
    /// <summary>
    /// 下载管理类
    /// </summary>
    public class DownManage
    {
        #region 全局变量
        //下载完成事件
        private static EventDownloadEnded m_downEnded;

        //新增下载事件
        private static EventDownloadAdded m_addDown;

        //删除下载事件
        private static EventDownloadRemoved m_removeDown;

        //loader base
        private static List<IExtension> extensions;

        //下载实例
        private static Hashtable m_downloaderTable = new Hashtable();

        //p2p 下载线程句柄
        private static Thread m_down;

        //p2p 添加种子源线程句柄2
        private static Thread m_addPearTh;

        //p2p 中断线程句柄3
        private static Thread m_shutdown;

        //全局释放
        private static bool disposed = false;

        //是否退出
        private static bool m_Exit = false;

        //是否退出2
        private static bool m_Exit2 = false;

        //http线程
        private static WebClient client = new WebClient();
        #endregion

        #region 构造函数
        /// <summary>
        /// Runs once, before the first use of any static member. FTPInit must come first because it
        /// creates the extensions list that Dispose walks. P2PInit ends by calling LoadXMLData,
        /// which pushes saved tasks through Add into m_downloaderTable; the table already exists
        /// because static field initializers run before this body. If P2PInit fails at startup it
        /// returns early, so no background threads run and no saved P2P tasks are loaded, but FTP
        /// and HTTP tasks can still be added.
        /// </summary>
        static DownManage()
        {
            //初始化FTP
            FTPInit();
            //初始化P2P
            P2PInit();
        }

        #region 释放资源
        //停止所有P2P,6秒后方可发起调用Dispose 命令进行释放
        public static void PreDispose()
        {
            // Both flags are set first so the refresh loop and the peer-source loop leave at their
            // next check, at most about one or thirty seconds later. Every P2P handle in the table
            // is then released, each in its own try so that a failure on one handle does not stop
            // the others. The hDownloader fields are not reset here, and the entries stay in the
            // table.
            try
            {
                m_Exit = true;
                m_Exit2 = true;
                BaseDownInfo data;
                P2PDownInfo p2pinfo;
                foreach (DictionaryEntry item in m_downloaderTable)
                {
                    data = (BaseDownInfo)item.Value;
                    if (data.DownType == DownType.P2P)
                    {
                        p2pinfo = (P2PDownInfo)data;
                        try
                        {
                            //stop p2p
                            DLBT.DLBT_Downloader_Release(p2pinfo.hDownloader, false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Pre-shutdown sits in its own try, so it still runs when the release loop above threw
            // and was swallowed by the outer catch.
            try
            {
                //预止p2p
                DLBT.DLBT_PreShutdown();
            }
            catch
            {
            }
        }

        //在退出应用程序时调用,放在最后
        public static void Dispose()
        {
            // The flags are set even when Dispose has already run, so a repeated call only repeats
            // this step and skips the rest.
            m_Exit = true;
            m_Exit2 = true;
            if (!disposed)
            {
                // disposed is set before any of the work, so every later call skips the whole
                // body.
                disposed = true;


                //停止p2p
                try
                {
                    // The pre-shutdown is called again here so that Dispose also works when
                    // PreDispose was never called.
                    DLBT.DLBT_PreShutdown();
                }
                catch 
                {
                }
                try
                {
                    // The final DLBT_Shutdown runs on its own thread, so this method goes on to
                    // save data and release extensions without waiting for it; that thread is
                    // aborted last, further down.
                    m_shutdown = new Thread(new ThreadStart(ShutDownP2p));
                    m_shutdown.Start();
                }
                catch 
                {
                }
                


                //保存ｘｍｌ
                SaveXMLData();

                //释放扩展类
                for (int i = 0; i < extensions.Count; i++)
                {
                    // Only extensions that implement IDisposable are disposed, each in its own try
                    // so one failure does not stop the rest; they are visited in the order FTPInit
                    // added them.
                    if (extensions[i] is IDisposable)
                    {
                        try
                        {
                            ((IDisposable)(extensions[i])).Dispose();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                //停止进程
                try
                {
                    // Each background thread is aborted and given 300 ms before its field is
                    // cleared. If P2PInit failed before creating the thread, the field is null,
                    // the call throws, and the catch lets the next block run.
                    m_addPearTh.Abort();
                    Thread.Sleep(300);
                    m_addPearTh = null;
                }
                catch
                {
                }
                //停止进程
                try
                {
                    // m_down is the one-second refresh loop; by now m_Exit is already true, so it
                    // may have ended on its own before the abort.
                    m_down.Abort();
                    Thread.Sleep(300);
                    m_down = null;
                }
                catch 
                {
                }
                //停止进程
                try
                {
                    // The shutdown thread is aborted last, after the 600 ms spent in the two
                    // blocks above, so DLBT_Shutdown gets that long plus the time taken by saving
                    // and extension disposal before it is cut off.
                    m_shutdown.Abort();
                    Thread.Sleep(300);
                    m_shutdown = null;
                }
                catch
                {
                }
            }


        }
        #endregion

        /// <summary>
        /// 关闭P2P
        /// </summary>
        private static void ShutDownP2p()
        {
            // Runs on the m_shutdown thread started by Dispose; any exception is swallowed so the
            // thread ends quietly.
            try
            {
                DLBT.DLBT_Shutdown();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 公用属性


        /// <summary>
        /// 下载单项完成事件委托
        /// </summary>
        public static event EventDownloadEnded OnDownloadEnded
        {
            // Handlers are stored in m_downEnded, which RefreshData invokes from the m_down
            // refresh thread, so handlers run on that background thread and not on the UI thread.
            add
            {
                m_downEnded += value;
            }
            // Removing a handler that was never added leaves the delegate unchanged.
            remove
            {
                m_downEnded -= value;
            }
        }

        /// <summary>
        /// 新增下载事件委托
        /// </summary>
        public static event EventDownloadAdded OnDownloadAdded
        {
            // m_addDown is raised by Add after a successful AddFTPTask or AddP2PTask, on the
            // caller's thread. At startup that caller is LoadXMLData inside the static
            // constructor, which runs before any handler can be attached, so handlers added later
            // do not hear about the reloaded tasks.
            add
            {
                m_addDown += value;
            }
            remove
            {
                m_addDown -= value;
            }
        }
        /// <summary>
        /// 删除下载事件委托
        /// </summary>
        public static event EventDownloadRemoved OnDownloadRemoved
        {
            // m_removeDown is raised by Remove after the entry has already left the table, so a
            // handler that looks the key up again finds nothing.
            add
            {
                m_removeDown += value;
            }
            remove
            {
                m_removeDown -= value;
            }
        }

        /// <summary>
        /// 停止下载刷新 (p2p是阻塞启动过程，所以应先释放资源，再停止刷新界面资源释放给ｐ２ｐ)
        /// </summary>
        public static bool Exit
        {
            // m_Exit ends the one-second Downloading loop at its next check; setting it back to
            // false after that loop has ended does not restart the thread.
            get { return DownManage.m_Exit; }
            set { DownManage.m_Exit = value; }
        }

        /// <summary>
        /// 停止下载刷新 (p2p是阻塞启动过程，所以应先释放资源，再停止刷新界面资源释放给ｐ２ｐ)
        /// </summary>
        public static bool Exit2
        {
            // m_Exit2 controls the AddPeerSource loop in the same way; because that loop sleeps
            // thirty seconds between rounds, it can take that long to notice the change.
            get { return DownManage.m_Exit2; }
            set { DownManage.m_Exit2 = value; }
        }
        /// <summary>
        /// 下载记录{Hashtable:Key=BaseDownInfo.Key}
        /// </summary>
        public static Hashtable Downloads
        {
            // Returns the live table itself, not a copy, so any change made through this reference
            // is seen by every method and loop in this class; values are BaseDownInfo objects
            // stored under their Key.
            get { return DownManage.m_downloaderTable; }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 新增下载任务
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static ResultInfo Add(BaseDownInfo item)
        {
            // Dispatches on DownType. FTP and HTTP both go to AddFTPTask, so an HTTP item must be
            // an FTPDownInfo subtype such as HttpDownInfo; otherwise the cast throws out of this
            // method, which has no try of its own. On result 1 the add event fires and a fresh
            // success result replaces the task's own message, while any other result is passed
            // back unchanged. A DownType outside these three returns 0.
            ResultInfo result = new ResultInfo();
            switch (item.DownType)
            {
                case DownType.FTP:
                case DownType.HTTP:
                    result = AddFTPTask((FTPDownInfo)item);
                    if (result.Result == 1)
                    {
                        //新增事件
                        if (m_addDown != null)
                            m_addDown(item);
                        return new ResultInfo(1, "新增成功！");
                    }
                    else
                        return result;
                case DownType.P2P:
                    result = AddP2PTask((P2PDownInfo)item);
                    if (result.Result == 1)
                    {
                        //新增事件
                        if (m_addDown != null)
                            m_addDown(item);
                        return new ResultInfo(1, "新增成功！");
                    }
                    else
                        return result;
                default:
                    return new ResultInfo(0, "类型错误！");
            }
        }



        /// <summary>
        /// 新增P2P下载任务（本地种子文件）
        /// </summary>
        public static ResultInfo AddBt(P2PDownInfo item)
        {
            // Identical to Add. The P2P branch downloads the torrent only when LocalBTFile is
            // missing or empty on disk, so a local torrent path already set on the item is used as
            // it is.
            return Add(item);
        }

        /// <summary>
        /// 清空下载任务：停止并删除所有任务
        /// </summary>
        public static void Clear()
        {
            // The keys are copied into an ArrayList first because Remove deletes from
            // m_downloaderTable, and changing a Hashtable while enumerating its own Keys throws.
            // FTP and HTTP downloaders are paused here as well as inside Remove. The final Clear
            // drops anything Remove left behind, such as an entry whose removal returned -1, and
            // raises no remove event for it.
            foreach (string key in new ArrayList(m_downloaderTable.Keys))
            {
                if (m_downloaderTable[key] is FTPDownInfo)
                    ((FTPDownInfo)m_downloaderTable[key]).Downloader.Pause();
                Remove(key);
            }
            m_downloaderTable.Clear();
        }

        /// <summary>
        /// 根据key查询下载信息，用于获取下载进度等，建议只做删除和暂停等操作用！
        /// </summary>
        /// <param name="key"></param>
        /// <param name="get"></param>
        /// <returns></returns>
        public static BaseDownInfo GetByKey(string key, bool get)
        {
            // With get set to false, the stored object is returned as it is, holding whatever
            // values the last refresh wrote. With get set to true, its Progress, Rate, FileSize,
            // DownFileSize and state are first read fresh from the downloader or the native
            // handle. Either way, the object held in the table is returned and updated in place,
            // so callers share the live entry. An unknown key returns null, and so does any
            // exception.
            try
            {
                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    if (get)
                    {
                        switch (data.DownType)
                        {
                            case DownType.FTP:
                            case DownType.HTTP:
                                FTPDownInfo info = (FTPDownInfo)data;
                                info.Progress = info.Downloader.Progress;
                                info.Rate = info.Downloader.Rate;
                                info.FileSize = info.Downloader.FileSize;
                                info.DownFileSize = info.Downloader.Transfered;
                                // GetState looks the key up in the table again and maps the
                                // downloader state to a StateType.
                                info.state = GetState(key);
                                // HTTP entries also copy the total and done bytes into their
                                // HttpDownloadParameter, which plain FTP entries do not have.
                                if (info is HttpDownInfo)
                                {
                                    ((HttpDownInfo)info).HttpDownloadParameter.TotalLength = info.Downloader.FileSize;
                                    ((HttpDownInfo)info).HttpDownloadParameter.DoneBytes = info.Downloader.Transfered;
                                }
                                data = info;
                                break;
                            case DownType.P2P:
                                P2PDownInfo p2pinfo = (P2PDownInfo)data;
                                p2pinfo.Progress = DLBT.DLBT_Downloader_GetProgress(p2pinfo.hDownloader);
                                p2pinfo.Rate = DLBT.DLBT_Downloader_GetDownloadSpeed(p2pinfo.hDownloader);
                                p2pinfo.FileSize = DLBT.DLBT_Downloader_GetTotalFileSize(p2pinfo.hDownloader);
                                p2pinfo.DownFileSize = DLBT.DLBT_Downloader_GetDownloadedBytes(p2pinfo.hDownloader);
                                p2pinfo.state = GetState(key);
                                data = p2pinfo;
                                break;
                        }
                    }
                    return data;
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 根据名称查询下载
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ArrayList GetDownloadsbyName(string name)
        {
            // Names are not unique keys, so every entry whose Name is exactly equal to the
            // argument (case-sensitive string equality) is collected. When nothing matches, the
            // result is an empty list, never null.
            ArrayList list = new ArrayList();
            foreach (DictionaryEntry item in m_downloaderTable)
            {
                BaseDownInfo data = (BaseDownInfo)item.Value;
                if (data.Name == name)
                {
                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// 删除指定下载任务，根据key 关键字  应用在停止操作之后
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static ResultInfo Remove(string key)
        {
            // Each branch stops the transfer, removes the entry and then raises the remove event.
            // Result codes follow the pattern used throughout this class: 1 for success, 0 for an
            // unknown key, and -1 with the exception message when something throws. A throw from
            // the pause or the release leaves the entry in the table.
            try
            {
                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        // FTP entries are paused and removed from the table.
                        case DownType.FTP:
                            FTPDownInfo infoftp = (FTPDownInfo)data;
                            infoftp.Downloader.Pause();
                            m_downloaderTable.Remove(key);

                            //删除任务事件
                            if (m_removeDown != null)
                                m_removeDown(data);
                            break;
                        // The HTTP entry is removed by data.Key rather than by the argument; the
                        // two are equal because every Add stores its entry under item.Key.
                        case DownType.HTTP:
                            ((HttpDownInfo)data).Downloader.Pause();
                            m_downloaderTable.Remove(data.Key);
                            if (m_removeDown != null)
                                m_removeDown(data);
                            break;
                        case DownType.P2P:
                            // The native handle is released only when it is non-zero, and is set
                            // to zero afterwards so the object no longer carries the released
                            // value.
                            P2PDownInfo infop2p = (P2PDownInfo)data;
                            if (infop2p.hDownloader != IntPtr.Zero)
                                DLBT.DLBT_Downloader_Release(infop2p.hDownloader, false);
                            infop2p.hDownloader = IntPtr.Zero;
                            m_downloaderTable.Remove(infop2p.Key);

                            //删除任务事件
                            if (m_removeDown != null)
                                m_removeDown(data);
                            break;
                    }

                    return new ResultInfo(1, "删除成功");
                }
                else
                    return new ResultInfo(0, "关键字不存在");
            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }

        /// <summary>
        /// 暂停指定任务，根据key 关键字
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static ResultInfo Pause(string key)
        {
            // FTP and HTTP share the FTPDownInfo cast and the downloader's Pause, while P2P pauses
            // the native task. A result of 1 means only that the call did not throw, not that the
            // task had been running.
            try
            {
                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                        case DownType.HTTP:
                            FTPDownInfo infoftp = (FTPDownInfo)data;
                            infoftp.Downloader.Pause();
                            break;
                        case DownType.P2P:
                            P2PDownInfo infop2p = (P2PDownInfo)data;
                            DLBT.DLBT_Downloader_Pause(infop2p.hDownloader);
                            break;
                    }
                    return new ResultInfo(1, "暂停成功");
                }
                else
                    return new ResultInfo(0, "关键字不存在");
            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }

        /// <summary>
        /// Pauses every entry whose Name matches, not just the first. The loop never adds or
        /// removes entries, so it can enumerate the table directly. If one pause throws, the loop
        /// stops there and -1 is returned, leaving later matches unpaused.
        /// </summary>
        public static ResultInfo PauseByName(string name)
        {
            try
            {
                bool yes = false;
                foreach (DictionaryEntry item in m_downloaderTable)
                {
                    BaseDownInfo data = (BaseDownInfo)item.Value;
                    if (data.Name == name)
                    {
                        yes = true;
                        switch (data.DownType)
                        {
                            case DownType.FTP:
                            case DownType.HTTP:
                                FTPDownInfo infoftp = (FTPDownInfo)data;
                                infoftp.Downloader.Pause();
                                break;
                            case DownType.P2P:
                                P2PDownInfo infop2p = (P2PDownInfo)data;
                                DLBT.DLBT_Downloader_Pause(infop2p.hDownloader);
                                break;
                        }
                    }
                }
                if (yes) return new ResultInfo(1, "暂停成功");
                else return new ResultInfo(0, "查无数据");
            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }

        /// <summary>
        /// 恢复任务，根据key 关键字
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static ResultInfo Resume(string key)
        {
            // FTP and HTTP resume by calling Start on the existing downloader again, while P2P
            // uses the native resume; the result codes match those of Pause.
            try
            {
                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                        case DownType.HTTP:
                            FTPDownInfo infoftp = (FTPDownInfo)data;
                            infoftp.Downloader.Start();
                            break;
                        case DownType.P2P:
                            P2PDownInfo infop2p = (P2PDownInfo)data;
                            DLBT.DLBT_Downloader_Resume(infop2p.hDownloader);
                            break;
                    }
                    return new ResultInfo(1, "继续下载成功");
                }
                else
                    return new ResultInfo(0, "关键字不存在");
            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }
        /// <summary>
        /// 恢复任务，根据Name命名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ResultInfo ResumeByName(string name)
        {
            // Like PauseByName, every entry with a matching name is started or resumed; 0 means
            // that no entry had this name.
            try
            {
                bool yes = false;
                foreach (DictionaryEntry item in m_downloaderTable)
                {
                    BaseDownInfo data = (BaseDownInfo)item.Value;
                    if (data.Name == name)
                    {
                        yes = true;
                        switch (data.DownType)
                        {
                            case DownType.FTP:
                            case DownType.HTTP:
                                FTPDownInfo infoftp = (FTPDownInfo)data;
                                infoftp.Downloader.Start();
                                break;
                            case DownType.P2P:
                                P2PDownInfo infop2p = (P2PDownInfo)data;
                                DLBT.DLBT_Downloader_Resume(infop2p.hDownloader);
                                break;
                        }
                    }
                }
                if (yes) return new ResultInfo(1, "恢复成功");
                else return new ResultInfo(0, "查无数据");
            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }

        /// <summary>
        /// 停止过程  可以后面再追加断点续传（当P2P如此使用时，会释放资源)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static ResultInfo Stop(string key)
        {
            return new ResultInfo(1, "");
        }

        /// <summary>
        /// 停止过程  可以后面再追加断点续传（当P2P如此使用时，会释放资源)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ResultInfo StopByName(string name)
        {
            return new ResultInfo(1, "");
        }

        /// <summary>
        /// 取得进度
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static double GetProgress(string key)
        {
            // Reads live progress from the downloader or the native engine rather than the cached
            // Progress field, so the value can be newer than what RefreshData last stored. An
            // unknown key and an exception both return 0, so the result alone cannot tell them
            // apart from a task that has not progressed.
            try
            {
                double progress = 0;

                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                            FTPDownInfo info = (FTPDownInfo)data;
                            progress = info.Downloader.Progress;
                            break;
                        case DownType.P2P:
                            P2PDownInfo p2pinfo = (P2PDownInfo)data;
                            progress = DLBT.DLBT_Downloader_GetProgress(p2pinfo.hDownloader);
                            break;
                    }
                    return progress;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 取得网速
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static double GetRate(string key)
        {
            // The FTP rate comes from the cached Rate field that RefreshData or GetByKey(key,
            // true) last wrote, so it can be about a second old, while the P2P rate is read from
            // the native engine on each call.
            try
            {
                double rate = 0;

                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                            FTPDownInfo info = (FTPDownInfo)data;
                            rate = info.Rate;
                            break;
                        case DownType.P2P:
                            P2PDownInfo p2pinfo = (P2PDownInfo)data;
                            rate = DLBT.DLBT_Downloader_GetDownloadSpeed(p2pinfo.hDownloader);
                            break;
                    }
                    return rate;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 取得已下文件大小
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static double GetFileSize(string key)
        {
            // Follows the same lookup pattern as the other getters: an unknown key or any
            // exception returns 0.
            try
            {
                double filesize = 0;

                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                            FTPDownInfo info = (FTPDownInfo)data;
                            // Bytes transferred so far; the FileSize field cached elsewhere holds
                            // the total size, DownFileSize these bytes.
                            filesize = info.Downloader.Transfered;
                            break;
                        case DownType.P2P:
                            P2PDownInfo p2pinfo = (P2PDownInfo)data;
                            filesize = DLBT.DLBT_Downloader_GetDownloadedBytes(p2pinfo.hDownloader);
                            break;
                    }
                    return filesize;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 取得总文件大小
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static double GetFileTotalSize(string key)
        {
            // Returns the total size as the downloader or the engine reports it right now; an
            // unknown key or any exception returns 0.
            try
            {
                double filesize = 0;

                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                            FTPDownInfo info = (FTPDownInfo)data;
                            filesize = info.Downloader.FileSize;
                            break;
                        case DownType.P2P:
                            P2PDownInfo p2pinfo = (P2PDownInfo)data;
                            filesize = DLBT.DLBT_Downloader_GetTotalFileSize(p2pinfo.hDownloader);
                            break;
                    }
                    return filesize;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 取得状态信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static StateType GetState(string key)
        {
            // state starts as 出错, so an unknown key, an exception, or a state that no case below
            // handles is reported as an error. The four downloader setup states (NeedToPrepare,
            // Preparing, WaitingForReconnect and Prepared) all become 初始化, and Paused and Pausing
            // both become 暂停. P2P states map one to one, including 检查文件, 下载种子, 供种中 and 分配存储空间,
            // which in this method only P2P tasks can produce.
            try
            {
                StateType state = StateType.出错;

                if (m_downloaderTable.ContainsKey(key))
                {
                    BaseDownInfo data = (BaseDownInfo)m_downloaderTable[key];
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                        case DownType.HTTP:
                            FTPDownInfo info = (FTPDownInfo)data;
                            switch (info.Downloader.State)
                            {
                                case DownloaderState.NeedToPrepare:
                                    state = StateType.初始化;
                                    break;
                                case DownloaderState.Preparing:
                                    state = StateType.初始化;
                                    break;
                                case DownloaderState.WaitingForReconnect:
                                    state = StateType.初始化;
                                    break;
                                case DownloaderState.Prepared: //开始
                                    state = StateType.初始化;
                                    break;
                                case DownloaderState.Working: //下载中
                                    state = StateType.下载中;
                                    break;
                                case DownloaderState.Paused: //暂停
                                    state = StateType.暂停;
                                    break;
                                case DownloaderState.Pausing: //暂停中
                                    state = StateType.暂停;
                                    break;
                                case DownloaderState.Ended: //下载完成
                                    state = StateType.下载完成;
                                    break;
                                case DownloaderState.EndedWithError: //出错
                                    state = StateType.出错;
                                    break;
                            }
                            break;
                        case DownType.P2P:
                            P2PDownInfo p2pinfo = (P2PDownInfo)data;
                            switch (DLBT.DLBT_Downloader_GetState(p2pinfo.hDownloader))
                            {
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_QUEUED:
                                    state = StateType.初始化;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_CHECKING_FILES:
                                    state = StateType.检查文件;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING_TORRENT:
                                    state = StateType.下载种子;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING: //下载中
                                    state = StateType.下载中;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_PAUSED: //暂停
                                    state = StateType.暂停;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_FINISHED: //下载完成
                                    state = StateType.下载完成;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_SEEDING: //当前P2P供种中 
                                    state = StateType.供种中;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_ALLOCATING: //分配存储空间
                                    state = StateType.分配存储空间;
                                    break;
                                case DLBT.DLBT_DOWNLOAD_STATE.BTDS_ERROR: //出错
                                    state = StateType.出错;
                                    break;
                            }
                            break;
                    }
                    return state;
                }
                else
                    return state;
            }
            catch (Exception)
            {
                return StateType.出错;
            }
        }

        /// <summary>
        /// 保存P2P记录为xml文件
        /// </summary>
        public static void SaveP2pXml()
        {
            // Lets callers write the P2P list at any time, not only during Dispose; SaveXMLData
            // writes no FTP or HTTP entries.
            SaveXMLData();
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 更新下载状态
        /// </summary>
        private static void Downloading()
        {
            // Body of the m_down thread. It refreshes all entries about once a second until Exit
            // is set; because the sleep follows the refresh, the loop ends within about a second
            // of the flag being set.
            while (!m_Exit)
            {
                RefreshData();

                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// p2p添加服务器
        /// </summary>
        private static void AddPeerSource()
        {
            // Body of the m_addPearTh thread. The first round runs immediately, and later rounds
            // run every 30,000 ms until Exit2 is set.
            while (!m_Exit2)
            {
                RefreshPeerSource();
                Thread.Sleep(30000);
            }
        }

        private static void RefreshPeerSource()
        {
            // For each P2P entry whose cached Progress is below 100, this adds a fixed peer source
            // to its native task. The port depends on whether LocalBTFile contains ".zip" after
            // its first character: "a.zip.torrent" matches at index 1 and uses 3994, while a name
            // starting with ".zip" gives index 0 and uses 3993. Progress is the value the refresh
            // loop last cached, so a task that has just finished can get one more call. Any
            // exception ends the whole pass until the next round.
            try
            {
                BaseDownInfo data;
                P2PDownInfo p2pinfo;
                foreach (DictionaryEntry item in m_downloaderTable)
                {

                    data = (BaseDownInfo)item.Value;
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                            break;
                        case DownType.P2P:
                            p2pinfo = (P2PDownInfo)data;
                            if (p2pinfo.Progress < 100)
                            {
                                if (p2pinfo.LocalBTFile.ToLower().IndexOf(".zip") > 0)
                                {
                                    DLBT.DLBT_Downloader_AddPeerSource(p2pinfo.hDownloader, "203.0.113.10", 3994);
                                }
                                else
                                {
                                    DLBT.DLBT_Downloader_AddPeerSource(p2pinfo.hDownloader, "203.0.113.10", 3993);
                                }
                            }
                            break;
                    }
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// 刷新记录
        /// </summary>
        private static void RefreshData()
        {
            // Each pass copies live figures into the stored info objects, which is where the
            // cached fields and the XML save get their values. A completion is reported only while
            // Times is above zero, and each report decrements it: with Times 2, a finished task
            // raises the event on two consecutive passes, and with Times 0 it never does. Both
            // 下载完成 and 供种中 count as finished. Any exception abandons the rest of the pass until
            // the next second.
            try
            {
                BaseDownInfo data;
                FTPDownInfo info;
                P2PDownInfo p2pinfo;
                foreach (DictionaryEntry item in m_downloaderTable)
                {

                    data = (BaseDownInfo)item.Value;
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                        case DownType.HTTP:
                            info = (FTPDownInfo)data;
                            info.Progress = info.Downloader.Progress;
                            info.Rate = info.Downloader.Rate;
                            info.FileSize = info.Downloader.FileSize;
                            info.DownFileSize = info.Downloader.Transfered;
                            info.state = GetState(info.Key);
                            //判断是否完成
                            if ((info.state == StateType.下载完成 || info.state == StateType.供种中) && info.Times > 0)
                            {
                                info.Times -= 1;
                                //下载完成事件
                                if (m_downEnded != null)
                                    m_downEnded(info);
                            }
                            break;
                        case DownType.P2P:
                            p2pinfo = (P2PDownInfo)data;
                            p2pinfo.Progress = DLBT.DLBT_Downloader_GetProgress(p2pinfo.hDownloader);
                            p2pinfo.Rate = DLBT.DLBT_Downloader_GetDownloadSpeed(p2pinfo.hDownloader);
                            p2pinfo.FileSize = DLBT.DLBT_Downloader_GetTotalFileSize(p2pinfo.hDownloader);
                            p2pinfo.DownFileSize = DLBT.DLBT_Downloader_GetDownloadedBytes(p2pinfo.hDownloader);
                            p2pinfo.state = GetState(p2pinfo.Key);
                            //判断是否完成
                            if ((p2pinfo.state == StateType.下载完成 || p2pinfo.state == StateType.供种中) && p2pinfo.Times > 0)
                            {
                                p2pinfo.Times -= 1;
                                //下载完成事件
                                if (m_downEnded != null)
                                    m_downEnded(p2pinfo);
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 保存数据到XML
        /// </summary>
        private static void SaveXMLData()
        {
            // Builds the document by string concatenation. Text fields are escaped with
            // SecurityElement.Escape, while numbers, enums and the handle are written through
            // their default ToString. The element order here is the order in which LoadXMLData
            // reads children by index, so adding, removing or reordering an element must be done
            // in both methods.
            try
            {
                StringBuilder dom = new StringBuilder();
                dom.Append("<?xml version=\"1.0\"?>");
                dom.Append("\r\n");

                dom.Append("<Downs  Count='" + m_downloaderTable.Count.ToString() + "'>");
                dom.Append("\r\n");

                BaseDownInfo data;
                FTPDownInfo info;
                P2PDownInfo p2pinfo;
                foreach (DictionaryEntry item in m_downloaderTable)
                {
                    data = (BaseDownInfo)item.Value;
                    switch (data.DownType)
                    {
                        case DownType.FTP:
                            info = (FTPDownInfo)data;
                            break;
                        case DownType.P2P:
                            p2pinfo = (P2PDownInfo)data;
                            // The enum's ToString produces the text "P2P", which is the value
                            // LoadXMLData's switch matches.
                            dom.Append("<Downitem DownType='" + p2pinfo.DownType + "'>\r\n");
                            //主题名
                            dom.Append("<Caption>" + SecurityElement.Escape(p2pinfo.Caption) + "</Caption>\r\n");
                            //文件大小
                            dom.Append("<FileSize>" + p2pinfo.FileSize + "</FileSize>\r\n");
                            //文件加载任务句柄
                            dom.Append("<hDownloader>" + p2pinfo.hDownloader + "</hDownloader>\r\n");
                            //关键字
                            dom.Append("<Key>" + SecurityElement.Escape(p2pinfo.Key) + "</Key>\r\n");
                            //本地文件路径
                            dom.Append("<LocalFile>" + SecurityElement.Escape(p2pinfo.LocalFile) + "</LocalFile>\r\n");
                            //名称
                            dom.Append("<Name>" + SecurityElement.Escape(p2pinfo.Name) + "</Name>\r\n");
                            //下载进度
                            dom.Append("<Progress>" + p2pinfo.Progress + "</Progress>\r\n");
                            //速率
                            dom.Append("<Rate>" + p2pinfo.Rate + "</Rate>\r\n");
                            //备注
                            dom.Append("<Remark>" + SecurityElement.Escape(p2pinfo.Remark) + "</Remark>\r\n");
                            //状态
                            dom.Append("<state>" + p2pinfo.state + "</state>\r\n");
                            //次数
                            dom.Append("<Times>" + p2pinfo.Times + "</Times>\r\n");
                            //上传速度
                            dom.Append("<UpRate>" + p2pinfo.UpRate + "</UpRate>\r\n");
                            //网址
                            dom.Append("<URL>" + SecurityElement.Escape(p2pinfo.URL) + "</URL>\r\n");
                            //本地bt文件
                            dom.Append("<LocalBTFile>" + SecurityElement.Escape(p2pinfo.LocalBTFile) + "</LocalBTFile>\r\n");
                            dom.Append("</Downitem>");
                            break;
                    }
                }

                dom.Append("</Downs>");
                // The path is based on the process's current directory, not the executable's
                // folder, so starting the program from a different working directory reads and
                // writes a different file.
                string path1 = Environment.CurrentDirectory + "\\p2pdown.xml";
                if (File.Exists(path1)) File.Delete(path1);
                // The old file is deleted before writing. The text written is the Base64 form of
                // the UTF-16 bytes, so the file holds only ASCII characters and LoadXMLData must
                // decode it before parsing. If the write fails after the delete, the exception is
                // swallowed and no saved list remains.
                File.WriteAllText(path1, StringToBase64String(dom.ToString()));//不分开文件会过大，而导致装载过慢
            }
            catch 
            {
            }
        }

        /// <summary>
        /// 读入XML信息
        /// </summary>
        private static void LoadXMLData()
        {
            // Reverses SaveXMLData: it reads the file, decodes the Base64 back into UTF-16 text
            // and parses it with the XmlResolver set to null, so no external resources are
            // resolved. Each child element is read by position. Any error, such as a missing
            // attribute or a number that does not parse, silently stops loading, and the tasks
            // already added are kept.
            try
            {
                
                if (!File.Exists(Environment.CurrentDirectory + "\\p2pdown.xml")) return;
                FileStream fs = File.Open(Environment.CurrentDirectory + "\\p2pdown.xml", FileMode.Open);
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
                fs.Close();
                // Encoding.Default is enough here because the file contains only Base64
                // characters, which are single bytes in any ANSI code page.
                string str = Encoding.Default.GetString(data);
                str = Base64StringToString(str);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(str);
                XmlNode root = doc.SelectSingleNode("Downs");
                // The loop count comes from the root's Count attribute, not from ChildNodes.Count,
                // so the attribute must agree with the number of Downitem elements written.
                int count = int.Parse(root.Attributes["Count"].Value);
                for (int i = 0; i < count; i++)
                {
                    XmlNode node = root.ChildNodes[i];
                    P2PDownInfo info;
                    switch (node.Attributes["DownType"].Value)
                    {                        
                        case "P2P":
                            info = new P2PDownInfo();
                            // Fields are read by child index in the order SaveXMLData wrote them.
                            // Index 2, the saved handle, is ignored because a native handle from
                            // an earlier process means nothing now; Add creates a new one.
                            info.DownType = DownType.P2P;
                            //主题名
                            info.Caption = node.ChildNodes[0].InnerText;
                            //文件大小
                            info.FileSize = double.Parse(node.ChildNodes[1].InnerText);
                            //文件加载任务句柄,特殊，需要赋值
                            info.hDownloader = IntPtr.Zero;
                            //关键字
                            info.Key = node.ChildNodes[3].InnerText;
                            //本地文件路径
                            info.LocalFile = node.ChildNodes[4].InnerText;
                            //名称
                            info.Name = node.ChildNodes[5].InnerText;
                            //下载进度
                            info.Progress = double.Parse(node.ChildNodes[6].InnerText);
                            //速率
                            info.Rate = double.Parse(node.ChildNodes[7].InnerText);
                            //备注
                            info.Remark = node.ChildNodes[8].InnerText;
                            //状态
                            info.state = GetStateType(node.ChildNodes[9].InnerText);
                            //次数
                            info.Times = int.Parse(node.ChildNodes[10].InnerText);
                            //上传速度
                            info.UpRate = double.Parse(node.ChildNodes[11].InnerText);
                            //网址
                            info.URL = node.ChildNodes[12].InnerText;
                            //本地bt文件
                            if (node.ChildNodes.Count > 13)
                                info.LocalBTFile = node.ChildNodes[13].InnerText;
                            // Going through Add downloads the torrent again if it is missing,
                            // creates a fresh native handle and raises the add event, just as for
                            // a task added by the user. A failed Add is ignored, so that task is
                            // gone from the table and is left out of the next save.
                            Add(info);
                            break;
                        // SaveXMLData never writes FTP items, so this case has nothing to read.
                        case "FTP":
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 转换字符串到类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static StateType GetStateType(string name)
        {
            // The inverse of the enum's ToString as written into the state element; any text that
            // matches no case maps to 空 instead of throwing.
            switch (name)
            {
                case "空":
                    return StateType.空;
                case "初始化":
                    return StateType.初始化;
                case "检查文件":
                    return StateType.检查文件;
                case "下载种子":
                    return StateType.下载种子;
                case "下载中":
                    return StateType.下载中;
                case "暂停":
                    return StateType.暂停;
                case "下载完成":
                    return StateType.下载完成;
                case "供种中":
                    return StateType.供种中;
                case "分配存储空间":
                    return StateType.分配存储空间;
                case "出错":
                    return StateType.出错;
                default:
                    return StateType.空;
            }

        }
        /// <summary>
        /// 把String字符串转换为Base64编码
        /// </summary>
        /// <param name="value">要转换的字符串</param>
        /// <returns>返回Base64编码后的字符串</returns>
        public static string StringToBase64String(string value)
        {
            // Encodes the text as UTF-16 little-endian bytes, two per character, and Base64 then
            // turns every 3 bytes into 4 characters, rounding up with padding. For example, the
            // 5-character text "Downs" gives 10 bytes, ceil(10 / 3) = 4 groups, and so 16 output
            // characters.
            byte[] b = new UnicodeEncoding().GetBytes(value);
            int ArrLength = (int)Math.Ceiling((double)b.Length / 3) * 4;
            char[] ResultChars = new char[ArrLength];
            Convert.ToBase64CharArray(b, 0, b.Length, ResultChars, 0);
            string ResStrings = new string(ResultChars);
            return ResStrings;
        }

        /// <summary>
        /// 把Base64字符编码转换为字符串解码
        /// </summary>
        /// <param name="base64">要转换的Base64字符</param>
        /// <returns>返回解码后的字符</returns>
        public static string Base64StringToString(string base64)
        {
            // The input must have been produced by StringToBase64String, because the decoded bytes
            // are read back as UTF-16; Base64 of UTF-8 or ANSI bytes would come out garbled, and
            // malformed Base64 throws FormatException.
            char[] charArr = base64.ToCharArray();
            byte[] Dc = Convert.FromBase64CharArray(charArr, 0, charArr.Length);
            return new UnicodeEncoding().GetString(Dc);
        }
        /// <summary>
        /// 初始化FTP类
        /// </summary>
        /// <returns></returns>
        private static void FTPInit()
        {
            // Builds the extension list and then subscribes to DownloadManager's ended, added and
            // removed events. The list is kept so that Dispose can later dispose the extensions
            // that implement IDisposable.
            extensions = new List<IExtension>();
            extensions.Add(new CoreExtention());
            extensions.Add(new HttpFtpProtocolExtension());
            extensions.Add(new SpeedLimitExtension());
            extensions.Add(new PersistedListExtension());
            extensions.Add(new AutoDownloadsExtension());
            extensions.Add(new WindowsIntegrationExtension());

            DownloadManager.Instance.DownloadEnded += Instance_DownloadEnded;
            DownloadManager.Instance.DownloadAdded += Instance_DownloadAdded;
            DownloadManager.Instance.DownloadRemoved += Instance_DownloadRemoved;

        }

        /// <summary>
        /// 载入数据
        /// </summary>
        private static void LoadData()
        {
            lock (m_downloaderTable)
            {
                FTPDownInfo info;
                foreach (Downloader item in DownloadManager.Instance.Downloads)
                {
                    info = new FTPDownInfo();
                    info.Downloader = item;
                    info.Key = item.ResourceLocation.URL;
                    info.URL = item.ResourceLocation.URL;
                    info.LocalFile = item.LocalFile;
                    item.Start();
                    m_downloaderTable.Add(info.Key, info);
                }

            }
        }

        /// <summary>
        /// 新增下载任务
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static ResultInfo AddFTPTask(FTPDownInfo item)
        {

            // A key already in the table returns 1 with an already-exists message and creates no
            // downloader. Otherwise a ResourceLocation is built from the URL,
            // DownloadManager.Instance.Add creates a downloader for LocalFile with item.Segment
            // passed along, and the downloader is started before the entry is stored.
            try
            {

                if (m_downloaderTable.Contains(item.Key))
                    return new ResultInfo(1, "文件已经存在！");
                else
                {

                    ResourceLocation resource = new ResourceLocation();
                    resource.URL = item.URL;
                    //创建
                    Downloader loader = DownloadManager.Instance.Add(resource, null, item.LocalFile, item.Segment, true);
                    //启动
                    loader.Start();

                    //备注这些
                    resource.Name = item.Name;
                    // Name, Key and Remark are set on the resource only after Add and Start have
                    // already received this resource object.
                    resource.Key = item.Key;
                    resource.Remark = item.Remark;

                    //保存管理信息
                    item.Downloader = loader;
                    // The entry is stored under item.Key, the key that Remove and every lookup
                    // use, and its Downloader has already been set at this point.
                    m_downloaderTable.Add(item.Key, item);

                    return new ResultInfo(1, "添加任务成功！");
                }

            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }
        #endregion

        #region p2p
        /// <summary>
        /// 初始化p2p
        /// </summary>
        /// <returns></returns>
        private static bool P2PInit()
        {
            // Prepares the native P2P engine in a fixed order. The firewall rule, connection
            // limit, upload limit and app settings come before DLBT_Startup; encryption and DHT
            // follow it; then the two background threads start; and the saved task list is loaded
            // last, after the engine has started.
            string exepath = Application.ExecutablePath;

            DLBT.DLBT_AddAppToWindowsXPFirewall(exepath, Application.ProductName);
            //Set XP Connection limit.
            uint uiLimit = DLBT.DLBT_GetCurrentXPLimit();
            // The connection limit is raised to 256 only when the current limit is non-zero and
            // lower. For example, 10 becomes 256, while 0 or 300 is left alone. The result of the
            // change call is ignored.
            if (uiLimit != 0 && uiLimit < 256)
            {
                if (DLBT.DLBT_ChangeXPConnectionLimit(256))
                {
                }
            }
            //SetUploadSpeedLimit默认设置为50K。必须调用，BitTorrent协议采用互惠机制。
            //如果设置过小，下载速度也会受到影响
            int uploadspeed;

            try
            {
                // 1024 * 50 = 51,200. The call sits in a try so that a failure does not stop
                // initialisation.
                uploadspeed = 1024 * 50;
                DLBT.DLBT_SetUploadSpeedLimit(uploadspeed);
            }
            catch (Exception e)
            {

            }
            DLBT.DLBT_AddAppSettings(0, "YOUR_APP_NAME", 0, "YOUR_APP_DATE", 0);



            //启动下载工具
            if (!DLBT.DLBT_Startup(0, "YOUR_APP_ID", false, "YOUR_LICENSE_KEY"))
            {
                // On startup failure the user sees a message box and nothing after this point
                // runs: no encryption or DHT setup, no threads and no reloaded P2P tasks.
                MessageBox.Show("启动P2P下载服务失败！");
                return false;
            }

            try
            {
                // A failure to set encryption is swallowed so that startup carries on.
                DLBT.DLBT_SetEncryptSetting(DLBT.DLBT_ENCRYPT_OPTION.DLBT_ENCRYPT_FULL, DLBT.DLBT_ENCRYPT_LEVEL.DLBT_ENCRYPT_ALL);//新的加密方式
            }
            catch (Exception e)
            {

            }

            //Start DHT service.
            DLBT.DLBT_DHT_Start(0);//DHT网络：使不依赖tracker来获取资源

            //创建线程进行定令刷新进度
            m_down = new Thread(new ThreadStart(Downloading));
            // IsBackground is never set on either thread, so both are foreground threads and keep
            // the process alive until the exit flags end their loops or Dispose aborts them.
            m_down.Start();

            m_addPearTh = new Thread(new ThreadStart(AddPeerSource));
            m_addPearTh.Start();

            //载入p2p下载
            LoadXMLData();

            return true;
        }

        /// <summary>
        /// 新增下载任务
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static ResultInfo AddP2PTask(P2PDownInfo item)
        {

            // A duplicate key returns 1 without touching the engine. Otherwise a missing torrent
            // path is derived, the torrent is fetched when the file is absent or empty, and the
            // native task is created; only an entry with a non-zero handle is stored in the table.
            try
            {

                if (m_downloaderTable.Contains(item.Key))
                    return new ResultInfo(1, "文件已经存在！");

                //perhaps bt file path is emptey,use local file temp directory for bt file
                if (item.LocalBTFile == "")
                {
                    // Example: LocalFile C:\data\a.bin and a URL ending in /x.torrent give
                    // C:\data\x.torrent.
                    item.LocalBTFile = Path.GetDirectoryName(item.LocalFile) + "\\" + Path.GetFileName(item.URL);
                }

                //down bt file
                if (!File.Exists(item.LocalBTFile))
                {
                    // Without a torrent file on disk the task cannot be created, so a failed fetch
                    // returns 0.
                    if (!DownloadBTFile(item.URL, item.LocalBTFile)) return new ResultInfo(0, "bt文件下载失败");
                }
                else//bt file = 0
                {
                    FileInfo fi = new FileInfo(item.LocalBTFile);
                    // A torrent file that exists but has zero length is fetched again.
                    if (fi.Length <= 0)
                    {
                        if (!DownloadBTFile(item.URL, item.LocalBTFile)) return new ResultInfo(0, "bt文件下载失败");
                    }
                }

                if (item.LocalBTFile != "")
                {
                    //down bt directory
                    string newdir = Path.GetDirectoryName(item.LocalBTFile);
                    // newdir is the torrent's own folder, with backslashes turned into '/' and
                    // exactly one trailing '/': C:\data becomes C:/data/. When LocalFile is set,
                    // its file name goes into sFileName; otherwise null is passed.
                    string sFileName = null;
                    //down file directory
                    newdir = newdir.Replace("\\", "/");
                    newdir = newdir.TrimEnd('/');
                    newdir += "/";
                    if (item.LocalFile != "")
                    {
                        sFileName = Path.GetFileName(item.LocalFile);
                    }
                    // The save folder is the torrent's folder, not LocalFile's folder; the two are
                    // the same when LocalBTFile was derived above.
                    item.hDownloader = DLBT.DLBT_Downloader_Initialize(item.LocalBTFile, newdir, "", DLBT.DLBT_FILE_ALLOCATE_TYPE.FILE_ALLOCATE_REVERSED, false, false, null, sFileName, false);

                    // A zero handle is treated as failure, and nothing is stored in the table.
                    if (item.hDownloader == IntPtr.Zero)
                        return new ResultInfo(-1, "添加任务失败！");
                    //adding http seed,url file
                    if (item.httpUrlFile != "")
                    {
                        // When httpUrlFile is not empty, that HTTP source is attached to the same
                        // native task.
                        DLBT.DLBT_Downloader_AddHttpDownload(item.hDownloader, item.httpUrlFile);
                    }

                    //保存管理信息

                    m_downloaderTable.Add(item.Key, item);


                    return new ResultInfo(1, "添加任务成功！");
                }
                else
                    return new ResultInfo(-1, "种子下载失败！");
            }
            catch (Exception e)
            {
                return new ResultInfo(-1, e.Message);
            }
        }

        /// <summary>
        /// Converst byte to string text.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string ByteToString(string str)
        {
            int strlength = str.Length;
            int remainder = strlength % 3;
            int pos = 0;
            string tempstr = "";
            while (pos < strlength)
            {
                if (pos > 0)
                    tempstr += ",";

                tempstr += str.Substring(pos, remainder);

                pos += remainder;
                remainder = 3;
            }
            return tempstr;
        }


        /// <summary>
        /// Downloaded bt file.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        private static bool DownloadBTFile(string url, string file)
        {
            try
            {
                // Any existing file is deleted first, so that FileMode.OpenOrCreate below writes
                // into a new, empty file; a failure to delete is ignored.
                if (File.Exists(file)) File.Delete(file);
            }
            catch
            {
            }

            try
            {
                // Copies the response 100 bytes at a time until Read returns 0, which marks the
                // end of the stream.
                Stream stream = client.OpenRead(url);
                StreamReader sr = new StreamReader(stream);
                FileStream fs = new FileStream(file, System.IO.FileMode.OpenOrCreate);
                try
                {
                    int maxLength = 100;
                    int readLength;

                    byte[] bf = new byte[maxLength];
                    readLength = stream.Read(bf, 0, maxLength);
                    while (readLength > 0)
                    {
                        fs.Write(bf, 0, readLength);
                        readLength = stream.Read(bf, 0, bf.Length);
                    }
                    // Any read or write error returns false. The partly written file is removed,
                    // so the next add downloads it again.
                    return true;
                }
                catch (Exception e)
                {
                    // The file is closed before it is deleted, because Windows does not delete a
                    // file that is still open; the finally block closes it again, and closing an
                    // already closed FileStream has no effect.
                    fs.Close();
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                    return false;
                }
                finally
                {
                    // The finally block runs on both the success and failure paths, closing the
                    // response stream, the reader and the file.
                    stream.Close();
                    sr.Close();
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                // Failures to open the URL or to create the file end up here and also return
                // false.
                return false;
            }


        }

        #endregion
        #region 事件
        private static void Instance_DownloadRemoved(object sender, DownloaderEventArgs e)
        {
        }

        private static void Instance_DownloadAdded(object sender, DownloaderEventArgs e)
        {

        }

        private static void Instance_DownloadEnded(object sender, DownloaderEventArgs e)
        {

        }
        #endregion

    }
}
