/*
 * Two path-kind enums: DMPEnum numbers File and Directory from 1, PathType numbers File, Dir and
 * OTHER from 0, so the same name has different values in each.
 */
namespace Fenrizo.Base.FileOperation.Model
{
    public enum DMPEnum
    {
        File = 1,
        Directory = 2
    }

    /// <summary>
    /// 路径类型
    /// </summary>
    public enum PathType
    {
        File = 0,
        Dir = 1,
        OTHER = 2
    }
}
