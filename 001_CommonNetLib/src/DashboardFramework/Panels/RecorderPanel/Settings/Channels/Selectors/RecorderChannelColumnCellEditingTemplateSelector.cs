/*
 * Chooses the cell editing template for a channel column from the variable model's selection mode.
 * Only combo mode gets a template. Search mode, any other mode, and any item that is not a
 * RecorderChannelColumnViewModel yield null.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.Selectors
{
    public class RecorderChannelColumnCellEditingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ComboModeDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = null;

            var viewModel = item as RecorderChannelColumnViewModel;
            if (viewModel != null)
            {
                var proxySelectionMode = viewModel.VariableViewModel.Mode;

                switch (proxySelectionMode)
                {
                    case ChannelSelectionMode.ComboMode:
                        result = ComboModeDataTemplate;
                        break;
                }
            }
            return result;
        }
    }
}
