/*
 * Picks the data template for a torque input parameter view model: digital models get the digital
 * template, analog models the analog one, and any other item falls back to the digital template.
 */
using System.Windows;
using System.Windows.Controls;

using CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel.Controls;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel.Selectors
{
    public class CyclicSyncTorqueInputParameterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DigitalInputParameterDataTemplate { get; set; }
        public DataTemplate AnalogInputParameterDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dataTemplate;
            if (item is CyclicSyncTorqueDigitalInputParameterViewModel)
            {
                dataTemplate = DigitalInputParameterDataTemplate;
            }
            else if (item is CyclicSyncTorqueAnalogInputParameterViewModel)
            {
                dataTemplate = AnalogInputParameterDataTemplate;
            }
            else
            {
                // Null items also land here, since both type tests are false for null.
                dataTemplate = DigitalInputParameterDataTemplate;
            }
            return dataTemplate;
        }
    }
}
