/*
 * Maps a bool binding value to opacity: true gives 1.0 (fully visible) and false gives 0.0
 * (invisible).
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace InstallerNetLib.Views.Converters
{
    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double ret = 1.0;
            // A value that is not a bool, including null, yields 1.0, so the element stays
            // visible.
            if (value is bool)
            {
                if ((bool)value == true)
                {
                    ret = 1.0;
                }
                else
                {
                    ret = 0.0;
                }
            }
            return ret;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
