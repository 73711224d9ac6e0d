/*
 * Picks the state icon shown next to a wizard page in the side bar, from a multi-binding that
 * supplies the page's WizardPageState and a bool telling whether the page has sub pages. Icons
 * appear only for pages without sub pages, and only for the Error, Valid and Waiting states. Every
 * other case yields null, so no image is shown. Conversion works one way only; ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar.Converters
{
    /// <summary>
    /// Get state icon for <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups.WizardPageGroupViewModel"/> and <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages.WizardPageViewModel"/> from <see cref="CommonNetLib.DashboardFramework.Wizards.BaseClasses.Definitions.WizardPageState"/>.
    /// </summary>
    public class PageStateImageConverter : IMultiValueConverter
    {
        //------------------------------------------------------------------------------
        #region Public interface methods.
        //------------------------------------------------------------------------------
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource result = null;
            // Example: values [Error, false] give the error_16 image, while [Error, true] or a
            // list without the bool give null, because hasSubPages defaults to true.
            if (ParseValues(values, out WizardPageState pageState, out var hasSubPages) && !hasSubPages)
            {
                result = GetBitmap(pageState);
            }
            return result;
        }

        private static bool ParseValues(IEnumerable<object> values, out WizardPageState pageState, out bool hasSubPages)
        {
            bool isSuccess = false;
            // These defaults apply when a value is missing or of another type; success only means
            // that at least one state or bool was found.
            pageState = WizardPageState.Normal;
            hasSubPages = true;
            foreach (var value in values)
            {
                // Values are matched by type, not by position, and a later value of the same type
                // overrides an earlier one.
                if (value is WizardPageState state)
                {
                    pageState = state;
                    isSuccess = true;
                }
                else if (value is bool b)
                {
                    hasSubPages = b;
                    isSuccess = true;
                }
            }
            return isSuccess;
        }
        
        private static BitmapImage GetBitmap(WizardPageState pageState)
        {
            string ico = string.Empty;
            BitmapImage result = null;
            // The empty string passed in comes back unchanged for states without an icon, such as
            // Normal.
            ico = GetPageStateIconSource(pageState, ico);

            if (!string.IsNullOrEmpty(ico))
            {
                // Builds a pack URI to a PNG of that name in a resource assembly's Resources/ico
                // folder; for example, Valid becomes .../check_mark.png.
                result = new BitmapImage(new Uri($"pack://application:,,,/ResourcesNetLib;component/Resources/ico/{ico}.png"));
            }
            return result;
        }

        private static string GetPageStateIconSource(WizardPageState pageState, string ico)
        {
            switch (pageState)
            {
                case WizardPageState.Error:
                    ico = "error_16";
                    break;
                case WizardPageState.Valid:
                    ico = "check_mark";
                    break;
                case WizardPageState.Waiting:
                    ico = "dash";
                    break;
            }
            return ico;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        //------------------------------------------------------------------------------
        #endregion
    }
}
