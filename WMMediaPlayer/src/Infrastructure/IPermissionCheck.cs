/*
 * Asks whether a value is allowed for a user without membership.
 */
namespace WMMediaPlayer.Infrastructure
{
    /// <summary>
    /// 普通用户（非会员）权限检查
    /// </summary>
    public interface IPermissionCheck
    {
        bool IsOKForNomalUser<T>(T t);
    }
}
