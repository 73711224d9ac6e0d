using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    /// <summary>
    /// Formats a cell value with the column's DisplayFormat (the converter parameter), e.g.
    /// "0x{0:X4}"; without a format the value passes unchanged to the cell template.
    /// </summary>
    public class TextColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = parameter as string;

            return string.IsNullOrEmpty(format) || value == null ? value : string.Format(culture, format, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
