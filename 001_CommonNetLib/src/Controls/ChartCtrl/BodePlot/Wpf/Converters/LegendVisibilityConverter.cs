/*
 * Maps a legend item collection to Visibility for WPF binding. The result is Visible only when the
 * value is an ObservableCollection<BodeSerieInfo> with at least one item and the target type is
 * Visibility; anything else, including null, gives Collapsed.
 */
namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.Converters
{
    #region Using

    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using CommonNetLib.Controls.ChartCtrl.BodePlot.Legend;

    #endregion

    public class LegendVisibilityConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ObservableCollection<BodeSerieInfo>)
            {
                var legendSource = (ObservableCollection<BodeSerieInfo>)value;
                if (targetType == typeof(Visibility) && legendSource.Count > 0)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Binding back is not supported; the method returns null for any input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
