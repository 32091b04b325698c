namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// These numbers do not line up with TaskHandleType: HttpDown is 12 here and 3 there. Map
    /// between them by name, not by value.
    /// </summary>
    public enum SetupType
    {
        BTFile = 0, //BT文件下载。获取的是 网址 本地文件路径。不需要格式化。
        ZipFile = 1, //压缩文件解压到指定路径，解压过程中需要格式化。
        CopyFile = 2, //需要拷贝复制的任务。
        Format = 3, //格式化｛要求必须带有EpFinder的任务信息。｝
        Paras = 4, //获取最新版本参数的任务。
        Check = 5, //获取最新版本检查的任务。
        Verify = 6, //校验任务。
        Web = 7, //网络执行任务
        Apk = 8, //执行APK安装任务。
        ADBCopy = 9, //ADB copy
        BatchDown = 10, //批量下载
        Status = 11, //选择服务器还原任务
        HttpDown = 12, //更新下载任务
        InstallAPK = 13  //次任务用于安装apk
    }
}
