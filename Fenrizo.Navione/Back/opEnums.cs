/*
 * Declares three enums, opType, embackType and fileType, each with two members.
 */
namespace Fenrizo.Navione.Back
{
    enum opType
    {
        备份,
        还原
    }
    public enum embackType
    {
        手动,
        升级
    }
    public enum fileType
    {
        File,
        Directory
    }
}
