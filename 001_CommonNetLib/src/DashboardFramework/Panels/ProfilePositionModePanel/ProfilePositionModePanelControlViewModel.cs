/*
 * Runs the control side of a profile position mode panel. When it is initialized maximized it
 * connects the statusword, controlword and target position parameters through the connection
 * manager. While shown it keeps the statusword and controlword auto-updating, and it turns button
 * clicks into axis proxy calls. Communication, CiA 402 device state, operation mode and statusword
 * changes all pass into one UpdateControlButtons routine, which fills in missing values from the
 * proxies and recomputes every button state on the dispatcher thread. The lifecycle runs
 * Initialize, Show, Hide, Release, and the connection fields are null outside the span from
 * Initialize to Release.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.Themes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Common;
using CommonNetLib.ManagedProxy.StatusManager.Events;

namespace CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel
{
    /// <summary>
    /// Button availability is carried by the IsEnabled properties here and in the base class,
    /// because every command's CanExecute returns true.
    /// </summary>
    public sealed class ProfilePositionModePanelControlViewModel : ModePanelControlViewModel
    {
        /// <summary>
        /// Backing fields for the enabled flags. They are written only from the
        /// UpdateControlButton* helpers, which run on the dispatcher thread.
        /// </summary>
        private bool _isEnabledButtonHalt;
        private bool _isEnabledButtonMoveToTarget;
        private bool _isEnabledButtonMoveToZero;
        /// <summary>
        /// Lazily created commands. Each is built on first access of its property and reused
        /// afterwards.
        /// </summary>
        private ICommand _buttonEnableDisableClickedCommand;
        private ICommand _buttonHaltClickedCommand;
        private ICommand _buttonQuickStopClickedCommand;
        private ICommand _buttonMoveToTargetClickedCommand;
        private ICommand _buttonMoveToZeroClickedCommand;
        /// <summary>
        /// Parameter connections are created in ConnectViewModelParameters and set back to null in
        /// DisconnectViewModelParameters. Code that reads them must cope with null before
        /// Initialize and after Release.
        /// </summary>
        private ViewConnectedParameterProxy _controlwordConnection;
        private ViewConnectedParameterProxy _statuswordConnection;
        private ViewConnectedParameterProxy _targetPositionConnection;

        /// <summary>
        /// The base constructor gets the panel name string. The events are hooked before
        /// InitControls, so a change raised while the constructor runs already reaches
        /// UpdateControlButtons.
        /// </summary>
        public ProfilePositionModePanelControlViewModel(
            AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager,
            ProfilePositionModePanelInputsViewModel inputsViewModel)
            : base(axisProxy, statusManager, connectionManager, "ProfilePositionModePanelControl")
        {
            InputsViewModel = inputsViewModel;
            RegisterForEvents();
            // Runs before any parameter is connected, so the statusword stays 0 and the halt
            // decision uses a zero statusword until the connection exists.
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        /// <summary>
        /// Each setter raises PropertyChanged even when the value is unchanged, so every update
        /// pass notifies listeners for all three flags.
        /// </summary>
        public bool IsEnabledButtonHalt
        {
            get { return (_isEnabledButtonHalt); }
            set
            {
                _isEnabledButtonHalt = value;
                this.OnPropertyChanged("IsEnabledButtonHalt");
            }
        }

        public bool IsEnabledButtonMoveToTarget
        {
            get { return (_isEnabledButtonMoveToTarget); }
            set
            {
                _isEnabledButtonMoveToTarget = value;
                this.OnPropertyChanged("IsEnabledButtonMoveToTarget");
            }
        }

        public bool IsEnabledButtonMoveToZero
        {
            get { return (_isEnabledButtonMoveToZero); }
            set
            {
                _isEnabledButtonMoveToZero = value;
                this.OnPropertyChanged("IsEnabledButtonMoveToZero");
            }
        }

        /// <summary>
        /// Supplies the relative-target and set-immediately choices read at click time. The
        /// move-to-target handler checks it for null.
        /// </summary>
        private ProfilePositionModePanelInputsViewModel InputsViewModel { get; set; }

        public ICommand ButtonClickedEnableDisable
        {
            get
            {
                return (_buttonEnableDisableClickedCommand ??
                    (_buttonEnableDisableClickedCommand = new DelegateCommand(OnButtonEnableDisableClicked, () => { return (true); })));
            }
        }

        public ICommand ButtonClickedHalt
        {
            get
            {
                return (_buttonHaltClickedCommand ??
                    (_buttonHaltClickedCommand = new DelegateCommand(OnButtonHaltClicked, () => { return (true); })));
            }
        }

        public ICommand ButtonClickedQuickStop
        {
            get
            {
                return (_buttonQuickStopClickedCommand ??
                    (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked, () => { return (true); })));
            }
        }

        public ICommand ButtonClickedMoveToTarget
        {
            get
            {
                return (_buttonMoveToTargetClickedCommand ??
                    (_buttonMoveToTargetClickedCommand = new DelegateCommand(OnButtonMoveToTargetClicked, () => { return (true); })));
            }
        }

        public ICommand ButtonClickedMoveToZero
        {
            get
            {
                return (_buttonMoveToZeroClickedCommand ??
                    (_buttonMoveToZeroClickedCommand = new DelegateCommand(OnButtonMoveToZeroClicked, () => { return (true); })));
            }
        }

        /// <summary>
        /// Subscriptions are added only when the proxy or manager exists, and nothing shown here
        /// removes them.
        /// </summary>
        private void RegisterForEvents()
        {
            if (AxisProxy != null)
            {
                AxisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            }

            if (StatusManager != null)
            {
                StatusManager.Cia402DeviceStateChanged += OnCia402DeviceStateChanged;
                StatusManager.Cia402OperationModeChanged += OnOperationModeChanged;
            }

            // Lets the base class ask for a full refresh, which fetches every value from the
            // proxies.
            this.UpdateControlButtonsState += OnUpdateControlButtonsState;
        }

        private void InitControls()
        {
            UpdateControlButtons();
        }

        /// <summary>
        /// Parameters are connected only in Maximized mode. A connection failure skips
        /// base.Initialize and is returned to the caller as false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                result = ConnectViewModelParameters();
            }

            // In non-maximized modes result stays true, so the base initialization always runs.
            if (result)
            {
                base.Initialize(source, mode);
            }

            return (result);
        }

        /// <summary>
        /// Connects statusword, then controlword, then target position, and stops at the first
        /// failure. Connections made before the failure stay in their fields until Release
        /// disconnects them.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            bool result = InitStatuswordConnection();
            if (result)
            {
                result = InitControlwordConnection();
            }
            if (result)
            {
                result = InitTargetPositionConnection();
            }

            return (result);
        }

        /// <summary>
        /// Returns false when AxisInfo or ConnectionManager is missing. The connection's Changed
        /// event is hooked only after a successful connect.
        /// </summary>
        private bool InitStatuswordConnection()
        {
            bool result = false;

            if (AxisInfo != null)
            {
                CommonNetLib.CommunicationModel.Definitions.DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(
                        canOpenDrive.StatusWord.Index,
                        canOpenDrive.StatusWord.SubIndex, 
                        out _statuswordConnection);
                }
                if (result)
                {
                    // Cache mode is set before the handler is attached, so statusword reads here
                    // go through the cache.
                    _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                    _statuswordConnection.Changed += OnStatuswordChanged;
                }
            }

            return (result);
        }

        /// <summary>
        /// The controlword is only connected and auto-updated, and no handler is attached to it.
        /// </summary>
        private bool InitControlwordConnection()
        {
            bool result = false;

            if (AxisInfo != null)
            {
                CommonNetLib.CommunicationModel.Definitions.DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(
                        canOpenDrive.ControlWord.Index,
                        canOpenDrive.ControlWord.SubIndex, 
                        out _controlwordConnection);
                }
                if (result)
                {
                    _controlwordConnection.ReadAccessMode = ReadAccessMode.Cache;
                }
            }

            return (result);
        }

        /// <summary>
        /// Target position is read and written on demand by the move handlers, and Show does not
        /// start auto-update for it.
        /// </summary>
        private bool InitTargetPositionConnection()
        {
            bool result = false;

            if (AxisInfo != null)
            {
                CommonNetLib.CommunicationModel.Definitions.DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(
                        canOpenDrive.TargetPosition.Index,
                        canOpenDrive.TargetPosition.SubIndex, 
                        out _targetPositionConnection);
                }
                if (result)
                {
                    _targetPositionConnection.ReadAccessMode = ReadAccessMode.Cache;
                }
            }

            return (result);
        }

        /// <summary>
        /// Passing Unknown and 0 for everything makes the worker below take every value from the
        /// proxies and the statusword cache.
        /// </summary>
        protected override void UpdateControlButtons()
        {
            UpdateControlButtons(
                CommunicationStatus.Unknown,
                Cia402DeviceState.Unknown,
                Cia402OperationMode.Unknown,
                0);
        }

        /// <summary>
        /// Unknown and 0 act as "not supplied" markers. Each event handler passes only its new
        /// value and leaves the rest to be filled here, so one routine serves every trigger.
        /// </summary>
        private void UpdateControlButtons(
            CommunicationStatus communicationStatus, 
            Cia402DeviceState deviceState,
            Cia402OperationMode operationMode,
            long statusWord)
        {
            bool digitalInput0 = false;
            bool digitalInput1 = false;
            // Receives the string output of GetValue, which is not used.
            string dummy = string.Empty;

            // Off the UI thread the call re-posts itself with the same arguments, and the markers
            // are resolved later on the dispatcher thread.
            if (this.Dispatcher.CheckAccess())
            {
                // A null AxisProxy leaves the status Unknown, and each button helper treats
                // Unknown as "disable".
                if (CommunicationStatus.Unknown == communicationStatus && AxisProxy != null)
                {
                    communicationStatus = AxisProxy.CommunicationStatus;
                }
                if (Cia402DeviceState.Unknown == deviceState && StatusManager != null)
                {
                    deviceState = StatusManager.Cia402DeviceState;
                }
                if (Cia402OperationMode.Unknown == operationMode && StatusManager != null)
                {
                    operationMode = StatusManager.Cia402OperationMode;
                }
                // A real statusword of 0 cannot be told apart from the marker, so it is re-read
                // from the cached connection. If that connection is null the value stays 0.
                if (0 == statusWord)
                {
                    _statuswordConnection?.GetValue<long>(ref statusWord, ref dummy);
                }

                // The two flags come from the base class. The first goes to the enable button and
                // the second to the quick stop button.
                GetDigitalInputFunctionalities(ref digitalInput0, ref digitalInput1);
                UpdateControlButtonEnable(digitalInput0, communicationStatus, deviceState);
                UpdateControlButtonHalt(communicationStatus, operationMode, deviceState, statusWord);
                UpdateControlButtonQuickStop(digitalInput1, communicationStatus, deviceState, operationMode);
                UpdateControlButtonMoveToTarget(communicationStatus, operationMode, deviceState);
                UpdateControlButtonMoveToZero(communicationStatus, operationMode, deviceState);
            }
            else
            {
                // BeginInvoke queues the call without waiting, so the button states change after
                // this method has returned.
                this.Dispatcher.BeginInvoke((Action) (() =>
                    {
                        UpdateControlButtons(communicationStatus, deviceState, operationMode, statusWord);
                    }));
            }
        }

        /// <summary>
        /// Enabled only with communication not Unknown, Paused or Offline, profile position mode
        /// active and the device Enabled. Any other combination disables it.
        /// </summary>
        private void UpdateControlButtonMoveToTarget(CommunicationStatus communicationStatus,
            Cia402OperationMode operationMode,
            Cia402DeviceState deviceState)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus
                         )
            {
                IsEnabledButtonMoveToTarget = false;
            }
            else
            {
                if (CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.ProfilePositionMode == operationMode &&
                    CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Enabled == deviceState)
                {
                    IsEnabledButtonMoveToTarget = true;
                }
                else
                {
                    IsEnabledButtonMoveToTarget = false;
                }
            }
        }

        /// <summary>
        /// Uses the same rule as the move-to-target button.
        /// </summary>
        private void UpdateControlButtonMoveToZero(CommunicationStatus communicationStatus,
            Cia402OperationMode operationMode,
            Cia402DeviceState deviceState)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus
                         )
            {
                IsEnabledButtonMoveToZero = false;
            }
            else
            {
                if (CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.ProfilePositionMode == operationMode &&
                    CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Enabled == deviceState)
                {
                    IsEnabledButtonMoveToZero = true;
                }
                else
                {
                    IsEnabledButtonMoveToZero = false;
                }
            }
        }

        /// <summary>
        /// Same gate as the move buttons, with an extra statusword test once the mode and state
        /// match.
        /// </summary>
        private void UpdateControlButtonHalt(CommunicationStatus communicationStatus,
            Cia402OperationMode operationMode,
            Cia402DeviceState deviceState,
            long statusword)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus
                         )
            {
                IsEnabledButtonHalt = false;
            }
            else
            {
                if (CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.ProfilePositionMode == operationMode &&
                    CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Enabled == deviceState)
                {
                    // Halt is offered only while bit 10 (mask 0x0400) is clear. For example 0x0637
                    // & 0x0400 = 0x0400 disables it, and 0x0237 & 0x0400 = 0 enables it.
                    IsEnabledButtonHalt = (0 == (statusword & 0x0400));
                }
                else
                {
                    IsEnabledButtonHalt = false;
                }
            }
        }

        /// <summary>
        /// The argument order differs from the other helpers: device state comes before operation
        /// mode.
        /// </summary>
        private void UpdateControlButtonQuickStop(bool quickStop, CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState,
            Cia402OperationMode operationMode)
        {
            // When the digital input flag is set the button is disabled but its checked state is
            // kept as it was.
            if (true == quickStop)
            {
                IsEnabledButtonQuickStop = false;
            }
            else if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus
                         )
            {
                // Outside the active communication states the button is both disabled and
                // unchecked.
                IsEnabledButtonQuickStop = false;
                IsCheckedButtonQuickStop = false;
            }
            else
            {
                if (CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.ProfilePositionMode == operationMode)
                {
                    if (CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Enabled == deviceState)
                    {
                        IsEnabledButtonQuickStop = true;
                        IsCheckedButtonQuickStop = false;
                    }
                    else if (CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Stopped == deviceState)
                    {
                        // In the Stopped state the button stays enabled and shows as checked, so
                        // the checked flag mirrors the device's stopped state.
                        IsEnabledButtonQuickStop = true;
                        IsCheckedButtonQuickStop = true;
                    }
                    else
                    {
                        IsEnabledButtonQuickStop = false;
                        IsCheckedButtonQuickStop = false;
                    }
                }
                else
                {
                    IsEnabledButtonQuickStop = false;
                    IsCheckedButtonQuickStop = false;
                }
            }
        }

        private void OnButtonEnableDisableClicked()
        {
            EnableDisableDevice();
        }

        private void OnButtonHaltClicked()
        {
            // Any false result from the proxy is shown as an error box with the localized
            // halt-failure label.
            if (!AxisProxy.HaltPositionMovement())
            {
                DaltelixMessageBox.Show(MessageType.Error, LabelFailedHalt, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        private void OnButtonQuickStopClicked()
        {
            QuickStopDevice();
            // Refreshes straight away instead of waiting for a device-state event.
            UpdateControlButtons();
        }

        /// <summary>
        /// Uses the value already stored in the target position parameter, not a value passed in.
        /// Nothing happens if InputsViewModel is null or the parameter cannot be read.
        /// </summary>
        private void OnButtonMoveToTargetClicked()
        {
            int targetPosition = 0;

            if (InputsViewModel != null)
            {
                bool relativeMode = InputsViewModel.IsRelativeTarget;
                bool setPointImmediately = InputsViewModel.IsCheckedChangeSetImmediately;

                if (GetTargetPosition(ref targetPosition))
                {
                    // The second argument is the inverse of the relative checkbox. An unchecked
                    // relative box passes true, which is the same value the move-to-zero handler
                    // passes.
                    if (!AxisProxy.MoveToPosition(targetPosition, (!relativeMode), setPointImmediately))
                    {
                        DaltelixMessageBox.Show(MessageType.Error, LabelFailedMoveToTarget, string.Empty, string.Empty, string.Empty, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current target first, and if that read fails no move is attempted.
        /// </summary>
        private void OnButtonMoveToZeroClicked()
        {
            bool setPointImmediately = InputsViewModel.IsCheckedChangeSetImmediately;
            int absoluteTargetZeroPosition = 0;
            int currentTargetPosition = 0;

            if (GetTargetPosition(ref currentTargetPosition))
            {
                if (GetZeroPosition(ref absoluteTargetZeroPosition))
                {
                    // Always passes true as the second argument together with the zero position
                    // from GetZeroPosition.
                    if (!AxisProxy.MoveToPosition(absoluteTargetZeroPosition, true, setPointImmediately))
                    {
                        DaltelixMessageBox.Show(MessageType.Error, LabelFailedMoveToZero, string.Empty, string.Empty, string.Empty, string.Empty);
                    }
                    else
                    {
                        // After a successful move, a stored target that differs from zero is
                        // written back to the target parameter. For example, a stored 5000 is
                        // written again as 5000.
                        if (absoluteTargetZeroPosition != currentTargetPosition)
                        {
                            // Update display
                            UpdateTargetPosition(currentTargetPosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without touching targetPosition when the connection is null or the read
        /// fails. A long outside the int range makes Convert.ToInt32 throw OverflowException.
        /// </summary>
        private bool GetTargetPosition(ref int targetPosition)
        {
            bool result = false;
            long dummyLongValue = 0;
            string dummy = string.Empty;

            if (_targetPositionConnection != null)
            {
                result = _targetPositionConnection.GetValue<long>(ref dummyLongValue, ref dummy);
                if (result)
                {
                    targetPosition = Convert.ToInt32(dummyLongValue);
                }
            }

            return (result);
        }

        /// <summary>
        /// Always yields 0 and reports success.
        /// </summary>
        private bool GetZeroPosition(ref int zeroPosition)
        {
            // Absolute target position
            zeroPosition = 0;
            bool result = true;
            return (result);
        }

        /// <summary>
        /// Does nothing when the target connection has been released.
        /// </summary>
        private void UpdateTargetPosition(long targetPosition)
        {
            _targetPositionConnection?.SetValue<long>(targetPosition);
        }

        /// <summary>
        /// Auto-update starts only if the base Show succeeds, statusword before controlword. The
        /// buttons refresh only when both start.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();
            if (result)
            {
                result = AutoUpdateStatusword(true);
            }
            if (result)
            {
                result = AutoUpdateControlword(true);
            }
            if (result)
            {
                UpdateControlButtons();
            }

            return (result);
        }

        /// <summary>
        /// Stops the same two auto-updates. A failure in the base Hide leaves them running.
        /// </summary>
        public override bool Hide()
        {
            bool result = base.Hide();
            if (result)
            {
                result = AutoUpdateStatusword(false);
            }
            if (result)
            {
                result = AutoUpdateControlword(false);
            }

            return (result);
        }

        /// <summary>
        /// Returns false when the connection is null, so Show and Hide fail if Initialize did not
        /// connect it.
        /// </summary>
        private bool AutoUpdateStatusword(bool start)
        {
            bool result = false;

            if (_statuswordConnection != null)
            {
                // High priority is used for both polled words.
                result = (start) ?
                  _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) :
                  _statuswordConnection.StopAutoUpdate();
            }

            return (result);
        }

        private bool AutoUpdateControlword(bool start)
        {
            bool result = false;

            if (_controlwordConnection != null)
            {
                result = (start) ?
                  _controlwordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) :
                  _controlwordConnection.StopAutoUpdate();
            }

            return (result);
        }

        /// <summary>
        /// Disconnects only for Maximized, the same mode that connected in Initialize. The base
        /// Release runs in every mode, whatever the disconnect did.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return (base.Release(source, mode));
        }

        /// <summary>
        /// Each release helper disconnects its connection and sets the field to null, so calling
        /// this twice is harmless.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                ReleaseStatuswordConnection();
                ReleaseControlwordConnection();
                ReleaseTargetPositionConnection();
            }
        }

        private void ReleaseControlwordConnection()
        {
            if (_controlwordConnection != null)
            {
                ConnectionManager.DisconnectParameter(_controlwordConnection);
                _controlwordConnection = null;
            }
        }

        private void ReleaseTargetPositionConnection()
        {
            if (_targetPositionConnection != null)
            {
                ConnectionManager.DisconnectParameter(_targetPositionConnection);
                _targetPositionConnection = null;
            }
        }

        private void ReleaseStatuswordConnection()
        {
            if (_statuswordConnection != null)
            {
                ConnectionManager.DisconnectParameter(_statuswordConnection);
                _statuswordConnection = null;
            }
        }

        /// <summary>
        /// Supplies only the new communication status. Device state, mode and statusword are
        /// fetched again inside the update.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControlButtons(args.NewStatus,
                CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Unknown,
                CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.Unknown,
                0);
        }

        private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown,
                args.NewDeviceState,
                CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.Unknown,
                0);
        }

        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown,
                CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Unknown,
                args.NewOperationMode,
                0);
        }

        /// <summary>
        /// Takes the value from the event's parameter, not from the field. A read failure or a null
        /// parameter skips the refresh completely.
        /// </summary>
        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            long statusWord = 0;
            string dummy = string.Empty;

            if (null != args.Parameter)
            {
                if (args.Parameter.GetValue<long>(ref statusWord, ref dummy))
                {
                    UpdateControlButtons(CommunicationStatus.Unknown,
                        CommonNetLib.ManagedProxy.Axis.Definitions.Cia402DeviceState.Unknown,
                        CommonNetLib.ManagedProxy.Axis.Definitions.Cia402OperationMode.Unknown,
                        statusWord);
                }
            }
        }

        private void OnUpdateControlButtonsState(object sender, EventArgs e)
        {
            UpdateControlButtons();
        }

        /// <summary>
        /// Returns null when the resource key is missing. The error box is then shown with a null
        /// message.
        /// </summary>
        private string LabelFailedHalt
        {
            get
            {
                return (ResourceDictionary.Contains(ResourceKeys.LabelFailedHaltKey) ?
                    (string)ResourceDictionary[ResourceKeys.LabelFailedHaltKey] : null);
            }
        }

        private string LabelFailedMoveToTarget
        {
            get
            {
                return (ResourceDictionary.Contains(ResourceKeys.LabelFailedMoveToTargetKey) ?
                    (string)ResourceDictionary[ResourceKeys.LabelFailedMoveToTargetKey] : null);
            }
        }
        private string LabelFailedMoveToZero
        {
            get
            {
                return (ResourceDictionary.Contains(ResourceKeys.LabelFailedMoveToZeroKey) ?
                    (string)ResourceDictionary[ResourceKeys.LabelFailedMoveToZeroKey] : null);
            }
        }
    }
}
