/*
 * Wraps a profile-position-mode panel in a single-panel view model. The constructor builds the
 * dashboard container through ProfilePositionModePanelViewModelBuilder. Each
 * LoadParameterDictionary call creates a ProfilePositionModePanelViewModel from Axis and its
 * connection and status managers, then installs it as the panel content. A callback is accepted
 * only if it implements IProfilePositionModeViewModelCallback.
 */
using System.Windows;

using CommonNetLib.Views.ProfilePositionMode.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.ProfilePositionMode.Interfaces;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel;

namespace CommonNetLib.Views.ProfilePositionMode
{
    public class ProfilePositionModeViewModel : SinglePanelViewModel
    {
        /// <summary>
        /// Null until InitCallbackInterface accepts a matching callback, and reset to null by
        /// ResetCallbackInterface.
        /// </summary>
        private IProfilePositionModeViewModelCallback _profilePositionModeViewModelCallback = null;

        public ProfilePositionModeViewModel()
            : base()
        {
            CreateSinglePanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // For any other callback type the method returns false and the stored callback stays
            // as it was.
            if (callback as IProfilePositionModeViewModelCallback != null)
            {
                _profilePositionModeViewModelCallback = callback as IProfilePositionModeViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _profilePositionModeViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _profilePositionModeViewModelCallback as IInteropCallback;
        }

        #endregion

        protected void CreateSinglePanelViewModel()
        {
            ProfilePositionModePanelViewModelBuilder builder = new ProfilePositionModePanelViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        private ProfilePositionModePanelViewModel CreateProfilePositionModePanelViewModel()
        {
            // Axis and its managers are read when the panel is created, so Axis must be set before
            // parameters are loaded.
            ProfilePositionModePanelViewModel panelVM = new ProfilePositionModePanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);

            return panelVM;
        }        

        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            // Created after the base load whatever it returned; each call replaces the previous
            // panel content with a fresh panel.
            this.PanelContentViewModel = CreateProfilePositionModePanelViewModel();

            return res;
        }
    }
}
