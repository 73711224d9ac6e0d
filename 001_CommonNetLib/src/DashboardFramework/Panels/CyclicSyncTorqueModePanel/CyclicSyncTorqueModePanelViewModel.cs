/*
 * Builds a panel from five child view models: operation mode, inputs, outputs, control and status.
 * Each child is created on its first property read and parented to this panel. All children share
 * the same axis proxy and connection manager, and inputs and control also share one analog input
 * configuration handler created in the constructor. In maximized mode, Initialize prepares that
 * handler's configuration before the base initialization, and Release releases its connection
 * before the base release.
 */
using System.Windows;

using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel
{
    public sealed class CyclicSyncTorqueModePanelViewModel : PanelViewModel
    {
        #region Constructors
        public CyclicSyncTorqueModePanelViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager,
            AxisStatusManagerProxy statusManager)
            : base(null, "CyclicSyncTorqueModePanelViewModel", 0)
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            _statusManager = statusManager;

            // Created eagerly, so the inputs and control children receive the same handler
            // instance, and Initialize and Release can act on it before any child exists.
            _analogInputConfigurationHandler = new AnalogInputConfigurationHandler(axisProxy, connectionManager);

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 17, 0, 0);
        }

        #endregion

        #region ViewModel Properties

        /// <summary>
        /// Operation Mode
        /// </summary>
        public CyclicSyncTorqueModePanelOperationModeViewModel OperationModeViewModel
        {
            get
            {
                // The assignment inside the conditional stores the new child and returns it, so
                // later reads reuse the same instance.
                return (_operationModeViewModel == null) ? (_operationModeViewModel = CreateOperationModeViewModel()) : _operationModeViewModel;
            }
        }

        /// <summary>
        /// Input
        /// </summary>
        public CyclicSyncTorqueModePanelInputsViewModel InputsViewModel
        {
            get
            {
                return (_inputsViewModel == null) ? (_inputsViewModel = CreateInputsViewModel()) : _inputsViewModel;
            }
        }

        /// <summary>
        /// Output
        /// </summary>
        public CyclicSyncTorqueModePanelOutputsViewModel OutputsViewModel
        {
            get
            {
                return (_outputsViewModel == null) ? (_outputsViewModel = CreateOutputsViewModel()) : _outputsViewModel;
            }
        }

        /// <summary>
        /// Control
        /// </summary>
        public CyclicSyncTorqueModePanelControlViewModel ControlViewModel
        {
            get
            {
                // Creating the control child reads InputsViewModel, so a first read of this
                // property also creates the inputs child.
                return (_controlViewModel == null) ? (_controlViewModel = CreateControlViewModel()) : _controlViewModel;
            }
        }

        /// <summary>
        /// Drive Status
        /// </summary>
        public CyclicSyncTorqueModePanelStatusViewModel StatusViewModel
        {
            get
            {
                return (_statusViewModel == null) ? (_statusViewModel = CreateStatusViewModel()) : _statusViewModel;
            }
        }

        #endregion

        #region Connection and Initialization

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                if (_analogInputConfigurationHandler != null)
                {
                    // Runs before base.Initialize and only in maximized mode. Its result is not
                    // checked, so the base initialization proceeds either way.
                    _analogInputConfigurationHandler.InitAnalogInputConfiguration();
                }
            }

            return base.Initialize(source, mode);
        }


        #endregion

        #region Create Panel Elements

        private CyclicSyncTorqueModePanelOperationModeViewModel CreateOperationModeViewModel()
        {
            CyclicSyncTorqueModePanelOperationModeViewModel operationModeViewModel = new CyclicSyncTorqueModePanelOperationModeViewModel(_axisProxy, _connectionManager);
            // Each child is linked to this panel before it is handed out, so the parent is set by
            // the time any binding sees it.
            operationModeViewModel.InitParent(this);

            return operationModeViewModel;
        }

        private CyclicSyncTorqueModePanelInputsViewModel CreateInputsViewModel()
        {
            CyclicSyncTorqueModePanelInputsViewModel inputsViewModel = new CyclicSyncTorqueModePanelInputsViewModel(_axisProxy, _statusManager, _connectionManager, _analogInputConfigurationHandler);
            inputsViewModel.InitParent(this);

            return inputsViewModel;
        }

        private CyclicSyncTorqueModePanelOutputsViewModel CreateOutputsViewModel()
        {
            CyclicSyncTorqueModePanelOutputsViewModel outputsViewModel = new CyclicSyncTorqueModePanelOutputsViewModel(_axisProxy, _connectionManager);
            outputsViewModel.InitParent(this);

            return outputsViewModel;
        }

        private CyclicSyncTorqueModePanelControlViewModel CreateControlViewModel()
        {
            // The property, not the field, is passed, so the inputs child is created if needed and
            // the control child receives the same instance the panel exposes.
            CyclicSyncTorqueModePanelControlViewModel controlViewModel = new CyclicSyncTorqueModePanelControlViewModel(_axisProxy, _statusManager,
                _connectionManager, InputsViewModel, _analogInputConfigurationHandler);
            controlViewModel.InitParent(this);

            return controlViewModel;
        }
        private CyclicSyncTorqueModePanelStatusViewModel CreateStatusViewModel()
        {
            CyclicSyncTorqueModePanelStatusViewModel statusViewModel = new CyclicSyncTorqueModePanelStatusViewModel(_axisProxy, _connectionManager);
            statusViewModel.InitParent(this);

            return statusViewModel;
        }

        #endregion


        #region Release
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                if (_analogInputConfigurationHandler != null)
                {
                    // Paired with InitAnalogInputConfiguration in Initialize: it is skipped for
                    // other modes and runs before base.Release.
                    _analogInputConfigurationHandler.ReleaseAnalogInputConfigurationConnection();
                }
            }

            return base.Release(source, mode);
        }

        #endregion

        #region Variable declaration

        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;

        /// <summary>
        /// Each stays null until its property is first read.
        /// </summary>
        private CyclicSyncTorqueModePanelOperationModeViewModel _operationModeViewModel;
        private CyclicSyncTorqueModePanelInputsViewModel _inputsViewModel;
        private CyclicSyncTorqueModePanelOutputsViewModel _outputsViewModel;
        private CyclicSyncTorqueModePanelControlViewModel _controlViewModel;
        private CyclicSyncTorqueModePanelStatusViewModel _statusViewModel;

        #endregion
    }
}
