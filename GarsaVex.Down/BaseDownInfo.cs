/*
 * Holds the state of one download item as a serializable data object: source URL, local target,
 * key, transfer type, speed, progress, sizes, state and retry count. Each property is a direct
 * get/set over a private field with no checks, so any value, including null or negative, is stored
 * as given. Subclasses set DownType in their constructors to mark which transfer they describe.
 */
using System;

namespace GarsaVex.Down
{
    [Serializable]
    public class BaseDownInfo
    {
        private string m_url = "";
        private string m_localFile = "";
        private string m_key = "";
        /// <summary>
        /// FTP is the default; subclass constructors run after this initializer and can overwrite
        /// it.
        /// </summary>
        private DownType m_downtype = DownType.FTP;
        private double m_rate = 0;
        private double m_progress = 0;
        private string m_Name = "";
        private string m_Caption = "";
        private string m_Remark = "";
        /// <summary>
        /// A new item starts in StateType.空 until a caller assigns state.
        /// </summary>
        private StateType m_state = StateType.空;
        private double m_FileSize = 0;
        private double m_DownFileSize = 0;
        /// <summary>
        /// Starts at 1 rather than 0, and nothing in this class changes it.
        /// </summary>
        private int m_times = 1;//重连次数

        public BaseDownInfo()
        {
        }
        /// <summary>
        /// 此次下载的URL
        /// </summary>
        public string URL
        {
            get { return m_url; }
            set { m_url = value; }
        }
        /// <summary>
        /// 此次下载的本地文件或文件夹
        /// </summary>
        public string LocalFile
        {
            get { return m_localFile; }
            set { m_localFile = value; }
        }
        /// <summary>
        /// 此次下载的Key值
        /// </summary>
        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        /// <summary>
        /// 下载类型
        /// </summary>
        public DownType DownType
        {
            get { return m_downtype; }
            set { m_downtype = value; }
        }
        /// <summary>
        /// 下载速度bK
        /// </summary>
        public double Rate
        {
            get { return m_rate; }
            set { m_rate = value; }
        }
        /// <summary>
        /// 当前进度
        /// </summary>
        public double Progress
        {
            // Progress is stored on its own and is not computed from DownFileSize and FileSize, so
            // callers must keep the three consistent.
            get { return m_progress; }
            set { m_progress = value; }
        }
        /// <summary>
        /// 下载项名称、产权证号等
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// 文件名（不带路径）
        /// </summary>
        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }
        /// <summary>
        /// This property name is lowercase, unlike the others, and callers must use it as spelled.
        /// </summary>
        public StateType state
        {
            get { return m_state; }
            set { m_state = value; }
        }
        public double FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }
        /// <summary>
        /// 已下载大小
        /// </summary>
        public double DownFileSize
        {
            get { return m_DownFileSize; }
            set { m_DownFileSize = value; }
        }
        public int Times
        {
            get { return m_times; }
            set { m_times = value; }
        }
    }
}
