/*
 * One-way converter that makes an element visible only when its value is a parameter group holding
 * at least one item.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CommonNetLib.Controls.Parameters;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Converters
{
    public class ParameterGroupToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a Visibility target is accepted. A null value gives null, while a value of
            // another type or an empty group gives Collapsed.
            if (targetType != typeof(Visibility))
                throw new InvalidOperationException("The target must be a integer");
            if (value == null)
                return null;
            var viewModel = value as ParameterGroupViewModel;
            return (viewModel != null && viewModel.Any()) ? Visibility.Visible : Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
