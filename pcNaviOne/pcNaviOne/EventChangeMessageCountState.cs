namespace pcNaviOne
{
    /// <summary>
    /// 修改通知与消息状态
    /// </summary>
    public delegate void EventChangeMessageCountState();
}
