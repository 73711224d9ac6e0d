using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Converters
{
    /// <summary>
    /// Class for converting a boolean to an image representing a rising or falling signal edge.
    /// </summary>
    public class DigitalInputOutputSignalEdgeImageConverter : IValueConverter
    {
        /// <summary>
        /// Converts from Boolean wrapped in nullable
        /// object to the image of a rising or falling edge.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type to be converted into.</param>
        /// <param name="parameter">The converter parameter, not used.</param>
        /// <param name="culture">The culture info, not used.</param>
        /// <returns>The falling edge image if the value is false, the rising edge image otherwise.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Media.ImageSource result = null;
            string resourceName = "inout_digital_rising";
            // A non-bool or null value gives HasValue false and falls back to the rising image;
            // only an actual false selects the falling image.
            var nullable = value as bool?;
            if (nullable.HasValue && !value.Equals(true))
            {
                resourceName = "inout_digital_falling";
            }
            if (!string.IsNullOrEmpty(resourceName))
            {
                // A new bitmap is built on every conversion from a pack URI into the
                // ResourcesNetLib assembly; the file name must exist under Resources/ico.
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
            // This converter is one-way only; a TwoWay binding would throw here.
            throw new NotImplementedException();
        }
    }
}
