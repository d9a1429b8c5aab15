/*
 * A multi-binding converter that gives true when its first two values are equal strings, and false
 * when fewer than two values are given.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WMMediaPlayer.Core
{
    public class RateConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 1)
            {
                // Values that are not strings become null, so two non-string values also compare
                // equal.
                var dom = values[0] as string;
                var cur = values[1] as string;
                if (dom == cur)
                {
                    return true;
                }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
