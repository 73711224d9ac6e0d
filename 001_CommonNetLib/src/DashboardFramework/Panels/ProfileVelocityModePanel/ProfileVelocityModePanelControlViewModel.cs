/*
 * Drives a dashboard panel that runs an axis in CiA 402 profile velocity mode. It keeps the Set
 * Velocity, Halt and Quick Stop buttons enabled or disabled to match the communication status,
 * device state, operation mode and statusword. Events from AxisProxy, StatusManager, the
 * statusword connection and the base class each call one worker, UpdateControlButtons, passing the
 * value they know. The worker fills in the rest from current state on the UI thread. Initialize in
 * Maximized mode connects the statusword and target velocity parameters, Show starts statusword
 * auto-update, Hide stops it and Release disconnects. Button commands call AxisProxy and show an
 * error box when it reports failure.
 */
using System;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel
{
    public sealed class ProfileVelocityModePanelControlViewModel : ModePanelControlViewModel
    {
        #region members
        bool _isEnabledButtonSetVelocity;
        bool _isEnabledButtonHalt;
        ICommand _buttonEnableDisableClickedCommand;
        ICommand _buttonSetVelocityClickedCommand;
        ICommand _buttonHaltClickedCommand;
        ICommand _buttonQuickStopClickedCommand;
        /// <summary>
        /// Both connections exist only between a successful Initialize in Maximized mode and
        /// Release. While they are null, statusword reads and target velocity reads are skipped.
        /// </summary>
        ViewConnectedParameterProxy _statuswordConnection;
        ViewConnectedParameterProxy _targetVelocityConnection;
        #endregion
        
        #region constructor
        public ProfileVelocityModePanelControlViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager)
            : base(axisProxy, statusManager, connectionManager, "ProfileVelocityModePanelControl")
        {
            // Events are hooked before the first button refresh. That refresh runs before
            // Initialize connects any parameter, so the statusword is still 0 at that point.
            RegisterForEvents();
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }
        #endregion
        
        #region properties
        /// <summary>
        /// Bound enable flag. Every assignment raises PropertyChanged, even when the value does not
        /// change, so each refresh notifies the view.
        /// </summary>
        public bool IsEnabledButtonSetVelocity
        {
            get { return _isEnabledButtonSetVelocity; }
            set 
            { 
                _isEnabledButtonSetVelocity = value;
                OnPropertyChanged("IsEnabledButtonSetVelocity");
            }
        }

        public bool IsEnabledButtonHalt
        {
            get { return _isEnabledButtonHalt; }
            set 
            { 
                _isEnabledButtonHalt = value;
                OnPropertyChanged("IsEnabledButtonHalt");
            }
        }

        public ICommand ButtonClickedEnableDisable
        {
            // The command is created once, on first access. CanExecute is always true, so whether
            // the button can be pressed depends only on the IsEnabled properties.
            get { return  _buttonEnableDisableClickedCommand ?? (_buttonEnableDisableClickedCommand = new DelegateCommand(OnButtonEnableDisableClicked, () => true)); }
        }
        
        public ICommand ButtonClickedSetVelocity
        {
            get { return  _buttonSetVelocityClickedCommand ?? (_buttonSetVelocityClickedCommand = new DelegateCommand(OnButtonSetVelocityClicked, () => true)); }
        }

        public ICommand ButtonClickedHalt
        {
            get { return  _buttonHaltClickedCommand ?? (_buttonHaltClickedCommand = new DelegateCommand(OnButtonHaltClicked, () => true)); }
        }
        
        public ICommand ButtonClickedQuickStop
        {
            get { return  _buttonQuickStopClickedCommand ?? (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked, () => true)); }
        }
        #endregion
        
        #region methods
        /// <summary>
        /// Null proxies are tolerated. Without them the matching events never fire, and
        /// UpdateControlButtons keeps Unknown states, which disable the Set Velocity, Halt and
        /// Quick Stop buttons.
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
            
            UpdateControlButtonsState += OnUpdateControlButtonsState;
        }
        
        private void InitControls()
        {
            UpdateControlButtons();
        }
                
        /// <summary>
        /// Parameters are connected only in Maximized mode. Base initialization runs only when that
        /// connection succeeded, and a failed connection makes the whole call return false. In
        /// other modes the result stays true and base.Initialize runs directly.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;
            if (UiElementInitializeMode.Maximized == mode)
            {
                result = ConnectViewModelParameters();
            }
            
            if (result)
            {
                base.Initialize(source, mode);
            }
            return result;
        }
        
        /// <summary>
        /// The statusword connects first. The target velocity connection is attempted only when the
        /// statusword connected.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            bool result = InitStatuswordConnection();
            if (result)
            {
                result = InitTargetVelocityConnection();
            } 
            return result;
        }
        
        /// <summary>
        /// Returns false when AxisInfo or ConnectionManager is null or the connection is refused.
        /// Only a successful connection gets Cache read mode and the Changed handler, which feeds
        /// statusword changes into the button refresh.
        /// </summary>
        private bool InitStatuswordConnection()
        {
            bool result = false;
            
            if (AxisInfo != null)
            {
                DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;
                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(canOpenDrive.StatusWord.Index, canOpenDrive.StatusWord.SubIndex, out _statuswordConnection);
                }
                if (result)
                {
                    _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                    _statuswordConnection.Changed += OnStatuswordChanged;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Follows the statusword pattern but adds no Changed handler, because the target velocity
        /// is only read on demand when Set Velocity is clicked.
        /// </summary>
        private bool InitTargetVelocityConnection()
        {
            bool result = false;
            
            if (AxisInfo != null)
            {
                DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;
                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(canOpenDrive.TargetVelocity.Index, canOpenDrive.TargetVelocity.SubIndex, out _targetVelocityConnection);
                }
                if (result)
                {
                    _targetVelocityConnection.ReadAccessMode = ReadAccessMode.Cache;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Unknown states and a statusword of 0 tell the worker overload to fetch every input
        /// itself.
        /// </summary>
        protected override void UpdateControlButtons()
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown, 0);
        }
        
        /// <summary>
        /// Each caller passes the one value it knows and placeholders for the rest: Unknown for the
        /// enums and 0 for the statusword. Placeholders are replaced by current values from
        /// AxisProxy, StatusManager and the cached statusword, so a real statusword of 0 is also
        /// re-read from the cache. Example: a device-state event passes Enabled with an Unknown
        /// mode, and the mode is then taken from StatusManager.
        /// </summary>
        private void UpdateControlButtons(CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode, long statusWord)
        {
            bool isDeviceEnableState = false;
            bool isQuickStopActive = false;
            string message = String.Empty;
            
            // The bound properties are only set on the UI thread. A call from another thread is
            // queued there with the same arguments, so the values carried by the event are kept.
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
                if (0 == statusWord && _statuswordConnection != null)
                {
                    _statuswordConnection.GetValue(ref statusWord, ref message);
                }
                
                // The digital input state decides the enable button and whether Quick Stop is
                // forced off.
                GetDigitalInputFunctionalities(ref isDeviceEnableState, ref isQuickStopActive);
                
                UpdateControlButtonEnable(isDeviceEnableState, communicationStatus, deviceState);
                
                UpdateControlButtonSetVelocity(communicationStatus, operationMode, deviceState);
                
                UpdateControlButtonHalt(communicationStatus, operationMode, deviceState, statusWord);
                
                UpdateControlButtonQuickStop(isQuickStopActive, communicationStatus, deviceState, operationMode);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() => UpdateControlButtons(communicationStatus, deviceState, operationMode, statusWord)));
            }
        }
        
        /// <summary>
        /// Enabled only when communication is live (not Unknown, Paused or Offline), the mode is
        /// profile velocity and the device state is Enabled. Every other combination disables it.
        /// </summary>
        private void UpdateControlButtonSetVelocity(CommunicationStatus communicationStatus, Cia402OperationMode operationMode, Cia402DeviceState deviceState)
        {
            if (CommunicationStatus.Unknown == communicationStatus || CommunicationStatus.Paused == communicationStatus || CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabledButtonSetVelocity = false;
            }
            else if (Cia402OperationMode.ProfileVelocityMode == operationMode && Cia402DeviceState.Enabled == deviceState)
            {
                IsEnabledButtonSetVelocity = true;
            }
            else
            {
                IsEnabledButtonSetVelocity = false;
            }
        }

        private void UpdateControlButtonHalt(CommunicationStatus communicationStatus, Cia402OperationMode operationMode, Cia402DeviceState deviceState, long statusword)
        {
            if (CommunicationStatus.Unknown == communicationStatus || CommunicationStatus.Paused == communicationStatus || CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabledButtonHalt = false;
            }
            else if (Cia402OperationMode.ProfileVelocityMode == operationMode && Cia402DeviceState.Enabled == deviceState)
            {
                // Uses the same gates as Set Velocity, plus the statusword: Halt stays enabled
                // while bit 12 (mask 0x1000) is clear. Example: 0x0237 & 0x1000 = 0 enables it,
                // while 0x1237 has the bit set and disables it.
                IsEnabledButtonHalt = (0x1000 & statusword) == 0;
            }
            else
            {
                IsEnabledButtonHalt = false;
            }
        }
        
        /// <summary>
        /// An active quick stop from the digital inputs disables the button but leaves its checked
        /// state unchanged. Otherwise, in profile velocity mode with live communication, Enabled
        /// shows the button unchecked and Stopped shows it checked, and both can be clicked. All
        /// other cases disable and uncheck it.
        /// </summary>
        private void UpdateControlButtonQuickStop(bool quickStop, CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            if (quickStop)
            {
                IsEnabledButtonQuickStop = false;
            }
            else if (CommunicationStatus.Unknown == communicationStatus || CommunicationStatus.Paused == communicationStatus || CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabledButtonQuickStop = false;
                IsCheckedButtonQuickStop = false;
            }
            else if (Cia402OperationMode.ProfileVelocityMode == operationMode)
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
        
        private void OnButtonEnableDisableClicked()
        {
            EnableDisableDevice();
        }
        
        private void OnButtonHaltClicked()
        {
            if (!AxisProxy.HaltVelocityMovement())
            {
                DaltelixMessageBox.Show(MessageType.Error, LabelFailedHalt, "", "", "", "");
            }
        }

        /// <summary>
        /// Refreshes at once so the checked state follows the quick stop request without waiting
        /// for a device event.
        /// </summary>
        private void OnButtonQuickStopClicked()
        {
            QuickStopDevice();
            UpdateControlButtons();
        }
        
        /// <summary>
        /// If the target velocity cannot be read, nothing is sent and no message appears. The error
        /// box only reports a MoveWithVelocity call that returned false.
        /// </summary>
        private void OnButtonSetVelocityClicked()
        {
            int targetVelocity = 0;
            if (GetTargetVelocity(ref targetVelocity) && !AxisProxy.MoveWithVelocity(targetVelocity))
            {
                DaltelixMessageBox.Show(MessageType.Error, LabelFailedSetVelocity, "", "", "", "");
            }
        }

        /// <summary>
        /// Reads the raw value of the connected target velocity parameter. Returns false when the
        /// parameter is not connected or the read fails, leaving targetVelocity unchanged.
        /// Convert.ToInt32 throws OverflowException for raw values outside the int range.
        /// </summary>
        private bool GetTargetVelocity(ref int targetVelocity)
        {
            bool result = false;
            long targetVel = 0;
            
            if (_targetVelocityConnection != null)
            {
                result = _targetVelocityConnection.GetRawValue(ref targetVel);
                if (result)
                {
                    targetVelocity = Convert.ToInt32(targetVel);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Statusword auto-update starts only after base Show succeeded. The buttons are then
        /// refreshed immediately so they reflect the current state instead of waiting for the next
        /// event.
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
                UpdateControlButtons();
            }
            return result;
        }
        
        /// <summary>
        /// Stops statusword auto-update once the base hide succeeded. Returns false when no
        /// statusword connection exists.
        /// </summary>
        public override bool Hide()
        {
            bool result = base.Hide();
            if (result)
            {
                result = AutoUpdateStatusword(false);
            }
            return result;
        }
        
        /// <summary>
        /// High-priority auto-update keeps the cached statusword and OnStatuswordChanged current
        /// while the panel is shown. Returns false when there is no connection.
        /// </summary>
        private bool AutoUpdateStatusword(bool start)
        {
            bool result = false;
            if (_statuswordConnection != null)
            {
                result = start ? _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) : _statuswordConnection.StopAutoUpdate();
            }
            return result;
        }
        
        /// <summary>
        /// Mirrors Initialize: connections made in Maximized mode are disconnected in that mode,
        /// before the base release.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }
            return base.Release(source, mode);
        }
        
        /// <summary>
        /// Connections are set to null after disconnecting, so later refreshes and velocity reads
        /// skip them.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                ReleaseStatuswordConnection();
                ReleaseTargetVelocityConnection();
            }
        }
        
        private void ReleaseTargetVelocityConnection()
        {
            if (ConnectionManager != null)
            {
                ConnectionManager.DisconnectParameter(_targetVelocityConnection);
                _targetVelocityConnection = null;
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
        
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControlButtons(args.NewStatus, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown, 0);
        }
        
        private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, args.NewDeviceState, Cia402OperationMode.Unknown, 0);
        }
        
        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, args.NewOperationMode, 0);
        }
        
        /// <summary>
        /// Reads the new value from the event's parameter rather than from the connection. A value
        /// that cannot be read triggers no refresh.
        /// </summary>
        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            long statusword = 0;
            string message = string.Empty;
            if (args.Parameter != null && args.Parameter.GetValue(ref statusword, ref message))
            {
                UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown, statusword);
            }
        }
        
        /// <summary>
        /// Raised by the base class. Triggers a full refresh in which every input is fetched.
        /// </summary>
        private void OnUpdateControlButtonsState(object sender, EventArgs e)
        {
            UpdateControlButtons();
        }
        
        /// <summary>
        /// Returns null when the key is missing from ResourceDictionary, and the error box then
        /// receives null as its text.
        /// </summary>
        private string LabelFailedHalt
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedHaltKey))
                {
                    return (string)ResourceDictionary[ResourceKeys.LabelFailedHaltKey];
                }
                return null;
            }
        }
        
        private string LabelFailedSetVelocity
        {
            get
            {
                if (ResourceDictionary.Contains(ResourceKeys.LabelFailedSetVelocityKey))
                {
                    return (string)ResourceDictionary[ResourceKeys.LabelFailedSetVelocityKey];
                }
                return null;
            }
        }
        #endregion
    }
}
