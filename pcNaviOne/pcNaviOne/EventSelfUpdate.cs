namespace pcNaviOne
{
    /// <summary>
    /// 自我更新
    /// </summary>
    /// <param name="did">设备ID</param>
    /// <param name="isContinue">是否需要继续更新</param>
    /// <param name="isNewForm">是否是新窗口</param>
    public delegate void EventSelfUpdate(int did, bool isContinue, bool isNewForm);
}
