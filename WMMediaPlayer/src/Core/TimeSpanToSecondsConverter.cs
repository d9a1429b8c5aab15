/*
 * Converts a playback position to total seconds for a slider, and back again.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WMMediaPlayer.Core
{
    /// <summary>
    /// 进度条：播放位置（TimeSpan）与秒数互转，空值为 0
    /// </summary>
    public class TimeSpanToSecondsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a TimeSpan, null included, gives 0. For example, 1:30 gives
            // 90.0.
            return value is TimeSpan time ? time.TotalSeconds : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is read; any other type becomes a zero TimeSpan.
            return TimeSpan.FromSeconds(value is double seconds ? seconds : 0d);
        }
    }
}
