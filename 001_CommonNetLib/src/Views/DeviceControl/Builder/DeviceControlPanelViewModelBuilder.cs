/*
 * Adds nothing to SinglePanelViewModelBuilder; DeviceControlViewModel calls its
 * CreateSingleDashBoardContainerViewModel to build its container.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel;

namespace CommonNetLib.Views.DeviceControl.Builder
{
    public class DeviceControlPanelViewModelBuilder : SinglePanelViewModelBuilder
    {
        public DeviceControlPanelViewModelBuilder()
            : base()
        {   
        }      
    }
}
