/*
 * Plain property holders describing map installation tasks, with no logic of their own.
 * setupTaskBase carries the fields every task shares, including the key under which it is stored.
 * setupTaskBT, setupTaskZIP and setupTaskCopy add the source and destination details for their
 * kind of task, and SetupInfo groups the tasks in three Hashtables, one per kind.
 */
using System.Collections;
using Fenrizo.Base.Update.Task;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 安装地图任务信息基类
    /// </summary>
    public class setupTaskBase
    {
        SetupType _type;
        /// <summary>
        /// 安装任务类型
        /// </summary>
        public SetupType type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// Meant to match the task's key in a SetupInfo Hashtable, but nothing here keeps the two
        /// in step.
        /// </summary>
        string _key = "";
        /// <summary>
        /// 保存任务所有安装任务的hashtable中的key值
        /// </summary>
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        string _name = "";
        /// <summary>
        /// 安装任务名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        string _caption = "";
        /// <summary>
        /// 安装任务标题
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
        string _remark = "";
        /// <summary>
        /// 安装任务备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// A plain double with no range check; it starts at 0 until a caller sets it.
        /// </summary>
        double _fileSize = 0;
        /// <summary>
        /// 安装任务文件大小
        /// </summary>
        public double fileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
    }
    /// <summary>
    /// BT方式地图安装对象
    /// </summary>
    public class setupTaskBT : setupTaskBase
    {
        string _btFileUrl = "";
        /// <summary>
        /// BT文件的网络路径（URL）
        /// </summary>
        public string btFileUrl
        {
            get { return _btFileUrl; }
            set { _btFileUrl = value; }
        }
        string _btLocalFile = "";
        /// <summary>
        /// BT文件的本地路径
        /// </summary>
        public string btLocalFile
        {
            get { return _btLocalFile; }
            set { _btLocalFile = value; }
        }
        string _LocalFile = "";
        /// <summary>
        /// BT文件下载到本地的路径
        /// </summary>
        public string LocalFile
        {
            get { return _LocalFile; }
            set { _LocalFile = value; }
        }
        string _httpUrlFile = "";
        /// <summary>
        /// HTTP种子地址
        /// </summary>
        public string httpUrlFile
        {
            get { return _httpUrlFile; }
            set { _httpUrlFile = value; }
        }
    }
    /// <summary>
    /// ZIP方式地图安装对象
    /// </summary>
    public class setupTaskZIP : setupTaskBase
    {
        string _zipFile = "";
        /// <summary>
        /// ZIPR压缩文件的本地路径
        /// </summary>
        public string zipFile
        {
            get { return _zipFile; }
            set { _zipFile = value; }
        }
        string _savePath = "";
        /// <summary>
        /// 解压ZIP文件保存到本地的路径
        /// </summary>
        public string savePath
        {
            get { return _savePath; }
            set { _savePath = value; }
        }
    }
    /// <summary>
    /// 文件复制任务：安卓设备经ADB拷贝，其它设备为文件夹拷贝
    /// </summary>
    public class setupTaskCopy : setupTaskBase
    {
        /// <summary>
        /// Nested in setupTaskCopy, so outside code refers to it as setupTaskCopy.copyType. Its
        /// first value, SD, is what copyProject holds until it is set.
        /// </summary>
        public enum copyType
        {
            SD,
            android,
        }
        public copyType copyProject { get; set; }
        public GarsaVex.ADB.ADBManage adbMain { get; set; }
        /// <summary>
        /// source and target start as empty strings rather than null, like the string fields of the
        /// base class.
        /// </summary>
        public string source { get; set; } = "";
        public string target { get; set; } = "";
    }
    /// <summary>
    /// 安装任务信息类
    /// </summary>
    public class SetupInfo
    {
        /// <summary>
        /// Hashtable stores values as object, so readers must cast each entry back to setupTaskBT.
        /// Add throws on a duplicate or null key, while the indexer replaces an existing entry.
        /// </summary>
        Hashtable _btTask = new Hashtable();
        /// <summary>
        /// 保存地图安装BT任务列表（setupTaskBT类级别的列表）
        /// </summary>
        public Hashtable btTask
        {
            get { return _btTask; }
            // The setter accepts any table, including null, in which case later calls made through
            // btTask throw.
            set { _btTask = value; }
        }
        /// <summary>
        /// Holds setupTaskZIP entries under the same Hashtable rules as btTask.
        /// </summary>
        Hashtable _ZipTask = new Hashtable();
        /// <summary>
        /// 保存地图安装ZIP压缩任务列表（setupTaskZIP类级别的列表）
        /// </summary>
        public Hashtable ZipTask
        {
            get { return _ZipTask; }
            set { _ZipTask = value; }
        }
        /// <summary>
        /// Holds setupTaskCopy entries under the same Hashtable rules as btTask.
        /// </summary>
        Hashtable _copyTask = new Hashtable();
        /// <summary>
        /// 保存地图安装的文件复制列表列表（setupTaskCopy类级别的列表）
        /// </summary>
        public Hashtable copyTask
        {
            get { return _copyTask; }
            set { _copyTask = value; }
        }
    }
}
