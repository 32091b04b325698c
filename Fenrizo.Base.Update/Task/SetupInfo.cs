/*
 * Groups the tasks of one update into six slots: BT download, zip, backup, copy, format and
 * parameter files. Each slot is an info object with a task type, a progress status that starts at
 * None, and a Hashtable of tasks.
 */
namespace Fenrizo.Base.Update.Task
{
    public class SetupInfo
    {
        /// <summary>
        /// Progress values for a slot; a new info starts at None.
        /// </summary>
        public enum SetupStatus
        { 
            None,
            Setuping,
            Setuped
        }
        public class info
        {
            private SetupType _type;
            public SetupType type
            {
                set { _type = value; }
                get { return _type; }
            }
            private SetupStatus _Status = SetupStatus.None;
            public SetupStatus Status
            {
                set { _Status = value; }
                get { return _Status; }
            }
            private System.Collections.Hashtable _Tasks = new System.Collections.Hashtable() ;
            public System.Collections.Hashtable Tasks
            {
                set { _Tasks = value; }
                get {
                    // A null assigned through the setter is replaced by a new empty Hashtable on
                    // the next read, so reading Tasks never yields null.
                    if (_Tasks == null) _Tasks = new System.Collections.Hashtable();
                    return _Tasks; }
            }
        }
        /// <summary>
        /// BT/下载
        /// </summary>
        private info _BTTask = new info();
        /// <summary>
        /// Every slot is created together with SetupInfo, so each property returns an object until
        /// a caller assigns null to it.
        /// </summary>
        public info BTTask
        {
            set { _BTTask = value; }
            get { return _BTTask; }
        }
        /// <summary>
        /// zip任务
        /// </summary>
        private info _ZipTask = new info();
        public info ZipTask
        {
            set { _ZipTask = value; }
            get { return _ZipTask; }
        }
        /// <summary>
        /// 替换导航SD卡的备份任务
        /// </summary>
        private info _BackTask = new info();
        public info BackTask
        {
            set { _BackTask = value; }
            get { return _BackTask; }
        }
        /// <summary>
        /// 导航SD卡的拷贝任务
        /// </summary>
        private info _CopyTask = new info();
        public info CopyTask
        {
            set { _CopyTask = value; }
            get { return _CopyTask; }
        }
        /// <summary>
        /// 格式化硬盘任务
        /// </summary>
        private info _formatTask = new info();
        public info formatTask
        {
            set { _formatTask = value; }
            get { return _formatTask; }
        }
        /// <summary>
        /// 获取参数文件和文件夹的任务
        /// </summary>
        private info _ParaTask = new info();
        public info ParaTask
        {
            set { _ParaTask = value; }
            get { return _ParaTask; }
        }
    }
}
