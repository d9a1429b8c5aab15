/*
 * Names the four video tool windows.
 */
namespace WMMediaPlayer.Core
{
    /// <summary>
    /// 工具窗口：格式转换、视频截取、视频压缩、视频合并
    /// </summary>
    public enum FormatTransition
    {
        Format,
        CutOut,
        Compress,
        Merge
    }
}
