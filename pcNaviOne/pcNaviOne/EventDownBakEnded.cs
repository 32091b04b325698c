/*
 * Declares a parameterless void delegate, so handlers receive no data at all.
 */
namespace pcNaviOne
{
    public delegate void EventDownBakEnded();
}
