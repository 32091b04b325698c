/*
 * Enums for adb and Android connection states. ADBConnectState and AndriodDeviceConnectState each
 * add a second set of names that are aliases equal to a first-set member. Aliased names compare
 * equal and cannot both appear as case labels in one switch. Enum.ToString on an aliased value may
 * return any of its names, so logs and string comparisons should not depend on which name appears.
 */
namespace GarsaVex.ADB
{
    /// <summary>
    /// ADB连接状态
    /// </summary>
    public enum ADBConnectState
    {
        Unknown = 0,
        NotAndroid = 1,
        KPNDAndroidOnline = 2,
        KPNDAndroidOffline = 3,
        OtherAndroid = 4,
        MultiAndroid = 5,
        NotADB = 6,
        ADBErr = 7,
        KPNDAndroidSystemErr = 8,
        Dead = 9,
        // 升级任务读取的名称：GetADBState 返回上面的值
        NA = Unknown,
        None = Unknown,
        ADBDebug = KPNDAndroidOnline,
        OK = KPNDAndroidOnline,
        OffLine = KPNDAndroidOffline,
        UN_FIND_DEVICE = KPNDAndroidOffline,
        Multiple = MultiAndroid,
        ADB_MULT_DEVICE = MultiAndroid,
        EmulationDriverException = NotADB,
        ADB_OFFLINE = NotADB,
        NaviONEDriverException = ADBErr,
        ADB_DRIVER_ERROR = ADBErr,
        KPND_OTHER = Dead,
        ANDRIOD_DEVICE_WaitFor = Dead
    }

    /// <summary>
    /// ADB设备连接状态
    /// </summary>
    public enum ADBDeviceConnectState
    {
        Unknown = 0,
        Device = 1,
        Offline = 2,
        Bootloader = 3,
        Recovery = 4
    }

    /// <summary>
    /// 安卓设备连接状态
    /// </summary>
    public enum AndriodDeviceConnectState
    {
        CLDPND = 0,
        CLDPNDOnline = 1,
        CLDPNDOffline = 2,
        Android = 3,
        MultiAndroid = 4,
        NotAndroid = 5,
        /// <summary>
        /// Unknown is 6 here but 0 in ADBConnectState and ADBDeviceConnectState, so these enums
        /// cannot be converted into each other by number.
        /// </summary>
        Unknown = 6,
        Error = 7,
        Dead = 8,
        // 检测器读取的名称：ADBManage.Init 返回上面的值
        Device = CLDPND,
        Online = CLDPNDOnline,
        Offline = CLDPNDOffline,
        MultiDevice = MultiAndroid,
        NotSupport = NotAndroid,
        None = Unknown,
        /// <summary>
        /// Recovery, ADB and AOAUpdater are not aliases. They take the new values 9 to 11, after
        /// Dead (8).
        /// </summary>
        Recovery = 9,
        ADB = 10,
        AOAUpdater = 11
    }
}
