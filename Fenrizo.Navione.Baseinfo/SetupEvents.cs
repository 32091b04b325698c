/*
 * Declares the setup status values, the update project kinds, and the EventArgs classes and
 * delegates used to report setup status, errors, overall progress, and per-item download and
 * extraction progress. Each EventArgs class takes its values in the constructor and exposes them
 * read-only.
 */
using System;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 安装状态
    /// </summary>
    public enum status
    {
        /// <summary>
        /// The initial value of SteupClass.Status.
        /// </summary>
        空闲,
        下载中,
        下载完成,
        /// <summary>
        /// 解压、拷贝中
        /// </summary>
        SteupStatusInstall,
        /// <summary>
        /// Reported by SteupClass after every ZIP task has been extracted.
        /// </summary>
        解压完成,
        SteupSuccess,
        /// <summary>
        /// Set by SteupClass.SetupCancel unless setup has already reached SteupSuccess.
        /// </summary>
        已终止,
        空间不足,
        /// <summary>
        /// SteupClass also uses this for a failed download registration, a copy error and any
        /// exception during setup.
        /// </summary>
        打开文件失败,
        /// <summary>
        /// SteupClass reports this when a download entry is missing or in its error state.
        /// </summary>
        网络异常,
        解压失败,
    }

    /// <summary>
    /// 升级项目
    /// </summary>
    public enum enProject
    {
        Navi,
        Data,
        Fenrizopnd,
    }

    public class SetupEventArgs : EventArgs
    {
        public SetupEventArgs(status setupStatus) { SetupStatus = setupStatus; }
        public status SetupStatus { get; private set; }
    }

    public class SetupErrEventArgs : EventArgs
    {
        public SetupErrEventArgs(status status, string msg) { this.status = status; this.msg = msg; }
        public status status { get; private set; }
        public string msg { get; private set; }
    }

    public class SetupStatusEventArgs : EventArgs
    {
        public SetupStatusEventArgs(status status) { this.status = status; }
        public status status { get; private set; }
    }

    public class SetupProcessEventArgs : EventArgs
    {
        public SetupProcessEventArgs(double progress) { Progress = progress; }
        /// <summary>
        /// 总进度（百分比）
        /// </summary>
        public double Progress { get; private set; }
    }

    public class SetupDownItemEventArgs : EventArgs
    {
        /// <summary>
        /// key names one download item, so the handler can tell items apart.
        /// </summary>
        public SetupDownItemEventArgs(string key, double progress, double rate) { this.key = key; Progress = progress; Rate = rate; }
        public string key { get; private set; }
        public double Progress { get; private set; }
        /// <summary>
        /// 下载速度（字节/秒）
        /// </summary>
        public double Rate { get; private set; }
    }

    public class SetupCompressItemEventArgs : EventArgs
    {
        /// <summary>
        /// PercentDone comes from the extractor's progress events, and SteupClass sends a final 100
        /// per archive.
        /// </summary>
        public SetupCompressItemEventArgs(string key, int percentDone) { this.key = key; PercentDone = percentDone; }
        public string key { get; private set; }
        public int PercentDone { get; private set; }
    }

    /// <summary>
    /// SetupProcessHandler carries the overall figure, while SetupDownItemHandler and
    /// SetupCompressItemHandler carry one item each.
    /// </summary>
    public delegate void SetupStatusChangeHandler(object sender, SetupStatusEventArgs item);
    public delegate void SetupProcessHandler(object sender, SetupProcessEventArgs item);
    public delegate void SteupEventHandler(object sender, SetupEventArgs item);
    public delegate void SteupErrorEventHandler(object sender, SetupErrEventArgs item);
    public delegate void SetupCompressItemHandler(object sender, SetupCompressItemEventArgs item);
    public delegate void SetupDownItemHandler(object sender, SetupDownItemEventArgs item);
}
