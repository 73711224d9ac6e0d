/*
 * Drives the homing panel of one axis. It connects to the drive's status word, homing method and
 * home position parameters, and sets the enable and check state of the start, halt, quick-stop and
 * define-position buttons from the communication status, the CiA 402 device state, the operation
 * mode and the status word. Changes to communication, device state, operation mode and status word
 * all feed one UpdateControlButtons routine, which fills in any unknown input from the live
 * proxies and runs on the dispatcher thread. Parameter connections exist only between a Maximized
 * Initialize and Release, and status word auto-update runs only between Show and Hide. The button
 * commands ask the axis proxy to start, halt or define home and show an error box when the proxy
 * reports failure.
 */
using System;
using System.Windows;
using System.Windows.Input;

using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.ManagedProxy;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    public sealed class HomingModePanelControlViewModel : ModePanelControlViewModel
    {
        #region Members

        private Boolean _isEnabledButtonStart;
        private Boolean _isEnabledButtonHalt;
        private Boolean _isEnabledButtonDefinePosition;
        private ICommand _buttonEnableDisableClickedCommand;
        private ICommand _buttonStartClickedCommand;
        private ICommand _buttonHaltClickedCommand;
        private ICommand _buttonQuickStopClickedCommand;
        private ICommand _buttonDefinePositionClickedCommand;
        /// <summary>
        /// Set in ConnectViewModelParameters and nulled on release, so they are null whenever the
        /// panel is not initialized in Maximized mode.
        /// </summary>
        private ViewConnectedParameterProxy _statuswordConnection;
        private ViewConnectedParameterProxy _homingMethodConnection;
        private ViewConnectedParameterProxy _homePositionConnection;

        #endregion

        #region Constructor

        public HomingModePanelControlViewModel(AxisProxy axisProxy,
                                               AxisStatusManagerProxy statusManager, 
                                               ParameterViewConnectionManagerProxy connectionManager): 
            base(axisProxy, statusManager, connectionManager, "HomingModePanelControl")
        {
            // Subscribes to state events first, then computes an initial button state. No
            // parameter connection exists yet, so this first refresh works with a status word of
            // 0.
            RegisterForEvents();
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion

        #region Properties

        #region PublicProperties

        /// <summary>
        /// Boolean designates whether the button to start the homing should be enabled or not.
        /// </summary>
        public Boolean IsEnabledButtonStart
        {
            get
            {
                return _isEnabledButtonStart;
            }
            set
            {
                _isEnabledButtonStart = value;
                OnPropertyChanged("IsEnabledButtonStart");
            }
        }

        /// <summary>
        /// Boolean designates whether the button to stop the homing should be enabled or not.
        /// </summary>
        public Boolean IsEnabledButtonHalt
        {
            get
            {
                return _isEnabledButtonHalt;
            }
            set
            {
                _isEnabledButtonHalt = value;
                OnPropertyChanged("IsEnabledButtonHalt");
            }
        }

        /// <summary>
        /// Boolean designates whether the button to set the actual position as home position should be enabled or not.
        /// </summary>
        public Boolean IsEnabledButtonDefinePosition
        {
            get
            {
                return _isEnabledButtonDefinePosition;
            }
            set
            {
                _isEnabledButtonDefinePosition = value;
                OnPropertyChanged("IsEnabledButtonDefinePosition");
            }
        }

        #region Commands

        /// <summary>
        /// Handles the toggle click event of the Enable/Disable device button.
        /// </summary>
        public ICommand ButtonClickedEnableDisable
        {
            // Like the other commands here, it is created lazily and its CanExecute always returns
            // true. Button availability is carried only by the IsEnabledButton properties.
            get { return _buttonEnableDisableClickedCommand ?? (_buttonEnableDisableClickedCommand = new DelegateCommand(OnButtonEnableDisableClicked, () => true)); }
        }

        /// <summary>
        /// Handles the click event of the start homing button.
        /// </summary>
        public ICommand ButtonClickedStart
        {
            get { return _buttonStartClickedCommand ?? (_buttonStartClickedCommand = new DelegateCommand(OnButtonStartClicked, () => true)); }
        }

        /// <summary>
        ///  Handles the click event of the stop homing button.
        /// </summary>
        public ICommand ButtonClickedHalt
        {
            get { return _buttonHaltClickedCommand ?? (_buttonHaltClickedCommand = new DelegateCommand(OnButtonHaltClicked, () => true)); }
        }

        /// <summary>
        /// Handles the toggle click event of the button that triggers the quick stop.
        /// </summary>
        public ICommand ButtonClickedQuickStop
        {
            get { return _buttonQuickStopClickedCommand ?? (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked, () => true)); }
        }

        /// <summary>
        /// Handles the click event of the button to set the actual position as home position.
        /// </summary>
        public ICommand ButtonClickedDefinePosition
        {
            get { return _buttonDefinePositionClickedCommand ?? (_buttonDefinePositionClickedCommand = new DelegateCommand(OnButtonDefinePositionClicked, () => true)); }
        }

        #endregion

        #endregion

        #endregion

        #region Methods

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

            // The inherited UpdateControlButtonsState event triggers a full refresh in which every
            // input is read again.
            UpdateControlButtonsState += OnUpdateControlButtonsState;
        }

        private void InitControls()
        {
            UpdateControlButtons();
        }

        /// <summary>
        /// Parameters are connected only in Maximized mode. In any other mode isOk stays true and
        /// the base Initialize runs directly. If connecting fails, the base Initialize is skipped
        /// and false is returned, while any connections made before the failure stay open.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool isOk = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                isOk = ConnectViewModelParameters();
            }

            if (true == isOk)
            {
                base.Initialize(source, mode);
            }
            return isOk;
        }

        #region Init Parameter Connections

        /// <summary>
        /// Connects the status word, then the homing method, then the home position, and stops at
        /// the first failure. Connections that were already made are not undone here.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            bool isOk = InitStatuswordConnection();
            if (true == isOk)
            {
                isOk = InitHomingMethodConnection();
            }
            if (true == isOk)
            {
                isOk = InitHomePositionConnection();
            }
            return isOk;
        }

        /// <summary>
        /// Fails when AxisInfo or ConnectionManager is null. On success the connection reads from
        /// the cache, and its Changed event drives OnStatuswordChanged, which carries status word
        /// updates to the buttons once Show starts auto-update.
        /// </summary>
        private bool InitStatuswordConnection()
        {
            bool isOk = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive dcsDeviceDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    isOk = ConnectionManager.ConnectParameter(dcsDeviceDrive.StatusWord.Index, dcsDeviceDrive.StatusWord.SubIndex, out _statuswordConnection);
                }
                if (true == isOk)
                {
                    _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                    _statuswordConnection.Changed += OnStatuswordChanged;
                }
            }
            return isOk;
        }

        /// <summary>
        /// Follows the status word pattern but adds no change handler. The homing method is read
        /// only on demand in GetHomingMethod and written back in SetHomingMethod.
        /// </summary>
        private bool InitHomingMethodConnection()
        {
            bool isOk = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive dcsDeviceDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    isOk = ConnectionManager.ConnectParameter(dcsDeviceDrive.HomingMethod.Index, dcsDeviceDrive.HomingMethod.SubIndex, out _homingMethodConnection);
                }
                if (true == isOk)
                {
                    _homingMethodConnection.ReadAccessMode = ReadAccessMode.Cache;
                }
            }
            return isOk;
        }

        private bool InitHomePositionConnection()
        {
            bool isOk = false;

            if (AxisInfo != null)
            {
                // The index comes from AxisInfo.DcsDeviceDrive, not from the DcsCanOpenDrive
                // object used for the other two parameters.
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;

                if (ConnectionManager != null)
                {
                    isOk = ConnectionManager.ConnectParameter(dcsDeviceDrive.HomePosition.Index, dcsDeviceDrive.HomePosition.SubIndex, out _homePositionConnection);
                }
                if (true == isOk)
                {
                    _homePositionConnection.ReadAccessMode = ReadAccessMode.Cache;
                }
            }
            return isOk;
        }

        #endregion Init Parameter Connections

        #region ButtonControls

        protected override void UpdateControlButtons()
        {
            // Passing Unknown for every input and a status word of 0 makes the worker overload
            // fetch every value fresh.
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown, 0);
        }

        /// <summary>
        /// Unknown inputs and a zero status word mean "not supplied" and are replaced with current
        /// values from AxisProxy, StatusManager and the status word connection. For example, a
        /// device-state event passes only the new state, and the communication status and operation
        /// mode are read here. A status word that really is 0 is therefore read again from the
        /// connection cache. A null AxisProxy leaves the communication status Unknown, which turns
        /// off start, halt, quick stop and define position.
        /// </summary>
        private void UpdateControlButtons(CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode, Int64 statusWord)
        {
            bool success = false;
            bool quickStop = false;
            string reason = string.Empty;

            // Button properties are set only on the dispatcher thread. A call from any other
            // thread posts itself again asynchronously with the same arguments, so the unknown
            // values are filled in on that thread when the post runs.
            if (Dispatcher.CheckAccess())
            {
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
                if (0 == statusWord)
                {
                    _statuswordConnection?.GetValue(ref statusWord, ref reason);
                }
                // The quickStop result from the inherited digital-input check overrides the quick
                // stop logic below, and success goes to UpdateControlButtonEnable.
                GetDigitalInputFunctionalities(ref success, ref quickStop);

                UpdateControlButtonEnable(success, communicationStatus, deviceState);
                UpdateControlButtonStart(communicationStatus, operationMode, deviceState, statusWord);
                UpdateControlButtonHalt(communicationStatus, operationMode, deviceState, statusWord);
                UpdateControlButtonQuickStop(quickStop, communicationStatus, deviceState, operationMode);
                UpdateControlButtonDefinePosition(communicationStatus, operationMode, deviceState, statusWord);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() => UpdateControlButtons(communicationStatus, deviceState, operationMode, statusWord)));
            }
        }

        /// <summary>
        /// Enabled only when communication is not Unknown, Paused or Offline, the mode is homing,
        /// the device state is Enabled and IsHomingRunning returns false.
        /// </summary>
        private void UpdateControlButtonStart(CommunicationStatus communicationStatus, Cia402OperationMode operationMode, Cia402DeviceState deviceState, Int64 statusword)
        {
            if ((CommunicationStatus.Unknown == communicationStatus) || (CommunicationStatus.Paused == communicationStatus) || (CommunicationStatus.Offline == communicationStatus))
            {
                IsEnabledButtonStart = false;
            }
            else if ((Cia402OperationMode.HomingMode == operationMode) &&
                     (Cia402DeviceState.Enabled == deviceState) &&
                     (Cia402DeviceState.Stopped != deviceState))
            {
                if (IsHomingRunning(statusword))
                {
                    IsEnabledButtonStart = false;
                }
                else
                {
                    IsEnabledButtonStart = true;
                }
            }
            else
            {
                IsEnabledButtonStart = false;
            }
        }
        /// <summary>
        /// Uses the same communication, mode and Enabled-state checks as start, but is enabled only
        /// while IsHomingRunning returns true. For any one set of inputs, at most one of start and
        /// halt is enabled.
        /// </summary>
        private void UpdateControlButtonHalt(CommunicationStatus communicationStatus, Cia402OperationMode operationMode, Cia402DeviceState deviceState, Int64 statusword)
        {
            if ((CommunicationStatus.Unknown == communicationStatus) || (CommunicationStatus.Paused == communicationStatus) || (CommunicationStatus.Offline == communicationStatus))
            {
                IsEnabledButtonHalt = false;
            }
            else if ((Cia402OperationMode.HomingMode == operationMode) && (Cia402DeviceState.Enabled == deviceState))
            {
                if (IsHomingRunning(statusword))
                {
                    IsEnabledButtonHalt = true;
                }
                else
                {
                    IsEnabledButtonHalt = false;
                }
            }
            else
            {
                IsEnabledButtonHalt = false;
            }
        }

        /// <summary>
        /// A quickStop signal from the digital inputs disables the button and leaves
        /// IsCheckedButtonQuickStop unchanged. Otherwise, in homing mode, Enabled gives enabled and
        /// unchecked, and Stopped gives enabled and checked. Any other state, any other mode or bad
        /// communication clears both flags.
        /// </summary>
        private void UpdateControlButtonQuickStop(bool quickStop, CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            if (quickStop)
            {
                IsEnabledButtonQuickStop = false;
            }
            else if ((CommunicationStatus.Unknown == communicationStatus) || (CommunicationStatus.Paused == communicationStatus) || (CommunicationStatus.Offline == communicationStatus))
            {
                IsEnabledButtonQuickStop = false;
                IsCheckedButtonQuickStop = false;
            }
            else if (Cia402OperationMode.HomingMode == operationMode)
            {
                if (Cia402DeviceState.Enabled == deviceState)
                {
                    IsEnabledButtonQuickStop = true;
                    IsCheckedButtonQuickStop = false;
                }
                else if (Cia402DeviceState.Stopped == deviceState)
                {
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

        /// <summary>
        /// Unlike start and halt, this also accepts the Stopped device state. The bit test is the
        /// same expression as IsHomingRunning, and the button is enabled only when that test is
        /// false.
        /// </summary>
        private void UpdateControlButtonDefinePosition(CommunicationStatus communicationStatus, Cia402OperationMode operationMode, Cia402DeviceState deviceState, Int64 statusword)
        {
            if ((CommunicationStatus.Unknown == communicationStatus) || (CommunicationStatus.Paused == communicationStatus) || (CommunicationStatus.Offline == communicationStatus))
            {
                IsEnabledButtonDefinePosition = false;
            }
            else if ((Cia402OperationMode.HomingMode == operationMode) && ((Cia402DeviceState.Enabled == deviceState) || (Cia402DeviceState.Stopped == deviceState)))
            {
                if ((0x00400 & statusword) == ((0x01000 | 0x02000) & statusword))
                {
                    IsEnabledButtonDefinePosition = false;
                }
                else
                {
                    IsEnabledButtonDefinePosition = true;
                }
            }
            else
            {
                IsEnabledButtonDefinePosition = false;
            }
        }

        #endregion ButtonControls

        #region Handle Button Events

        private void OnButtonEnableDisableClicked()
        {
            EnableDisableDevice();
        }

        private void OnButtonHaltClicked()
        {
            // Shows the localized failure text in an error box when the proxy returns false. No
            // button refresh is done here.
            if (!AxisProxy.StopHoming())
            {
                DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedHalt, "", "", "", "");
            }
        }

        private void OnButtonQuickStopClicked()
        {
            // Buttons are refreshed straight after the quick stop call rather than waiting for a
            // state-change event.
            QuickStopDevice();
            UpdateControlButtons();
        }

        /// <summary>
        /// Executes the command to reset the position.
        /// </summary>
        private void OnButtonDefinePositionClicked()
        {
            // Reads the configured homing method first, then homes with ActualPosition. Afterwards
            // it writes the original method back if it was different, so the configured method is
            // restored whether or not FindHome succeeded. If the method cannot be read, nothing is
            // sent and no error is shown.
            Cia402HomingMethod homingMethod = Cia402HomingMethod.Unknown;

            if (GetHomingMethod(ref homingMethod))
            {
                if (!AxisProxy.FindHome(Cia402HomingMethod.ActualPosition))
                {
                    DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedDefinePosition, "", "", "", "");
                }
                if (Cia402HomingMethod.ActualPosition != homingMethod)
                {
                    SetHomingMethod(homingMethod);
                }
            }
        }

        /// <summary>
        /// Executes the command to start homing.
        /// </summary>
        private void OnButtonStartClicked()
        {
            // Homes with whatever method is currently configured on the drive. If the method
            // cannot be read, nothing is sent and no error appears.
            Cia402HomingMethod homingMethod = Cia402HomingMethod.Unknown;

            if (GetHomingMethod(ref homingMethod))
            {
                if (!AxisProxy.FindHome(homingMethod))
                {
                    DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedStart, "", "", "", "");
                }
            }
        }

        /// <summary>
        /// Returns false when the connection is null or the read fails, and in that case leaves
        /// method unchanged. Convert.ToInt32 throws OverflowException for a value outside the Int32
        /// range.
        /// </summary>
        private bool GetHomingMethod(ref Cia402HomingMethod method)
        {
            bool isOk = false;
            long homingMethodValue = 0;
            string reason = string.Empty;

            if (null != _homingMethodConnection)
            {
                isOk = _homingMethodConnection.GetValue(ref homingMethodValue, ref reason);
                if (true == isOk)
                {
                    method = (Cia402HomingMethod)(Convert.ToInt32(homingMethodValue));
                }
            }
            return isOk;
        }

        private void SetHomingMethod(Cia402HomingMethod method)
        {
            // The enum is written as its integer value in decimal text, so a member whose value is
            // 2 is sent as "2". With no connection the write is skipped without any error.
            long homingMethodValue = (Int32)method;

            if (null != _homingMethodConnection)
            {
                _homingMethodConnection.SetValue(homingMethodValue.ToString());
            }
        }

        /// <summary>
        /// The left side can only be 0 or 0x400, and the right side only 0, 0x1000, 0x2000 or
        /// 0x3000, so they match only when all three bits are clear. Status word 0x0000 gives 0 ==
        /// 0, which is true. 0x0400 gives 0x400 against 0, which is false. 0x1400 gives 0x400
        /// against 0x1000, which is false.
        /// </summary>
        private bool IsHomingRunning(Int64 statusword)
        {
            return ((0x00400 & statusword) == ((0x01000 | 0x02000) & statusword)) ? true : false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Status word auto-update starts at high priority only after the base Show succeeds, and
        /// the buttons are refreshed only if that start succeeds. With no status word connection,
        /// Show returns false.
        /// </summary>
        public override bool Show()
        {
            bool isOk = base.Show();
            if (true == isOk)
            {
                isOk = AutoUpdateStatusword(true);
            }
            if (true == isOk)
            {
                UpdateControlButtons();
            }
            return isOk;
        }

        /// <summary>
        /// Stops status word auto-update after the base Hide succeeds, and that result becomes the
        /// return value.
        /// </summary>
        public override bool Hide()
        {
            bool isOk = base.Hide();
            if (true == isOk)
            {
                isOk = AutoUpdateStatusword(false);
            }
            return isOk;
        }

        /// <summary>
        /// Returns false when there is no status word connection, so both starting and stopping
        /// need an earlier successful Maximized Initialize.
        /// </summary>
        private bool AutoUpdateStatusword(Boolean start)
        {
            bool isOk = false;

            if (null != _statuswordConnection)
            {
                if (start)
                {
                    isOk = _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High);
                }
                else
                {
                    isOk = _statuswordConnection.StopAutoUpdate();
                }
            }
            return isOk;
        }

        /// <summary>
        /// Connections are released before the base Release, and only for Maximized mode, which
        /// matches where Initialize created them.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            };
            return base.Release(source, mode);
        }

        #endregion Overrides

        #region Release Parameter Connections

        /// <summary>
        /// The connections are released only when a ConnectionManager exists. Each release nulls
        /// its field, so a later refresh or Show sees no connection.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                ReleaseStatuswordConnection();
                ReleaseHomingMethodConnection();
                ReleaseHomePositionConnection();
            }
        }

        private void ReleaseHomingMethodConnection()
        {
            if (ConnectionManager != null)
            {
                ConnectionManager.DisconnectParameter(_homingMethodConnection);
                _homingMethodConnection = null;
            }
        }

        private void ReleaseHomePositionConnection()
        {
            if (ConnectionManager != null)
            {
                ConnectionManager.DisconnectParameter(_homePositionConnection);
                _homePositionConnection = null;
            }
        }

        /// <summary>
        /// Releases the connection to the parameter DcsCanOpenDrive.StatusWord.
        /// </summary>
        private void ReleaseStatuswordConnection()
        {
            if (_statuswordConnection != null)
            {
                ConnectionManager.DisconnectParameter(_statuswordConnection);
                _statuswordConnection = null;
            }
        }

        #endregion Release Parameter Connections

        #region Event Handling

        // an event handler for the AxisProxy.CommunicationStateChanged Event
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // Each event handler passes only the value that changed, with Unknown or 0 for the
            // rest, and UpdateControlButtons reads the others.
            UpdateControlButtons(args.NewStatus, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown, 0);
        }

        // an event handler for the StatusManager.Cia402DeviceStateChanged Event
        private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, args.NewDeviceState, Cia402OperationMode.Unknown, 0);
        }

        // an event handler for the StatusManager.Cia402OperationModeChanged Event
        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, args.NewOperationMode, 0);
        }

        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            Int64 statusWord = 0;
            string reason = string.Empty;

            // A refresh happens only for a non-null parameter whose value reads successfully. A
            // read value of 0 is read again from the connection inside UpdateControlButtons.
            if ((args.Parameter != null) && args.Parameter.GetValue(ref statusWord, ref reason))
            {
                UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown, statusWord);
            }
        }

        void OnUpdateControlButtonsState(object sender, EventArgs e)
        {
            UpdateControlButtons();
        }

        #region Resources

        /// <summary>
        /// Looks up the failure text in the panel's ResourceDictionary and returns null if the key
        /// is missing. The two labels below work the same way.
        /// </summary>
        String LabelFailedHalt
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedHaltKey))
                {
                    return (String)ResourceDictionary[ResourceKeys.LabelFailedHaltKey];
                }
                return null;
            }
        }

        String LabelFailedStart
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedStartKey))
                {
                    return (String)ResourceDictionary[ResourceKeys.LabelFailedStartKey];
                }
                return null;
            }
        }

        String LabelFailedDefinePosition
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedDefinePositionKey))
                {
                    return (String)ResourceDictionary[ResourceKeys.LabelFailedDefinePositionKey];
                }
                return null;
            }
        }

        #endregion

        #endregion Event Handling

        #endregion
    }
}
