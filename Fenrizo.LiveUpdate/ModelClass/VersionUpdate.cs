/*
 * Holds the result of one version check: the newest version, the program to launch,
 * comma-separated process lists to kill or to warn about, files to skip, the download address and
 * the list of files to fetch. frmMain reads these fields in turn to decide whether to update, what
 * to stop and what to start afterwards.
 */
using System;
using System.Collections.Generic;

namespace Fenrizo.LiveUpdate.ModelClass
{
    /// <summary>
    /// 模型对象:版本升级
    /// </summary>
    public class VersionUpdate
    {
        private string _Version;
        /// <summary>
        /// 最新版本号
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        /// <summary>
        /// frmMain checks this name as a running process and also resolves it against the
        /// application's base directory to launch it.
        /// </summary>
        private string _EntryPoint;
        /// <summary>
        /// 启动程序
        /// </summary>
        public string EntryPoint
        {
            get {return _EntryPoint;}
            set { _EntryPoint = value; }
        }
        /// <summary>
        /// Split on ',' with empty entries skipped, and processed only when VersionDetail is
        /// non-empty.
        /// </summary>
        private string _KillApp;
        /// <summary>
        /// 需要关闭的进程，多个进程用逗号分隔
        /// </summary>
        public string KillApp
        {
            get { return _KillApp; }
            set { _KillApp = value; }
        }
        /// <summary>
        /// These processes are only detected and listed to the user, never stopped.
        /// </summary>
        private string _AffectApp;
        /// <summary>
        /// 可能影响的进程,不能KILL的进程
        /// </summary>
        public string AffectApp
        {
            get { return _AffectApp; }
            set { _AffectApp = value; }
        }
        /// <summary>
        /// Passed unchanged to AutoUpdate.DownLoadFiles together with DownFileUrl.
        /// </summary>
        private string _IgnoreFile;
        /// <summary>
        /// 忽略的更新文件，多个文件用逗号分隔
        /// </summary>
        public string IgnoreFile
        {
            get { return _IgnoreFile; }
            set { _IgnoreFile = value; }
        }
        private string _DownFileUrl;
        /// <summary>
        /// 下载文件地址
        /// </summary>
        public string DownFileUrl
        {
            get {return _DownFileUrl;}
            set { _DownFileUrl = value; }
        }
        private DateTime _UpdateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get {return _UpdateTime;}
            set { _UpdateTime = value; }
        }
        private string _Description;
        /// <summary>
        /// 更新描述
        /// </summary>
        public string Description
        {
            get {return _Description;}
            set { _Description = value; }
        }
        /// <summary>
        /// Starts as an empty list, so Count can be read on a fresh object; frmMain treats Count
        /// &gt; 0 as "an update is needed".
        /// </summary>
        private List<VersionUpdate_Detail> _VersionDetail = new List<VersionUpdate_Detail>();
        /// <summary>
        /// 需要更新的文件
        /// </summary>
        public List<VersionUpdate_Detail> VersionDetail
        {
            get {return _VersionDetail;}
            set { _VersionDetail = value; }
        }
    }
}
