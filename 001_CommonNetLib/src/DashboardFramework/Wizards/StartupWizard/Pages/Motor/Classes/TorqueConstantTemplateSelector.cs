/*
 * Picks the WPF data template for the torque constant area from the runtime type of the bound
 * item, and uses DefaultTemplate for anything it does not recognise.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.SubViews;
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Motor.Classes
{
    public class TorqueConstantTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate IdentificationDataTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate retval = DefaultTemplate;
            // The identification check has to come first. TorqueConstantIdentViewModel derives
            // from TorqueConstantViewModel, so the second cast would otherwise match it and give
            // DefaultTemplate.
            var identViewModel = item as TorqueConstantIdentViewModel;
            if (identViewModel != null)
            {
                retval = IdentificationDataTemplate;
            }
            else 
            {
                var viewModel = item as TorqueConstantViewModel;
                if (viewModel != null)
                {
                    retval = DefaultTemplate;
                }
            }
            return retval;
        }
    }
}
