using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework
{
    /// <summary>
    /// Shows a number as hex text and reads hex text back; invalid text throws, which a binding
    /// with ValidatesOnExceptions reports as a validation error.
    /// </summary>
    public class HexValueConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToUInt64(value).ToString("X");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ulong number = ulong.Parse(((string)value).Trim(), NumberStyles.HexNumber);
            return System.Convert.ChangeType(number, Nullable.GetUnderlyingType(targetType) ?? targetType);
        }
    }
}
