/*
 * Declares a void delegate passing two strings, key and name, to handlers.
 */
namespace pcNaviOne
{
    public delegate void EventChangeDowning(string key,string name);
}
