using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Converters
{
    /// <summary>
    /// Class for converting a boolean to an image representing a input or output state.
    /// </summary>
    public class DigitalInputOutputStateImageConverter : IValueConverter
    {
        /// <summary>
        /// Converts from Boolean wrapped in nullable
        /// object to the image of an active or inactive state.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type to be converted into.</param>
        /// <param name="parameter">The converter parameter, not used.</param>
        /// <param name="culture">The culture info, not used.</param>
        /// <returns>The active image if the value is true, the inactive image otherwise.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Media.ImageSource result = null;
            string resourceName = "led_inactive";
            var nullable = value as bool?;
            // Null or a non-bool value shows the inactive LED; only true shows the active one.
            if (nullable.HasValue && nullable.Value)
            {
                resourceName = "led_active";
            }
            if (!string.IsNullOrEmpty(resourceName))
            {
                // A new bitmap is loaded on each call from the ResourcesNetLib pack URI; the icon
                // files must exist there.
                result = new System.Windows.Media.Imaging.BitmapImage(new Uri(string.Format("pack://application:,,,/ResourcesNetLib;component/Resources/ico/{0}.png", resourceName)));
            }

            return result;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type to be converted into.</param>
        /// <param name="parameter">The converter parameter, not used.</param>
        /// <param name="culture">The culture info, not used.</param>
        /// <returns>Not implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This converter supports one-way bindings only.
            throw new NotImplementedException();
        }
    }
}
