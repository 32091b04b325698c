/*
 * Declares a void delegate carrying one boolean, isMax, to its handlers.
 */
namespace pcNaviOne
{
    public delegate void EventChangeDownTypeSize(bool isMax);
}
