/*
 * Plain data holder that pairs a file path with an IsApp flag; each property reads and writes its
 * own private field with no checks.
 */
namespace Fenrizo.Base.FileOperation.Model
{
    public class ZipTaskModel
    {
        private string _FilePath;
        /// <summary>
        /// 解压文件的路径
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            set { _FilePath = value; }
        }

        private bool _IsApp;

        public bool IsApp
        {
            get { return _IsApp; }
            set { _IsApp = value; }
        }
    }
}
