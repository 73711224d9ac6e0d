/*
 * Drives a dashboard panel that shows the drive's active CiA 402 operation mode and offers a
 * command that switches the axis into profile velocity mode. Initializing in maximized mode
 * connects the modes-of-operation-display parameter, binds it to a read-only edit view model and
 * subscribes to its Changed event. Show starts low-priority polling, works out the enabled state
 * from the axis communication status and listens for status changes. Hide stops polling and
 * removes that listener. Release in maximized mode unbinds and disconnects the parameter, so the
 * expected order is Initialize, Show or Hide, then Release.
 */
using System;
using System.Windows;
using System.Windows.Input;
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

namespace CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel
{
    public sealed class ProfileVelocityModePanelOperationModeViewModel : UiElementViewModel
    {
        #region Attributes

        /// <summary>
        /// Supplies axis info, communication status and the get and set operation mode calls; Show,
        /// Hide and the click handler use it without a null check, so they expect a non-null proxy.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// When null, no parameter is connected, so Initialize in maximized mode returns false and
        /// Release disconnects nothing.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Created on first access of ButtonClickedActivateMode and reused after that.
        /// </summary>
        private ICommand _buttonActivateModeClickedCommand;

        private ParameterEditViewModel _activeOperationModeViewModel;
        /// <summary>
        /// Backing value of ControlsEnabled, which is true unless the last communication status was
        /// Unknown, Offline or Paused.
        /// </summary>
        private bool _controlsEnabled;
        /// <summary>
        /// Holds whether the drive was last seen in profile velocity mode, or whether the last
        /// switch request succeeded; OperationMode returns a derived value, not this field.
        /// </summary>
        private bool _operationMode;
        
        /// <summary>
        /// Null until ConnectParameter succeeds and again after Release;
        /// AutoUpdateOperationModeDisplay returns false while it is null.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;

        #endregion
        #region Constructors

        public ProfileVelocityModePanelOperationModeViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("ProfileVelocityModePanelOperationMode")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion
        #region Properties

        private IAxisInfo AxisInfo
        {
            get
            {
                return _axisProxy?.AxisInfo;
            }
        }

        /// <summary>
        /// The can-execute delegate always returns true, so the command never disables itself.
        /// </summary>
        public ICommand ButtonClickedActivateMode
        {
            get
            {
                return _buttonActivateModeClickedCommand ?? (_buttonActivateModeClickedCommand = new DelegateCommand(OnButtonActivateModeClicked, () => true));
            }
        }

        #endregion
        #region Controls

        /// <summary>
        /// Shows "Unknown" as left-aligned, read-only text with no label or spinner until the
        /// connected parameter supplies a value.
        /// </summary>
        private void InitControls()
        {
            ActiveOperationModeViewModel.ShowLabel = false;
            ActiveOperationModeViewModel.IsSpinnerVisible = false;
            ActiveOperationModeViewModel.IsReadOnly = true;
            ActiveOperationModeViewModel.TextAlignment = "Left";
            ActiveOperationModeViewModel.StringValue = Cia402OperationMode.Unknown.ToString();
        }

        private void OnButtonActivateModeClicked()
        {
            // If reading the current mode fails, nothing is sent. A switch is requested only when
            // the drive is not already in profile velocity mode. Storing the result of
            // SetOperationMode in OperationMode means a successful switch makes the getter return
            // false.
            Cia402OperationMode operationMode = Cia402OperationMode.Unknown;
            if (_axisProxy.GetOperationMode(ref operationMode))
            {
                if (Cia402OperationMode.ProfileVelocityMode != operationMode)
                {
                    OperationMode = _axisProxy.SetOperationMode(Cia402OperationMode.ProfileVelocityMode);
                }
            }
        }

