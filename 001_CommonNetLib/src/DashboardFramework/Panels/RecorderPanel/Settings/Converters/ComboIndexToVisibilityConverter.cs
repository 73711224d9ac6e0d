/*
 * One-way converter that shows an element only while a combo index is 0 or more, e.g. 2 gives
 * Visible and -1 gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Converters
{
    public class ComboIndexToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a Visibility target is accepted and anything else throws. The value must be a
            // boxed int, and null passes through as null.
            if (targetType != typeof(Visibility))
                throw new InvalidOperationException("The target must be a integer");
            return value != null ? (object)((int) value >= 0 ? Visibility.Visible : Visibility.Collapsed) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
