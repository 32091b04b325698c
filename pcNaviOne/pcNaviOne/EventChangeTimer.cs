/*
 * Declares a void delegate passing a timerName string and an Enabled flag.
 */
namespace pcNaviOne
{
    public delegate void EventChangeTimer(string timerName,bool Enabled);
}
