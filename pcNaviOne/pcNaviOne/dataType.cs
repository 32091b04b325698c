namespace pcNaviOne
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum dataType
    {
        /// <summary>
        /// 测速文件
        /// </summary>
        camera,
        /// <summary>
        /// 兴趣点
        /// </summary>
        poi,
        /// <summary>
        /// 主题
        /// </summary>
        theme
    }
}
