/*
 * Header view model for containers with a plain header; it adds nothing to the base class and only
 * passes the "SimpleHeader" name, the container and the panel manager to the base constructor.
 */
using CommonNetLib.DashboardFramework.Dashboards.Interfaces;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;
using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Header;

namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer.Header
{
    public class PanelContainerSimpleHeaderViewModel : PanelContainerHeaderViewModel
    {
        #region constructor
        public PanelContainerSimpleHeaderViewModel(PanelContainerViewModel panelContainerViewModel, IDashboardPanelManager panelManager) 
            : base("SimpleHeader", panelContainerViewModel, panelManager)
        {
        }
        #endregion
    }
}
