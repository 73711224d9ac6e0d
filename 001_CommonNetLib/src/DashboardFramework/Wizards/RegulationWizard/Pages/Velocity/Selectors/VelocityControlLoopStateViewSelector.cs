/*
 * Switches the velocity loop view between its inactive and active templates. Only a
 * VelocityControlLoopInactiveViewModel gets the inactive template. Every other item, including
 * null and unrelated types, gets the active one.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Selectors
{
    public class VelocityControlLoopStateViewSelector: DataTemplateSelector
    {

        public DataTemplate VelocityControlLoopInactiveDataTemplate { get; set; }
        public DataTemplate VelocityControlLoopActiveDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item,
                                                    DependencyObject container)
        {
            DataTemplate template;
            if (item is VelocityControlLoopInactiveViewModel)
            {
                template = VelocityControlLoopInactiveDataTemplate;
            }
            else
            {
                template = VelocityControlLoopActiveDataTemplate;
            }

            return template;
        }
    }
}
