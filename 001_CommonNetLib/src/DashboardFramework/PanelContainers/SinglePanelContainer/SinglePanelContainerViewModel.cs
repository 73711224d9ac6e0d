/*
 * Container variant that only fixes its unique id and takes all content, history and selection
 * behaviour from PanelContainerViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;

namespace CommonNetLib.DashboardFramework.PanelContainers.SinglePanelContainer
{
    public class SinglePanelContainerViewModel : PanelContainerViewModel
    {
        public SinglePanelContainerViewModel()
            : base("SinglePanelContainerViewModel")
        {
        }
    }
}
