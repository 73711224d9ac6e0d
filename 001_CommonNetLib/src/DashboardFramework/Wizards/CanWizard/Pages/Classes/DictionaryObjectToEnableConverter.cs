/*
 * Turns a PDO mappable-parameter view model into an enabled flag for binding. Any other value,
 * including null, gives false. A view model without a CanAssignParameter delegate gives true, and
 * otherwise the delegate decides for its own Parameter. ConvertBack returns null, so no value is
 * written back.
 */
using System;
using System.Windows.Data;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes
{
    public class DictionaryObjectToEnableConverter : IValueConverter
    {
        #region Public
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool retVal = false;

            PdoMappableParameterViewModel mapParameter = value as PdoMappableParameterViewModel;

            if (mapParameter != null)
            {
                if (mapParameter.CanAssignParameter != null)
                {
                    retVal = mapParameter.CanAssignParameter(mapParameter.Parameter);
                }
                else
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion

    }
}
