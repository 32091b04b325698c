/*
 * Declares a void delegate with no arguments and no return value.
 */
namespace pcNaviOne
{
    public delegate void EventMyNaviEquipment();
}
