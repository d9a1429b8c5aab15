namespace Video.Common.Infrastructure
{
    /// <summary>
    /// 帮助类
    /// </summary>
    public interface IHelper
    {
    }
}
