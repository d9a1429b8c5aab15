/*
 * Maps a slider value in -1..1 onto a 0..100 scale and back. For example, -1 becomes 0, 0 becomes
 * 50 and 1 becomes 100.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WMMediaPlayer.Core
{
    public class MinusOneToOneToZeroToHundredConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                var sliderValue = (double)value;
                return (sliderValue + 1) * 50;
            }
            // Anything that is not a boxed double, null included, shows as 0.
            return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                var sliderValue = (double)value;
                // This is the inverse of Convert: 75 gives 75/50-1 = 0.5.
                return sliderValue / 50 - 1;
            }
            return 0d;
        }
    }
}