        public ParameterEditViewModel ActiveOperationModeViewModel
        {
            get { return _activeOperationModeViewModel ?? (_activeOperationModeViewModel = new ParameterEditViewModel()); }
        }

        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                // Also raised for OperationMode because its getter depends on ControlsEnabled.
                OnPropertyChanged("OperationMode");
            }
        }

        public bool OperationMode
        {
            // Returns true only when controls are enabled and the drive is not in profile velocity
            // mode. For example, enabled with the drive in mode 3 gives false; enabled with
            // another mode gives true; Offline gives false whatever the mode.
            get
            {
                if (ControlsEnabled && !_operationMode)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                _operationMode = value;
                OnPropertyChanged("OperationMode");
            }
        }

        #endregion
        #region Main

        /// <summary>
        /// Only maximized mode connects the parameter. A failed connection skips base.Initialize
        /// and returns false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retVal = true;
            if (UiElementInitializeMode.Maximized == mode)
            {
                retVal = InitOperationModeDisplayConnection();
            }
            if (retVal)
            {
                retVal = base.Initialize(source, mode);
            }
            return retVal;
        }

        /// <summary>
        /// ConnectParameter fills the field through its out argument. After a successful connect,
        /// the parameter is read through the cache, and each Changed event feeds InitOperationMode
        /// so the enabled state tracks the live mode.
        /// </summary>
        private bool InitOperationModeDisplayConnection()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            bool retVal = false;
            if (_connectionManager != null)
            {
                retVal = _connectionManager.ConnectParameter(dcsCanOpenDrive.ModesOfOperationDisplay.Index, dcsCanOpenDrive.ModesOfOperationDisplay.SubIndex, out _operationModeDisplayConnection);
            }
            if (retVal)
            {
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;
                ActiveOperationModeViewModel.InitModel(_operationModeDisplayConnection);
            }
            return retVal;
        }

        private void InitOperationMode()
        {
            InitOperationMode(_operationModeDisplayConnection);
        }

        private void InitOperationMode(IParameterModel parameter)
        {
            long converted = 0;
            string stringValue = string.Empty;
            if (parameter != null)
            {
                // GetValue fills converted. A null parameter leaves _operationMode unchanged.
                parameter.GetValue<long>(ref converted, ref stringValue);

                // 3 is the CiA 402 value of profile velocity mode
                OperationMode = (int)converted == 3;
            }
        }

        private void InitControlsState()
        {
            InitControlsState(_axisProxy.CommunicationStatus);
        }

        private void InitControlsState(CommunicationStatus communicationStatus)
        {
            // Unknown, Offline and Paused disable the controls; any other status enables them.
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

        #endregion
        #region Import and Export

        #endregion
        #region Events

        public override bool Show()
        {
            // Polling starts before the state is derived, and the state is read only if both
            // base.Show and polling succeed. The status listener is attached whatever the result,
            // and Hide removes it the same way.
            bool retVal = base.Show();

            if (retVal)
            {
                retVal = AutoUpdateOperationModeDisplay(true);
            }
            if (retVal)
            {
                InitControlsState();
                InitOperationMode();
            }

            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            return retVal;
        }

        public override bool Hide()
        {
            bool retVal = base.Hide();

            if (retVal)
            {
                retVal = AutoUpdateOperationModeDisplay(false);
            }

            _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;
            return retVal;
        }

        private bool AutoUpdateOperationModeDisplay(bool show)
        {
            bool retVal = false;
            if (_operationModeDisplayConnection != null)
            {
                if (show)
                {
                    // The view model's data is initialized before polling begins.
                    ActiveOperationModeViewModel.InitModelData();
                    retVal = _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    retVal = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }
            return retVal;
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // Both the enabled flag and the mode flag are recomputed, so OperationMode reflects
            // the new status together with the last known mode.
            InitControlsState(args.NewStatus);
            InitOperationMode();
        }

        private void OnOperationModeDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            InitOperationMode(args.Parameter);
        }

        #endregion

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // The connection exists only in maximized mode, so it is released only for that mode.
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
            // The connection is disconnected only after the view model gives up the model. If
            // ReleaseModel returns false, the connection stays and the field is not cleared.
            if ((_operationModeDisplayConnection != null) && ActiveOperationModeViewModel.ReleaseModel(_operationModeDisplayConnection))
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }
        }
    }
}
