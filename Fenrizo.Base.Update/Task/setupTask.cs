/*
 * Defines the task nodes an update run is built from. A shared base holds key, name, caption,
 * remark and size. One derived class covers each kind of work: BT, HTTP and batch downloads, zip
 * extraction, disk format, file copy, backup, pre-checks, status reports, server requests, APK
 * install, ADB copy and parameter file copies. Each derived constructor stamps its SetupType into
 * type, and that value identifies the node's kind; setupTaskBack reuses CopyFile. The classes hold
 * settings only and perform no work themselves.
 */
using System;
using GarsaVex.NetWork;
using System.Collections.Generic;
using GarsaVex.NaviOneDetector;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 任务节点的基类
    /// </summary>
    public class setupTaskBase
    {
        /// <summary>
        /// Left at the enum's default by the base; each derived constructor sets it.
        /// </summary>
        private SetupType _type;
        /// <summary>
        /// 任务节点的类型
        /// </summary>
        public SetupType type
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// Starts empty, so Key must be assigned before anything reads it.
        /// </summary>
        private string _key = "" ;
        /// <summary>
        /// 任务节点的关键字，作为任务节点索引和任务节点关联的标识
        /// </summary>
        public string Key
        {
            set { _key = value; }
            get {
                // A null or empty key throws NullReferenceException on read instead of returning,
                // so a node without a key fails on the first access.
                if (string.IsNullOrEmpty(_key)) throw  new NullReferenceException("关键字不能为空！");
                return _key; 
            }
        }
        private string _name = "";
        /// <summary>
        /// 任务节点的名字，任务节点的描述性文字
        /// </summary>
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        private string _caption = "";
        /// <summary>
        /// 可以用在界面的文字描述上的显示的文字内容
        /// </summary>
        public string Caption
        {
            set { _caption = value; }
            get { return _caption; }
        }
        private string _remark = "";
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// Defaults to 0 until the caller assigns a size.
        /// </summary>
        private double _fileSize = 0;
        /// <summary>
        /// 任务占用的磁盘空间数
        /// </summary>
        public double fileSize
        {
            set { _fileSize = value; }
            get { return _fileSize; }
        }
    }

    /// <summary>
    /// BT下载任务
    /// </summary>
    public class setupTaskBT : setupTaskBase
    {
        /// <summary>
        /// FileMd5 and OrderID stay null until assigned, unlike the path and URL fields, which
        /// start empty.
        /// </summary>
        private string _FileMd5;
        private string _OrderID;

        private string _btFileUrl = "";
  
        private string _btLocalFile = "";

        private string _LocalFile = "";

        private string _httpUrlFile = "";

        private bool _Is1406 = false;

        /// <summary>
        /// The BT-to-HTTP fallback is switched on by default.
        /// </summary>
        private bool _BttoHttp = true;

        /// <summary>
        /// Both speed settings default to 0 until a caller sets them.
        /// </summary>
        private int lowspeedtime;
        private int lowspeed;

        public setupTaskBT()
        {
            // Marks the node as BTFile, the value the base type property reports for it.
            type = Fenrizo.Base.Update.Task.SetupType.BTFile;
        }
        /// <summary>
        /// BT种子下载地址
        /// </summary>
        public string btFileUrl
        {
            set { _btFileUrl = value; }
            get { return _btFileUrl; }
        }
        /// <summary>
        /// BT种子本地文件
        /// </summary>
        public string btLocalFile
        {
            set { _btLocalFile = value; }
            get { return _btLocalFile; }
        }
        /// <summary>
        /// 本地文件名
        /// </summary>
        public string LocalFile
        {
            set { _LocalFile = value; }
            get { return _LocalFile; }
        }
        /// <summary>
        /// HTTP 文件下载地址
        /// </summary>
        public string httpUrlFile
        {
            set { _httpUrlFile = value; }
            get { return _httpUrlFile; }
        }
        /// <summary>
        /// 文件md5验证文件
        /// </summary>
        public string FileMd5
        {
            set { _FileMd5 = value; }
            get { return _FileMd5; }
        }
        /// <summary>
        /// 是否是1406
        /// </summary>
        public bool Is1406
        {
            set { _Is1406 = value; }
            get { return _Is1406; }
        }

        /// <summary>
        /// 业务记录标识
        /// </summary>
        public string OrderID
        {
            set { _OrderID = value;}
            get { return _OrderID; }
        }

        /// <summary>
        /// bt是否转http
        /// </summary>
        public bool BttoHttp
        {
            set { _BttoHttp = value; }
            get { return _BttoHttp; }
        }

        /// <summary>
        /// 检测下载速度循环次数
        /// 值越小 保证下载速度不变慢
        ///  次数太少 则没机会 改为http 
        /// </summary>
        public int Lowspeedtime 
        {
            set { lowspeedtime = value; }
            get { return lowspeedtime; }
        }

        /// <summary>
        /// 低于多少速度切换到http
        /// </summary>
        public int Lowspeed
        {
            set { lowspeed = value; }
            get { return lowspeed; }
        }
    }

    /// <summary>
    /// ZIP下载文件
    /// </summary>
    public class setupTaskZIP : setupTaskBase
    {

        private string _zipFile = "";

        private string _savePath = "";
        
        public setupTaskZIP()
        {
            // Marks the node as ZipFile; zipFile and savePath start empty.
            type = Fenrizo.Base.Update.Task.SetupType.ZipFile;
        }
      
        /// <summary>
        /// 压缩包文件路径
        /// </summary>
        public string zipFile
        {
            set { _zipFile = value; }
            get { return _zipFile; }
        }
        /// <summary>
        /// 存储位置
        /// </summary>
        public string savePath
        {
            set { _savePath = value; }
            get { return _savePath; }
        }
    }

    /// <summary>
    /// 格式化磁盘
    /// </summary>
    public class setupTaskFormat : setupTaskBase
    {
        private string _DiskPath = "";
        public setupTaskFormat()
        {
            // Marks the node as Format; DiskPath starts empty.
            type = Fenrizo.Base.Update.Task.SetupType.Format;
        }
     
        /// <summary>
        /// 磁盘位置
        /// </summary>
        public string DiskPath
        {
            set { _DiskPath = value; }
            get { return _DiskPath; }
        }
    }

    /// <summary>
    /// 拷贝文件或文件夹
    /// </summary>
    public class setupTaskCopy : setupTaskBase
    {
        /// <summary>
        /// Target kind of a copy; a new copy task defaults to SD.
        /// </summary>
        public enum copyType
        {
            SD,
            GALNOTEC,
            Android,
            IOS,
            winCE
        }
        /// <summary>
        /// SN and Ver stay null and CustomType stays 0 until the caller fills them.
        /// </summary>
        private string _SN;

        private string _Ver;

        private int _CustomType;

        private copyType _copyProject = copyType.SD;

        private string _source = "";
 
        private string _target = "";

        public setupTaskCopy()
        {
            // Marks the node as CopyFile; source and target start empty.
            type = Fenrizo.Base.Update.Task.SetupType.CopyFile;
        }

        /// <summary>
        /// 拷贝类型 SD 卡升级 GALNOTEC 升级 安卓 升级
        /// </summary>
        public copyType copyProject
        {
            set { _copyProject = value; }
            get { return _copyProject; }
        }
        /// <summary>
        /// 拷贝源
        /// </summary>
        public string source
        {
            set { _source = value; }
            get { return _source; }
        }
        /// <summary>
        /// 拷贝目标
        /// </summary>
        public string target
        {
            set { _target = value; }
            get { return _target; }
        }

        /// <summary>
        /// SN码
        /// </summary>
        public string SN
        {
            set { _SN = value; }
            get { return _SN; }
        }

        /// <summary>
        /// 地图版本
        /// </summary>
        public string Ver
        {
            set { _Ver = value; }
            get { return _Ver; }
        }

        /// <summary>
        /// 设备验证类型值
        /// </summary>
        public int CustomType
        {
            set { _CustomType = value; }
            get { return _CustomType; }
        }
    }

    public class setupTaskBack : setupTaskBase
    {
        public setupTaskBack()
        {
            // Uses CopyFile, the same type as setupTaskCopy, so type alone does not tell a backup
            // node from a copy node.
            type = Fenrizo.Base.Update.Task.SetupType.CopyFile;
        }
    }

    /// <summary>
    /// Pre-check node that carries the sizes, paths, order, user and device flags a check reads,
    /// plus a window control.
    /// </summary>
    public class setupTaskCheck : setupTaskBase
    {
        /// <summary>
        /// NeedSize starts at 0. TempPath and NaviPathPath stay null until assigned, while
        /// NavionePath and NewNavionePath start as empty strings.
        /// </summary>
        private double _NeedSize = 0;
        private string _TempPath;
        private string _NavionePath = "";
        private string _NaviPathPath;
        private string _NewNavionePath = "";
        private string _OrderID;
    
        /// <summary>
        /// 更新需要的空间
        /// </summary>
        public double NeedSize
        {
            set { _NeedSize = value; }
            get { return _NeedSize; }
        }
      
        /// <summary>
        /// 更新程序下载的临时目录
        /// </summary>
        public string TempPath
        {
            set { _TempPath = value; }
            get { return _TempPath; }
        }
        /// <summary>
        /// 当前更新目录
        /// </summary>
        public string NavionePath
        {
            set { _NavionePath = value; }
            get { return _NavionePath; }
        }
        /// <summary>
        /// 设备内存
        /// </summary>
        public string NaviPathPath
        {
            set { _NaviPathPath = value; }
            get { return _NaviPathPath; }
        }
        /// <summary>
        /// 要升级的目录
        /// </summary>
        public string NewNavionePath
        {
            set { _NewNavionePath = value; }
            get { return _NewNavionePath; }
        }

        
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderID
        {
            set { _OrderID = value; }
            get { return _OrderID; }
        }
        /// <summary>
        /// Ukey, AreaCode, Ver and ChangeCard are plain strings that stay null until set.
        /// </summary>
        private string _ukey;
        /// <summary>
        /// 验证码
        /// </summary>
        public string Ukey
        {
            set { _ukey = value; }
            get { return _ukey; }
        }
        private string _AreaCode;
        /// <summary>
        /// 地区码
        /// </summary>
        public string AreaCode
        {
            set { _AreaCode = value; }
            get { return _AreaCode; }
        }
        private string _Ver;
        /// <summary>
        /// 地图版本
        /// </summary>
        public string Ver
        {
            set { _Ver = value; }
            get { return _Ver; }
        }

        private string _ChangeCard;
        public string ChangeCard
        {
            set { _ChangeCard = value; }
            get { return _ChangeCard; }
        }

        /// <summary>
        /// IsAndroid, IsGALNOTEC, LocalCheck and NavioneCheck all default to false.
        /// </summary>
        private bool _IsAndroid;
        /// <summary>
        /// 是否是安卓升级
        /// </summary>
        public bool IsAndroid
        {
            set { _IsAndroid = value; }
            get { return _IsAndroid; }
        }

        private bool _IsGALNOTEC;
        /// <summary>
        /// 是否是神行客
        /// </summary>
        public bool IsGALNOTEC
        {
            set { _IsGALNOTEC = value; }
            get { return _IsGALNOTEC; }
        }

        private bool _LocalCheck;
        /// <summary>
        /// 本地已下载检查
        /// </summary>
        public bool LocalCheck
        {
            set { _LocalCheck = value; }
            get { return _LocalCheck; }
        }

        private bool _NavioneCheck;
        /// <summary>
        /// nvo检查
        /// </summary>
        public bool NavioneCheck
        {
            set { _NavioneCheck = value; }
            get { return _NavioneCheck; }
        }

        /// <summary>
        /// Null until assigned; stored as the general Control type, so any control can be passed.
        /// </summary>
        private System.Windows.Forms.Control _ParentForm;
        /// <summary>
        /// 主窗口
        /// </summary>
        public System.Windows.Forms.Control ParentForm
        {
            set { _ParentForm = value; }
            get { return _ParentForm; }
        }


        public setupTaskCheck()
        {
            // Marks the node as Check.
            type = Fenrizo.Base.Update.Task.SetupType.Check;
        }
    }

    /// <summary>
    /// 更新状态汇报任务
    /// </summary>
    public class setupTaskStatus : setupTaskBase
    {
        /// <summary>
        /// Status to report; defaults to None.
        /// </summary>
        private EnumSetupStatus _status = EnumSetupStatus.None;
        /// <summary>
        /// 状态类型
        /// </summary>
        public EnumSetupStatus status
        {
            set
            {
                _status = value;
            }
            get
            {
                return _status;
            }
        }

        /// <summary>
        /// Public field rather than a property; defaults to 0.
        /// </summary>
        public int SleepSecond = 0;


        public setupTaskStatus()
        {
            // Marks the node as Status.
            type = Fenrizo.Base.Update.Task.SetupType.Status;
        }
    }

    /// <summary>
    /// 去服务器端请求指令
    /// </summary>
    public  class setupTaskWeb : setupTaskBase
    {
         /// <summary>
         /// Order whose state this server request works with; null until assigned.
         /// </summary>
         private Order _Order=null;
        public Order Order
        {
            set { _Order = value; }
            get { return _Order;}
        }

        /// <summary>
        /// Status for this request; defaults to None.
        /// </summary>
        private EnumSetupStatus _status = EnumSetupStatus.None;
        /// <summary>
        /// 状态类型
        /// </summary>
        public EnumSetupStatus status
        {
            set
            {
                _status = value;
            }
            get
            {
                return _status;
            }
        }

        public setupTaskWeb()
        {
            // Marks the node as Web.
            type = Fenrizo.Base.Update.Task.SetupType.Web;
        }


      

    }

    /// <summary>
    /// 批量文件下载任务
    /// </summary>
    public class setupTaskBatchDown:setupTaskBase
    {
        /// <summary>
        /// The string fields stay null and IsAllDown stays false until set; only httpUrlFile starts
        /// empty and bttoHttp starts true.
        /// </summary>
        private string _ConfigID;
        private bool _IsAllDown;
        private string _FilePath;
        private string _FileMd5;
        private string _DownSavePath ;
        private string _NaviOneTempPath;
        private string _NaviPathPath;
        private string _OrderID;
        private string _VerCode;
        private string _httpUrlFile = "";
        private bool _bttoHttp = true;
        /// <summary>
        /// Both speed settings default to 0, as in setupTaskBT.
        /// </summary>
        private int lowspeedtime;
        private int lowspeed;

        public setupTaskBatchDown()
        {
            // Marks the node as BatchDown.
            type = Fenrizo.Base.Update.Task.SetupType.BatchDown;
        }
        /// <summary>
        /// http方式下载地址
        /// </summary>
        public string httpUrlFile
        {
            set { _httpUrlFile = value; }
            get { return _httpUrlFile; }
        }
        
        /// <summary>
        /// 下载文件所属的配置文件标识（主要用于角标定位和文件下载提示）
        /// </summary>
        public string ConfigID
        {
            set { _ConfigID = value; }
            get { return _ConfigID; }
        }
      
        /// <summary>
        /// 是否全部下载
        /// </summary>
        public bool IsAllDown
        {
            set { _IsAllDown = value; }
            get { return _IsAllDown; }
        }
       
        /// <summary>
        /// 文件保存相对路径
        /// </summary>
        public string FilePath
        {
            set { _FilePath = value; }
            get { return _FilePath; }
        }
       
        /// <summary>
        /// 文件的MD5
        /// </summary>
        public string FileMd5
        {
            set { _FileMd5 = value; }
            get { return _FileMd5; }
        }
      
        /// <summary>
        /// 文件下载保存的最终位置
        ///（因为升级过程 全部下载的文件 都先下载到一个临时的目录中，全部下载完毕之后 再统一拷贝到相应位置）
        /// </summary>
        public string DownSavePath
        {
            set { _DownSavePath = value; }
            get { return _DownSavePath; }
        }
       
        /// <summary>
        /// 文件下载的根目录 ，迷你导航：C  / 迷你机器：D
        /// </summary>
        public string NaviOneTempPath
        {
            set { _NaviOneTempPath = value; }
            get { return _NaviOneTempPath; }
        }
        /// <summary>
        /// 需要进行升级的納吾系统路径（存储基础信息的文件路径）
        /// </summary>

        public string NaviPathPath
        {
            set { _NaviPathPath = value; }
            get { return _NaviPathPath; }
        }
        /// <summary>
        /// 业务记录表示
        /// </summary>

        public string OrderID
        {
            set { _OrderID = value; }
            get { return _OrderID; }
        }

        /// <summary>
        /// 设备需要升级的地图版本
        /// </summary>

        public string VerCode
        {
            set { _VerCode = value; }
            get { return _VerCode; }
        }

        /// <summary>
        /// bt是否转http
        /// </summary>
        public bool bttoHttp
        {
            set { _bttoHttp = value; }
            get { return _bttoHttp; }
        }

        /// <summary>
        /// 检测下载速度循环次数
        /// 值越小 保证下载速度不变慢
        ///  次数太少 则没机会 改为http 
        /// </summary>
        public int Lowspeedtime
        {
            set { lowspeedtime = value; }
            get { return lowspeedtime; }
        }

        /// <summary>
        /// 低于多少速度切换到http
        /// </summary>
        public int Lowspeed
        {
            set { lowspeed = value; }
            get { return lowspeed; }
        }
    }

    /// <summary>
    /// APK安装
    /// </summary>
    public class setupTaskAPK : setupTaskBase
    {
        public setupTaskAPK()
        {
            // Marks the node as InstallAPK; NaviName and TempNaviPath stay null until set.
            type = Fenrizo.Base.Update.Task.SetupType.InstallAPK;
        }

        private string _NaviName;
        private string _TempNaviPath;
        /// <summary>
        /// 程序名称
        /// </summary>
        public string NaviName
        {
            set { _NaviName = value; }
            get { return _NaviName; }
        }
        /// <summary>
        /// 要升级的目录
        /// </summary>
        public string TempNaviPath
        {
            set { _TempNaviPath = value; }
            get { return _TempNaviPath; }
        }
    }

    /// <summary>
    /// ADB拷贝
    /// </summary>
    public class setupTaskADBCopy : setupTaskBase
    {
        /// <summary>
        /// sourcePath is null until set; targetPath defaults to /tflash/. Both are public fields.
        /// </summary>
        public string sourcePath;
        public string targetPath = "/tflash/";
        public setupTaskADBCopy()
        {
            // Marks the node as ADBCopy.
            type = Fenrizo.Base.Update.Task.SetupType.ADBCopy;
        }


        /// <summary>
        /// OnlyAPP and IsSp both default to false.
        /// </summary>
        private bool _bolOnlyAPP = false;
        /// <summary>
        /// 只刷安装包
        /// </summary>
        public bool OnlyAPP
        {
            set { _bolOnlyAPP = value; }
            get { return _bolOnlyAPP; }
        }


        private bool _IsSp = false;
        /// <summary>
        /// 是否为刷地图卡
        /// </summary>
        public bool IsSp
        {
            set { _IsSp = value; }
            get { return _IsSp; }
        }


    }
  
    /// <summary>
    /// HTTP下载文件
    /// </summary>
    public class setupTaskHttp : setupTaskBase
    {
        public setupTaskHttp()
        {
            // Marks the node as HttpDown.
            type = Fenrizo.Base.Update.Task.SetupType.HttpDown;
        }
        private string _OrderID;

        /// <summary>
        /// A DownloadParameter is created with each task, so HttpDownloadParameter is non-null
        /// unless a caller assigns null.
        /// </summary>
        private DownloadParameter _DownloadParameter = new DownloadParameter();
        /// <summary>
        /// 下载文件参数
        /// </summary>
        public DownloadParameter HttpDownloadParameter
        {
            set { _DownloadParameter = value; }
            get { return _DownloadParameter; }
        }
        /// <summary>
        /// 业务记录标识
        /// </summary>
        public string OrderID
        {
            set { _OrderID = value; }
            get { return _OrderID; }
        }
        /// <summary>
        /// IsMove defaults to false; the source and destination names stay null until assigned.
        /// </summary>
        private bool _IsMove;
        /// <summary>
        /// 是否是移动文件
        /// </summary>
        public bool IsMove
        {
            set { _IsMove = value; }
            get { return _IsMove; }
        }
        private string _DestFileName;
        /// <summary>
        /// 移动位置
        /// </summary>
        public string DestFileName
        {
            set { _DestFileName = value; }
            get { return _DestFileName; }
        }
        private string _SourceFileName;
        /// <summary>
        /// 移动源位置
        /// </summary>
        public string SourceFileName
        {
            set { _SourceFileName = value; }
            get { return _SourceFileName; }
        }
    }

    /// <summary>
    /// 拷贝需要保留的文件
    /// </summary>
    public class setupTaskParas : setupTaskBase
    {
        public setupTaskParas()
        {
            // Marks the node as Paras.
            type = Fenrizo.Base.Update.Task.SetupType.Paras;
        }
        /// <summary>
        /// One source and target pair; both start as empty strings.
        /// </summary>
        public class info
        {
            private string _source = "";
            public string source
            {
                set { _source = value; }
                get { return _source; }
            }

            private string _target = "";
            public string target
            {
                set { _target = value; }
                get { return _target; }
            }
        }
        /// <summary>
        /// Both lists start empty, so items can be added at once; the setters replace the whole
        /// list.
        /// </summary>
        private List<info> _ParaFiles = new List<info>();
        /// <summary>
        /// 文件列表
        /// </summary>
        public List<info> ParaFiles
        {
            set { _ParaFiles = value; }
            get { return _ParaFiles; }
        }
        private List<info> _ParaFolders = new List<info>();
        /// <summary>
        /// 文件夹列表
        /// </summary>
        public List<info> ParaFolders
        {
            set { _ParaFolders = value; }
            get { return _ParaFolders; }
        }
    }
}
