namespace pcNaviOne
{
    /// <summary>
    /// 更新中
    /// </summary>
    public delegate void EventUpdating();
}
