/*
 * Adds nothing to SinglePanelViewModelBuilder; ProfilePositionModeViewModel uses it to create its
 * single dashboard container.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel;

namespace CommonNetLib.Views.ProfilePositionMode.Builder
{
    public class ProfilePositionModePanelViewModelBuilder : SinglePanelViewModelBuilder
    {
        public ProfilePositionModePanelViewModelBuilder()
            : base()
        {   
        }      
    }
}
