/*
 * Carries one pending download's details as plain settable properties; nothing here checks or
 * fills them.
 */
namespace pcNaviOne
{
    /// <summary>
    /// 待添加的下载：Key为下载地址，Name为设备ID
    /// </summary>
    public class AddDownLoadInfo
    {
        public string Url { get; set; }
        public string LocalFile { get; set; }
        public string LocalBtFile { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Remark { get; set; }
    }
}
