/*
 * Hosts a recorder panel inside a single-panel view model. The constructor builds the dashboard
 * container through DataRecorderViewModelBuilder. LoadParameterDictionary then creates a
 * RecorderPanelViewModel from Axis.DataRecorderManager and stores it as PanelContentViewModel.
 * Initialize later brings that panel up minimized and shows it, once base initialization succeeds.
 * A callback is accepted only if it implements IDataRecorderViewModelCallback.
 */
using System.Windows;

using CommonNetLib.Views.DataRecorder.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.DataRecorder.Interfaces;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.Views.DataRecorder
{
    public class DataRecorderViewModel : SinglePanelViewModel
    {
        /// <summary>
        /// Null until InitCallbackInterface accepts a callback, and null again after
        /// ResetCallbackInterface.
        /// </summary>
        private IDataRecorderViewModelCallback _dataRecorderViewModelCallback = null;

        public DataRecorderViewModel()
            : base()
        {
            CreateSinglePanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // A callback of any other type makes the method return false and leaves the stored
            // callback unchanged.
            if (callback as IDataRecorderViewModelCallback != null)
            {
                _dataRecorderViewModelCallback = callback as IDataRecorderViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _dataRecorderViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _dataRecorderViewModelCallback as IInteropCallback;
        }

        #endregion

        public override bool Initialize()
        {
            bool res = false;

            // If base initialization fails, the panel is neither initialized nor shown, and false
            // is returned.
            if (base.Initialize())
            {                   
                if (PanelContentViewModel != null)
                {
                    // These checks keep a repeated Initialize call from initializing or showing
                    // the same panel a second time.
                    if (!PanelContentViewModel.IsInitializedMinimized)
                    {
                        PanelContentViewModel.Initialize(this, UiElementInitializeMode.Minimized);
                    }

                    if (!PanelContentViewModel.IsVisible)
                    {
                        PanelContentViewModel.Show();
                    }
                }

                // True is returned whenever base initialization succeeds, even if
                // PanelContentViewModel is null.
                res = true;
            }
            
            return res;
        }

        private void CreateSinglePanelViewModel()
        {
            DataRecorderViewModelBuilder builder = new DataRecorderViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        public override bool IsInitDataRecorderManagerProxy()
        {
            return true;
        }

        private RecorderPanelViewModel CreateRecorderPanelViewModel()
        {
            // Axis is read here, so it must be set before parameters are loaded.
            RecorderPanelViewModel panelVM = new RecorderPanelViewModel(Axis.DataRecorderManager);
            panelVM.InitParent(this);

            return panelVM;
        }        

        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            // The panel is created and stored even when the base load returned false. Only the
            // base result is returned, and each call replaces the panel with a new one.
            this.PanelContentViewModel = CreateRecorderPanelViewModel();

            return res;
        }
    }
}
