/*
 * Maps a bool binding value to a ScrollBarVisibility: true gives Auto, while false and any
 * non-bool value, null included, give Disabled. The conversion is one-way, and ConvertBack returns
 * null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Converter
{
    public class PanelScrollVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Disabled is the starting value, so any input that is not a bool falls through and is
            // returned as Disabled.
            ScrollBarVisibility? visible = ScrollBarVisibility.Disabled;

            if (value is bool)
            {
                if ((bool)value) 
                {
                    visible = ScrollBarVisibility.Auto;
                }
                else
                {
                    visible = ScrollBarVisibility.Disabled;
                }
            }
            
            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
