/*
 * Defines numeric codes for errors, operations, task details and user statistics. Most enums use
 * six-digit values whose first three digits identify the enum, while RunBeforeEnums uses 0 to 2.
 * Many members are aliases equal to another member, so casting to an integer merges them, and
 * turning such a value back into a name can give any of its aliases. None is not always last, so
 * some codes are higher than None.
 */
namespace Fenrizo.Base.FileOperation.Enums
{
    /// <summary>
    /// Error codes grouped by leading digits: 102xxx error kinds, 101xxx operations, 40xxxx task
    /// details, 30xxxx task errors, 20xxxx user statistics.
    /// </summary>
    public enum NavieErorErrorEnum
    {
        NoAdmin = 102001,
        IOError = 102002,
        SystemError = 102003,
        None = 102004
    }

    public enum NavieErorOperationEnum
    {
        UpdateError = 101001,
        ADBInstallError = 101002,
        ADBStartError = 101003,
        NavioneInstallError = 101004,
        None = 101005
    }

    public enum RunBeforeEnums
    {
        Error = 0,
        Continue = 1,
        Skip = 2,
        /// <summary>
        /// YES equals Continue (1), so a comparison against either name gives the same result;
        /// Error (0) is this enum's default value.
        /// </summary>
        YES = Continue
    }

    public enum TaskErrorDetailBusinessEnum
    {
        PhysicalExam = 401001,
        Upgrade = 401002,
        None = 401003,
        /// <summary>
        /// Both Chinese-named members equal Upgrade, so parsing either name gives 401002.
        /// </summary>
        更新升级2002 = Upgrade,
        更新升级操作 = Upgrade,
        Download = 401004,
        下载文件 = Download
    }

    public enum TaskErrorDetailOperationEnum
    {
        Down = 402001,
        Copy = 402002,
        Decompression = 402003,
        BatchDown = 402004,
        HttpDown = 402005,
        None = 402006,
        /// <summary>
        /// Download and 下载失败 are aliases of Down (402001), while 设置下载任务参数 adds a new code, 402007,
        /// above None.
        /// </summary>
        Download = Down,
        下载失败 = Down,
        文件拷贝3002 = Copy,
        文件解压3003 = Decompression,
        设置下载任务参数 = 402007
    }

    public enum TaskErrorErrorEnum
    {
        Read = 302001,
        Write = 302002,
        Cancel = 302003,
        FileNoExist = 302004,
        DiskNoSpace = 302005,
        SystemError = 302006,
        FolderNoExist = 302007,
        NavioneNoExist = 302008,
        /// <summary>
        /// This value has five digits, unlike its 302xxx neighbours.
        /// </summary>
        NavioneNoWrite = 30209,
        AndroidError = 302010,
        /// <summary>
        /// These two values have seven digits, unlike the six-digit codes around them.
        /// </summary>
        None = 3020011,
        PhysicalExam = 3020012,
        /// <summary>
        /// These aliases add names only; SpaceNoEnough, for example, is 302005, the same as
        /// DiskNoSpace.
        /// </summary>
        SpaceNoEnough = DiskNoSpace,
        ZipFileNotExists = FileNoExist,
        NaviNotExists = NavioneNoExist,
        NaviWrited = NavioneNoWrite,
        ADB文件拷贝失败 = AndroidError,
        /// <summary>
        /// New codes continue the seven-digit run after PhysicalExam, from 3020013 up to 3020018,
        /// mixed in with Chinese aliases.
        /// </summary>
        CopyFileFailed = 3020013,
        拷贝文件失败0002 = CopyFileFailed,
        DownloadFileFailed = 3020014,
        HTTP下载失败 = DownloadFileFailed,
        HTTP添加下载任务失败 = 3020015,
        获取本次要下载的文件信息失败 = 3020016,
        升级任务已经存在 = 3020017,
        解压文件失败0011 = 3020018
    }

    public enum TaskErrorOperationEnum
    {
        AnalyticalParaError = 301001,
        CreateTaskError = 301002,
        Check = 301003,
        Down = 301004,
        Pay = 301005,
        Decompression = 301006,
        Copy = 301007,
        Install = 301008,
        Activation = 301009,
        ServerData = 301010,
        AddDownTask = 301011,
        NoExist7z = 301012,
        None = 301013,
        /// <summary>
        /// These aliases map extra names to Check, Down, Decompression, Copy and Install; only
        /// 预置更新包资源 and 创建批处理命令的脚本 add new codes, 301014 and 301015.
        /// </summary>
        DisKCheck = Check,
        检查安装环境 = Check,
        Download = Down,
        启动下载 = Down,
        下载失败 = Down,
        UnZipFile = Decompression,
        请解压文件1006 = Decompression,
        请拷贝文件1007 = Copy,
        文件安装与拷贝 = Copy,
        执行更新操作 = Install,
        预置更新包资源 = 301014,
        创建批处理命令的脚本 = 301015
    }

    public enum UserOpstatFunctionEnum
    {
        Login = 203001,
        AutoLogin = 203002,
        Upgrade = 203003,
        Kcloud = 203004,
        /// <summary>
        /// None is 203005, and more codes follow it, up to 203018.
        /// </summary>
        None = 203005,
        More = 203006,
        Remind = 203007,
        SetUp = 203008,
        Collection = 203009,
        UserInfo = 203010,
        UserMsg = 203011,
        UserOrder = 203012,
        UserExit = 203013,
        KcloudAllSync = 203014,
        KcloudSync = 203015,
        CollAllBackup = 203016,
        /// <summary>
        /// Shares the value 203016 with CollAllBackup, so the two cannot be told apart when
        /// converted to a number.
        /// </summary>
        CollBackup = 203016,
        CollAllReduction = 203017,
        CollReduction = 203018
    }

    public enum UserOpstatMethodEnum
    {
        /// <summary>
        /// This enum has no None member, and its default value 0 matches no name here.
        /// </summary>
        Home = 201001,
        Mall = 201002,
        NaviOne = 201003,
        KeyUpgrade = 201004,
        Click = 201005
    }

    public enum UserOpstatModuleEnum
    {
        DeviceManage = 202001,
        UpgradeManage = 202002,
        KcloudManage = 202003,
        MoreManage = 202004,
        RemindManage = 202005,
        /// <summary>
        /// None (202006) is followed by CollectionManage at 202007 and UserInfoManage at 202008.
        /// </summary>
        None = 202006,
        CollectionManage = 202007,
        UserInfoManage = 202008
    }
}
