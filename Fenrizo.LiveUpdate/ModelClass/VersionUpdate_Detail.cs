/*
 * Describes one file to update: its name, folder and MD5 value. A VersionUpdate holds a list of
 * these, and whether that list is empty decides if frmMain downloads anything.
 */
namespace Fenrizo.LiveUpdate.ModelClass
{
    /// <summary>
    /// 模型对象：版本升级明细
    /// </summary>
    public class VersionUpdate_Detail
    {
        private string _FileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        private string _FolderName;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FolderName
        {
            get { return _FolderName; }
            set { _FolderName = value; }
        }

        private string _FileMD5;
        /// <summary>
        /// 文件MD5
        /// </summary>
        public string FileMD5
        {
            get { return _FileMD5; }
            set { _FileMD5 = value; }
        }
    }
}
