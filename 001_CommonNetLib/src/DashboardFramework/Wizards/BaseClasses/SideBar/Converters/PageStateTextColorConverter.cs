/*
 * Chooses the text brush for a side-bar entry: red when the page is in the Error state and has no
 * sub pages, black otherwise. Conversion works one way only; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar.Converters
{
    /// <summary>
    /// Changes the text color in <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups.WizardPageGroupViewModel"/> and <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages.WizardPageViewModel"/> to red if invalid.
    /// </summary>
    public class PageStateTextColorConverter : IMultiValueConverter
    {
        //------------------------------------------------------------------------------
        #region Public interface methods.
        //------------------------------------------------------------------------------
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new SolidColorBrush(Colors.Black);
            var state = WizardPageState.Normal;
            // A missing bool counts as having sub pages, so the text stays black unless the flag
            // is supplied as false.
            var hasSubPages = true;
            foreach (var value in values)
            {
                // Values are matched by type, not by position, and later values of the same type
                // win.
                if (value is WizardPageState state1)
                {
                    state = state1;
                }
                else if (value is bool b)
                {
                    hasSubPages = b;
                }
            }
            // Example: [Error, false] gives red, while [Error, true], [Valid, false] or [Error]
            // alone give black. A new brush is created on every call.
            if (state == WizardPageState.Error && !hasSubPages)
            {
                result = new SolidColorBrush(Colors.Red);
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
