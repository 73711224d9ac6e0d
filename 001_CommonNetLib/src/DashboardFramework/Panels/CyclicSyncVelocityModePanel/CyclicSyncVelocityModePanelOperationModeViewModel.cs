/*
 * Drives a dashboard panel that shows the axis's current operation mode and lets the user switch
 * the drive into cyclic synchronous velocity mode. When initialized in maximized mode, it connects
 * the drive's mode display parameter through the connection manager and binds it to a read-only
 * ParameterEditViewModel. Show starts low-priority auto update of that parameter and Hide stops
 * it. Changes of the displayed mode and of the axis communication status update _operationMode and
 * ControlsEnabled, which together decide the OperationMode flag. The expected order is Initialize,
 * then Show or Hide, then Release, which disconnects the parameter.
 */
using System;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.StatusManager.Events;


namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel
{
    public sealed class CyclicSyncVelocityModePanelOperationModeViewModel : UiElementViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        private ICommand _buttonActivateModeClickedCommand;
        private ParameterEditViewModel _activeOperationModeViewModel;
        private bool _controlsEnabled;
        private bool _operationMode;
        /// <summary>
        /// Set only by InitOperationModeDisplayConnection and cleared on release; while null, auto
        /// update start and stop both report failure.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;

        public CyclicSyncVelocityModePanelOperationModeViewModel(AxisProxy axisProxy,
                                                                 ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncVelocityModePanelOperationMode")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        public ICommand ButtonClickedActivateMode
        {
            get {
                // Created lazily once, and the command can always execute, so any gating must come
                // from the view's binding to OperationMode.
                return _buttonActivateModeClickedCommand ??
                       (_buttonActivateModeClickedCommand = new DelegateCommand(OnButtonActivateModeClicked, () => true));
            }
        }

        private IAxisInfo AxisInfo
        {
            // Null when no axis proxy was supplied.
            get { return (_axisProxy != null) ? _axisProxy.AxisInfo : null; }
        }

        private void InitControls()
        {
            // Configures the mode display as a bare, left-aligned, read-only text field that shows
            // Unknown until a parameter is bound to it.
            ActiveOperationModeViewModel.ShowLabel = false;
            ActiveOperationModeViewModel.IsSpinnerVisible = false;
            ActiveOperationModeViewModel.IsReadOnly = true;
            ActiveOperationModeViewModel.TextAlignment = "Left";
            ActiveOperationModeViewModel.StringValue = Cia402OperationMode.Unknown.ToString();
        }

        private void OnButtonActivateModeClicked()
        {
            var operationMode = Cia402OperationMode.Unknown;

            // Writes the mode only if the current mode could be read and is not already the target
            // mode, so a failed read or a repeated click issues no write.
            if (_axisProxy.GetOperationMode(ref operationMode) && operationMode != Cia402OperationMode.CyclicSyncVelocityMode)
            {
                // Stores the write result, so after a successful switch _operationMode becomes
                // true and the OperationMode getter returns false.
                OperationMode = _axisProxy.SetOperationMode(Cia402OperationMode.CyclicSyncVelocityMode);
            }
        }

        public ParameterEditViewModel ActiveOperationModeViewModel
        {
            get { return _activeOperationModeViewModel ?? (_activeOperationModeViewModel = new ParameterEditViewModel()); }
        }

        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set {
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                // OperationMode is derived from ControlsEnabled, so its change is raised here as
                // well.
                OnPropertyChanged("OperationMode");
            }
        }

        public bool OperationMode
        {
            get {
                // Returns true only when communication allows control and the target mode is not
                // active: enabled with _operationMode false gives true, and any other combination
                // gives false.
                if (ControlsEnabled && !_operationMode)
                {
                    return true;
                }

                return false;
            }
            set {
                _operationMode = value;
                OnPropertyChanged("OperationMode");
            }
        }

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var success = true;

            // The parameter connection is made only for the maximized view; if it fails, base
            // initialization is skipped and false is returned.
            if (UiElementInitializeMode.Maximized == mode)
            {
                success = InitOperationModeDisplayConnection();
            }

            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        private bool InitOperationModeDisplayConnection()
        {
            var dru = AxisInfo.DcsCanOpenDrive;
            var success = false;

            if (_connectionManager != null)
            {
                // Connects by the index and subindex of the drive's mode display object, and the
                // connection is returned through the out field.
                success = _connectionManager.ConnectParameter(dru.ModesOfOperationDisplay.Index, dru.ModesOfOperationDisplay.SubIndex, out _operationModeDisplayConnection);
            }

            if (success)
            {
                // Cache read access plus the Changed handler keep the displayed mode and
                // _operationMode current without explicit reads.
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;
                ActiveOperationModeViewModel.InitModel(_operationModeDisplayConnection);
            }

            return success;
        }

        private void InitOperationMode()
        {
            InitOperationMode(_operationModeDisplayConnection);
        }

        private void InitOperationMode(IParameterModel parameter)
        {
            long operationMode = 0;
            var textString = string.Empty;

            if (parameter != null)
            {
                parameter.GetValue(ref operationMode, ref textString);
                // Example: a reported value of 9 sets _operationMode true and a value of 8 sets it
                // false; a null parameter leaves the state unchanged.
                OperationMode = ((int)operationMode == 0x09);
            }
        }

        private void InitControlsState()
        {
            InitControlsState(_axisProxy.CommunicationStatus);
        }

        private void InitControlsState(CommunicationStatus communicationStatus)
        {
            // Unknown, Offline and Paused disable the controls, and every other status enables
            // them.
            if ((CommunicationStatus.Unknown == communicationStatus) ||
                (CommunicationStatus.Offline == communicationStatus) ||
                (CommunicationStatus.Paused == communicationStatus))
            {
                ControlsEnabled = false;
            }
            else
            {
                ControlsEnabled = true;
            }
        }

        public override bool Show()
        {
            var success = base.Show();

            if (success)
            {
                // Initial state is read only after auto update starts, so the displayed value and
                // the flags start from fresh parameter data.
                success = AutoUpdateOperationModeDisplay(true);
            }

            if (success)
            {
                InitControlsState();
                InitOperationMode();
            }

            // The handler is attached even when showing failed, and Hide detaches it in the same
            // way.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;

            return success;
        }

        public override bool Hide()
        {
            var success = base.Hide();

            if (success)
            {
                success = AutoUpdateOperationModeDisplay(false);
            }

            _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;

            return success;
        }

        private bool AutoUpdateOperationModeDisplay(bool show)
        {
            var success = false;

            if (_operationModeDisplayConnection != null)
            {
                if (show)
                {
                    // Reloads the bound view model's data before updates resume.
                    ActiveOperationModeViewModel.InitModelData();
                    success = _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    success = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            InitControlsState(args.NewStatus);
            // Re-reads the mode from the stored connection because ControlsEnabled alone does not
            // refresh _operationMode.
            InitOperationMode();
        }

        private void OnOperationModeDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            InitOperationMode(args.Parameter);
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                // Mirrors Initialize: only the maximized view owns the parameter connection.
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
            // The parameter is disconnected and the field cleared only when the view model
            // released its model; otherwise the connection stays in place.
            if (_operationModeDisplayConnection != null && ActiveOperationModeViewModel.ReleaseModel(_operationModeDisplayConnection))
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }            
        }
    }
}
