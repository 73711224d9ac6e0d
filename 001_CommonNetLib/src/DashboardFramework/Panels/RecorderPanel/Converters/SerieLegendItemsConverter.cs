using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Converters
{
    /// <summary>
    /// Hands the legend entries of the plot model to the legend control, which takes them as an
    /// observable collection. The legend view model raises a change for every new set of entries,
    /// so each set is converted once.
    /// </summary>
    public class SerieLegendItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var legendItems = value as IEnumerable<FixDivSerieInfo>;

            return legendItems != null ? new ObservableCollection<FixDivSerieInfo>(legendItems) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
