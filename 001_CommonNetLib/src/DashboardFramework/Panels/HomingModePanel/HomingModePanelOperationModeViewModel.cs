/*
 * Presents the drive's active CiA 402 operation mode as a read-only text field and offers a
 * command that switches the axis into homing mode. Initialize, in Maximized mode only, connects
 * the ModesOfOperationDisplay parameter through the connection manager and hooks its Changed
 * event. Show then starts low-priority auto-update and derives the enabled state from the
 * communication status and the current mode. Hide stops the updates, and Release disconnects the
 * parameter. Show depends on Initialize having connected the parameter first; without that
 * connection it returns false.
 */
using System;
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

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// Defines the (flyweight) operation mode subview model.
    /// </summary>
    public sealed class HomingModePanelOperationModeViewModel : UiElementViewModel
    {
        /// <summary>
        /// Axis used to read and set the operation mode and to observe communication status; it is
        /// dereferenced without null checks outside AxisInfo.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Created lazily on first access and then reused.
        /// </summary>
        private ICommand _buttonActivateModeClickedCommand;

        private ParameterEditViewModel _activeOperationModeViewModel;

        private bool _controlsEnabled;
        /// <summary>
        /// True when the drive reports homing mode. The OperationMode getter inverts this and gates
        /// it with ControlsEnabled.
        /// </summary>
        private bool _operationMode;

        /// <summary>
        /// Assigned by InitOperationModeDisplayConnection through an out parameter and set back to
        /// null once released.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;
        /// <summary>
        /// Initializes a new instance of the <see cref="HomingModePanelOperationModeViewModel"/> class.
        /// </summary>
        public HomingModePanelOperationModeViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager) : base("HomingModePanelOperationMode")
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

        /// <summary>
        /// Gets the button clicked activateMode command.
        /// </summary>
        public ICommand ButtonClickedActivateMode
        {
            get
            {
                // The can-execute delegate always returns true; whether activation is allowed is
                // exposed separately through OperationMode.
                return _buttonActivateModeClickedCommand ?? (_buttonActivateModeClickedCommand = new DelegateCommand(OnButtonActivateModeClicked, () => true));
            }
        }

        private void InitControls()
        {
            // Configures a label-less, spinner-less, read-only left-aligned display that shows
            // Unknown until the connected parameter supplies a value.
            ActiveOperationModeViewModel.ShowLabel = false;
            ActiveOperationModeViewModel.IsSpinnerVisible = false;
            ActiveOperationModeViewModel.IsReadOnly = true;
            ActiveOperationModeViewModel.TextAlignment = "Left";
            ActiveOperationModeViewModel.StringValue = Cia402OperationMode.Unknown.ToString();
        }

        private void OnButtonActivateModeClicked()
        {
            var currentMode = Cia402OperationMode.Unknown;
            // A mode change is requested only if reading the current mode succeeds and it is not
            // already homing; a failed read does nothing. A successful set stores true, so the
            // getter then yields false until the display parameter recomputes the state.
            if (_axisProxy.GetOperationMode(ref currentMode) && currentMode != Cia402OperationMode.HomingMode)
            {
                OperationMode = _axisProxy.SetOperationMode(Cia402OperationMode.HomingMode);
            }
        }

        /// <summary>
        /// Gets the active operation mode view model.
        /// </summary>
        public ParameterEditViewModel ActiveOperationModeViewModel
        {
            get { return _activeOperationModeViewModel ?? (_activeOperationModeViewModel = new ParameterEditViewModel()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the controls enabled.
        /// </summary>
        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                // OperationMode is raised as well because its getter depends on ControlsEnabled.
                OnPropertyChanged("OperationMode");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the homing mode can be activated;
        /// the getter yields <c>true</c> only while the controls are enabled and the homing mode is not active.
        /// </summary>
        public bool OperationMode
        {
            // With controls enabled and homing inactive this yields true. With homing active, or
            // controls disabled, it yields false.
            get { return ControlsEnabled ? !_operationMode : 
                                        false;}
            set
            {
                _operationMode = value;
                OnPropertyChanged("OperationMode");
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="mode">The mode.</param>
        /// <returns><c>true</c> if operation mode successfully executed;
        /// <c>false</c> otherwise.</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;
            // The parameter is connected only for the Maximized mode; other modes go straight to
            // the base initialization.
            if (UiElementInitializeMode.Maximized == mode )
            {
                result = InitOperationModeDisplayConnection();
            }

            if (result)
            {
                // The base initialization runs only if the connection succeeded, so a failed
                // connection returns false without it.
                result = base.Initialize(source, mode);
            }

            return result;
        }

        private bool InitOperationModeDisplayConnection()
        {
            // The parameter's index and subindex come from the axis's CANopen drive dictionary.
            var dcs = AxisInfo.DcsCanOpenDrive;
            bool result = false;
            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(
                    dcs.ModesOfOperationDisplay.Index,
                    dcs.ModesOfOperationDisplay.SubIndex,
                    out _operationModeDisplayConnection);
            }

            if (result)
            {
                // Reads are served from the cache, and every change recomputes the homing state
                // through OnOperationModeDisplayChanged.
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;

                // Binds the display view model to the connection;
                // ReleaseOperationModeDisplayConnection must unbind it before disconnecting.
                ActiveOperationModeViewModel.InitModel(_operationModeDisplayConnection);
            }

            return result;
        }

        private void InitOperationMode()
        {
            InitOperationMode(_operationModeDisplayConnection);
        }

        private void InitOperationMode(IParameterModel parameter)
        {
            long value = 0;
            var valueString = string.Empty;
            if (parameter != null)
            {
                // If parameter is null, the existing state is left untouched.
                parameter.GetValue(ref value, ref valueString);
                // The raw value is cast to the enum, and only an exact HomingMode match counts as
                // active.
                OperationMode = (Cia402OperationMode) value == Cia402OperationMode.HomingMode;
            }
        }

        private void InitControlsState()
        {
            InitControlsState(_axisProxy.CommunicationStatus);
        }

        private void InitControlsState(CommunicationStatus communicationStatus)
        {
            // Unknown, Offline and Paused disable the controls. Every other status enables
            // them.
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

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();

            if (result)
            {
                // This returns false when no connection exists, for example after a non-Maximized
                // Initialize, which also skips the state refresh below.
                result = AutoUpdateOperationModeDisplay(true);
            }

            if (result)
            {
                // The controls state is set before the mode is read, so the OperationMode
                // notifications reflect both values.
                InitControlsState();
                InitOperationMode();
            }

            // A handler is added on every call, whatever the result, and Hide removes one. Calls
            // to Show and Hide must therefore be paired, or the handler runs more than once.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            return result;
        }
        /// <summary>
        /// Hides this instance.
        /// </summary>
        public override bool Hide()
        {
            bool result = base.Hide();

            if (result)
            {
                // Auto-update is stopped only if the base hide succeeded.
                result = AutoUpdateOperationModeDisplay(false);
            }

            _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;
            return result;
        }

        private bool AutoUpdateOperationModeDisplay(bool show)
        {
            bool result = false;
            if (_operationModeDisplayConnection != null)
            {
                if (show)
                {
                    // The display data is initialized before updates start, so the first refresh
                    // has a model to fill.
                    ActiveOperationModeViewModel.InitModelData();
                    result = _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    result = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // The new status is used directly instead of being re-read from the axis, and the mode
            // is then recomputed from the cached connection.
            InitControlsState(args.NewStatus);
            InitOperationMode();
        }

        private void OnOperationModeDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // Uses the parameter carried by the event rather than the stored connection.
            InitOperationMode(args.Parameter);
        }

        /// <summary>
        /// Releases this instance for a given area.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                // Only the Maximized mode connected the parameter, so only that mode disconnects
                // it.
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
            // The connection is dropped only if the display view model releases it; otherwise the
            // field keeps its reference.
            if (_operationModeDisplayConnection != null && ActiveOperationModeViewModel.ReleaseModel(_operationModeDisplayConnection))
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }
        }
    }
}
