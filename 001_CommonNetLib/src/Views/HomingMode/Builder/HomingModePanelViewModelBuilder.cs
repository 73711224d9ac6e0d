/*
 * Adds nothing to SinglePanelViewModelBuilder; HomingModeViewModel builds its dashboard container
 * through it.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using CommonNetLib.DashboardFramework.Panels.HomingModePanel;

namespace CommonNetLib.Views.HomingMode.Builder
{
    public class HomingModePanelViewModelBuilder : SinglePanelViewModelBuilder
    {
        public HomingModePanelViewModelBuilder()
            : base()
        {   
        }      
    }
}
