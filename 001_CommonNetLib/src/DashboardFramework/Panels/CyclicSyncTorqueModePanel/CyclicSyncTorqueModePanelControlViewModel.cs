/*
 * Drives the control buttons of the cyclic synchronous torque mode panel and writes target torque
 * and torque offset to the drive. Communication, CiA 402 device state, operation mode, slider and
 * analog-input changes all funnel into UpdateControlButtons, which marshals to the UI thread and
 * recomputes the IsEnabled and IsChecked flags that the view binds to. Parameter connections are
 * opened by Initialize and closed by Release, both only in Maximized mode. Show and Hide start and
 * stop auto update on the target torque connection. Button clicks write the slider values, or
 * zeros, through those connections and report failed writes in an error message box.
 */
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;
using System;
using System.Globalization;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel
{
    /// <summary>
    /// Sealed panel view model built on ModePanelControlViewModel, which supplies the proxies, the
    /// shared quick stop and enable flags and the base buttons logic.
    /// </summary>
    public sealed class CyclicSyncTorqueModePanelControlViewModel : ModePanelControlViewModel
    {
        #region Member

        /// <summary>
        /// Source of the target torque and torque offset slider values, and of the
        /// TorqueValueChanged event that refreshes the buttons.
        /// </summary>
        private readonly CyclicSyncTorqueModePanelInputsViewModel _inputsViewModel;
        /// <summary>
        /// Must not be null: the constructor subscribes to its Changed event without a check.
        /// </summary>
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;
        private bool _isEnabledButtonApplyZero;
        private bool _isEnabledButtonApplyTorque;
        private ICommand _buttonEnableDisableClickedCommand;
        private ICommand _buttonQuickStopClickedCommand;
        private ICommand _buttonApplyTorqueClickedCommand;
        private ICommand _buttonApplyZeroClickedCommand;
        /// <summary>
        /// Null until Initialize runs in Maximized mode and connects successfully, and set back to
        /// null by Release. Button handlers and auto update skip their work while it is null.
        /// </summary>
        private ViewConnectedParameterProxy _targetTorqueConnection;
        /// <summary>
        /// Same lifetime as _targetTorqueConnection, but this connection is never put on auto
        /// update.
        /// </summary>
        private ViewConnectedParameterProxy _torqueOffsetConnection;

        #endregion
        #region Constructors

        /// <summary>
        /// The analog handler is subscribed before RegisterForEvents and InitControls, so the first
        /// button refresh can already query the analog configuration.
        /// </summary>
        public CyclicSyncTorqueModePanelControlViewModel(
            AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager,
            CyclicSyncTorqueModePanelInputsViewModel inputsViewModel,
            AnalogInputConfigurationHandler analogInputConfigurationHandler): 
            base(axisProxy, statusManager, connectionManager, "CyclicSyncTorqueModePanelControl")
        {
            _inputsViewModel = inputsViewModel;

            _analogInputConfigurationHandler = analogInputConfigurationHandler;
            _analogInputConfigurationHandler.Changed += OnAnalogInputConfigurationChanged;

            RegisterForEvents();
            InitControls();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Cached result of the last successful analog-input query. It starts false, and a failed
        /// query keeps the previous value rather than resetting it.
        /// </summary>
        private bool IsTorqueControlledByAnalogInput
        {
            get;
            set;
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change, and each button refresh assigns it again.
        /// </summary>
        public bool IsEnabledButtonApplyTorque
        {
            get => _isEnabledButtonApplyTorque;
            set
            {
                _isEnabledButtonApplyTorque = value;
                OnPropertyChanged("IsEnabledButtonApplyTorque");
            }
        }

        public bool IsEnabledButtonApplyZero
        {
            get => _isEnabledButtonApplyZero;
            set
            {
                _isEnabledButtonApplyZero = value;
                OnPropertyChanged("IsEnabledButtonApplyZero");
            }
        }

        /// <summary>
        /// Each command is created on first access and cached. CanExecute always returns true, so
        /// whether a button is usable depends only on the bound IsEnabled properties.
        /// </summary>
        public ICommand ButtonClickedEnableDisable => _buttonEnableDisableClickedCommand ??
                                  (_buttonEnableDisableClickedCommand = new DelegateCommand(OnButtonEnableDisableClicked,
                                      () => true));

        public ICommand ButtonClickedQuickStop => _buttonQuickStopClickedCommand ??
                                  (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked,
                                      () => true));

        public ICommand ButtonClickedApplyTorque => _buttonApplyTorqueClickedCommand ??
                                  (_buttonApplyTorqueClickedCommand = new DelegateCommand(OnButtonApplyTorqueClicked,
                                      () => true));

        public ICommand ButtonClickedApplyZero => _buttonApplyZeroClickedCommand ??
                                  (_buttonApplyZeroClickedCommand = new DelegateCommand(OnButtonApplyZeroClicked,
                                      () => true));

        #endregion
        #region Initialization

        /// <summary>
        /// Every subscription is guarded for null, so a missing proxy or inputs view model only
        /// means that its changes never trigger a button refresh.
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

            if (_inputsViewModel?.CyclicSyncTorqueInputParameterViewModel != null)
            {
                _inputsViewModel.CyclicSyncTorqueInputParameterViewModel.TorqueValueChanged += OnTorqueValueChanged;
            }

            // Event declared by the base class. It lets the base ask this panel to recompute its
            // button states.
            UpdateControlButtonsState += OnUpdateControlButtonsState;
        }

        #endregion
        #region Initialization

        private void InitControls()
        {
            UpdateControlButtons();
        }

        #endregion
        #region IUiElement - Behaviour

        /// <summary>
        /// Only Maximized mode connects the parameters, and base.Initialize runs only when that
        /// connect step reports success. ConnectViewModelParameters always returns true, so in
        /// practice the base always runs.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                result = ConnectViewModelParameters();
            }

            if(result)
            {
                base.Initialize(source, mode);
            }

            return result;
        }

        #endregion
        #region Data Binding

        /// <summary>
        /// Returns true even when a connection fails. A failed connection leaves its field null,
        /// and the writes and auto update that depend on it are then skipped instead of failing
        /// initialization.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            InitTargetTorqueConnection();
            InitTorqueOffsetConnection();

            return true;
        }

        /// <summary>
        /// Connects the TargetTorque object by its index and subindex from the axis drive
        /// description. Reads are served from the cache, and every change of the value triggers a
        /// button refresh.
        /// </summary>
        private void InitTargetTorqueConnection()
        {
            var result = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(
                        dcsCanOpenDrive.TargetTorque.Index,
                        dcsCanOpenDrive.TargetTorque.SubIndex,
                        out _targetTorqueConnection);
                }

                if (result)
                {
                    _targetTorqueConnection.ReadAccessMode = ReadAccessMode.Cache;
                    _targetTorqueConnection.Changed += OnTargetTorqueChanged;
                }
            }
        }

        /// <summary>
        /// Mirror of InitTargetTorqueConnection for the TorqueOffset object.
        /// </summary>
        private void InitTorqueOffsetConnection()
        {
            var result = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (ConnectionManager != null)
                {
                    result = ConnectionManager.ConnectParameter(
                        dcsCanOpenDrive.TorqueOffset.Index,
                        dcsCanOpenDrive.TorqueOffset.SubIndex,
                        out _torqueOffsetConnection);
                }

                if (result)
                {
                    _torqueOffsetConnection.ReadAccessMode = ReadAccessMode.Cache;
                    _torqueOffsetConnection.Changed += OnTorqueOffsetChanged;
                }
            }
        }

        #endregion
        #region Behaviour - Updates

        /// <summary>
        /// Passing Unknown for all three values makes the overload read the live status from the
        /// proxies.
        /// </summary>
        protected override void UpdateControlButtons()
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Unknown works as a sentinel meaning "read the current value". For example, a device
        /// state event passes the new state with Unknown communication and mode, and those two are
        /// filled in from AxisProxy and StatusManager. A value that stays Unknown because its proxy
        /// is null disables Apply Torque, Apply Zero and Quick Stop.
        /// </summary>
        private void UpdateControlButtons(
            CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState,
            Cia402OperationMode operationMode)
        {
            var digitalInputEnableOperation = false;
            var digitalInputQuickStop = false;

            // Called from a background thread, the method re-posts itself to the UI thread with
            // the same arguments. The property setters therefore always run on the dispatcher
            // thread, and the proxy lookups happen there too.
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

                // Both flags start false and are filled by the base class. They feed the enable
                // and quick stop decisions below.
                GetDigitalInputFunctionalities(ref digitalInputEnableOperation, ref digitalInputQuickStop);

                // Must run before the Apply Zero and Apply Torque updates, because both read
                // IsTorqueControlledByAnalogInput.
                RefreshAnalogInputConfiguration();

                UpdateControlButtonEnable(digitalInputEnableOperation, communicationStatus, deviceState);
                UpdateControlButtonQuickStop(digitalInputQuickStop, communicationStatus, deviceState, operationMode);
                UpdateControlButtonApplyZero(communicationStatus, deviceState, operationMode);
                UpdateControlButtonApplyTorque(communicationStatus, deviceState, operationMode);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() => 
                    { 
                        UpdateControlButtons(communicationStatus, deviceState, operationMode); 
                    }));
            }
        }

        /// <summary>
        /// Rules: when the quick stop digital input flag is set, the button is disabled and its
        /// checked state is left as it was. Unknown, Paused or Offline communication disables and
        /// unchecks it. In cyclic synchronous torque mode, Enabled gives enabled and unchecked, and
        /// Stopped gives enabled and checked. Every other case is disabled and unchecked.
        /// </summary>
        private void UpdateControlButtonQuickStop(
            bool quickStop,
            CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState,
            Cia402OperationMode operationMode)
        {
            if(quickStop)
            {
                IsEnabledButtonQuickStop = false;
            }
            else if (CommunicationStatus.Unknown == communicationStatus ||
                     CommunicationStatus.Paused == communicationStatus ||
                     CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabledButtonQuickStop = false;
                IsCheckedButtonQuickStop = false;
            }
            else if (operationMode == Cia402OperationMode.CyclicSyncTorqueMode)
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
        /// Enabled only when communication is not Unknown, Paused or Offline, torque is not taken
        /// from an analog input, the mode is cyclic synchronous torque and the device is Enabled.
        /// For example, a Stopped device in the right mode still gets a disabled button.
        /// </summary>
        private void UpdateControlButtonApplyZero(
            CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState,
            Cia402OperationMode operationMode)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus ||
                IsTorqueControlledByAnalogInput)
            {
                IsEnabledButtonApplyZero = false;
            }
            else if (Cia402OperationMode.CyclicSyncTorqueMode == operationMode &&
                     Cia402DeviceState.Enabled == deviceState)
            {
                IsEnabledButtonApplyZero = true;
            }
            else
            {
                IsEnabledButtonApplyZero = false;
            }
        }

        /// <summary>
        /// Same rule as Apply Zero, so the two buttons are always enabled together.
        /// </summary>
        private void UpdateControlButtonApplyTorque(
            CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState,
            Cia402OperationMode operationMode)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus ||
                IsTorqueControlledByAnalogInput)
            {
                IsEnabledButtonApplyTorque = false;
            }
            else if(operationMode == Cia402OperationMode.CyclicSyncTorqueMode && 
                    Cia402DeviceState.Enabled == deviceState)
            {
                IsEnabledButtonApplyTorque = true;
            }
            else
            {
                IsEnabledButtonApplyTorque = false;
            }
        }

        /// <summary>
        /// Returns true only when the handler exists and its query succeeds. Only then is the
        /// cached analog flag overwritten.
        /// </summary>
        private bool RefreshAnalogInputConfiguration()
        {
            var result = false;

            if(_analogInputConfigurationHandler != null)
            {
                result = _analogInputConfigurationHandler.IsTorqueControlledByAnalogInput(out var isTorqueControlledByAnalogInput);

                if (result)
                {
                    IsTorqueControlledByAnalogInput = isTorqueControlledByAnalogInput;
                }
            }

            return result;
        }

        #endregion
        #region Event Handling - Buttons

        private void OnButtonEnableDisableClicked()
        {
            EnableDisableDevice();
        }

        /// <summary>
        /// Refreshes the buttons right away rather than waiting for the device state event, so the
        /// quick stop toggle reflects the click at once.
        /// </summary>
        private void OnButtonQuickStopClicked()
        {
            QuickStopDevice();
            UpdateControlButtons();
        }

        /// <summary>
        /// The offset is zeroed only after the target torque was zeroed. If the target torque write
        /// fails, the offset keeps its value.
        /// </summary>
        private void OnButtonApplyZeroClicked()
        {
            if(ZeroTargetTorque())
            {
                ZeroTorqueOffset();
            }
        }

        /// <summary>
        /// Returns true only when the drive accepted the zero and the inputs view model was present
        /// to reset its slider. A null connection returns false without any message.
        /// </summary>
        private bool ZeroTargetTorque()
        {
            var result = false;

            if (_targetTorqueConnection != null)
            {
                if(_targetTorqueConnection.SetValue("0"))
                {
                    if(_inputsViewModel?.CyclicSyncTorqueInputParameterViewModel != null)
                    {
                        // The slider is reset only after the drive accepted the write, so the view
                        // never shows zero while the drive keeps the old value.
                        _inputsViewModel.CyclicSyncTorqueInputParameterViewModel.TargetTorqueViewModel.ResetValue();
                        result = true;
                    }
                }
                else
                {
                    DaltelixMessageBox.Show(MessageType.Error, LabelFailedResetTargetTorque);
                }
            }

            return result;
        }

        private void ZeroTorqueOffset()
        {
            if(_torqueOffsetConnection != null)
            {
                if (_torqueOffsetConnection.SetValue("0"))
                {
                    // Offset failures do not feed back to the caller, because this is the last
                    // step of the Apply Zero sequence.
                    _inputsViewModel?.CyclicSyncTorqueInputParameterViewModel?.TorqueOffsetViewModel.ResetValue();
                }
                else
                {
                    DaltelixMessageBox.Show(MessageType.Error, LabelFailedResetOffsetTarget);
                }
            }
        }

        /// <summary>
        /// Same order as Apply Zero: the offset is written only when the target torque write
        /// succeeded.
        /// </summary>
        private void OnButtonApplyTorqueClicked()
        {
            if(ApplyTargetTorqueValue())
            {
                ApplyTorqueOffsetValue();
            }
        }

        /// <summary>
        /// The slider value is read before the connection check, so this needs a non-null inputs
        /// view model even when the connection is null.
        /// </summary>
        private bool ApplyTargetTorqueValue()
        {
            var result = false;
            var targetTorqueValue = GetTargetTorqueValue();

            if(_targetTorqueConnection != null)
            {
                if(_targetTorqueConnection.SetValue(targetTorqueValue))
                {
                    result = true;
                }
                else
                {
                    DaltelixMessageBox.Show(MessageType.Error, LabelFailedSetTargetTorque);
                }
            }

            return result;
        }

        /// <summary>
        /// Formats with the invariant culture, so 12.5 is sent as "12.5" and not as "12,5" under a
        /// comma-decimal UI culture. It falls back to "0" when the slider view model is null.
        /// </summary>
        private string GetTargetTorqueValue()
        {
            var targetTorqueValue = "0";
            // Dereferences _inputsViewModel and its parameter view model without null checks, so
            // both must be set.
            ParameterSliderViewModel targetTorqueViewModel = _inputsViewModel.CyclicSyncTorqueInputParameterViewModel.TargetTorqueViewModel;

            if(targetTorqueViewModel != null)
            {
                targetTorqueValue = targetTorqueViewModel.DoubleValue.ToString(CultureInfo.InvariantCulture);
            }

            return targetTorqueValue;
        }

        private void ApplyTorqueOffsetValue()
        {
            var torqueOffsetValue = GetTorqueOffsetValue();

            if (_torqueOffsetConnection != null)
            {
                if (!_torqueOffsetConnection.SetValue(torqueOffsetValue))
                {
                    DaltelixMessageBox.Show(MessageType.Error, LabelFailedSetTorqueOffset);
                }
            }
        }

        /// <summary>
        /// Same formatting and "0" fallback as GetTargetTorqueValue, applied to the offset slider.
        /// </summary>
        private string GetTorqueOffsetValue()
        {
            var torqueOffsetValue = "0";
            ParameterSliderViewModel torqueOffsetViewModel = _inputsViewModel.CyclicSyncTorqueInputParameterViewModel.TorqueOffsetViewModel;

            if (torqueOffsetViewModel != null)
            {
                torqueOffsetValue = torqueOffsetViewModel.DoubleValue.ToString(CultureInfo.InvariantCulture);
            }

            return torqueOffsetValue;
        }

        #endregion
        #region Visibility

        /// <summary>
        /// Auto update starts only after base.Show succeeds, and the buttons are refreshed only if
        /// auto update also starts. With no target torque connection, for example before a
        /// Maximized Initialize, Show returns false and the buttons are not refreshed.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();

            if (result)
            {
                result = AutoUpdateTargetTorque(true);
            }

            if (result)
            {
                UpdateControlButtons();
            }

            return result;
        }

        /// <summary>
        /// Auto update is stopped only when base.Hide succeeds. A null connection makes Hide return
        /// false.
        /// </summary>
        public override bool Hide()
        {
            var result = base.Hide();

            if (result)
            {
                result = AutoUpdateTargetTorque(false);
            }

            return result;
        }

        /// <summary>
        /// Only the target torque is polled, at low priority. The torque offset is read from the
        /// cache and is not auto updated.
        /// </summary>
        private bool AutoUpdateTargetTorque(bool start)
        {
            var result = false;

            if (_targetTorqueConnection != null)
            {
                result = start ?
                    _targetTorqueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) :
                    _targetTorqueConnection.StopAutoUpdate();
            }

            return result;
        }

        #endregion
        #region Deinitialization

        /// <summary>
        /// Mirrors Initialize: in Maximized mode the connections are closed before the base
        /// release.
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
        /// The ConnectionManager check repeats inside each release helper, so each helper is also
        /// safe to call on its own.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (ConnectionManager != null)
            {
                ReleaseTargetTorqueConnection();
                ReleaseTorqueOffsetConnection();
            }
        }

        /// <summary>
        /// Nulling the field makes later clicks, Show and Hide skip the released connection, and it
        /// makes a second Release do nothing.
        /// </summary>
        private void ReleaseTargetTorqueConnection()
        {
            if (ConnectionManager != null && _targetTorqueConnection != null)
            {
                ConnectionManager.DisconnectParameter(_targetTorqueConnection);
                _targetTorqueConnection = null;
            }
        }

        private void ReleaseTorqueOffsetConnection()
        {
            if (ConnectionManager != null && _torqueOffsetConnection != null)
            {
                ConnectionManager.DisconnectParameter(_torqueOffsetConnection);
                _torqueOffsetConnection = null;
            }
        }

        #endregion
        #region Event Handling 

        /// <summary>
        /// Each state handler passes only the value that changed and leaves the others Unknown, so
        /// they are read live from the proxies.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControlButtons(args.NewStatus, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown);
        }

        private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, args.NewDeviceState, Cia402OperationMode.Unknown);
        }

        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, args.NewOperationMode);
        }

        /// <summary>
        /// Any change to the cached target torque value triggers a full button refresh.
        /// </summary>
        private void OnTargetTorqueChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateControlButtons();
        }

        private void OnTorqueOffsetChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateControlButtons();
        }

        private void OnTorqueValueChanged(object sender, EventArgs eventArgs)
        {
            UpdateControlButtons();
        }

        /// <summary>
        /// The buttons are refreshed only when the analog configuration query succeeded. A failed
        /// query leaves both the cached flag and the buttons as they were.
        /// </summary>
        private void OnAnalogInputConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            if(RefreshAnalogInputConfiguration())
            {
                UpdateControlButtons();
            }
        }

        private void OnUpdateControlButtonsState(object sender, EventArgs e)
        {
            UpdateControlButtons();
        }

        #endregion
        #region Localisation

        /// <summary>
        /// Returns null when the resource dictionary is missing or lacks the key, so the error box
        /// is shown with a null message. The other three labels follow the same pattern with their
        /// own keys.
        /// </summary>
        private string LabelFailedResetTargetTorque
        {
            get
            {
                string result = null;

                if ((null != ResourceDictionary) && ResourceDictionary.Contains(ResourceKeys.LabelFailedResetTargetTorqueKey))
                {
                    result = (string)ResourceDictionary[ResourceKeys.LabelFailedResetTargetTorqueKey];
                }

                return result;
            }
        }

        private string LabelFailedResetOffsetTarget
        {
            get
            {
                string result = null;

                if ((null != ResourceDictionary) && ResourceDictionary.Contains(ResourceKeys.LabelFailedResetOffsetTargetKey))
                {
                    result = (string)ResourceDictionary[ResourceKeys.LabelFailedResetOffsetTargetKey];
                }

                return result;
            }
        }

        private string LabelFailedSetTargetTorque
        {
            get
            {
                string result = null;

                if ((null != ResourceDictionary) && ResourceDictionary.Contains(ResourceKeys.LabelFailedSetTargetTorqueKey))
                {
                    result = (string)ResourceDictionary[ResourceKeys.LabelFailedSetTargetTorqueKey];
                }

                return result;
            }
        }

        private string LabelFailedSetTorqueOffset
        {
            get
            {
                string result = null;

                if ((null != ResourceDictionary) && ResourceDictionary.Contains(ResourceKeys.LabelFailedSetTorqueOffsetKey))
                {
                    result = (string)ResourceDictionary[ResourceKeys.LabelFailedSetTorqueOffsetKey];
                }

                return result;
            }
        }

        #endregion        
    }
}
