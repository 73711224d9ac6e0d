/*
 * Backs a panel with two integer editors, one for a drive's target position and one for its
 * position offset. Each editor is bound through the connection manager to a drive parameter, found
 * by index and subindex in the axis info's CANopen drive description. Initialize in maximized mode
 * connects both parameters, Show starts their low-priority auto-update, Hide stops it, and Release
 * in maximized mode disconnects them, so polling runs only between Show and Hide inside a
 * connected lifetime. Communication-status events from the axis and CiA 402 operation-mode events
 * from the status manager decide whether editing is allowed. ApplyTargetPosition writes the edited
 * values to the drive, and ApplyZeroPosition writes zero to both parameters.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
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
using CommonNetLib.MvvmFramework.ViewModels;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel
{
    /// <summary>
    /// Edits in the two editors only raise TargetPositionValueChanged; values reach the drive only
    /// when one of the Apply methods is called.
    /// </summary>
    public sealed class CyclicSyncPositionModePanelInputsViewModel : UiElementViewModel
    {
        #region Fields

        /// <summary>
        /// Source of the communication status and the drive description; when null, the status
        /// reads as Unknown, the controls stay disabled and no parameter connects.
        /// </summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>
        /// Supplies the current operation mode and its change event; when null, the mode reads as
        /// Unknown, which keeps the controls disabled.
        /// </summary>
        private readonly AxisStatusManagerProxy _statusManager;

        /// <summary>
        /// Creates and removes parameter connections; when null, no parameter connects and the
        /// release steps are skipped.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Filled by ConnectParameter and set back to null only after the editor releases it and
        /// the manager disconnects it; while null, auto-update and writes skip the target position.
        /// </summary>
        private ViewConnectedParameterProxy _targetPositionConnection;

        /// <summary>
        /// Same lifecycle as the target position connection, for the position offset parameter.
        /// </summary>
        private ViewConnectedParameterProxy _positionOffsetConnection;

        private ParameterEditViewModel _targetPositionViewModel;

        private ParameterEditViewModel _positionOffsetViewModel;

        /// <summary>
        /// Derived by UpdateControls from the communication status and the operation mode.
        /// </summary>
        private bool _areControlsEnabled;

        /// <summary>
        /// Records whether the target position parameter connected during the last maximized
        /// Initialize.
        /// </summary>
        private bool _isTargetPositionEnabled;

        /// <summary>
        /// Records whether the position offset parameter connected during the last maximized
        /// Initialize.
        /// </summary>
        private bool _isPositionOffsetEnabled;
        #endregion

        #region Constr/Destr/Init

        /// <summary>
        /// Events are registered before the first UpdateControls call. Passing Unknown for both
        /// arguments makes that call read the current status and mode instead of waiting for the
        /// first event.
        /// </summary>
        public CyclicSyncPositionModePanelInputsViewModel(
            AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncPositionModePanelInputs")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;

            RegisterForEvents();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            InitResources();
            InitControls();

            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);
        }
        #endregion

        #region Properties

        private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        public ResourceDictionary ResourceDictionary { get; private set; }

        public bool IsTargetPositionEnabled
        {
            get { return _isTargetPositionEnabled; }
            set
            {
                _isTargetPositionEnabled = value;
                OnPropertyChanged(nameof(IsTargetPositionEnabled));
            }
        }

        public bool IsPositionOffsetEnabled
        {
            get { return _isPositionOffsetEnabled; }
            set
            {
                _isPositionOffsetEnabled = value;
                OnPropertyChanged(nameof(IsPositionOffsetEnabled));
            }
        }

        public bool AreControlsEnabled
        {
            get { return _areControlsEnabled; }
            set
            {
                _areControlsEnabled = value;
                OnPropertyChanged(nameof(AreControlsEnabled));
            }
        }

        /// <summary>
        /// Prefers the connected parameter's own label and falls back to the localized resource
        /// text, which is null if the dictionary lacks the key.
        /// </summary>
        public string TargetPositionLabel
        {
            get
            {
                if (_targetPositionConnection != null)
                {
                    return _targetPositionConnection.Label;
                }

                return ParameterTargetPosition;
            }
        }

        public string PositionOffsetLabel
        {
            get
            {
                if (_positionOffsetConnection != null)
                {
                    return _positionOffsetConnection.Label;
                }

                return ParameterPositionOffset;
            }
        }

        /// <summary>
        /// Created on first access, so InitControls can configure it from the constructor and it is
        /// never null afterwards.
        /// </summary>
        public ParameterEditViewModel TargetPositionViewModel => _targetPositionViewModel ?? (_targetPositionViewModel = new ParameterEditViewModel());

        public ParameterEditViewModel PositionOffsetViewModel => _positionOffsetViewModel ?? (_positionOffsetViewModel = new ParameterEditViewModel());

        /// <summary>
        /// Returns the localized fallback label, or null when the dictionary or the key is missing,
        /// rather than throwing.
        /// </summary>
        private string ParameterTargetPosition
        {
            get
            {
                if ((ResourceDictionary != null) && (ResourceDictionary.Contains(ResourceKeys.ParameterTargetPosition)))
                {
                    return (string)ResourceDictionary[ResourceKeys.ParameterTargetPosition];
                }

                return null;
            }
        }

        private string ParameterPositionOffset
        {
            get
            {
                if ((ResourceDictionary != null) && (ResourceDictionary.Contains(ResourceKeys.ParameterPositionOffset)))
                {
                    return (string)ResourceDictionary[ResourceKeys.ParameterPositionOffset];
                }

                return null;
            }
        }

        /// <summary>
        /// Error text shown when writing the target position fails; null when the resource key is
        /// absent, and the same holds for the offset text below.
        /// </summary>
        private string LabelFailedSetTargetPosition
        {
            get
            {
                string label = null;
                if ((ResourceDictionary != null) && (ResourceDictionary.Contains(ResourceKeys.LabelFailedSetTargetPositionKey)))
                {
                    label = (string)ResourceDictionary[ResourceKeys.LabelFailedSetTargetPositionKey];
                }

                return label;
            }
        }

        private string LabelFailedSetPositionOffset
        {
            get
            {
                string label = null;
                if ((ResourceDictionary != null) && (ResourceDictionary.Contains(ResourceKeys.LabelFailedSetPositionOffsetKey)))
                {
                    label = (string)ResourceDictionary[ResourceKeys.LabelFailedSetPositionOffsetKey];
                }

                return label;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised by both editors' update handlers, the position offset included, so listeners get
        /// one kind of notification for either input.
        /// </summary>
        public event EventHandler TargetPositionValueChanged;

        /// <summary>
        /// Passes Unknown for the mode so UpdateControls reads the current mode from the status
        /// manager.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControls(args.NewStatus, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Passes Unknown for the status so UpdateControls reads it from the axis; for example,
        /// CyclicSyncPositionMode with the axis reporting Offline keeps the controls disabled.
        /// </summary>
        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args)
        {
            UpdateControls(CommunicationStatus.Unknown, args.NewOperationMode);
        }

        private void OnTargetPositionModelUpdated(object sender, GenericEventArgs<ViewModelBase> e)
        {
            OnTargetPositionValueChanged();
        }

        private void OnPositionOffsetModelUpdated(object sender, GenericEventArgs<ViewModelBase> e)
        {
            OnTargetPositionValueChanged();
        }

        private void OnTargetPositionValueChanged()
        {
            TargetPositionValueChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region UiElement Life Cycle

        /// <summary>
        /// Parameters are connected only in maximized mode, and the base Initialize runs after
        /// them. ConnectViewModelParameters returns true in every case, so a missing parameter
        /// shows up in the Is...Enabled flags instead of failing initialization.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retValue = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                retValue = ConnectViewModelParameters();
            }

            if (retValue)
            {
                retValue = base.Initialize(source, mode);
            }

            return retValue;
        }

        /// <summary>
        /// Disconnects before the base release, mirroring Initialize, so only maximized mode
        /// removes the connections.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }
        #endregion

        #region Init

        /// <summary>
        /// Loads Themes/Generic.xaml from the assembly containing this class; for an assembly named
        /// Foo, the source becomes /Foo;component/Themes/Generic.xaml.
        /// </summary>
        private void InitResources()
        {
            // ResourceDictionary needed, because the translation text in this panel are using Binding entries in the ResourceDictionary. 
            // The binding will not be resolved, if the ResourceDictionary is not available, in the context of this ViewModel. 
            ResourceDictionary = new ResourceDictionary() { Source = new Uri($"/{Assembly.GetExecutingAssembly().GetName().Name};component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        /// <summary>
        /// Called once, from the constructor; a null source is skipped and then contributes Unknown
        /// to UpdateControls.
        /// </summary>
        private void RegisterForEvents()
        {
            if (_axisProxy != null)
            {
                _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            }

            if (_statusManager != null)
            {
                _statusManager.Cia402OperationModeChanged += OnOperationModeChanged;
            }
        }

        private void InitControls()
        {
            InitTargetPositionControl();
            InitPositionOffsetControl();
        }

        /// <summary>
        /// Sets up an integer editor over the full Int32 range, starting at 0, with its label
        /// hidden and IsWriteValueActive off; values are sent to the drive by ApplyTargetPosition.
        /// </summary>
        private void InitTargetPositionControl()
        {
            TargetPositionViewModel.ShowLabel = false;
            TargetPositionViewModel.Unit = "inc";
            TargetPositionViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;
            TargetPositionViewModel.IntValueMin = int.MinValue;
            TargetPositionViewModel.IntValueMax = int.MaxValue;
            TargetPositionViewModel.IntValue = 0;
            TargetPositionViewModel.IsWriteValueActive = false;
        }

        /// <summary>
        /// Same setup as the target position editor.
        /// </summary>
        private void InitPositionOffsetControl()
        {
            PositionOffsetViewModel.ShowLabel = false;
            PositionOffsetViewModel.Unit = "inc";
            PositionOffsetViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;
            PositionOffsetViewModel.IntValueMin = int.MinValue;
            PositionOffsetViewModel.IntValueMax = int.MaxValue;
            PositionOffsetViewModel.IntValue = 0;
            PositionOffsetViewModel.IsWriteValueActive = false;
        }

        /// <summary>
        /// Starts target position polling only after the base Show succeeds, and offset polling
        /// only after that. Because AutoUpdate returns false for a missing connection, Show returns
        /// false whenever either parameter is unconnected, even though the base Show has already
        /// run.
        /// </summary>
        public override bool Show()
        {
            bool retValue = base.Show();

            if (retValue)
            {
                retValue = AutoUpdateTargetPosition(true);
            }

            if (retValue)
            {
                retValue = AutoUpdatePositionOffset(true);
            }

            return retValue;
        }

        /// <summary>
        /// Mirrors Show; the offset polling is stopped only if the target position stop succeeded.
        /// </summary>
        public override bool Hide()
        {
            bool retValue = base.Hide();

            if (retValue)
            {
                retValue = AutoUpdateTargetPosition(false);
            }

            if (retValue)
            {
                retValue = AutoUpdatePositionOffset(false);
            }

            return retValue;
        }

        private CommunicationStatus GetCurrentCommunicationStatus()
        {
            CommunicationStatus communicationStatus = CommunicationStatus.Unknown;

            if (_axisProxy != null)
            {
                communicationStatus = _axisProxy.CommunicationStatus;
            }

            return communicationStatus;
        }

        private Cia402OperationMode GetCurrentOperationMode()
        {
            Cia402OperationMode operationMode = Cia402OperationMode.Unknown;

            if (_statusManager != null)
            {
                operationMode = _statusManager.Cia402OperationMode;
            }

            return operationMode;
        }

        /// <summary>
        /// Unknown in either argument means the current value is read instead. Controls are enabled
        /// only in cyclic sync position mode with a status other than Unknown, Paused or Offline;
        /// for example, that mode with the axis reporting Paused gives AreControlsEnabled false.
        /// </summary>
        private void UpdateControls(CommunicationStatus communicationStatus, Cia402OperationMode operationMode)
        {
            if (CommunicationStatus.Unknown == communicationStatus)
            {
                communicationStatus = GetCurrentCommunicationStatus();
            }

            if (Cia402OperationMode.Unknown == operationMode)
            {
                operationMode = GetCurrentOperationMode();
            }

            if (Cia402OperationMode.CyclicSyncPositionMode == operationMode)
            {
                switch (communicationStatus)
                {
                    case CommunicationStatus.Unknown:
                    case CommunicationStatus.Paused:
                    case CommunicationStatus.Offline:
                        AreControlsEnabled = false;
                        break;
                    default:
                        AreControlsEnabled = true;
                        break;
                }
            }
            else
            {
                AreControlsEnabled = false;
            }
        }
        #endregion

        #region Connect/Disconnect

        /// <summary>
        /// Each release does nothing when its connection is null, so calling this after a failed
        /// connect is harmless.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            ReleaseTargetPositionConnection();
            ReleasePositionOffsetConnection();
        }

        /// <summary>
        /// Each flag records its own connect result, and the method returns true regardless, so one
        /// missing parameter does not block the panel.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            IsTargetPositionEnabled = InitTargetPosition();
            IsPositionOffsetEnabled = InitPositionOffset();

            return true;
        }

        /// <summary>
        /// On failure, tries to release whatever connection the manager handed back through its out
        /// argument, so a failed attempt does not stay stored.
        /// </summary>
        private bool InitTargetPosition()
        {
            bool retValue = InitTargetPositionConnection();
            if (!retValue)
            {
                ReleaseTargetPositionConnection();
            }

            return retValue;
        }

        private bool InitPositionOffset()
        {
            bool retValue = InitPositionOffsetConnection();

            if (!retValue)
            {
                ReleasePositionOffsetConnection();
            }

            return retValue;
        }

        /// <summary>
        /// Calls InitModelData before starting low-priority polling; returns false when the
        /// parameter is not connected, whether starting or stopping.
        /// </summary>
        private bool AutoUpdateTargetPosition(bool start)
        {
            bool retValue = false;

            if (_targetPositionConnection != null)
            {
                if (start)
                {
                    TargetPositionViewModel.InitModelData();
                    retValue = _targetPositionConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    retValue = _targetPositionConnection.StopAutoUpdate();
                }
            }

            return retValue;
        }

        private bool AutoUpdatePositionOffset(bool start)
        {
            bool retValue = false;

            if (_positionOffsetConnection != null)
            {
                if (start)
                {
                    PositionOffsetViewModel.InitModelData();
                    retValue = _positionOffsetConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    retValue = _positionOffsetConnection.StopAutoUpdate();
                }
            }

            return retValue;
        }

        /// <summary>
        /// Connects the target position parameter from the drive description and reads it from
        /// cache as a decimal string to seed the editor. It then binds the editor to the connection
        /// and subscribes to its updates. A failed read seeds 0. Convert.ToInt32 throws if the text
        /// read is not an integer within the Int32 range.
        /// </summary>
        private bool InitTargetPositionConnection()
        {
            bool retValue = false;

            if (_axisProxy != null)
            {
                DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (_connectionManager != null)
                {
                    retValue = _connectionManager.ConnectParameter(canOpenDrive.TargetPosition.Index, canOpenDrive.TargetPosition.SubIndex, out _targetPositionConnection);
                }

                if (retValue)
                {
                    _targetPositionConnection.ReadAccessMode = ReadAccessMode.Cache;
                    string parameterValue = String.Empty;
                    string parameterUnit = String.Empty;

                    if (!_targetPositionConnection.GetValue(ref parameterValue, ref parameterUnit, ValueFormat.Dec))
                    {
                        parameterValue = "0";
                    }

                    TargetPositionViewModel.IntValue = Convert.ToInt32(parameterValue);

                    TargetPositionViewModel.InitModel(_targetPositionConnection);
                    TargetPositionViewModel.ModelDataUpdated += OnTargetPositionModelUpdated;

                    // Raised so bindings switch from the resource text to the parameter's own
                    // label.
                    OnPropertyChanged(nameof(TargetPositionLabel));
                }
            }

            return retValue;
        }

        /// <summary>
        /// Mirrors InitTargetPositionConnection for the offset parameter, but guards on AxisInfo
        /// instead of the axis proxy before reading the drive description.
        /// </summary>
        private bool InitPositionOffsetConnection()
        {
            bool retValue = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive canOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (_connectionManager != null)
                {
                    retValue = _connectionManager.ConnectParameter(canOpenDrive.PositionOffset.Index, canOpenDrive.PositionOffset.SubIndex, out _positionOffsetConnection);
                }

                if (retValue)
                {
                    _positionOffsetConnection.ReadAccessMode = ReadAccessMode.Cache;
                    string parameterValue = String.Empty;
                    string parameterUnit = String.Empty;

                    if (!_positionOffsetConnection.GetValue(ref parameterValue, ref parameterUnit, ValueFormat.Dec))
                    {
                        parameterValue = "0";
                    }

                    PositionOffsetViewModel.IntValue = Convert.ToInt32(parameterValue);

                    PositionOffsetViewModel.InitModel(_positionOffsetConnection);
                    PositionOffsetViewModel.ModelDataUpdated += OnPositionOffsetModelUpdated;

                    OnPropertyChanged(nameof(PositionOffsetLabel));
                }
            }

            return retValue;
        }

        /// <summary>
        /// Disconnects only after the editor releases its model; if ReleaseModel returns false, the
        /// connection stays stored and connected.
        /// </summary>
        private void ReleaseTargetPositionConnection()
        {
            if ((_targetPositionConnection != null) && (_connectionManager != null) && TargetPositionViewModel.ReleaseModel(_targetPositionConnection))
            {
                _connectionManager.DisconnectParameter(_targetPositionConnection);
                _targetPositionConnection = null;
            }
        }

        private void ReleasePositionOffsetConnection()
        {
            if ((_positionOffsetConnection != null) && (_connectionManager != null) && PositionOffsetViewModel.ReleaseModel(_positionOffsetConnection))
            {
                _connectionManager.DisconnectParameter(_positionOffsetConnection);
                _positionOffsetConnection = null;
            }
        }
        #endregion

        #region TargetPosition write access

        /// <summary>
        /// Writes the target position first, then the offset; each write reports its own failure,
        /// and a failed first write does not stop the second.
        /// </summary>
        public void ApplyTargetPosition()
        {
            ApplyTargetPositionValue();
            ApplyPositionOffsetValue();
        }

        /// <summary>
        /// Writes the text 0 to both parameters without changing the editors' contents.
        /// </summary>
        public void ApplyZeroPosition()
        {
            ApplyZeroTargetPositionValue();
            ApplyZeroPositionOffsetValue();
        }

        private void ApplyTargetPositionValue()
        {
            string value = GetViewModelTargetPositionValue();

            SetTargetPositionValue(value);
        }

        private void ApplyZeroTargetPositionValue()
        {
            SetTargetPositionValue("0");
        }

        /// <summary>
        /// Uses the invariant culture so the text sent to SetValue is plain digits with an optional
        /// leading minus sign, for example -1500.
        /// </summary>
        private string GetViewModelTargetPositionValue()
        {
            string value = "0";

            if (TargetPositionViewModel != null)
            {
                value = TargetPositionViewModel.IntValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return value;
        }

        /// <summary>
        /// Does nothing when unconnected; when SetValue returns false, shows an error message box
        /// with the localized text.
        /// </summary>
        private void SetTargetPositionValue(string value)
        {
            if ((_targetPositionConnection != null) && (!_targetPositionConnection.SetValue(value)))
            {
                DaltelixMessageBox.Show(MessageType.Error, LabelFailedSetTargetPosition);
            }
        }

        private void ApplyPositionOffsetValue()
        {
            string value = GetViewModelPositionOffsetValue();

            SetPositionOffsetValue(value);
        }

        private void ApplyZeroPositionOffsetValue()
        {
            SetPositionOffsetValue("0");
        }

        private string GetViewModelPositionOffsetValue()
        {
            string value = "0";

            if (PositionOffsetViewModel != null)
            {
                value = PositionOffsetViewModel.IntValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return value;
        }

        /// <summary>
        /// Same as SetTargetPositionValue, for the offset parameter and its own error text.
        /// </summary>
        private void SetPositionOffsetValue(string value)
        {
            if ((_positionOffsetConnection != null) && (!_positionOffsetConnection.SetValue(value)))
            {
                DaltelixMessageBox.Show(MessageType.Error, LabelFailedSetPositionOffset);
            }
        }
        #endregion
    }
}
