/*
 * Shows the drive's active operation mode in a read-only field and offers a button that switches
 * the axis into profile position mode. Initialize in maximized mode connects the
 * modes-of-operation-display parameter through the connection manager. Show starts that
 * parameter's auto-update, seeds the control state from the communication status, and subscribes
 * to communication changes. Hide and Release undo those steps. The displayed mode value and the
 * communication status together drive the OperationMode flag, which is true only while
 * communication is up and the displayed value is not 1.
 */
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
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
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel
{
    public sealed class ProfilePositionModePanelOperationModeViewModel : UiElementViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        private ICommand _buttonActivateModeClickedCommand;
        private ParameterEditViewModel _activeOperationModeViewModel;
        private bool _controlsEnabled;
        /// <summary>
        /// Raw flag that is set when the last displayed mode value was 1 or when the last
        /// SetOperationMode call succeeded; the public OperationMode getter reports its negation,
        /// gated by ControlsEnabled.
        /// </summary>
        private bool _operationMode;
        /// <summary>
        /// Connection to the modes-of-operation-display parameter; null until Initialize connects
        /// it in maximized mode, and null again after Release disconnects it.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;

        public ProfilePositionModePanelOperationModeViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("ProfilePositionModePanelOperationMode")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }

        #region Commands
        // Button Commands
        public ICommand ButtonClickedActivateMode
        {
            get
            {
                // Created on first access and then reused; the can-execute delegate always returns
                // true, so the command itself never reports itself disabled.
                return _buttonActivateModeClickedCommand ?? (_buttonActivateModeClickedCommand =
                    new DelegateCommand(OnButtonActivateModeClicked, () => { return true; }));
            }
        }
        #endregion

        #region Controls
        private void InitControls()
        {
            // Configures the display as an unlabeled, read-only text field and gives it the
            // Unknown mode name as its starting text, before any connection exists.
            ActiveOperationModeViewModel.ShowLabel = false;
            ActiveOperationModeViewModel.IsSpinnerVisible = false;
            ActiveOperationModeViewModel.IsReadOnly = true;
            ActiveOperationModeViewModel.TextAlignment = "Left";
            ActiveOperationModeViewModel.StringValue = Cia402OperationMode.Unknown.ToString();
        }

        private void OnButtonActivateModeClicked()
        {
            // Unknown is only the starting value. The mode is switched only when the read succeeds
            // and the drive is not already in profile position mode, so a failed read or a drive
            // already in that mode does nothing. On a successful set, _operationMode becomes true
            // and the getter turns false.
            Cia402OperationMode operationMode = Cia402OperationMode.Unknown;
            if (_axisProxy.GetOperationMode(ref operationMode) &&
                operationMode != Cia402OperationMode.ProfilePositionMode)
            {
                OperationMode = _axisProxy.SetOperationMode(Cia402OperationMode.ProfilePositionMode);
            }
        }
        #endregion

        #region Properties
        public ParameterEditViewModel ActiveOperationModeViewModel
        {
            get
            {
                return _activeOperationModeViewModel ??
                       (_activeOperationModeViewModel = new ParameterEditViewModel());
            }
        }

        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                // OperationMode's getter depends on ControlsEnabled, so bound views must re-read
                // it whenever this value changes.
                OnPropertyChanged("OperationMode");
            }
        }

        public bool OperationMode
        {
            get
            {
                // Example: with controls enabled and a display value of 3, _operationMode is
                // false, so this returns true. A display value of 1, or disabled controls, gives
                // false.
                if (ControlsEnabled && _operationMode == false)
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
        #endregion Properties

        #region Initialization

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;

            // Only maximized mode connects the parameter; in other modes the connection stays null
            // and Show later reports false. A failed connection skips base.Initialize and returns
            // false.
            if (UiElementInitializeMode.Maximized == mode)
            {
                result = InitOperationModeDisplayConnection();
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        private bool InitOperationModeDisplayConnection()
        {
            // The index and subindex of the displayed mode come from the drive description held in
            // AxisInfo.
            DcsCanOpenDrive dcsDrive = AxisInfo.DcsCanOpenDrive;
            bool result = false;

            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(
                    dcsDrive.ModesOfOperationDisplay.Index,
                    dcsDrive.ModesOfOperationDisplay.SubIndex,
                    out _operationModeDisplayConnection);
            }

            if (result)
            {
                // The Changed handler routes every later value update of this parameter into
                // InitOperationMode.
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed +=
                    OnOperationModeDisplayChanged;

                ActiveOperationModeViewModel.InitModel(_operationModeDisplayConnection);
            }

            return result;
        }
        #endregion Initialization

        #region Update Physical Parameters
        private void InitOperationMode()
        {
            InitOperationMode(_operationModeDisplayConnection);
        }

        private void InitOperationMode(IParameterModel parameter)
        {
            long value = 0;
            string unit = string.Empty;

            if (parameter != null)
            {
                parameter.GetValue(ref value, ref unit);
                // The value is cast to int before the comparison, so only a display value of
                // exactly 1 sets the flag: 1 gives true, 3 gives false. A null parameter leaves
                // the flag unchanged.
                OperationMode = ((int)value == 1);
            }
        }

        private void InitControlsState()
        {
            InitControlsState(_axisProxy.CommunicationStatus);
        }

        private void InitControlsState(CommunicationStatus communicationStatus)
        {
            // Unknown, Offline and Paused disable the controls; every other status enables them.
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus)
            {
                ControlsEnabled = false;
            }
            else
            {
                ControlsEnabled = true;
            }
        }
        #endregion Update Physical Parameters

        #region Show/Hide
        public override bool Show()
        {
            bool result = base.Show();

            if (result)
            {
                // Auto-update starts only after base.Show succeeds. The control state and the
                // current mode are read only when auto-update actually started.
                result = AutoUpdateOperationModeDisplay(true);
            }

            if (result)
            {
                InitControlsState();
                InitOperationMode();
            }

            // The communication handler is attached even when the steps above returned false.
            _axisProxy.CommunicationStateChanged +=
                OnCommunicationStateChanged;

            return result;
        }

        public override bool Hide()
        {
            bool result = base.Hide();

            if (result)
            {
                result = AutoUpdateOperationModeDisplay(false);
            }

            // The handler is detached regardless of whether stopping auto-update succeeded.
            _axisProxy.CommunicationStateChanged -=
                OnCommunicationStateChanged;

            return result;
        }

        private bool AutoUpdateOperationModeDisplay(bool show)
        {
            bool result = false;
            if (_operationModeDisplayConnection != null)
            {
                if (show)
                {
                    // InitModelData runs before auto-update starts, and the display is polled at
                    // low priority. Without a connection, both directions return false.
                    ActiveOperationModeViewModel.InitModelData();
                    result = _operationModeDisplayConnection.StartAutoUpdate(
                        ViewConnectedParameterPriority.Low);
                }
                else
                {
                    result = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }
            return result;
        }
        #endregion Show/Hide

        #region Event Handler
        private void OnCommunicationStateChanged(
            object sender, CommunicationStatusChangedEventArgs args)
        {
            // A status change first re-evaluates whether controls are enabled and then re-reads
            // the mode value, so OperationMode reflects both inputs.
            InitControlsState(args.NewStatus);
            InitOperationMode();
        }

        private void OnOperationModeDisplayChanged(
            object sender, GenericEventArgs<IParameterModel> args)
        {
            InitOperationMode(args.Parameter);
        }
        #endregion Event Handler

        #region Cleanup
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }
            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            if (_connectionManager != null)
            {
                ReleaseOperationModeDisplayConnection();
            }
        }

        private void ReleaseOperationModeDisplayConnection()
        {
            // The connection is disconnected and the field cleared only if the edit view model
            // releases it; otherwise the field keeps the connection.
            if (_operationModeDisplayConnection != null
                && ActiveOperationModeViewModel.ReleaseModel(_operationModeDisplayConnection))
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);

                _operationModeDisplayConnection = null;
            }
        }
        #endregion Cleanup
    }
}
