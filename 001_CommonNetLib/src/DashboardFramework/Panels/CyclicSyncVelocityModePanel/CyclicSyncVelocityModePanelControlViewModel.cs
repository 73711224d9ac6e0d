/*
 * Works out which buttons of the cyclic sync velocity mode panel are enabled or checked, from the
 * axis communication status, the CiA 402 device state and operation mode, a digital quick-stop
 * input and whether an analog input drives the velocity. Events from the axis proxy, the status
 * manager, the analog input handler and the inherited UpdateControlButtonsState event all end in
 * UpdateControlButtons. It moves to the dispatcher thread, fills each Unknown argument from the
 * current proxy value, refreshes the analog-input flag and then sets every button. The
 * apply-velocity and apply-zero commands do not write to the device; they only raise
 * TargetVelocityApplied and ZeroVelocityApplied for subscribers.
 */
using System;

using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel
{
    public sealed class CyclicSyncVelocityModePanelControlViewModel : ModePanelControlViewModel
    {
        /// <summary>
        /// Supplies the analog-input flag, and its Changed event triggers a button refresh. The
        /// constructor subscribes to it without a null check, so a null handler fails there, even
        /// though RefreshAnalogInputConfiguration tests for null.
        /// </summary>
        private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;

        private bool _isEnabledButtonApplyVelocity;
        private bool _isEnabledButtonApplyZero;


        public CyclicSyncVelocityModePanelControlViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager, AnalogInputConfigurationHandler analogInputConfigurationHandler) : base(axisProxy, statusManager, connectionManager, "CyclicSyncVelocityModePanelControl")
        {
            _analogInputConfigurationHandler = analogInputConfigurationHandler;
            _analogInputConfigurationHandler.Changed += OnAnalogInputConfigurationChanged;

            // Subscribing before the first button update means a state change that arrives after
            // InitControls reads the proxies is still handled.
            RegisterForEvents();
            
            InitControls();
            
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        /// <summary>
        /// Stays false until a refresh succeeds, and keeps its last value when a later refresh
        /// fails. When true it disables both apply buttons.
        /// </summary>
        private bool IsVelocityControlledByAnalogInput
        { 
            get;
            set;
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change, so the
        /// view re-reads it after each button update.
        /// </summary>
        public bool IsEnabledButtonApplyVelocity
        {
            get { return _isEnabledButtonApplyVelocity; }
            set
            {
                _isEnabledButtonApplyVelocity = value;
                OnPropertyChanged("IsEnabledButtonApplyVelocity");
            }
        }

        public bool IsEnabledButtonApplyZero
        {
            get { return _isEnabledButtonApplyZero; }
            set
            {
                _isEnabledButtonApplyZero = value;
                OnPropertyChanged("IsEnabledButtonApplyZero");
            }
        }

        private ICommand _buttonEnableDisableClickedCommand;
        public ICommand ButtonClickedEnableDisable
        {
            get
            {
                // The command is created on first access and then cached. Its can-execute check
                // always returns true, so the enabled state comes only from the bound IsEnabled
                // properties.
                return _buttonEnableDisableClickedCommand ?? (_buttonEnableDisableClickedCommand = new DelegateCommand(OnButtonEnableDisableClicked, () => true));
            }
        }


        private ICommand _buttonQuickStopClickedCommand;
        public ICommand ButtonClickedQuickStop
        {
            get
            {
                return _buttonQuickStopClickedCommand ?? (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked, () => true));
            }
        }

        private ICommand _buttonApplyVelocityClickedCommand;
        public ICommand ButtonClickedApplyVelocity
        {
            get
            {
                return _buttonApplyVelocityClickedCommand ?? (_buttonApplyVelocityClickedCommand = new DelegateCommand(OnApplyTargetVelocityExecuted, () => true));
            }
        }

        private ICommand _buttonApplyZeroClickedCommand;
        public ICommand ButtonClickedApplyZero
        {
            get
            {
                return _buttonApplyZeroClickedCommand ?? (_buttonApplyZeroClickedCommand = new DelegateCommand(OnApplyZeroExecuted, () => true));
            }
        }

        /// <summary>
        /// connect to this event if target velocity should be applied
        /// </summary>
        public event EventHandler TargetVelocityApplied;

        /// <summary>
        /// connect to this event if zero velocity should be applied
        /// </summary>
        public event EventHandler ZeroVelocityApplied;


        /// <summary>
        /// A null AxisProxy or StatusManager is skipped, so the panel then gets no change events
        /// from it.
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

            // Handles the inherited request to recompute the buttons, which runs a full update
            // with every value read from the proxies.
            UpdateControlButtonsState += OnUpdateControlButtonsState;
        }

        #region Init

        private void InitControls()
        {
            UpdateControlButtons();
        }

        /// <summary>
        /// Passing Unknown for all three values makes the private overload read each one from the
        /// proxies.
        /// </summary>
        protected override void UpdateControlButtons()
        {
            UpdateControlButtons(CommunicationStatus.Unknown, Cia402DeviceState.Unknown, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Each event handler passes only the value it received and leaves the others Unknown, so
        /// one call always works on a full set of current values.
        /// </summary>
        private void UpdateControlButtons(CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            bool isDigitalInputFunctionalitySupported = false;
            bool isDigitalInputCurrentStateActive = false;

            // Property setters raise change notifications for the bound view, so an update from a
            // proxy event thread is re-queued on the dispatcher. The caller returns at once,
            // before the buttons change.
            if (false == Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => { UpdateControlButtons(communicationStatus, deviceState, operationMode); }));
                return;
            }

            if (CommunicationStatus.Unknown == communicationStatus && AxisProxy != null)
            {
                // A missing AxisProxy or StatusManager is skipped, as in RegisterForEvents, and
                // the values it supplies stay Unknown.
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

            // Both flags start false and are filled by reference: the supported flag controls the
            // enable button and the active flag controls quick stop.
            GetDigitalInputFunctionalities(ref isDigitalInputFunctionalitySupported, ref isDigitalInputCurrentStateActive);

            // Runs before the apply-button updates, which read IsVelocityControlledByAnalogInput.
            // Its result is ignored here, so after a failure the previous flag is used.
            RefreshAnalogInputConfiguration();

            UpdateControlButtonEnable(isDigitalInputFunctionalitySupported, communicationStatus, deviceState);
            UpdateControlButtonQuickStop(isDigitalInputCurrentStateActive, communicationStatus, deviceState, operationMode);
            UpdateControlButtonApplyZero(communicationStatus, deviceState, operationMode);
            UpdateControlButtonApplyVelocity(communicationStatus, deviceState, operationMode);
        }

        /// <summary>
        /// Example: online, cyclic sync velocity mode, device Stopped gives enabled and checked;
        /// the same with device Enabled gives enabled and unchecked; any other mode gives disabled
        /// and unchecked.
        /// </summary>
        private void UpdateControlButtonQuickStop(bool quickStop, CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            // Here the checked state is left as it was; only the enabled flag is cleared.
            if (quickStop)
            {//device is already in quick stop state by the digital input,
             //so the control inside the application is disabled (user cannot change the state).
                IsEnabledButtonQuickStop = false;
                return;
            }

            if ((CommunicationStatus.Unknown == communicationStatus)
                   || (CommunicationStatus.Paused == communicationStatus)
                   || (CommunicationStatus.Offline == communicationStatus))
            {//device is not usable, so the control inside the application is disabled (user cannot change the state).
                IsEnabledButtonQuickStop = false;
                IsCheckedButtonQuickStop = false;
                return;
            }

            if (Cia402OperationMode.CyclicSyncVelocityMode == operationMode)
            {
                if (Cia402DeviceState.Enabled == deviceState)
                {
                    IsEnabledButtonQuickStop = true;
                    IsCheckedButtonQuickStop = false;
                    return;
                }
                if (Cia402DeviceState.Stopped == deviceState)
                {
                    IsEnabledButtonQuickStop = true;
                    IsCheckedButtonQuickStop = true;
                    return;
                }
            }

            // Any other operation mode, or a device state other than Enabled or Stopped, ends up
            // here.
            IsEnabledButtonQuickStop = false;
            IsCheckedButtonQuickStop = false;

        }

        /// <summary>
        /// Enabled only when the device is online (not Unknown, Paused or Offline), the velocity is
        /// not set by an analog input, the mode is cyclic sync velocity and the device is Enabled.
        /// For example, device Stopped in that mode gives false.
        /// </summary>
        private void UpdateControlButtonApplyZero(CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            if ((CommunicationStatus.Unknown == communicationStatus)
                    || (CommunicationStatus.Paused == communicationStatus)
                    || (CommunicationStatus.Offline == communicationStatus)
                    || IsVelocityControlledByAnalogInput)
            {//device is not usable, so the control inside the application is disabled (user cannot change the state).
                IsEnabledButtonApplyZero = false;
                return;
            }

            if (Cia402OperationMode.CyclicSyncVelocityMode == operationMode && Cia402DeviceState.Enabled == deviceState)
            {
                IsEnabledButtonApplyZero = true;
            }
            else
            {
                IsEnabledButtonApplyZero = false;
            }
        }

        /// <summary>
        /// Uses the same rule as the apply-zero button, so the two apply buttons are always enabled
        /// or disabled together.
        /// </summary>
        private void UpdateControlButtonApplyVelocity(CommunicationStatus communicationStatus, Cia402DeviceState deviceState, Cia402OperationMode operationMode)
        {
            if ((CommunicationStatus.Unknown == communicationStatus)
                    || (CommunicationStatus.Paused == communicationStatus)
                    || (CommunicationStatus.Offline == communicationStatus)
                    || IsVelocityControlledByAnalogInput)
            {//device is not usable, so the control inside the application is disabled (user cannot change the state).
                IsEnabledButtonApplyVelocity = false;
                return;
            }

            if (Cia402OperationMode.CyclicSyncVelocityMode == operationMode && Cia402DeviceState.Enabled == deviceState)
            {
                IsEnabledButtonApplyVelocity = true;
            }
            else
            {
                IsEnabledButtonApplyVelocity = false;
            }
        }

        /// <summary>
        /// Returns false when the handler is null or reports failure. The flag is written only on
        /// success.
        /// </summary>
        private bool RefreshAnalogInputConfiguration()
        {
            bool isSuccessfully = false;

            if (null != _analogInputConfigurationHandler)
            {
                bool isVelocityControlledByAnalogInput;

                isSuccessfully = _analogInputConfigurationHandler.IsVelocityControlledByAnalogInput(out isVelocityControlledByAnalogInput);

                if (isSuccessfully)
                {
                    IsVelocityControlledByAnalogInput = isVelocityControlledByAnalogInput;
                }
            }

            return isSuccessfully;
        }

        #endregion Init

        #region Events

        private void OnButtonEnableDisableClicked()
        {
            EnableDisableDevice();
        }

        /// <summary>
        /// The buttons are recomputed right after the quick stop, without waiting for the status
        /// manager to report the new device state.
        /// </summary>
        private void OnButtonQuickStopClicked()
        {
            QuickStopDevice();
            UpdateControlButtons();
        }

        /// <summary>
        /// make content visible
        /// "show" is in this case: the viewModel is usable, so the user inside the application is able
        /// to interact with the view and read and write data
        /// </summary>
        /// <returns>true is functionality was successful, otherwise false</returns>
        public override bool Show()
        {
            bool isSuccessful;

            // Each step runs only if the one before succeeded: base show, analog refresh, then the
            // button update. The first failure is returned as false.
            isSuccessful = base.Show();

            if (isSuccessful)
            {
                isSuccessful = RefreshAnalogInputConfiguration();
            }

            if (isSuccessful)
            {
                UpdateControlButtons();
            }
            
            return isSuccessful;
        }

        /// <summary>
        /// Only the new communication status is passed; device state and operation mode stay
        /// Unknown and are read from the status manager.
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

        private void OnApplyTargetVelocityExecuted()
        {
            // With no subscriber the null-conditional call does nothing, so the command has no
            // effect.
            TargetVelocityApplied?.Invoke(this, EventArgs.Empty);
        }

        private void OnApplyZeroExecuted()
        {
            ZeroVelocityApplied?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The buttons are recomputed only when the configuration could be read; after a failure
        /// they keep their previous state.
        /// </summary>
        private void OnAnalogInputConfigurationChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            if (RefreshAnalogInputConfiguration())
            {
                UpdateControlButtons();
            }
        }

        private void OnUpdateControlButtonsState(object sender, EventArgs e)
        {
            UpdateControlButtons();
        }

        #endregion Events
    }
}
