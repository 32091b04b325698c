namespace Fenrizo.Base.FileOperation.Util
{
    /// <summary>
    /// 配置类标识
    /// </summary>
    public interface IConfig
    {
    }
}
