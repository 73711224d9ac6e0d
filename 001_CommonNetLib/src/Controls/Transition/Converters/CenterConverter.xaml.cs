/*
 * Halves a bound double for one-way bindings, for example 300 becomes 150; ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace CommonNetLib.Controls.Transition.Converters
{
    public class CenterConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws unless value is a boxed double, and a null value throws as
            // well.
            return (double)value / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
