/*
 * Declares an enum whose four members take default values 0 through 3, in declaration order.
 */
namespace WMMediaPlayer.Config
{
    /// <summary>
    /// 公司信息
    /// </summary>
    public enum CorporationName
    {
        TORLAVEX,
        RALVOVAN,
        ZENNOVEL,
        FENBEMEX
    }
}
