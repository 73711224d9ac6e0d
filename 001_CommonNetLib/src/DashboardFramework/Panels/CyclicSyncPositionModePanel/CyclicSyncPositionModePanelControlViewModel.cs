using System;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel
{
    /// <summary>
    /// ViewModel for <see cref="CyclicSyncPositionModePanelControl"/>.
    /// </summary>
    public sealed class CyclicSyncPositionModePanelControlViewModel : ModePanelControlViewModel
    {
        #region private members
        private bool _isEnabledButtonApplyPosition;
        private bool _isEnabledButtonApplyZero;
        private ICommand _buttonEnableDisableClickedCommand;
        private ICommand _buttonQuickStopClickedCommand;
        private ICommand _buttonApplyPositionClickedCommand;
        private ICommand _buttonApplyZeroClickedCommand;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Default constructor for a new instance of <see cref="CyclicSyncPositionModePanelControlViewModel"/> class.
        /// </summary>
        /// <param name="axisProxy">Axis proxy</param>
        /// <param name="statusManager">CiA 402 status manager</param>
        /// <param name="connectionManager">Parameter view connection manager</param>
        public CyclicSyncPositionModePanelControlViewModel(AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager)
            : base(axisProxy, statusManager, connectionManager, "CyclicSyncPositionModePanelControl")
        {
            // Events are subscribed before the first update, so a state change raised during
            // initialisation is still handled. The extra update from such a change is harmless.
            RegisterForEvents();
            InitControls();
            // We just want to see what's inside so we leave control in its maximized mode
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }
        #endregion

        #region public members
        /// <summary>
        /// Gets or sets the state of the apply target position button.
        /// </summary>
        public bool IsEnabledButtonApplyPosition
        {
            get { return _isEnabledButtonApplyPosition; }
            set
            {
                _isEnabledButtonApplyPosition = value;
                // Change notification is raised on every set, even when the value is unchanged.
                // The updates here run on the UI thread, so bindings are refreshed there.
                OnPropertyChanged("IsEnabledButtonApplyPosition");
            }
        }

        /// <summary>
        /// Gets or sets the state of the apply zero button.
        /// </summary>
        public bool IsEnabledButtonApplyZero
        {
            get { return _isEnabledButtonApplyZero; }
            set
            {
                _isEnabledButtonApplyZero = value;
                OnPropertyChanged("IsEnabledButtonApplyZero");
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> triggered for button "ButtonEnableDisable" clicked event.
        /// </summary>
        public ICommand ButtonClickedEnableDisable
        {
            get
            {
                // The command is created lazily on first access and then cached, so bindings
                // always get the same instance. Its can-execute is always true, and availability
                // is controlled through the IsEnabled properties instead.
                return _buttonEnableDisableClickedCommand ?? (_buttonEnableDisableClickedCommand =
                    new DelegateCommand(OnButtonEnableDisableClicked, () => true));
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> triggered for button "ButtonQuickStop" clicked event.
        /// </summary>
        public ICommand ButtonClickedQuickStop
        {
            get
            {
                return _buttonQuickStopClickedCommand ?? (_buttonQuickStopClickedCommand =
                    new DelegateCommand(OnButtonQuickStopClicked, () => true));
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> triggered for button "ButtonApplyPosition" clicked event.
        /// </summary>
        public ICommand ButtonClickedApplyPosition
        {
            get
            {
                // Executing only raises TargetPositionApplied. Reading and writing the actual
                // target value is left to the subscribers.
                return _buttonApplyPositionClickedCommand ?? (_buttonApplyPositionClickedCommand =
                    new DelegateCommand(OnApplyTargetPositionExecuted, () => true));
            }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> triggered for button "ButtonApplyZero" clicked event.
        /// </summary>
        public ICommand ButtonClickedApplyZero
        {
            get
            {
                return _buttonApplyZeroClickedCommand ?? (_buttonApplyZeroClickedCommand =
                    new DelegateCommand(OnApplyZeroPositionExecuted, () => true));
            }
        }

        /// <summary>
        /// Occurs when the apply target position button is clicked.
        /// </summary>
        public event EventHandler TargetPositionApplied;

        /// <summary>
        /// Occurs when the apply zero position button is clicked.
        /// </summary>
        public event EventHandler ZeroPositionApplied;
        #endregion

        #region non-public members
        /// <summary>
        /// This method registers the events.
        /// </summary>
        private void RegisterForEvents()
        {
            // Either proxy may be null, so subscriptions are skipped for a missing one.
            // UpdateControlButtons skips a missing proxy and keeps Unknown for the values it supplies.
            if (AxisProxy != null)
            {
                AxisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            }
            if (StatusManager != null)
            {
                StatusManager.Cia402DeviceStateChanged += OnCia402DeviceStateChanged;
                StatusManager.Cia402OperationModeChanged += OnOperationModeChanged;
            }
            // UpdateControlButtonsState is a base-class event. Handling it lets the base class
            // force a full refresh that resolves every value from the proxies.
            UpdateControlButtonsState += OnUpdateControlButtonsState;
        }

        /// <summary>
        /// Initialize the controls.
        /// </summary>
        private void InitControls()
        {
            UpdateControlButtons();
        }

        /// <summary>
        /// Updates the control buttons.
        /// </summary>
        protected override void UpdateControlButtons()
        {
            // Passing Unknown for all three values makes the worker read the current communication
            // status, device state and operation mode from the proxies.
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown,
                Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Updates the control buttons.
        /// </summary>
        /// <param name="communicationStatus">The communication state.</param>
        /// <param name="deviceState">State of the device.</param>
        /// <param name="operationMode">The operation mode.</param>
        private void UpdateControlButtons(CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            // Both flags start as false and are only changed by the call below. If that call
            // leaves them alone, quick stop is treated as inactive and the enable button is not
            // blocked by STO.
            var quickStopValue = false;
            var digitalInputStoState = false;
            // Execute in main UI thread
            if (Dispatcher.CheckAccess())
            {
                // We need property values
                communicationStatus = communicationStatus == CommunicationStatus.Unknown && AxisProxy != null
                    ? AxisProxy.CommunicationStatus
                    : communicationStatus;
                deviceState = deviceState == Cia402DeviceState.Unknown && StatusManager != null
                    ? StatusManager.Cia402DeviceState
                    : deviceState;
                operationMode = operationMode == Cia402OperationMode.Unknown && StatusManager != null
                    ? StatusManager.Cia402OperationMode
                    : operationMode;
                // This must run before the enable and quick-stop updates, because they consume the
                // two flags it fills.
                GetDigitalInputFunctionalities(ref digitalInputStoState, ref quickStopValue);
                UpdateControlButtonEnable(digitalInputStoState, communicationStatus, deviceState);
                UpdateControlButtonQuickStop(quickStopValue, communicationStatus, deviceState, operationMode);
                UpdateControlButtonApplyPosition(communicationStatus, deviceState, operationMode);
                UpdateControlButtonApplyZero(communicationStatus, operationMode, deviceState);
            }
            else
            {
                // Calls from other threads are queued to the dispatcher and re-enter this method
                // on the UI thread. The arguments go along as given, so any Unknown is only
                // resolved later on the UI thread, from the proxy values current at that time.
                Dispatcher.BeginInvoke(new Action(() => UpdateControlButtons(communicationStatus, deviceState,
                    operationMode)));
            }
        }

        /// <summary>
        /// Updates the state of the control button "IsCheckedButtonQuickStop".
        /// </summary>
        /// <param name="quickStop">if set to <c>true</c> [quick stop].</param>
        /// <param name="communicationStatus">The communication state.</param>
        /// <param name="deviceState">State of the device.</param>
        /// <param name="operationMode">The operation mode.</param>
        private void UpdateControlButtonQuickStop(bool quickStop, CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            // An active quick-stop input disables the button but leaves its checked state as it
            // was, so the toggle keeps showing the last known state. All other branches set both
            // properties.
            if (quickStop)
            {
                IsEnabledButtonQuickStop = false;
            }
            else
            {
                // Unknown, Paused and Offline are all treated as having no link. Any other
                // communication status counts as online.
                if (CommunicationStatus.Unknown == communicationStatus ||
                    CommunicationStatus.Paused == communicationStatus ||
                    CommunicationStatus.Offline == communicationStatus)
                {
                    IsEnabledButtonQuickStop = false;
                    IsCheckedButtonQuickStop = false;
                }
                else
                {
                    if (Cia402OperationMode.CyclicSyncPositionMode == operationMode)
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
            }
        }

        /// <summary>
        /// Updates the state of the control button "IsEnabledButtonApplyPosition".
        /// </summary>
        /// <param name="communicationStatus">The communication state.</param>
        /// <param name="deviceState">State of the device.</param>
        /// <param name="operationMode">The operation mode.</param>
        private void UpdateControlButtonApplyPosition(CommunicationStatus communicationStatus,
            Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabledButtonApplyPosition = false;
            }
            else
            {
                // Applying a position is only offered while the axis is online, in cyclic
                // synchronous position mode and Enabled. Stopped, the quick-stop state, does not
                // qualify, unlike for the quick-stop button.
                if (Cia402OperationMode.CyclicSyncPositionMode == operationMode &&
                    Cia402DeviceState.Enabled == deviceState)
                {
                    IsEnabledButtonApplyPosition = true;
                }
                else
                {
                    IsEnabledButtonApplyPosition = false;
                }
            }
        }

        /// <summary>
        /// Updates the state of the control button "IsEnabledButtonApplyZero".
        /// </summary>
        /// <param name="communicationStatus">The communication state.</param>
        /// <param name="operationMode">The operation mode.</param>
        /// <param name="deviceState">State of the device.</param>
        private void UpdateControlButtonApplyZero(CommunicationStatus communicationStatus,
            Cia402OperationMode operationMode, Cia402DeviceState deviceState)
        {
            if (CommunicationStatus.Unknown == communicationStatus ||
                CommunicationStatus.Paused == communicationStatus ||
                CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabledButtonApplyZero = false;
            }
            else
            {
                // Apply zero uses the same rule as apply position. Keep the two methods in step if
                // either rule changes.
                if (Cia402OperationMode.CyclicSyncPositionMode == operationMode &&
                    Cia402DeviceState.Enabled == deviceState)
                {
                    IsEnabledButtonApplyZero = true;
                }
                else
                {
                    IsEnabledButtonApplyZero = false;
                }
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Event handler for when the enable disable button is clicked.
        /// </summary>
        private void OnButtonEnableDisableClicked()
        {
            // No explicit refresh is done here. The buttons follow once the device-state change
            // event arrives.
            EnableDisableDevice();
        }

        /// <summary>
        /// Event handler for when the quick stop button is clicked.
        /// </summary>
        private void OnButtonQuickStopClicked()
        {
            // The quick stop is followed by an immediate refresh rather than waiting for the
            // device-state event. Values read right after the call may still be the old state
            // until that event arrives.
            QuickStopDevice();
            UpdateControlButtons();
        }
        #endregion

        #region overwritten
        /// <summary>
        /// Override this function in your implementation of the user control for updating control - like showing,
        /// hiding or enable and disable buttons - because of the visibility has changed.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();
            // Buttons are only refreshed when the base class actually showed the panel. Events
            // that arrive while it is hidden still update the properties.
            if (result)
            {
                UpdateControlButtons();
            }
            return result;
        }
        #endregion

        #region events
        /// <summary>
        /// Event handler for status changed event of the axis proxy object.
        /// </summary>
        /// <param name="sender">The <see cref="AxisProxy"/> that raised this event.</param>
        /// <param name="args">The CommunicationStatusChangedEventArgs containing the event data.</param>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // Only the new communication status is known here. Device state and operation mode are
            // filled in from the status manager.
            UpdateControlButtons(args.NewStatus, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// This is the event handler for status changed event of the status manager.
        /// </summary>
        /// <param name="sender">The '<see cref="AxisStatusManagerProxy"/>' that raised this event.</param>
        /// <param name="args">The CiA402DeviceStateChangedEventArgs containing the event data.</param>
        private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, args.NewDeviceState, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Called when the operation mode has changed.
        /// </summary>
        /// <param name="sender">The '<see cref="AxisStatusManagerProxy"/>' that raised this event.</param>
        /// <param name="args">The Cia402OperationModeChangedEventArgs containing the event data.</param>
        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, args.NewOperationMode);
        }

        /// <summary>
        /// This method fire the event for Apply Target Position button is clicked.
        /// </summary>
        private void OnApplyTargetPositionExecuted()
        {
            // With no subscribers a click does nothing. The handler is read twice, so an
            // unsubscribe from another thread between the check and the call is not guarded
            // against.
            if (null != TargetPositionApplied)
            {
                TargetPositionApplied(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This method fire the event for Apply Zero Position button is clicked.
        /// </summary>
        private void OnApplyZeroPositionExecuted()
        {
            // As with the target position, a click only raises ZeroPositionApplied when there are
            // subscribers.
            if (null != ZeroPositionApplied)
            {
                ZeroPositionApplied(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the UpdateControlButtonEvent event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnUpdateControlButtonsState(object sender, EventArgs e)
        {
            UpdateControlButtons();
        }
        #endregion
    }
}
