/*
 * Declares a parameterless void delegate that any no-argument void method can match.
 */
namespace pcNaviOne
{
    public delegate void EventDownDataCheck();
}
