namespace pcNaviOne
{
    /// <summary>
    /// 排列字段
    /// </summary>
    public struct ReverserInfo
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string name;
        /// <summary>
        /// 排列方向
        /// </summary>
        public Direction direction;
        /// <summary>
        /// 对象位置
        /// </summary>
        public Target target;


        /// <summary>
        /// 排列方向
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// 正序
            /// </summary>
            ASC = 0,
            /// <summary>
            /// 倒序
            /// </summary>
            DESC = 1
        }

        /// <summary>
        /// 对象位置
        /// </summary>
        public enum Target
        {
            /// <summary>
            /// 客户端
            /// </summary>
            CUSTOMER = 0,
            /// <summary>
            /// 表单
            /// </summary>
            FORM = 1,
            /// <summary>
            /// 字段
            /// </summary>
            FIELD = 2,
            /// <summary>
            /// 服务器
            /// </summary>
            SERVER = 3
        }
    }
}
