/*
 * Declares a void delegate whose handlers receive a single url string.
 */
namespace pcNaviOne
{
    public delegate void DelUserHandler(string url);
}
