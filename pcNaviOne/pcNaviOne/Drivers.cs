/*
 * Describes one disk as a plain data holder. The two-argument constructor or the properties set a
 * drive name and a total size. It also carries a navigation-device flag, a device name, a path and
 * a readBase reference, all read and written with no checks.
 */
namespace pcNaviOne
{
    /// <summary>
    /// 磁盘类
    /// </summary>
    class Drivers
    {

        /// <summary>
        /// Returns and replaces the stored readBase reference as is; it stays null until assigned,
        /// because neither constructor sets it.
        /// </summary>
        public GarsaVex.Navione.readBase au
        {
            get { return _au; }
            set { _au = value; }
        }

        private GarsaVex.Navione.readBase _au;
        /// <summary>
        /// 构造函数
        /// </summary>
        public Drivers()
        { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Driver"></param>
        /// <param name="DriverTotalSize"></param>
        public Drivers(string Driver, long DriverTotalSize)
        {
            // Both values are stored unchecked, so an empty name or a zero or negative size is
            // kept as given.
            m_driver = Driver;
            m_driverTotalSize = DriverTotalSize;
        }
        /// <summary>
        /// 存储磁盘名称
        /// </summary>
        private string m_driver = "";
        public string Driver
        {
            get
            {
                return m_driver;
            }
            set
            {
                m_driver = value;
            }
        }

        /// <summary>
        /// 存储总容量
        /// </summary>
        private long m_driverTotalSize = 0;
        public long DriverTotalSize
        {
            get
            {
                return m_driverTotalSize;
            }
            set
            {
                m_driverTotalSize = value;
            }
        }

        /// <summary>
        /// 是否是导航设备
        /// </summary>
        public bool isNavione = false;

        /// <summary>
        /// 设备名称
        /// </summary>
        private string _deviceName = "";
        /// <summary>
        /// The string members start as an empty string rather than null, so an unset object
        /// compares equal to "" until a caller assigns something else.
        /// </summary>
        public string deviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; }
        }

        /// <summary>
        /// CarNavi路径
        /// </summary>
        private string _naviPath = "";
        public string naviPath
        {
            get { return _naviPath; }
            set { _naviPath = value; }
        }


    }
}
