/*
 * Builds the panel's five child view models lazily on first property read. Each child gets the
 * shared axis proxy and connection manager, with the status manager going to the inputs and
 * control children as well. Each registers this panel as its parent through InitParent. The panel
 * also forwards the control child's TargetPositionApplied and ZeroPositionApplied events to the
 * inputs child.
 */
using System;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel
{
    public sealed class CyclicSyncPositionModePanelViewModel : PanelViewModel
    {
        #region attributes

        /// <summary>
        /// These proxies are only stored and handed to each child when it is created.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// Each child field stays null until its property is first read.
        /// </summary>
        private CyclicSyncPositionModePanelOperationModeViewModel _operationModeViewModel;
        private CyclicSyncPositionModePanelInputsViewModel _inputsViewModel;
        private CyclicSyncPositionModePanelOutputsViewModel _outputsViewModel;
        private CyclicSyncPositionModePanelControlViewModel _controlViewModel;
        private CyclicSyncPositionModePanelStatusViewModel _statusViewModel;

        #endregion

        #region construction and initialization

        public CyclicSyncPositionModePanelViewModel(
            AxisProxy axisProxy,
            ParameterViewConnectionManagerProxy connectionManager,
            AxisStatusManagerProxy statusManager)
            : base(null, "CyclicSyncPositionModePanelViewModel")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            _statusManager = statusManager;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 19);
        }

        #endregion

        #region properties

        public CyclicSyncPositionModePanelOperationModeViewModel OperationModeViewModel
        {
            // The ?? keeps one instance per panel: the first read creates and stores the child,
            // and later reads return the stored one.
            get { return _operationModeViewModel ?? (_operationModeViewModel = CreateOperationModeViewModel()); }

        }

        public CyclicSyncPositionModePanelInputsViewModel InputsViewModel
        {
            get { return _inputsViewModel ?? (_inputsViewModel = CreateInputsViewModel()); }
        }

        public CyclicSyncPositionModePanelOutputsViewModel OutputsViewModel
        {
            get { return _outputsViewModel ?? (_outputsViewModel = CreateOutputsViewModel()); }
        }

        public CyclicSyncPositionModePanelControlViewModel ControlViewModel
        {
            get { return _controlViewModel ?? (_controlViewModel = CreateControlViewModel()); }
        }

        public CyclicSyncPositionModePanelStatusViewModel StatusViewModel
        {
            get { return _statusViewModel ?? (_statusViewModel = CreateStatusViewModel()); }
        }

        #endregion

        #region events

        private void OnTargetPositionApplied(object sender, EventArgs eventArgs)
        {
            // Uses the field, not the property: if InputsViewModel was never read, the field is
            // null and the event is dropped rather than creating the child.
            if (_inputsViewModel != null)
            {
                _inputsViewModel.ApplyTargetPosition();
            }
        }

        private void OnZeroPositionApplied(object sender, EventArgs eventArgs)
        {
            // Same forwarding and null rule for the zero-position request.
            if (_inputsViewModel != null)
            {
                _inputsViewModel.ApplyZeroPosition();
            }
        }

        #endregion

        #region helpers

        private CyclicSyncPositionModePanelOperationModeViewModel CreateOperationModeViewModel()
        {
            // Every creator passes this panel to InitParent after constructing the child and
            // before returning it to the lazy property.
            var operationModeViewModel = new CyclicSyncPositionModePanelOperationModeViewModel(_axisProxy, _connectionManager);
            operationModeViewModel.InitParent(this);
            
            return operationModeViewModel;
        }

        private CyclicSyncPositionModePanelInputsViewModel CreateInputsViewModel()
        {
            var inputsViewModel = new CyclicSyncPositionModePanelInputsViewModel(_axisProxy, _statusManager, _connectionManager);
            inputsViewModel.InitParent(this);

            return inputsViewModel;
        }

        private CyclicSyncPositionModePanelOutputsViewModel CreateOutputsViewModel()
        {
            var outputsViewModel = new CyclicSyncPositionModePanelOutputsViewModel(_axisProxy, _connectionManager);
            outputsViewModel.InitParent(this);

            return outputsViewModel;
        }

        private CyclicSyncPositionModePanelControlViewModel CreateControlViewModel()
        {
            var commandsViewModel = new CyclicSyncPositionModePanelControlViewModel(_axisProxy, _statusManager, _connectionManager);
            // The handlers are attached once, when the control child is created, and before
            // InitParent runs.
            commandsViewModel.TargetPositionApplied += OnTargetPositionApplied;
            commandsViewModel.ZeroPositionApplied += OnZeroPositionApplied;

            commandsViewModel.InitParent(this);

            return commandsViewModel;
        }

        private CyclicSyncPositionModePanelStatusViewModel CreateStatusViewModel()
        {
            var statusViewModel = new CyclicSyncPositionModePanelStatusViewModel(_axisProxy, _connectionManager);
            statusViewModel.InitParent(this);

            return statusViewModel;
        }

        #endregion
   }
}
