/*
 * Declares a void delegate taking one GarsaVex.Down.BaseDownInfo item, called newitem.
 */
namespace pcNaviOne
{
    public delegate void AddDowning(GarsaVex.Down.BaseDownInfo newitem);
}
