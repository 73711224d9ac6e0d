/*
 * Picks the header's DataTemplate by view model type: combo headers get ComboDataTemplate,
 * anything else gets SimpleDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Selector
{
    public class HeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SimpleDataTemplate { get; set; }
        public DataTemplate ComboDataTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dataTemplate;

            // Subclasses of the combo header also match; null items fall to SimpleDataTemplate.
            if (item is PanelContainerComboHeaderViewModel)
            {
                dataTemplate = ComboDataTemplate;
            }
            else
            {
                dataTemplate = SimpleDataTemplate;
            }

            return dataTemplate;
        }
    }
}
