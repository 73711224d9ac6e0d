using CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.Views.CyclicSyncVelocityMode.Builder;

namespace CommonNetLib.Views.CyclicSyncVelocityMode
{
    /// <summary>
    /// Screen model for cyclic synchronous velocity mode, holding one panel bound to the connected axis.
    /// </summary>
    public class CyclicSyncVelocityModeViewModel : SinglePanelViewModel
    {
        public CyclicSyncVelocityModeViewModel()
        {
            DashboardContainerViewModel = new CyclicSyncVelocityModePanelViewModelBuilder().CreateSingleDashBoardContainerViewModel();
        }

        /// <summary>
        /// Base load first so the panel gets the axis after it has been set up.
        /// </summary>
        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            CyclicSyncVelocityModePanelViewModel panelVM = new CyclicSyncVelocityModePanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);
            PanelContentViewModel = panelVM;

            return res;
        }
    }
}
