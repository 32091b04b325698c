namespace pcNaviOne
{
    /// <summary>
    /// 事件
    /// </summary>
    public delegate void EventIndex();
}
