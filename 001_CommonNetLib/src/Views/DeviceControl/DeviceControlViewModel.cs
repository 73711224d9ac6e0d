/*
 * Wraps a device-control panel in a single-panel view model. The constructor builds the dashboard
 * container through DeviceControlPanelViewModelBuilder. Each LoadParameterDictionary call creates
 * a DeviceControlPanelViewModel from Axis and its connection and status managers, then makes it
 * the panel content. Only callbacks implementing IDeviceControlViewModelCallback are accepted and
 * stored.
 */
using System.Windows;

using CommonNetLib.Views.DeviceControl.Builder;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.Views.DeviceControl.Interfaces;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel;

namespace CommonNetLib.Views.DeviceControl
{
    public class DeviceControlViewModel : SinglePanelViewModel
    {
        /// <summary>
        /// Null until InitCallbackInterface accepts a callback; ResetCallbackInterface clears it
        /// again.
        /// </summary>
        private IDeviceControlViewModelCallback _deviceControlViewModelCallback = null;

        public DeviceControlViewModel()
            : base()
        {
            CreateSinglePanelViewModel();
        }

        #region interface handling: CommonNetLib.InteropFramework.Interfaces.IInteropCallback

        public override bool InitCallbackInterface(IInteropCallback callback)
        {
            bool res = false;

            // Any other callback type yields false and keeps the callback stored earlier.
            if (callback as IDeviceControlViewModelCallback != null)
            {
                _deviceControlViewModelCallback = callback as IDeviceControlViewModelCallback;
                res = true;
            }

            return res;
        }

        public override void ResetCallbackInterface()
        {
            _deviceControlViewModelCallback = null;
        }

        public override IInteropCallback GetCallbackInterface()
        {
            return _deviceControlViewModelCallback as IInteropCallback;
        }

        #endregion

        protected void CreateSinglePanelViewModel()
        {
            DeviceControlPanelViewModelBuilder builder = new DeviceControlPanelViewModelBuilder();
            DashboardContainerViewModel = builder.CreateSingleDashBoardContainerViewModel();
        }

        private DeviceControlPanelViewModel CreateDeviceControlPanelViewModel()
        {
            // Axis and its managers are read at this point, so Axis must be set before parameters
            // are loaded.
            DeviceControlPanelViewModel panelVM = new DeviceControlPanelViewModel(Axis, Axis.ConnectionManager, Axis.StatusManager);
            panelVM.InitParent(this);

            return panelVM;
        }        

        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            // Runs after the base load whatever its result; every call replaces the panel content
            // with a newly created panel.
            this.PanelContentViewModel = CreateDeviceControlPanelViewModel();

            return res;
        }
    }
}
