using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel
{
    /// <summary>
    /// View model for cyclic sync torque mode panel operation mode.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public sealed class CyclicSyncTorqueModePanelOperationModeViewModel : UiElementViewModel
    {
        #region members
        /// <summary>
        /// The target axis proxy object.
        /// </summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>
        /// The instance of the connection manager - used to connect to parameters.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// The actual command of the UiElement - SetOperationMode.
        /// </summary>
        private ICommand _buttonActivateModeClickedCommand;

        /// <summary>
        /// The instance of active operation mode view model.
        /// </summary>
        private ParameterEditViewModel _activeOperationModeViewModel;

        /// <summary>
        /// Indicates whether the controls are enabled or disabled.
        /// </summary>
        private bool _controlsEnabled;

        /// <summary>
        /// Represents current operation mode.
        /// </summary>
        private bool _operationMode;

        /// <summary>
        /// The parameter of the operation mode display.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;
        #endregion members

        #region constructors
        /// <summary>
        /// Builds the operation mode display controls at construction. The parameter connection
        /// itself is made later, in Initialize.
        /// </summary>
        public CyclicSyncTorqueModePanelOperationModeViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncTorqueModePanelOperationMode")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            InitControls();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// Gets the Clicked command of the activate mode button.
        /// </summary>
        public ICommand ButtonClickedActivateMode
        {
            get
            {
                // Created lazily. The can-execute check always returns true, so the view binds
                // enabling to OperationMode instead.
                return _buttonActivateModeClickedCommand ??
                       (_buttonActivateModeClickedCommand =
                        new DelegateCommand(OnButtonActivateModeClicked,
                                            () => { return true; }));
            }
        }

        /// <summary>
        /// Gets the axis info.
        /// </summary>
        private IAxisInfo AxisInfo { get { return _axisProxy?.AxisInfo; } }
        #endregion properties

        #region view model properties
        #region public
        /// <summary>
        /// Initialize method for the underlying controls.
        /// </summary>
        private void InitControls()
        {
            // The active mode is shown as read-only, left-aligned text with no label or spinner.
            // It reads Unknown until the display parameter delivers a value.
            ActiveOperationModeViewModel.ShowLabel = false;
            ActiveOperationModeViewModel.IsSpinnerVisible = false;
            ActiveOperationModeViewModel.IsReadOnly = true;
            ActiveOperationModeViewModel.TextAlignment = "Left";
            ActiveOperationModeViewModel.StringValue = Cia402OperationMode.Unknown.ToString();
        }

        /// <summary>
        /// Handles a mouse click on the activate operation mode button
        /// </summary>
        private void OnButtonActivateModeClicked()
        {
            // Check if current operation mode is CyclicSyncTorqueMode...
            Cia402OperationMode currOperationMode = Cia402OperationMode.Unknown;
            // The mode is written only when the read succeeds and the drive is not already in
            // cyclic sync torque mode. If the read fails, nothing is written.
            if (_axisProxy.GetOperationMode(ref currOperationMode) && 
                currOperationMode != Cia402OperationMode.CyclicSyncTorqueMode)
            {
                // The SetOperationMode result is stored as the mode flag. A true result therefore
                // disables the button through the OperationMode getter.
                OperationMode = _axisProxy.SetOperationMode(Cia402OperationMode.CyclicSyncTorqueMode);
            }
        }

        /// <summary>
        /// Gets the parameters view model.
        /// </summary>
        public ParameterEditViewModel ActiveOperationModeViewModel
        {
            get
            {
                return _activeOperationModeViewModel ??
                       (_activeOperationModeViewModel = new ParameterEditViewModel());
            }
        }

        /// <summary>
        /// Gets or sets the controls enabled state.
        /// </summary>
        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                // Also raises OperationMode, because that getter depends on ControlsEnabled.
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                OnPropertyChanged("OperationMode");
            }
        }

        /// <summary>
        /// Gets or sets the current operation mode flag.
        /// </summary>
        public bool OperationMode
        {
            get
            {
                // The getter is true only when the drive is online and not in torque mode. So it
                // works as the enabled state of the activate button, not the stored flag. For
                // example, with ControlsEnabled true and _operationMode false, it returns true.
                if (ControlsEnabled && !_operationMode)
                {
                    return true;
                }
                return false;
            }

            set
            {
                _operationMode = value;
                OnPropertyChanged("OperationMode");
            }
        }
        #endregion public

        #region Initialize/StartAutoUpdate/StopAutoUpdate/Release data

        /// <summary>
        /// Initiates the view model.
        /// </summary>
        /// <param name="source">the source of this request</param>
        /// <param name="mode">the initialization mode</param>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool returnValue = true;

            // The display parameter is connected only in maximized mode, matching the disconnect
            // in Release.
            if (UiElementInitializeMode.Maximized == mode)
            {
                returnValue = InitOperationModeDisplayConnection();
            }

            if (returnValue)
            {
                returnValue = base.Initialize(source, mode);
            }

            return returnValue;
        }

        /// <summary>
        /// Initializes the operation mode display connection.
        /// </summary>
        private bool InitOperationModeDisplayConnection()
        {
            // Throws if AxisInfo is null, for example when the axis proxy is null.
            var cdd = AxisInfo.DcsCanOpenDrive;
            bool returnValue = false;

            // Connect ...
            if (_connectionManager != null)
            {
                returnValue = _connectionManager.ConnectParameter(cdd.ModesOfOperationDisplay.Index,
                                                                  cdd.ModesOfOperationDisplay.SubIndex,
                                                                  out _operationModeDisplayConnection);
            }

            // Init...
            if (returnValue)
            {
                // Reads go to the cache, and the Changed event drives updates of the mode flag.
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;

                // operation mode control model initialization...
                ActiveOperationModeViewModel.InitModel(_operationModeDisplayConnection);
            }

            return returnValue;
        }

        /// <summary>
        /// Refreshes the operation mode control according to the current value of their underlying parameter connections.
        /// </summary>
        private void InitOperationMode()
        {
            InitOperationMode(_operationModeDisplayConnection);
        }

        /// <summary>
        /// Initiates all relevant UI controls.
        /// </summary>
        /// <param name="parameter">The parameter connections.</param>
        private void InitOperationMode(IParameterModel parameter)
        {
            long value = 0;
            string text = string.Empty;
            if (parameter != null)
            {
                parameter.GetValue<long>(ref value, ref text);
                // The raw long is compared as an int against the torque mode value. If the value
                // cannot be read, it stays 0 and so counts as not torque mode.
                OperationMode = (int)Cia402OperationMode.CyclicSyncTorqueMode == (int)value;
            }
        }

        /// <summary>
        /// Refreshes the controls state according to the current communication status of the axis.
        /// </summary>
        private void InitControlsState()
        {
            InitControlsState(_axisProxy.CommunicationStatus);
        }

        /// <summary>
        /// Initiates all relevant UI controls.
        /// </summary>
        /// <param name="communicationStatus">Communication status of the axis</param>
        private void InitControlsState(CommunicationStatus communicationStatus)
        {
            // Unknown, offline and paused all disable the controls. Every other status
            // enables them.
            if (CommunicationStatus.Unknown == communicationStatus || CommunicationStatus.Offline == communicationStatus || CommunicationStatus.Paused == communicationStatus)
            {
                ControlsEnabled = false;
            }
            else
            {
                ControlsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the view model UI children.
        /// </summary>
        public override bool Show()
        {
            bool returnValue = base.Show();

            if (returnValue)
            {
                // Auto update starts only after the base shows. On failure, the state refresh is
                // skipped.
                returnValue = AutoUpdateOperationModeDisplay(true);
            }

            if (returnValue)
            {
                // Enabled state is set before the mode, so the OperationMode notification sees the
                // current ControlsEnabled.
                InitControlsState();
                InitOperationMode();
            }

            // Subscribe...
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;

            return returnValue;
        }

        /// <summary>
        /// Hides the view model UI children.
        /// </summary>
        public override bool Hide()
        {
            bool returnValue = base.Hide();

            if (returnValue)
            {
                returnValue = AutoUpdateOperationModeDisplay(false);
            }

            // Unsubscribe...
            _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;

            return returnValue;
        }

        /// <summary>
        /// Stops or starts the update of operation mode display connection.
        /// </summary>
        /// <param name="show">flag indicating whether to start or stop</param>
        private bool AutoUpdateOperationModeDisplay(bool show)
        {
            bool returnValue = false;

            // check...
            if (_operationModeDisplayConnection != null)
            {
                // init control...
                if (show)
                {
                    // The control data is reset before auto update starts, so stale values are not
                    // shown. With no connection, this returns false.
                    ActiveOperationModeViewModel.InitModelData();
                    returnValue = _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    returnValue = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }

            return returnValue;
        }
        #endregion Initialize/StartAutoUpdate/StopAutoUpdate/Release data

        #region EventHandler
        /// <summary>
        /// Event handler for the change of the communication state
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // A status change can enable the controls, so the mode flag is reevaluated as well.
            InitControlsState(args.NewStatus);
            InitOperationMode();
        }

        /// <summary>
        /// Handles the operation mode display changed event.
        /// </summary>
        private void OnOperationModeDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            InitOperationMode(args.Parameter);
        }
        #endregion EventHandler

        #region Release
        /// <summary>
        /// Releases the view model.
        /// </summary>
        /// <param name="source">the source of this request</param>
        /// <param name="mode">the initialization mode</param>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Releases all parameters of the view model.
        /// </summary>  
        private void DisconnectViewModelParameters()
        {
            if (_connectionManager != null)
            {
                ReleaseOperationModeDisplayConnection();
            }
        }

        /// <summary>
        /// Releases the operation mode display connection.
        /// </summary>
        private void ReleaseOperationModeDisplayConnection()
        {
            // The parameter is disconnected and the field cleared only if the control released its
            // model. Otherwise the connection stays in place.
            if (_operationModeDisplayConnection != null &&
                ActiveOperationModeViewModel.ReleaseModel(_operationModeDisplayConnection))
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }
        }
        #endregion Release
        #endregion view model properties
    }
}
