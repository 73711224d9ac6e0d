/*
 * Adds nothing to SinglePanelViewModelBuilder; ProfileVelocityModeViewModel calls its
 * CreateSingleDashBoardContainerViewModel to build its dashboard container.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel;
using CommonNetLib.Views.ProfilePositionMode;

namespace CommonNetLib.Views.ProfileVelocityMode.Builder
{
    public class ProfileVelocityModePanelViewModelBuilder : SinglePanelViewModelBuilder
    {
        public ProfileVelocityModePanelViewModelBuilder()
            : base()
        {   
        }      
    }
}
