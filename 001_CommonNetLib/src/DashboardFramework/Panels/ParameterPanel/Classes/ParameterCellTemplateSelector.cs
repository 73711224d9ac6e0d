/*
 * Chooses the cell template for a parameter view model from its concrete type and its IsWritable
 * flag. Each time WPF asks for a template, it also starts low-priority auto update on the view
 * model's proxy model and reloads the view model's data.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using System.Windows;
    using System.Windows.Controls;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    public class ParameterCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditDataTemplate { get; set; }

        public DataTemplate ComboDataTemplate { get; set; }

        public DataTemplate SliderDataTemplate { get; set; }

        public DataTemplate ReadOnlyDataTemplate { get; set; }

        /// <summary>
        /// The three known view model types get their own template when writable and the shared
        /// read-only template otherwise; any other item gets null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate returnTemplate = null;

            // viewModel is null when the item is not a ParameterViewModelBase, but every branch
            // below only runs for subclasses that pass the 'as' cast.
            ParameterViewModelBase viewModel = item as ParameterViewModelBase;

            if (item is ParameterEditViewModel)
            {
                returnTemplate = viewModel.IsWritable ? this.EditDataTemplate : this.ReadOnlyDataTemplate;
            }
            else if (item is ParameterComboViewModel)
            {
                returnTemplate = viewModel.IsWritable ? this.ComboDataTemplate : this.ReadOnlyDataTemplate;
            }
            else if (item is ParameterSliderViewModel)
            {
                returnTemplate = viewModel.IsWritable ? this.SliderDataTemplate : this.ReadOnlyDataTemplate;
            }

            // This runs even when no template matched; StartAutoUpdate checks for null itself.
            this.StartAutoUpdate(viewModel, ViewConnectedParameterPriority.Low);

            return returnTemplate;
        }

        /// <summary>
        /// Only view models whose Model is a ViewConnectedParameterProxy are started, and their
        /// data is read again through InitModelData right after the proxy starts updating.
        /// </summary>
        private void StartAutoUpdate(ParameterViewModelBase viewModel, ViewConnectedParameterPriority priority)
        {
            if (viewModel != null)
            {
                ViewConnectedParameterProxy modelProxy = viewModel.Model as ViewConnectedParameterProxy;

                if (modelProxy != null)
                {
                    modelProxy.StartAutoUpdate(priority);
                    viewModel.InitModelData();
                }
            }
        }
    }
}
