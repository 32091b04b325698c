/*
 * Declares a void delegate whose handlers receive one formName string.
 */
namespace pcNaviOne
{
    public delegate void EventChangeForm(string formName);
}
