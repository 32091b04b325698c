/*
 * Declares a void delegate pairing an integer state with a text string.
 */
namespace pcNaviOne
{
    public delegate void EventChangeState(int state, string text);
}
