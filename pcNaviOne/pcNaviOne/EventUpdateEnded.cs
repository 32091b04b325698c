namespace pcNaviOne
{
    /// <summary>
    /// 修改状态事件
    /// </summary>
    public delegate void EventUpdateEnded();
}
