/*
 * Wraps a profile-velocity-mode panel in a single-panel view model. The constructor builds the
 * dashboard container through ProfileVelocityModePanelViewModelBuilder. Each
 * LoadParameterDictionary call creates a ProfileVelocityModePanelViewModel from Axis and its
 * connection and status managers, and sets it as the panel content. A callback is stored only if
 * it implements IProfileVelocityModeViewModelCallback.
 */
using System.Windows;

using CommonNetLib.Views.ProfileVelocityMode.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.ProfileVelocityMode.Interfaces;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel;

namespace CommonNetLib.Views.ProfileVelocityMode
{
    public class ProfileVelocityModeViewModel : SinglePanelViewModel
    {
        /// <summary>
        /// Set when InitCallbackInterface accepts a callback and cleared by ResetCallbackInterface;
        /// null otherwise.
        /// </summary>
        private IProfileVelocityModeViewModelCallback _profileVelocityModeViewModelCallback = null;

        public ProfileVelocityModeViewModel()
            : base()
        {
            CreateSinglePanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // Any other callback type returns false and leaves the previously stored callback in
            // place.
            if (callback as IProfileVelocityModeViewModelCallback != null)
            {
                _profileVelocityModeViewModelCallback = callback as IProfileVelocityModeViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _profileVelocityModeViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _profileVelocityModeViewModelCallback as IInteropCallback;
        }

        #endregion

        protected void CreateSinglePanelViewModel()
        {
            ProfileVelocityModePanelViewModelBuilder builder = new ProfileVelocityModePanelViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        private ProfileVelocityModePanelViewModel CreateProfileVelocityModePanelViewModel()
        {
            // Axis is dereferenced for its managers here, so it must be set before parameters are
            // loaded.
            ProfileVelocityModePanelViewModel panelVM = new ProfileVelocityModePanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);

            return panelVM;
        }        

        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            // The panel is created even if the base load failed, and each load replaces the former
            // panel content with a new panel.
            this.PanelContentViewModel = CreateProfileVelocityModePanelViewModel();

            return res;
        }
    }
}
