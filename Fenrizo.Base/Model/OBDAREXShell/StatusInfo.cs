/*
 * Describes one shell operation: a status code, a caption shown to the user, and whether the
 * operation is exclusive. The constructor sets all three, and each stays writable through its
 * property.
 */
namespace Fenrizo.Base.Model.OBDAREXShell
{
    public class StatusInfo
    {
        #region 成员
        private emStatus _opStatus = emStatus.None;
        private string _opCaption = "";
        private bool _isLock = false;
        #endregion

        public enum emStatus
        {
            /// <summary>
            /// 查询升级包
            /// </summary>
            Updateing = 0,
            /// <summary>
            /// 下载文件中
            /// </summary>
            Downing = 1,
            /// <summary>
            /// 恢复备份
            /// </summary>
            Restoreing = 2,
            /// <summary>
            /// 其他需要独占的操作
            /// </summary>
            Other = 3,

            /// <summary>
            /// None is the field initializer, but the constructor always overwrites it. A default
            /// emStatus is Updateing (0), not None.
            /// </summary>
            None = 4,
            FrmMain = 5,
            FrmBack = 6,
            FrmRestore = 7,
            FrmUpdate = 8,
            BindUser = 9,
            Fail = 10,
            Succeeded = 11,
        }
        public StatusInfo(emStatus inopStatus, string inopCaption, bool inisLock)
        {
            _opStatus = inopStatus;
            _opCaption = inopCaption;
            _isLock = inisLock;
        }
        /// <summary>
        /// 操作状态
        /// </summary>
        public emStatus opStatus
        {
            get { return _opStatus; }
            set { _opStatus = value; }
        }
        
        /// <summary>
        /// 操作标题，给用户看的
        /// </summary>
        public string opCaption
        {
            get { return _opCaption; }
            set { _opCaption = value; }
        }
        
        /// <summary>
        /// 当前操作是否是独占操作
        /// </summary>
        public bool isLock
        {
            get { return _isLock; }
            set { _isLock = value; }
        }
    }
}
