/*
 * Declares a parameterless void delegate, so an invocation carries no payload.
 */
namespace pcNaviOne
{
    public delegate void EventImportEnded();
}
