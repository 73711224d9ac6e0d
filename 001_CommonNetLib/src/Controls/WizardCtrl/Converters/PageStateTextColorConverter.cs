/*
 * Picks the text brush for a wizard page from a multi-binding: black normally, and red only when a
 * WizardPageState of Error arrives together with a bool that is false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using CommonNetLib.Controls.WizardCtrl.Page;

namespace CommonNetLib.Controls.WizardCtrl.Converters
{
    public class PageStateTextColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            var foregroundBrush = new SolidColorBrush(Colors.Black);
            var pageState = WizardPageState.Normal;
            var isValid = true;

            // The last WizardPageState and the last bool in values win, and a missing bool counts
            // as true, so an Error state alone still gives black.
            foreach (object value in values)
            {
                if (value is WizardPageState)
                {
                    pageState = (WizardPageState)value;
                }
                else if (value is bool)
                {
                    isValid = (bool)value;
                }
            }

            if (pageState == WizardPageState.Error && !isValid)
            {
                foregroundBrush = new SolidColorBrush(Colors.Red);
            }

            return foregroundBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

}
