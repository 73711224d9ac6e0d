using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Converters
{
    public class FunctionalityToVisibilityConverter : IValueConverter
    {
        #region methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var res = Visibility.Collapsed;

            var sensorViewItem = value as SensorSelectionItem;
            if (sensorViewItem != null)
            {
                if (sensorViewItem.FunctionalityValue != 0)
                {
                    res = Visibility.Visible;

                    if (sensorViewItem.DigitalHallSensorsViewModel != null && !sensorViewItem.DigitalHallSensorsViewModel.IsPolaritySupported)
                    {
                        res = Visibility.Collapsed;
                    }
                }
            }

            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
