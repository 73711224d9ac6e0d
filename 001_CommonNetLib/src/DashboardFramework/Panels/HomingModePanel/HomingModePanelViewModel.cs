/*
 * Holds the five sub-view-models of the homing mode panel and creates each one lazily on first
 * access. All of them share the axis proxy and parameter connection manager given to the
 * constructor, and the inputs and control models also receive the axis status manager. Each new
 * child is attached to this panel through InitParent before it is cached and returned.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    public sealed class HomingModePanelViewModel : PanelViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        
        private HomingModePanelOperationModeViewModel _operationModeViewModel;
        private HomingModePanelInputsViewModel _inputsViewModel;
		private HomingModePanelOutputsViewModel _outputsViewModel;
        private HomingModePanelControlViewModel _controlViewModel;
        private HomingModePanelStatusViewModel _statusViewModel;

        #region Constructor

		/// <summary>
		/// Only stores the proxies, so a child's constructor side effects, such as the status model
		/// subscribing to communication changes, happen only when its property is first read.
		/// </summary>
		public HomingModePanelViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager, AxisStatusManagerProxy statusManager)
            : base(null, "HomingModePanelViewModel", 0)
		{
	        _axisProxy = axisProxy;
	        _connectionManager = connectionManager;
	        _statusManager = statusManager;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

			SetHelpId(32, 3, 0, 0);
		}

		#endregion

        #region View models

        public HomingModePanelOperationModeViewModel OperationModeViewModel
		{
            // The first read creates and caches the child, and later reads return that same
            // instance. Nothing in this class replaces it afterwards.
            get { return _operationModeViewModel ?? (_operationModeViewModel = CreateHomingModePanelOperationModeViewModel()); }
		}

        public HomingModePanelInputsViewModel InputsViewModel
        {
            get { return _inputsViewModel ?? (_inputsViewModel = CreateHomingModePanelInputsViewModel()); }
        }

		public HomingModePanelOutputsViewModel OutputsViewModel
        {
            get { return _outputsViewModel ?? (_outputsViewModel = CreateHomingModePanelOutputsViewModel()); }
        }

        public HomingModePanelControlViewModel ControlViewModel
        {
            get { return _controlViewModel ?? (_controlViewModel = CreateHomingModePanelControlViewModel()); }
        }

        public HomingModePanelStatusViewModel StatusViewModel
        {
            get { return _statusViewModel ?? (_statusViewModel = CreateHomingModePanelStatusViewModel()); }
        }

        #endregion

        #region View models creation

        private HomingModePanelOperationModeViewModel CreateHomingModePanelOperationModeViewModel()
        {
            var viewModel = new HomingModePanelOperationModeViewModel(_axisProxy, _connectionManager);
            // Parented before it is handed out, so even the first caller receives an attached
            // child.
            viewModel.InitParent(this, false);
            return viewModel;
        }

        private HomingModePanelInputsViewModel CreateHomingModePanelInputsViewModel()
        {
            // Inputs and control are the only children given the status manager.
            var viewModel = new HomingModePanelInputsViewModel(_axisProxy, _statusManager, _connectionManager);
            viewModel.InitParent(this, false);
            return viewModel;
        }

		private HomingModePanelOutputsViewModel CreateHomingModePanelOutputsViewModel()
        {
            var viewModel = new HomingModePanelOutputsViewModel(_axisProxy, _connectionManager);
            viewModel.InitParent(this, false);
            return viewModel;
        }

        private HomingModePanelControlViewModel CreateHomingModePanelControlViewModel()
        {
            var viewModel = new HomingModePanelControlViewModel(_axisProxy, _statusManager, _connectionManager);
            viewModel.InitParent(this, false);
            return viewModel;
        }

        private HomingModePanelStatusViewModel CreateHomingModePanelStatusViewModel()
        {
            var viewModel = new HomingModePanelStatusViewModel(_axisProxy, _connectionManager);
            viewModel.InitParent(this, false);
            return viewModel;
        }

        #endregion
    }
}
