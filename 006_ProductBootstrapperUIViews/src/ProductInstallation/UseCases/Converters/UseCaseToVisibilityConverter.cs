/*
 * Turns a bound value into a WPF Visibility: any UseCaseViewModel, including a subclass, gives
 * Visible, and null or any other object gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCases.Converters
{
    class UseCaseToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts from UseCaseViewModel to visibility.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            if (value is UseCaseViewModel)
            {
                visibility = Visibility.Visible;
            }

            return visibility;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws, so this converter only works in one-way bindings.
            throw new NotSupportedException();
        }
    }
}
