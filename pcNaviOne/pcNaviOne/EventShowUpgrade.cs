namespace pcNaviOne
{
    /// <summary>
    /// 显示管理区域
    /// </summary>
    public delegate void EventShowUpgrade();
}
