namespace pcNaviOne
{
    /// <summary>
    /// 取消更新事件
    /// </summary>
    /// <param name="para">参数</param>
    public delegate void EventCancelUpdating(SetupPara para,bool disableOpt);
}
