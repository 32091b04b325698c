/*
 * Holds a set of setup values as plain mutable properties, each reading and writing one private
 * field with no validation, conversion or change notification. Strings start empty and the numbers
 * start at zero, so an unset value reads as "" or 0. No member depends on another, so values may
 * be set in any order.
 */
namespace pcNaviOne
{
    public class SetupPara
    {
        /// <summary>
        /// The setters store whatever is passed, null included, so the empty-string start does not
        /// guarantee a non-null read after assignment.
        /// </summary>
        private string device_id = "";
        private string ver_code = "";
        private string order_id = "";
        private string pixel = "";
        private string local_appFileName = "";
        private string local_dataFileName = "";
        private string local_MapFileName = "";
        private string cancel_reason = "";

        private string m_qq = "";
        private string m_contact = "";

        /// <summary>
        /// The two sizes are doubles and can hold fractions, while the count is an int.
        /// </summary>
        private double u_freeSize = 0;         //可用存量
        private int u_fileCount = 0;          //文件个数
        private double u_fileSize = 0;         //文件特征大小

        public string DeviceId
        {
            set { device_id = value; }
            get { return device_id; }
        }

        public string VerCode
        {
            set { ver_code = value; }
            get { return ver_code; }
        }

        public string OrderId
        {
            set { order_id = value; }
            get { return order_id; }
        }

        public string Pixel
        {
            set { pixel = value; }
            get { return pixel; }
        }

        public string LocalAppFileName
        {
            set { local_appFileName = value; }
            get { return local_appFileName; }
        }

        public string LocalDataFileName
        {
            set { local_dataFileName = value; }
            get { return local_dataFileName; }
        }

        public string LocalMapFileName
        {
            set { local_MapFileName = value; }
            get { return local_MapFileName; }
        }

        public string CancelReason
        {
            set { cancel_reason = value; }
            get { return cancel_reason; }
        }

        public string QQ
        {
            set { m_qq = value; }
            get { return m_qq; }
        }

        public string Contact
        {
            set { m_contact = value; }
            get { return m_contact; }
        }

        public double NaviFreeSize
        {
            set { u_freeSize = value; }
            get { return u_freeSize; }
        }

        /// <summary>
        /// Any int is accepted, negatives included, and nothing keeps this count consistent with
        /// FileSize or NaviFreeSize; that is left to the caller.
        /// </summary>
        public int DownFileCount
        {
            set { u_fileCount = value; }
            get { return u_fileCount; }
        }

        public double FileSize
        {
            set { u_fileSize = value; }
            get { return u_fileSize; }
        }

    }
}
