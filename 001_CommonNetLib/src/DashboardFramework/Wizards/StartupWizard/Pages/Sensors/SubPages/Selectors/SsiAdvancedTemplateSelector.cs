/*
 * Two WPF template selectors, one for the SSI advanced view and one for the SSI data-bits view.
 * Each returns the revision 1 or revision 2 template according to the run-time type of the bound
 * view model. The templates themselves are supplied through the two properties.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.Selectors
{
    public class SsiAdvancedTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Rev1DataTemplate { get; set; }
        public DataTemplate Rev2DataTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result;
            if (item is SsiAdvancedRev1ViewModel)
            {
                result = Rev1DataTemplate;
            }
            else if (item is SsiAdvancedRev2ViewModel)
            {
                result = Rev2DataTemplate;
            }
            else
            {//Default for error cases
                // Anything that is neither revision type, including null, falls back to the
                // revision 1 template.
                result = Rev1DataTemplate;
            }
            return result;
        }
    }

    public class SsiDataBitsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Rev1DataTemplate { get; set; }
        public DataTemplate Rev2DataTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result;
            if (item is SSiDataBitsRev1ViewModel)
            {
                result = Rev1DataTemplate;
            }
            else if (item is SSiDataBitsRev2ViewModel)
            {
                result = Rev2DataTemplate;
            }
            else
            {//Default for error cases
                // Same fallback as the advanced selector: unknown items and null get the revision
                // 1 template.
                result = Rev1DataTemplate;
            }
            return result;
        }
    }
}
