/*
 * Wraps a homing-mode panel in a single-panel view model. The constructor builds the dashboard
 * container through HomingModePanelViewModelBuilder. Each LoadParameterDictionary call creates a
 * HomingModePanelViewModel from Axis and its connection and status managers, and sets it as the
 * panel content. Callbacks are stored only if they implement IHomingModeViewModelCallback.
 */
using System.Windows;

using CommonNetLib.Views.HomingMode.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.HomingMode.Interfaces;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.DashboardFramework.Panels.HomingModePanel;


namespace CommonNetLib.Views.HomingMode
{
    public class HomingModeViewModel : SinglePanelViewModel
    {
        /// <summary>
        /// Set by InitCallbackInterface and cleared by ResetCallbackInterface; null otherwise.
        /// </summary>
        private IHomingModeViewModelCallback _homingModeViewModelCallback = null;

        public HomingModeViewModel()
            : base()
        {
            CreateSinglePanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // A callback of another type returns false without replacing the stored one.
            if (callback as IHomingModeViewModelCallback != null)
            {
                _homingModeViewModelCallback = callback as IHomingModeViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _homingModeViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _homingModeViewModelCallback as IInteropCallback;
        }

        #endregion

        protected void CreateSinglePanelViewModel()
        {
            HomingModePanelViewModelBuilder builder = new HomingModePanelViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        private HomingModePanelViewModel CreateHomingModePanelViewModel()
        {
            // Reads Axis, so Axis must be available before parameters are loaded.
            HomingModePanelViewModel panelVM = new HomingModePanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);

            return panelVM;
        }        

        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            // Executed regardless of the base result; each load discards the previous panel
            // content for a new panel.
            this.PanelContentViewModel = CreateHomingModePanelViewModel();

            return res;
        }
    }
}
