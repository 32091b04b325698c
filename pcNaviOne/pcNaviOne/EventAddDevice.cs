/*
 * Declares a void delegate whose only argument is an integer named did.
 */
namespace pcNaviOne
{
    public delegate void EventAddDevice(int did);
}
