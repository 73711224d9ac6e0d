using CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.Views.CyclicSyncTorqueMode.Builder;

namespace CommonNetLib.Views.CyclicSyncTorqueMode
{
    /// <summary>
    /// Screen model for cyclic synchronous torque mode, holding one panel bound to the connected axis.
    /// </summary>
    public class CyclicSyncTorqueModeViewModel : SinglePanelViewModel
    {
        public CyclicSyncTorqueModeViewModel()
        {
            DashboardContainerViewModel = new CyclicSyncTorqueModePanelViewModelBuilder().CreateSingleDashBoardContainerViewModel();
        }

        /// <summary>
        /// Base load first so the panel gets the axis after it has been set up.
        /// </summary>
        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            CyclicSyncTorqueModePanelViewModel panelVM = new CyclicSyncTorqueModePanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);
            PanelContentViewModel = panelVM;

            return res;
        }
    }
}
