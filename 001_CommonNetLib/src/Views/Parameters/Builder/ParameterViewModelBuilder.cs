using CommonNetLib.Views.BaseClasses.MultiPanel.Builder;
using CommonNetLib.ApplicationFramework.BaseClasses.Session;
using CommonNetLib.DashboardFramework.BaseClasses.DashboardContainers;
using CommonNetLib.DashboardFramework.Panels.StatusPanel;
using CommonNetLib.DashboardFramework.Panels.StatusPanel.Builder;

namespace CommonNetLib.Views.Parameters.Builder
{
    /// <summary>
    /// Adds nothing to the multi-panel builder; it gives the parameters screen its own builder
    /// type.
    /// </summary>
    public class ParameterViewModelBuilder : MultiPanelViewModelBuilder
    {
        public ParameterViewModelBuilder()
            : base()
        { 
        }
    }
}
