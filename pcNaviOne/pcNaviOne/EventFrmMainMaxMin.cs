/*
 * Declares a void delegate whose handlers receive one integer named state.
 */
namespace pcNaviOne
{
    public delegate void EventFrmMainMaxMin(int state);
}
