/*
 * Turns a wizard page's state and a bool flag, supplied by a multi-binding, into a small icon, or
 * null when no icon applies. Convert passes the bound values to ParseValues and asks GetBitmap for
 * an image only if a state or a bool was recognised and the flag is false. GetBitmap gets an icon
 * name from GetPageStateIconSource and loads the image through a pack URI into the ResourcesNetLib
 * assembly. Converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommonNetLib.Controls.WizardCtrl.Page;

namespace CommonNetLib.Controls.WizardCtrl.Converters
{
    public class PageStateImageConverter : IMultiValueConverter
    {
        // Image source converter
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            WizardPageState pageState;
            bool hasSubPages;
            ImageSource source = null;

            // The flag defaults to true, so a binding that supplies no bool never shows an icon;
            // for example, values {Valid, false} give the check mark, but {Valid} alone gives
            // null.
            if (ParseValues(values, out pageState, out hasSubPages) && !hasSubPages)
            {
                // Obtain image for page state
                source = GetBitmap(pageState);
            }

            return source;
        }

        private static bool ParseValues(IEnumerable<Object> values, 
                                            out WizardPageState pageState, out bool hasSubPages)
        {
            bool bSuccess = false;

            pageState = WizardPageState.Normal;
            hasSubPages = true;
            // Values are scanned in order and the last value of each type wins; values of any
            // other type are ignored.
            foreach (object value in values)
            {
                if (value is WizardPageState)
                {
                    pageState = (WizardPageState)value;
                    bSuccess = true;
                }
                else if (value is bool)
                {
                    hasSubPages = (bool)value;
                    bSuccess = true;
                }
            }

            return bSuccess;
        }

        private static BitmapImage GetBitmap(WizardPageState pageState)
        {
            string ico = string.Empty;
            BitmapImage bmp = null;

            ico = GetPageStateIconSource(pageState, ico);
            // Normal and any unmapped state leave the name empty, so no bitmap is built and
            // Convert returns null.
            if (!String.IsNullOrEmpty(ico))
            {
                bmp = new BitmapImage(new Uri(String.Format(@"pack://application:,,,/ResourcesNetLib;component/Resources/ico/{0}.png", ico)));
            }

            return bmp;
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
                default:
                    break;
            }
            return ico;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

}
