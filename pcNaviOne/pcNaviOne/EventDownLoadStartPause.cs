/*
 * Declares a void delegate whose single boolean argument is named isStart.
 */
namespace pcNaviOne
{
    public delegate void EventDownLoadStartPause(bool isStart);
}
