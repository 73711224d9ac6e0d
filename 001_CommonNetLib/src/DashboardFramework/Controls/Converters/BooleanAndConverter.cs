/*
 * Combines several bound values into one bool for WPF multi-bindings, true only when every
 * convertible value is true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.Controls.Converters
{
    public class BooleanAndConverter : IMultiValueConverter
    {
        /// <summary>
        /// Non-IConvertible values, including null, are skipped, so an input where all are skipped
        /// yields true.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // convert all bindings to bool and join the with an & operator
            return values.OfType<IConvertible>().All(System.Convert.ToBoolean);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
