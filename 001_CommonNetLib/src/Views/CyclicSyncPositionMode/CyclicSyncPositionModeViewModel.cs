using CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.Views.CyclicSyncPositionMode.Builder;

namespace CommonNetLib.Views.CyclicSyncPositionMode
{
    /// <summary>
    /// Screen model for cyclic synchronous position mode, holding one panel bound to the connected axis.
    /// </summary>
    public class CyclicSyncPositionModeViewModel : SinglePanelViewModel
    {
        public CyclicSyncPositionModeViewModel()
        {
            DashboardContainerViewModel = new CyclicSyncPositionModePanelViewModelBuilder().CreateSingleDashBoardContainerViewModel();
        }

        /// <summary>
        /// Base load first so the panel gets the axis after it has been set up.
        /// </summary>
        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            CyclicSyncPositionModePanelViewModel panelVM = new CyclicSyncPositionModePanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);
            PanelContentViewModel = panelVM;

            return res;
        }
    }
}
