/*
 * Chooses the WPF data template for each input parameter item: digital input view models get the
 * digital template, analog input view models get the analog template, and anything else uses the
 * digital template.
 */
using System.Windows;
using System.Windows.Controls;

using CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel.Controls;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel.Selectors
{
    public class CyclicSyncVelocityInputParameterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DigitalInputParameterDataTemplate { get; set; }

        public DataTemplate AnalogInputParameterDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is CyclicSyncVelocityDigitalInputParameterViewModel)
            {
                return DigitalInputParameterDataTemplate;
            }
            else if (item is CyclicSyncVelocityAnalogInputParameterViewModel)
            {
                return AnalogInputParameterDataTemplate;
            }
            else
            {
                // Null items and items of any other type land here, so they share the digital
                // template rather than getting none.
                return DigitalInputParameterDataTemplate;
            }
        }
    }
}
