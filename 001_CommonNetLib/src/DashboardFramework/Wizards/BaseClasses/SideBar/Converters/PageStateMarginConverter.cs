/*
 * Computes the left margin of a side-bar entry from its WizardPageState and its has-sub-pages
 * flag. A page with sub pages whose state is not Normal is pulled 16 units to the left; every
 * other page gets zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar.Converters
{
    /// <summary>
    /// Move the item after and before <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups.WizardPageGroupViewModel"/> and <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages.WizardPageViewModel"/> depending on state image and sub page availability.
    /// </summary>
    public class PageStateMarginConverter : IMultiValueConverter
    {
        //------------------------------------------------------------------------------
        #region Public interface methods.
        //------------------------------------------------------------------------------
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness result = new Thickness(0);
            // Values are matched by type, and a missing bool counts as having sub pages.
            bool hasSubPages = true;
            foreach (var value in values)
            {
                if (value is WizardPageState pageState)
                {
                    // Example: [Error, true] gives Thickness(-16,0,0,0); [Error, false] is reset
                    // to zero below; [Normal, true] stays zero.
                    if (pageState != WizardPageState.Normal)
                    {
                        result = new Thickness(-16, 0, 0, 0);
                    }
                }
                else if (value is bool b)
                {
                    hasSubPages = b;
                }
            }

            if (!hasSubPages)
            {
                // A page without sub pages always ends with zero margin, whatever its state.
                result = new Thickness(0);
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        //------------------------------------------------------------------------------
        #endregion
    }
}
