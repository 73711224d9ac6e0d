/*
 * Chooses the display template for a channel column cell from the variable model's selection mode.
 * Combo mode maps to ComboModeDataTemplate and search mode to SearchModeDataTemplate. Items that
 * are not a RecorderChannelColumnViewModel, and any other mode, give null.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.ChannelSelection;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.RecorderChannel.BaseClasses;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels.Selectors
{
    public class RecorderChannelColumnCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ComboModeDataTemplate { get; set; }
        public DataTemplate SearchModeDataTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = null;

            // The template properties are set from outside; if one is left unset, its mode also
            // gets null.
            var viewModel = item as RecorderChannelColumnViewModel;
            if (viewModel != null)
            {
                var proxySelectionMode = viewModel.VariableViewModel.Mode;

                switch (proxySelectionMode)
                {
                    case ChannelSelectionMode.ComboMode:
                        result = ComboModeDataTemplate;
                        break;
                    case ChannelSelectionMode.SearchMode:
                        result = SearchModeDataTemplate;
                        break;
                }
            }
            return result;
        }


    }
}
