/*
 * Backs a panel that shows the drive's current CiA 402 mode of operation in a read-only editor and
 * offers a command that switches the axis to cyclic sync position mode. Initialize in maximized
 * mode connects the modes-of-operation display parameter and binds the editor to it. Show starts
 * its low-priority auto-update, reads the communication status and the current mode, and
 * subscribes to communication changes; Hide stops the polling and drops the subscription. Release
 * in maximized mode disconnects the parameter. OperationMode combines the enabled state and the
 * mode flag into one bindable value.
 */
using System;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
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
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel
{
    public sealed class CyclicSyncPositionModePanelOperationModeViewModel : UiElementViewModel
    {
        #region Fields

        private readonly AxisProxy _axisProxy;

        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Created on first access of ButtonClickedActivateMode; its can-execute check always
        /// returns true.
        /// </summary>
        private ICommand _buttonActivateModeClickedCommand;

        private ParameterEditViewModel _activeOperationModeViewModel;

        /// <summary>
        /// False when the communication status is Unknown, Offline or Paused, true otherwise.
        /// </summary>
        private bool _controlsEnabled;

        /// <summary>
        /// Raw flag, read through OperationMode; true when the display reports cyclic sync position
        /// mode, and otherwise set from the result of the last mode switch call.
        /// </summary>
        private bool _operationMode;

        private ViewConnectedParameterProxy _operationModeDisplayConnection;
        #endregion

        #region Constr/Destr/Init

        /// <summary>
        /// No events are subscribed here; the communication handler is attached in Show and
        /// detached in Hide.
        /// </summary>
        public CyclicSyncPositionModePanelOperationModeViewModel(
            AxisProxy axisProxy,
            ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncPositionModePanelOperationMode")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            InitControls();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }
        #endregion

        #region Properties

        #region Commands

        public ICommand ButtonClickedActivateMode
        {
            get
            {
                return _buttonActivateModeClickedCommand ??
                       (_buttonActivateModeClickedCommand = new DelegateCommand(OnButtonActivateModeClicked, () => true));
            }
        }
        #endregion

        private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        #endregion

        #region Init/Release

        /// <summary>
        /// The editor shows read-only, left-aligned text starting with the name of the Unknown mode
        /// until the display parameter is bound.
        /// </summary>
        private void InitControls()
        {
            ActiveOperationModeViewModel.ShowLabel = false;
            ActiveOperationModeViewModel.IsSpinnerVisible = false;
            ActiveOperationModeViewModel.IsReadOnly = true;
            ActiveOperationModeViewModel.TextAlignment = "Left";
            ActiveOperationModeViewModel.StringValue = Cia402OperationMode.Unknown.ToString();
        }

        /// <summary>
        /// Reads the mode first and switches only when the read succeeds and the axis is not
        /// already in cyclic sync position mode. OperationMode takes SetOperationMode's result, so
        /// a successful switch makes the getter return false.
        /// </summary>
        private void OnButtonActivateModeClicked()
        {
            Cia402OperationMode operationMode = Cia402OperationMode.Unknown;

            // only set operation mode if it is different
            if (_axisProxy.GetOperationMode(ref operationMode) && operationMode != Cia402OperationMode.CyclicSyncPositionMode)
            {
                OperationMode = _axisProxy.SetOperationMode(Cia402OperationMode.CyclicSyncPositionMode);
            }
        }

        public ParameterEditViewModel ActiveOperationModeViewModel => _activeOperationModeViewModel ?? (_activeOperationModeViewModel = new ParameterEditViewModel());

        /// <summary>
        /// Also raises OperationMode changed, because that getter depends on this value.
        /// </summary>
        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged(nameof(ControlsEnabled));
                OnPropertyChanged(nameof(OperationMode));
            }
        }

        /// <summary>
        /// True only when the controls are enabled and the flag is false. For example, a drive that
        /// is connected and in another mode gives true, the display reporting cyclic sync position
        /// mode gives false, and disabled controls always give false.
        /// </summary>
        public bool OperationMode
        {
            get
            {
                if (ControlsEnabled && _operationMode == false)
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
                OnPropertyChanged(nameof(OperationMode));
            }
        }

        /// <summary>
        /// A failed connection makes Initialize return false and skips the base Initialize.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retValue = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                retValue = InitOperationModeDisplayConnection();
            }

            if (retValue)
            {
                retValue = base.Initialize(source, mode);
            }

            return retValue;
        }

        /// <summary>
        /// Reads the display parameter from cache, and its Changed event feeds InitOperationMode,
        /// so the flag follows the mode the drive reports.
        /// </summary>
        private bool InitOperationModeDisplayConnection()
        {
            DcsCanOpenDrive canOpenDrive = AxisInfo?.DcsCanOpenDrive;
            bool retValue = false;

            if (_connectionManager != null)
            {
                retValue = _connectionManager.ConnectParameter(canOpenDrive.ModesOfOperationDisplay.Index, canOpenDrive.ModesOfOperationDisplay.SubIndex, out _operationModeDisplayConnection);
            }

            if (retValue)
            {
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;
                ActiveOperationModeViewModel.InitModel(_operationModeDisplayConnection);
            }

            return retValue;
        }

        private void InitOperationMode()
        {
            InitOperationMode(_operationModeDisplayConnection);
        }

        /// <summary>
        /// Reads the parameter as an integer, casts it to the mode enum, and sets the flag true
        /// only for cyclic sync position mode; a null parameter leaves the flag unchanged.
        /// </summary>
        private void InitOperationMode(IParameterModel parameter)
        {
            long value = 0;
            string unit = string.Empty;

            if (parameter != null)
            {
                parameter.GetValue(ref value, ref unit);
                OperationMode = (Cia402OperationMode)value == Cia402OperationMode.CyclicSyncPositionMode;
            }
        }

        private void InitControlsState()
        {
            InitControlsState(_axisProxy.CommunicationStatus);
        }

        /// <summary>
        /// Uses the same disabled set as the inputs panel, but here the operation mode plays no
        /// part.
        /// </summary>
        private void InitControlsState(CommunicationStatus communicationStatus)
        {
            switch (communicationStatus)
            {
                case CommunicationStatus.Unknown:
                case CommunicationStatus.Offline:
                case CommunicationStatus.Paused:
                    ControlsEnabled = false;
                    break;
                default:
                    ControlsEnabled = true;
                    break;
            }
        }

        #region Overrides of UiElementViewModel

        /// <summary>
        /// Control state and mode are read only if the base Show and the polling start succeed, but
        /// the communication handler is subscribed in every case. Each Show adds one handler and
        /// each Hide removes one, so the calls must stay paired.
        /// </summary>
        public override bool Show()
        {
            bool retValue = base.Show();

            if (retValue)
            {
                retValue = AutoUpdateOperationModeDisplay(true);
            }

            if (retValue)
            {
                InitControlsState();
                InitOperationMode();
            }

            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;

            return retValue;
        }

        public override bool Hide()
        {
            bool retValue = base.Hide();

            if (retValue)
            {
                retValue = AutoUpdateOperationModeDisplay(false);
            }

            _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;

            return retValue;
        }

        private bool AutoUpdateOperationModeDisplay(bool show)
        {
            bool retValue = false;

            if (_operationModeDisplayConnection != null)
            {
                if (show)
                {
                    ActiveOperationModeViewModel.InitModelData();
                    retValue = _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    retValue = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }

            return retValue;
        }

        /// <summary>
        /// Also rereads the mode from the display connection, so both inputs of OperationMode are
        /// current after a status change.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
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

        /// <summary>
        /// Leaves the connection stored and connected if the editor does not release its model.
        /// </summary>
        private void ReleaseOperationModeDisplayConnection()
        {
            if ((_operationModeDisplayConnection != null) && ActiveOperationModeViewModel.ReleaseModel(_operationModeDisplayConnection))
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }
        }
        #endregion
    }
}
