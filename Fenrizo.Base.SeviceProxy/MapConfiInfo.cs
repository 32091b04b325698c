/*
 * Describes one configuration file by name, size and MD5; it is the element type of the data list
 * in ServerMapConfiInfo.
 */
namespace Fenrizo.Base.SeviceProxy
{
    /// <summary>
    /// 配置文件信息
    /// </summary>
    public class MapConfiInfo
    {
        private string _FileName;
        /// <summary>
        /// 名称
        /// </summary>
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        /// <summary>
        /// The size is kept as text, so callers must parse it before doing any arithmetic.
        /// </summary>
        private string _FileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        public string FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                _FileSize = value;
            }
        }

        private string _FileMd5;
        /// <summary>
        /// 文件MD5
        /// </summary>
        public string FileMd5
        {
            get
            {
                return _FileMd5;
            }
            set
            {
                _FileMd5 = value;
            }
        }
    }
}
