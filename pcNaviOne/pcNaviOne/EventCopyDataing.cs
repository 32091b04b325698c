/*
 * Declares a void delegate passing an integer type plus srcPath and reName strings.
 */
namespace pcNaviOne
{
    public delegate void EventCopyDataing(int type, string srcPath, string reName);
}
