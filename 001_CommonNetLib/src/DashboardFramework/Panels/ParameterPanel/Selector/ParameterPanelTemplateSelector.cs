/*
 * Chooses the panel content template from the content view model type, tree or list, and gives a
 * tree view model the dispatcher of the element it is shown in.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Selector
{
    using System.Windows;
    using System.Windows.Controls;
    using CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes;

    public class ParameterPanelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TreeDataTemplate { get; set; }

        public DataTemplate ListDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate returnTemplate = null;

            // The dispatcher is assigned as a side effect before the template is returned; any
            // other item type gets null.
            if (item is ParameterTreeViewModel)
            {
                (item as ParameterTreeViewModel).UiDispatcher = container.Dispatcher;
                returnTemplate = this.TreeDataTemplate;
            }
            else if (item is ParameterListViewModel)
            {
                returnTemplate = this.ListDataTemplate;
            }

            return returnTemplate;
        }
    }
}
