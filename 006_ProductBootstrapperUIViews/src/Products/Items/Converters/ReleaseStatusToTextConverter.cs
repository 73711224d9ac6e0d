/*
 * Turns a ReleaseStatus into its localized label for bindings: Convert maps each of the six
 * statuses to a resource string, and ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;

namespace ProductBootstrapperUI.Views.Products.Items.Converters
{
    public class ReleaseStatusToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that matches no case, including null, yields this empty string.
            string returnValue = string.Empty;

            // Each case matches only a boxed ReleaseStatus equal to that constant; a plain integer
            // with the same number does not match.
            switch (value)
            {
                case ReleaseStatus.Alpha:
                    returnValue = InstallerBL.Properties.Resources.Alpha;
                    break;
                case ReleaseStatus.Beta:
                    returnValue = InstallerBL.Properties.Resources.Beta;
                    break;
                case ReleaseStatus.EndOfLife:
                    returnValue = InstallerBL.Properties.Resources.EndOfLife;
                    break;
                case ReleaseStatus.GeneralAvailability:
                    returnValue = InstallerBL.Properties.Resources.GeneralAvailability;
                    break;
                case ReleaseStatus.ReleaseCandidate:
                    returnValue = InstallerBL.Properties.Resources.ReleaseCandidate;
                    break;
                case ReleaseStatus.Undefined:
                    returnValue = InstallerBL.Properties.Resources.Undefined;
                    break;
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse conversion is not supported, so a binding that writes back through this
            // converter throws here.
            throw new NotSupportedException();
        }
    }
}
