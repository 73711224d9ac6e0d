/*
 * Maps a legend's series collection to a Visibility. The result is Visible only when the value is
 * an ObservableCollection of FixDivSerieInfo with at least one entry and the target type is
 * Visibility. Null, empty or other values give Collapsed, and converting back always returns null.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Converters
{
    public class LegendVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ObservableCollection<FixDivSerieInfo>)
            {
                var collection = (ObservableCollection<FixDivSerieInfo>)value;

                if (targetType == typeof(Visibility) && collection.Count > 0)
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
