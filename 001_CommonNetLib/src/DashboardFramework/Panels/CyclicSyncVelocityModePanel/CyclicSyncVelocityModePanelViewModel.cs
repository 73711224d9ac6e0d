using System;

using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel
{
    /// <summary>
    /// Represents the view model for the cyclic sync velocity mode panel.
    /// </summary>
    public sealed class CyclicSyncVelocityModePanelViewModel : PanelViewModel
    {

        #region Members

        /// <summary>
        /// Axis proxy.
        /// </summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>
        /// Axis status manager proxy.
        /// </summary>
        private readonly AxisStatusManagerProxy _statusManager;

        /// <summary>
        /// Parameter connection manager proxy.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Analog input configuration handler.
        /// </summary>
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;

        /// <summary>
        /// Operation mode view model.
        /// </summary>
        private CyclicSyncVelocityModePanelOperationModeViewModel _operationModeViewModel;

        /// <summary>
        /// Inputs view model.
        /// </summary>
        private CyclicSyncVelocityModePanelInputsViewModel _inputsViewModel;

        /// <summary>
        /// Outputs view model.
        /// </summary> 
        private CyclicSyncVelocityModePanelOutputsViewModel _outputsViewModel;

        /// <summary>
        /// Control view model.
        /// </summary> 
        private CyclicSyncVelocityModePanelControlViewModel _controlViewModel;

        /// <summary>
        /// Status view model.
        /// </summary> 
        private CyclicSyncVelocityModePanelStatusViewModel _statusViewModel;

        #endregion


        #region Delegates and Events

        #endregion


        #region Construction and Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="axisProxy">Instance of axis proxy class.</param>
        /// <param name="connectionManager">Parameter connection manager.</param>
        /// <param name="statusManager">Axis status manager.</param>
        public CyclicSyncVelocityModePanelViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager, AxisStatusManagerProxy statusManager)
            : base(null, "CyclicSyncVelocityModePanelViewModel")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            _statusManager = statusManager;
            // The analog input handler is created once and shared by the inputs and control view
            // models, so both see the same configuration.
            _analogInputConfigurationHandler = new AnalogInputConfigurationHandler(axisProxy, connectionManager);

            // The panel is visible after initialization only in maximized mode.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 18);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the OperationModeViewModel.
        /// </summary>
        public CyclicSyncVelocityModePanelOperationModeViewModel OperationModeViewModel => _operationModeViewModel ?? (_operationModeViewModel = CreateOperationModeViewModel());

        /// <summary>
        /// Gets the InputsViewModel.
        /// </summary>
        public CyclicSyncVelocityModePanelInputsViewModel InputsViewModel => _inputsViewModel ?? (_inputsViewModel = CreateInputsViewModel());

        /// <summary>
        /// Gets the OutputsViewModel.
        /// </summary>
        public CyclicSyncVelocityModePanelOutputsViewModel OutputsViewModel => _outputsViewModel ?? (_outputsViewModel = CreateOutputsViewModel());

        /// <summary>
        /// Gets the ControlViewModel.
        /// </summary>
        public CyclicSyncVelocityModePanelControlViewModel ControlViewModel => _controlViewModel ?? (_controlViewModel = CreateControlViewModel());

        /// <summary>
        /// Gets the StatusViewModel.
        /// </summary>
        public CyclicSyncVelocityModePanelStatusViewModel StatusViewModel => _statusViewModel ?? (_statusViewModel = CreateStatusViewModel());

        #endregion


        #region Event Handling

        /// <summary>
        /// Handles "target velocity applied" event.
        /// </summary>
        private void OnTargetVelocityApplied(object sender, EventArgs eventArgs)
        {
            // The null-conditional call ignores the event when the inputs view model has not been
            // created yet, since only the lazy property creates it.
            _inputsViewModel?.ApplyTargetVelocity();
        }

        /// <summary>
        /// Handles "zero velocity applied" event.
        /// </summary>
        private void OnZeroVelocityApplied(object sender, EventArgs eventArgs)
        {
            _inputsViewModel?.ApplyZeroVelocity();
        }

        /// <summary>
        /// Initializes a view model.
        /// </summary>
        /// <param name="source">Initialization order source.</param>
        /// <param name="mode">Initialization mode.</param>
        /// <returns>True, if initialization succeeded.</returns>
        public override Boolean Initialize(Object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                // The shared analog configuration is initialized before base.Initialize, which
                // runs after this point, presumably initializing the children that use it.
                _analogInputConfigurationHandler?.InitAnalogInputConfiguration();
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Releases a view model.
        /// </summary>
        /// <param name="source">Initialization order source.</param>
        /// <param name="mode">Initialization mode.</param>
        /// <returns>True, if release succeeded.</returns>
        public override Boolean Release(Object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                // The shared analog configuration connection is released before base.Release.
                _analogInputConfigurationHandler?.ReleaseAnalogInputConfigurationConnection();
            }

            return base.Release(source, mode);
        }

        #endregion


        #region Object Creation

        /// <summary>
        /// Creates the OperationModeViewModel instance.
        /// </summary>
        private CyclicSyncVelocityModePanelOperationModeViewModel CreateOperationModeViewModel()
        {
            CyclicSyncVelocityModePanelOperationModeViewModel viewModel = new CyclicSyncVelocityModePanelOperationModeViewModel(_axisProxy, _connectionManager);
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// Creates the InputsViewModel instance.
        /// </summary>
        private CyclicSyncVelocityModePanelInputsViewModel CreateInputsViewModel()
        {
            CyclicSyncVelocityModePanelInputsViewModel viewModel = new CyclicSyncVelocityModePanelInputsViewModel(_axisProxy, _statusManager, _connectionManager, _analogInputConfigurationHandler);
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// Creates the OutputsViewModel instance.
        /// </summary>
        private CyclicSyncVelocityModePanelOutputsViewModel CreateOutputsViewModel()
        {
            CyclicSyncVelocityModePanelOutputsViewModel viewModel = new CyclicSyncVelocityModePanelOutputsViewModel(_axisProxy, _connectionManager);
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// Creates the ControlViewModel instance.
        /// </summary>
        private CyclicSyncVelocityModePanelControlViewModel CreateControlViewModel()
        {
            CyclicSyncVelocityModePanelControlViewModel viewModel = new CyclicSyncVelocityModePanelControlViewModel(_axisProxy, _statusManager, _connectionManager, _analogInputConfigurationHandler);
            // Apply events from the control section are forwarded to the inputs section through
            // this panel; the subscriptions live as long as the control view model.
            viewModel.TargetVelocityApplied += OnTargetVelocityApplied;
            viewModel.ZeroVelocityApplied += OnZeroVelocityApplied;
            viewModel.InitParent(this);

            return viewModel;
        }

        /// <summary>
        /// Creates the StatusViewModel instance.
        /// </summary>
        private CyclicSyncVelocityModePanelStatusViewModel CreateStatusViewModel()
        {
            CyclicSyncVelocityModePanelStatusViewModel viewModel = new CyclicSyncVelocityModePanelStatusViewModel(_axisProxy, _connectionManager);
            viewModel.InitParent(this);

            return viewModel;
        }

        #endregion

    }
}
