/*
 * Formats a playback position as hh:mm:ss measured from the media's PlaybackStartTime. For
 * example, a position of 00:01:30 with a start of 00:00:10 shows 00:01:20. It shows 00:00:00 while
 * the slider is disabled, when there is no MediaElement, or when there is no start time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Core
{
    public class PavTimeToStringConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a TimeSpan throws on this cast.
            var timeSpan = (TimeSpan)value;
            if (!App.Locator.PlayerController.SliderIsEnabled)
            {
                return "00:00:00";
            }

            if (App.Locator.MediaElement != null)            
            {
                if (App.Locator.MediaElement.PlaybackStartTime != null)
                {
                    var newTime = (timeSpan - App.Locator.MediaElement.PlaybackStartTime.GetValueOrDefault());    
                    return newTime.ToString("hh\\:mm\\:ss");
                }
            }
            

            return "00:00:00";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
