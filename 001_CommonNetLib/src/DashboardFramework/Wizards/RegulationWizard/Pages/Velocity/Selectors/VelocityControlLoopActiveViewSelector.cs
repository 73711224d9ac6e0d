/*
 * Picks the data template for an active velocity control loop from the concrete view model type:
 * the low-pass-filter variant or the observer variant. Both templates are supplied through the two
 * properties. Any other item, null included, yields a null template.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Selectors
{
    public class VelocityControlLoopActiveViewSelector: DataTemplateSelector
    {

        public DataTemplate VelocityControlLoopWithLowPassFilterDataTemplate { get; set; }
        public DataTemplate VelocityControlLoopWithObserverDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item,
                                                    DependencyObject container)
        {
            DataTemplate template = null;
            if (item is VelocityControlLoopWithLowPassFilterViewModel)
            {
                template = VelocityControlLoopWithLowPassFilterDataTemplate;
            }
            else if (item is VelocityControlLoopWithObserverViewModel)
            {
                template = VelocityControlLoopWithObserverDataTemplate;
            }

            return template;
        }
    }
}
