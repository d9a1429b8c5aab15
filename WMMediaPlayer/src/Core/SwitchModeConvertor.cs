/*
 * A multi-binding converter that gives true when the first value, a numeric string, equals the
 * integer value of the SwitchMode passed second. For example, "0" matches the mode whose value is
 * 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using WMMediaPlayer.Infrastructure;

namespace WMMediaPlayer.Core
{
    public class SwitchModeConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 1)
            {
                // A first value that is not a string, or text that is not an integer, throws here.
                var dom =int.Parse( (string)values[0]);
                var cur = (SwitchMode)values[1];
                if (dom == (int)cur)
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
