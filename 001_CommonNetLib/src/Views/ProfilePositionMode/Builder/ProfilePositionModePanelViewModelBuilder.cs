using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using CommonNetLib.DashboardFramework.BaseClasses.DashboardContainers;
using CommonNetLib.ApplicationFramework.BaseClasses.Session;
using CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel;
using CommonNetLib.Communication.TCP;

namespace CommonNetLib.Views.ProfilePositionMode.Builder
{
    /// <summary>
    /// Adds nothing to the single-panel builder; it gives this screen its own builder type.
    /// </summary>
    public class ProfilePositionModePanelViewModelBuilder : SinglePanelViewModelBuilder
    {
        public ProfilePositionModePanelViewModelBuilder()
            : base()
        {   
        }      
    }
}
