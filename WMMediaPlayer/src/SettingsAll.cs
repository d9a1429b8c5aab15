using System;

namespace WMMediaPlayer
{
    /// <summary>
    /// 视频功能共用的设置与格式
    /// </summary>
    public static class SettingsAll
    {
        /// <summary>
        /// 时间转为 FFmpeg 时间格式 hh:mm:ss（有毫秒时加 .fff）
        /// </summary>
        public static string TimeSpanString(TimeSpan time)
        {
            var text = $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
            return time.Milliseconds == 0 ? text : text + $".{time.Milliseconds:000}";
        }
    }
}
