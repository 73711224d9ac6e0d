/*
 * Drives five read-only live readouts on a torque-mode panel: averaged current, position, averaged
 * torque, averaged velocity and power-stage temperature. The constructor loads a theme resource
 * dictionary and sets up one ParameterEditViewModel per readout. Initialize in Maximized mode
 * connects each readout to a device parameter through the connection manager, addressed by index
 * and subindex from the axis info. Show then starts auto-update on the connected parameters, and
 * Hide stops it. Release in Maximized mode unbinds and disconnects them. Each label comes from its
 * connection while connected, otherwise from the resource dictionary.
 */
using System;
using System.Reflection;
using System.Windows;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel
{
    /// <summary>
    /// Call order is Initialize (Maximized), then Show and Hide, then Release (Maximized). Show has
    /// no connections to update until Initialize has run.
    /// </summary>
    public sealed class CyclicSyncTorqueModePanelOutputsViewModel : UiElementViewModel
    {
        /// <summary>
        /// Only used to reach AxisInfo; a null proxy makes AxisInfo null, so nothing gets
        /// connected.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// Readonly and checked before every connect, so when it is null no connection field is
        /// ever assigned and DisconnectViewModelParameters has nothing to do.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Backing fields for the lazily created edit models exposed below. The Init*Control calls
        /// in the constructor are the first reads, so all five exist once construction ends.
        /// </summary>
        private ParameterEditViewModel _currentActualValueViewModel;
        private ParameterEditViewModel _positionActualValueViewModel;
        private ParameterEditViewModel _torqueActualValueViewModel;
        private ParameterEditViewModel _velocityActualValueViewModel;
        private ParameterEditViewModel _temperaturePowerStageViewModel;

        /// <summary>
        /// Assigned once by InitResources in the constructor; the Parameter* getters read fallback
        /// labels from it.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        /// <summary>
        /// A null field means the parameter is not connected, or its connection was released. The
        /// AutoUpdate*, Release* and *Label members all branch on that.
        /// </summary>
        private ViewConnectedParameterProxy _currentActualValueConnection;
        private ViewConnectedParameterProxy _positionActualValueConnection;
        private ViewConnectedParameterProxy _torqueActualValueConnection;
        private ViewConnectedParameterProxy _velocityActualValueConnection;
        private ViewConnectedParameterProxy _temperaturePowerStageConnection;
        /// <summary>
        /// Starts true, so the torque readout counts as enabled until ConnectViewModelParameters
        /// stores the result of the torque connection, or false when there is no axis info.
        /// </summary>
        private bool _isTorqueActualValueEnabled = true;


        /// <summary>
        /// The resource dictionary is loaded before the controls are set up. Setup only configures
        /// the edit models; the device is not contacted until Initialize.
        /// </summary>
        public CyclicSyncTorqueModePanelOutputsViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager) : base("CyclicSyncTorqueModePanelOutputs")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            InitResources();
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        private void InitControls()
        {
            InitCurrentActualValueControl();
            InitPositionActualValueControl();
            InitTorqueActualValueControl();
            InitVelocityActualValueControl();
            InitTemperaturePowerStageControl();
        }

        private void InitResources()
        {
            // Builds a component URI from the running assembly's name. For an assembly named Foo
            // it becomes "/Foo;component/Themes/Generic.xaml", so the dictionary comes from that
            // assembly's own Themes/Generic.xaml.
            _resourceDictionary = new ResourceDictionary { Source = new Uri($"/{Assembly.GetExecutingAssembly().GetName().Name};component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        /// <summary>
        /// Integer display in mA with label and spinner hidden and editing blocked. Bounds are
        /// -1000 to 1000 and the value is 0 until a connection feeds it.
        /// </summary>
        private void InitCurrentActualValueControl()
        {
            CurrentActualValueViewModel.ShowLabel = false;
            CurrentActualValueViewModel.IsSpinnerVisible = false;
            CurrentActualValueViewModel.IsReadOnly = true;
            CurrentActualValueViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;
            CurrentActualValueViewModel.Unit = "mA";
            CurrentActualValueViewModel.IntValueMin = -1000;
            CurrentActualValueViewModel.IntValueMax = 1000;
            CurrentActualValueViewModel.IntValue = 0;
        }

        /// <summary>
        /// Same read-only integer setup as the current readout, with unit "inc" and the same -1000
        /// to 1000 bounds.
        /// </summary>
        private void InitPositionActualValueControl()
        {
            PositionActualValueViewModel.ShowLabel = false;
            PositionActualValueViewModel.IsSpinnerVisible = false;
            PositionActualValueViewModel.IsReadOnly = true;
            PositionActualValueViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;
            PositionActualValueViewModel.Unit = "inc";
            PositionActualValueViewModel.IntValueMin = -1000;
            PositionActualValueViewModel.IntValueMax = 1000;
            PositionActualValueViewModel.IntValue = 0;
        }

        /// <summary>
        /// One-decimal double display in percent. The bounds and start value are set through the
        /// Int* members, -1000 to 1000 and 0.
        /// </summary>
        private void InitTorqueActualValueControl()
        {
            TorqueActualValueViewModel.ShowLabel = false;
            TorqueActualValueViewModel.IsSpinnerVisible = false;
            TorqueActualValueViewModel.IsReadOnly = true;
            TorqueActualValueViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TorqueActualValueViewModel.DecimalPlaces = 1;
            TorqueActualValueViewModel.Unit = "%";
            TorqueActualValueViewModel.IntValueMin = -1000;
            TorqueActualValueViewModel.IntValueMax = 1000;
            TorqueActualValueViewModel.IntValue = 0;
        }

        /// <summary>
        /// Integer display in rpm; the format matches the DF_INT passed when
        /// VelocityActualValueViewModel creates the model.
        /// </summary>
        private void InitVelocityActualValueControl()
        {
            VelocityActualValueViewModel.ShowLabel = false;
            VelocityActualValueViewModel.IsSpinnerVisible = false;
            VelocityActualValueViewModel.IsReadOnly = true;
            VelocityActualValueViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;
            VelocityActualValueViewModel.Unit = "rpm";
            VelocityActualValueViewModel.IntValueMin = -1000;
            VelocityActualValueViewModel.IntValueMax = 1000;
            VelocityActualValueViewModel.IntValue = 0;
        }


        /// <summary>
        /// One-decimal double display in °C. The bounds span the whole double range, so the edit
        /// model gets no practical limit for temperature values.
        /// </summary>
        private void InitTemperaturePowerStageControl()
        {
            TemperaturePowerStageViewModel.ShowLabel = false;
            TemperaturePowerStageViewModel.IsSpinnerVisible = false;
            TemperaturePowerStageViewModel.IsReadOnly = true;
            TemperaturePowerStageViewModel.Unit = "°C";
            TemperaturePowerStageViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TemperaturePowerStageViewModel.DecimalPlaces = 1;
            TemperaturePowerStageViewModel.DoubleValueMin = Double.MinValue;
            TemperaturePowerStageViewModel.DoubleValueMax = Double.MaxValue;
            TemperaturePowerStageViewModel.DoubleValue = 0;
        }

        /// <summary>
        /// Each getter creates its model on first read with ??, then returns the cached instance.
        /// The velocity and temperature models pass a format to the constructor; the other three
        /// use the parameterless one.
        /// </summary>
        public ParameterEditViewModel CurrentActualValueViewModel => _currentActualValueViewModel ?? (_currentActualValueViewModel = new ParameterEditViewModel());
        public ParameterEditViewModel PositionActualValueViewModel => _positionActualValueViewModel ?? (_positionActualValueViewModel = new ParameterEditViewModel());
        public ParameterEditViewModel TorqueActualValueViewModel => _torqueActualValueViewModel ?? (_torqueActualValueViewModel = new ParameterEditViewModel());
        public ParameterEditViewModel VelocityActualValueViewModel => _velocityActualValueViewModel ?? (_velocityActualValueViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
        public ParameterEditViewModel TemperaturePowerStageViewModel => _temperaturePowerStageViewModel ?? (_temperaturePowerStageViewModel = new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_DOUBLE));

        /// <summary>
        /// Only Maximized mode connects device parameters; other modes go straight to the base. The
        /// base call depends on the connect result, but ConnectViewModelParameters returns true on
        /// both of its paths, so the base is reached in every mode.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var resultInit = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                resultInit = ConnectViewModelParameters();
            }

            if (resultInit)
            {
                resultInit = base.Initialize(source, mode);
            }

            return resultInit;
        }

        /// <summary>
        /// With no axis info nothing is connected and torque is disabled. The method still returns
        /// true, so Initialize goes on, and all labels fall back to resource strings. Only the
        /// torque result is kept. The other four connections may fail silently, leaving their
        /// fields null.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            if (AxisInfo == null)
            {
                IsTorqueActualValueEnabled = false;
                return true;
            }
            InitCurrentActualValueConnection();
            InitPositionActualValueConnection();
            IsTorqueActualValueEnabled = InitTorqueActualValueConnection();
            InitVelocityActualValueConnection();
            InitTemperaturePowerStageConnection();
            return true;
        }

        /// <summary>
        /// Looks up the averaged current parameter on AxisInfo.DcsDeviceDrive by index and
        /// subindex. On success it switches reads to the cache, binds the edit model to the
        /// connection and raises a change for the label, so the view picks up the connection's
        /// label instead of the resource one.
        /// </summary>
        private void InitCurrentActualValueConnection()
        {
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            var isConnected = false;
            if (_connectionManager != null)
            {
                isConnected = _connectionManager.ConnectParameter(dcsDeviceDrive.CurrentActualValueAveraged.Index, dcsDeviceDrive.CurrentActualValueAveraged.SubIndex, out _currentActualValueConnection);
            }
            if (isConnected)
            {
                _currentActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                CurrentActualValueViewModel.InitModel(_currentActualValueConnection);
                OnPropertyChanged(nameof(CurrentActualValueAveragedLabel));
            }
        }

        /// <summary>
        /// Follows the same steps as the current connection, but the position parameter comes from
        /// AxisInfo.DcsCanOpenDrive, even though the local is named dcsDeviceDrive.
        /// </summary>
        private void InitPositionActualValueConnection()
        {
            var dcsDeviceDrive = AxisInfo.DcsCanOpenDrive;
            var isConnected = false;
            if (_connectionManager != null)
            {
                isConnected = _connectionManager.ConnectParameter(dcsDeviceDrive.PositionActualValue.Index, dcsDeviceDrive.PositionActualValue.SubIndex, out _positionActualValueConnection);
            }
            if (isConnected)
            {
                _positionActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                PositionActualValueViewModel.InitModel(_positionActualValueConnection);
                OnPropertyChanged(nameof(PositionActualValueLabel));
            }
        }

        /// <summary>
        /// Same steps as the other connections. It also returns whether the connect succeeded,
        /// which ConnectViewModelParameters stores in IsTorqueActualValueEnabled.
        /// </summary>
        private bool InitTorqueActualValueConnection()
        {
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            var isConnected = false;
            if (_connectionManager != null)
            {
                isConnected = _connectionManager.ConnectParameter(dcsDeviceDrive.TorqueActualValueAveraged.Index, dcsDeviceDrive.TorqueActualValueAveraged.SubIndex, out _torqueActualValueConnection);
            }
            if (isConnected)
            {
                _torqueActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                TorqueActualValueViewModel.InitModel(_torqueActualValueConnection);
                OnPropertyChanged(nameof(TorqueActualValueAveragedLabel));
            }
            return isConnected;
        }

        /// <summary>
        /// Connects the averaged velocity parameter from DcsDeviceDrive in the same way and ignores
        /// the result.
        /// </summary>
        private void InitVelocityActualValueConnection()
        {
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            var isConnected = false;
            if (_connectionManager != null)
            {
                isConnected = _connectionManager.ConnectParameter(dcsDeviceDrive.VelocityActualValueAveraged.Index, dcsDeviceDrive.VelocityActualValueAveraged.SubIndex, out _velocityActualValueConnection);
            }
            if (isConnected)
            {
                _velocityActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
                OnPropertyChanged(nameof(VelocityActualValueAveragedLabel));
            }
        }

        /// <summary>
        /// Connects the power-stage temperature parameter from DcsDeviceDrive in the same way and
        /// ignores the result.
        /// </summary>
        private void InitTemperaturePowerStageConnection()
        {
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            var isConnected = false;
            if (_connectionManager != null)
            {
                isConnected = _connectionManager.ConnectParameter(dcsDeviceDrive.TemperaturePowerStage.Index, dcsDeviceDrive.TemperaturePowerStage.SubIndex, out _temperaturePowerStageConnection);
            }
            if (isConnected)
            {
                _temperaturePowerStageConnection.ReadAccessMode = ReadAccessMode.Cache;
                TemperaturePowerStageViewModel.InitModel(_temperaturePowerStageConnection);
                OnPropertyChanged(nameof(TemperaturePowerStageLabel));
            }
        }

        /// <summary>
        /// The null-conditional turns a missing axis proxy into a null AxisInfo.
        /// ConnectViewModelParameters checks that before any connection method reads from it.
        /// </summary>
        private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        /// <summary>
        /// The setter raises a change on every assignment, even when the value is the same.
        /// </summary>
        public bool IsTorqueActualValueEnabled
        {
            get => _isTorqueActualValueEnabled;
            set
            {
                _isTorqueActualValueEnabled = value;
                OnPropertyChanged(nameof(IsTorqueActualValueEnabled));
            }
        }

        /// <summary>
        /// Worked on each read: a connected parameter shows its connection's Label. After release
        /// or a failed connect the resource string is used, which is null when the dictionary has
        /// no entry for the key.
        /// </summary>
        public string PositionActualValueLabel => _positionActualValueConnection != null ? _positionActualValueConnection.Label : ParameterPositionActualValue;
        public string TorqueActualValueAveragedLabel => _torqueActualValueConnection != null ? _torqueActualValueConnection.Label : ParameterTorqueActualValueAveraged;
        public string VelocityActualValueAveragedLabel => _velocityActualValueConnection != null ? _velocityActualValueConnection.Label : ParameterVelocityActualValueAveraged;
        public string CurrentActualValueAveragedLabel => _currentActualValueConnection != null ? _currentActualValueConnection.Label : ParameterCurrentActualValueAveraged;
        public string TemperaturePowerStageLabel => _temperaturePowerStageConnection != null ? _temperaturePowerStageConnection.Label : ParameterTemperaturePowerStage;

        /// <summary>
        /// Steps are chained: each auto-update starts only if the base Show and every earlier step
        /// returned true. An unconnected parameter returns false, so every parameter after it stays
        /// without auto-update, and Show returns false. An unconnected torque parameter, reported
        /// through IsTorqueActualValueEnabled, is skipped.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();
            if (result)
            {
                result = AutoUpdateCurrentActualValue(true);
            }
            if (result)
            {
                result = AutoUpdatePositionActualValue(true);
            }
            // The null check means a missing torque connection does not stop the chain, unlike the
            // other four steps.
            if (result && _torqueActualValueConnection != null)
            {
                result = AutoUpdateTorqueActualValue(true);
            }
            if (result)
            {
                result = AutoUpdateVelocityActualValue(true);
            }
            if (result)
            {
                result = AutoUpdateTemperaturePowerStage(true);
            }
            return result;
        }

        /// <summary>
        /// Mirrors Show with the same order and chaining. An unconnected current, position,
        /// velocity or temperature parameter returns false and ends the chain, so later parameters
        /// are not stopped.
        /// </summary>
        public override bool Hide()
        {
            var result = base.Hide();
            if (result)
            {
                result = AutoUpdateCurrentActualValue(false);
            }
            if (result)
            {
                result = AutoUpdatePositionActualValue(false);
            }
            if (result && _torqueActualValueConnection != null)
            {
                result = AutoUpdateTorqueActualValue(false);
            }
            if (result)
            {
                result = AutoUpdateVelocityActualValue(false);
            }
            if (result)
            {
                result = AutoUpdateTemperaturePowerStage(false);
            }
            return result;
        }

        /// <summary>
        /// Returns false when the parameter is not connected; the Show and Hide chains depend on
        /// that. When showing, the edit model's InitModelData runs before StartAutoUpdate.
        /// </summary>
        private bool AutoUpdateCurrentActualValue(bool show)
        {
            var result = false;
            if (_currentActualValueConnection != null)
            {
                if (show)
                {
                    CurrentActualValueViewModel.InitModelData();
                    result = _currentActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    result = _currentActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Same contract as the current step, but when showing, StartAutoUpdate runs first and
        /// InitModelData after it. The result still comes only from StartAutoUpdate.
        /// </summary>
        private bool AutoUpdatePositionActualValue(bool show)
        {
            var result = false;

            if (_positionActualValueConnection != null)
            {
                if (show)
                {
                    result = _positionActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    PositionActualValueViewModel.InitModelData();
                }
                else
                {
                    result = _positionActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Starts the edit model with InitModelData before StartAutoUpdate, like the current step.
        /// Show and Hide only call this step when the torque connection exists.
        /// </summary>
        private bool AutoUpdateTorqueActualValue(bool show)
        {
            var result = false;
            if (_torqueActualValueConnection != null)
            {
                if (show)
                {
                    TorqueActualValueViewModel.InitModelData();
                    result = _torqueActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    result = _torqueActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Calls StartAutoUpdate before InitModelData, like the position step; returns false when
        /// unconnected.
        /// </summary>
        private bool AutoUpdateVelocityActualValue(bool show)
        {
            var result = false;
            if (_velocityActualValueConnection != null)
            {
                if (show)
                {
                    result = _velocityActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityActualValueViewModel.InitModelData();
                }
                else
                {
                    result = _velocityActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Calls StartAutoUpdate before InitModelData, like the position step. It is the last step,
        /// so its result is what Show or Hide returns when all earlier steps succeed.
        /// </summary>
        private bool AutoUpdateTemperaturePowerStage(bool show)
        {
            var result = false;
            if (_temperaturePowerStageConnection != null)
            {
                if (show)
                {
                    result = _temperaturePowerStageConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    TemperaturePowerStageViewModel.InitModelData();
                }
                else
                {
                    result = _temperaturePowerStageConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Disconnects only in Maximized mode, matching the mode in which Initialize connected. The
        /// base Release runs in every mode, whatever the disconnect did.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Releases all five in turn. Each step is independent, so one parameter that cannot be
        /// released does not keep the others connected.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (_connectionManager != null)
            {
                ReleaseCurrentActualValueConnection();
                ReleasePositionActualValueConnection();
                ReleaseTorqueActualValueConnection();
                ReleaseVelocityActualValueConnection();
                ReleaseTemperaturePowerStageConnection();
            }
        }

        /// <summary>
        /// Disconnects and clears the field only when the edit model agrees to release the
        /// connection. If ReleaseModel returns false, the connection and field stay, and a later
        /// Release call in Maximized mode tries again.
        /// </summary>
        private void ReleaseCurrentActualValueConnection()
        {
            if (_currentActualValueConnection != null)
            {
                if (CurrentActualValueViewModel.ReleaseModel(_currentActualValueConnection))
                {
                    _connectionManager.DisconnectParameter(_currentActualValueConnection);
                    _currentActualValueConnection = null;
                }
            }
        }

        /// <summary>
        /// Same release rule for the position connection: the field is cleared only after
        /// ReleaseModel succeeds and the parameter is disconnected.
        /// </summary>
        private void ReleasePositionActualValueConnection()
        {
            if (_positionActualValueConnection != null)
            {
                if (PositionActualValueViewModel.ReleaseModel(_positionActualValueConnection))
                {
                    _connectionManager.DisconnectParameter(_positionActualValueConnection);
                    _positionActualValueConnection = null;
                }
            }
        }

        /// <summary>
        /// Same release rule for torque. Clearing the field also makes Show and Hide skip the
        /// torque step afterwards.
        /// </summary>
        private void ReleaseTorqueActualValueConnection()
        {
            if (_torqueActualValueConnection != null)
            {
                if (TorqueActualValueViewModel.ReleaseModel(_torqueActualValueConnection))
                {
                    _connectionManager.DisconnectParameter(_torqueActualValueConnection);
                    _torqueActualValueConnection = null;
                }
            }
        }

        /// <summary>
        /// Same release rule for the velocity connection.
        /// </summary>
        private void ReleaseVelocityActualValueConnection()
        {
            if (_velocityActualValueConnection != null)
            {
                if (VelocityActualValueViewModel.ReleaseModel(_velocityActualValueConnection))
                {
                    _connectionManager.DisconnectParameter(_velocityActualValueConnection);
                    _velocityActualValueConnection = null;
                }
            }
        }

        /// <summary>
        /// Same release rule for the temperature connection.
        /// </summary>
        private void ReleaseTemperaturePowerStageConnection()
        {
            if (_temperaturePowerStageConnection != null)
            {
                if (TemperaturePowerStageViewModel.ReleaseModel(_temperaturePowerStageConnection))
                {
                    _connectionManager.DisconnectParameter(_temperaturePowerStageConnection);
                    _temperaturePowerStageConnection = null;
                }
            }
        }

        /// <summary>
        /// Fallback label for position. It returns null unless the dictionary exists and has the
        /// key; otherwise it casts the stored resource to string.
        /// </summary>
        private string ParameterPositionActualValue
        {
            get
            {
                string label = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterPositionActualValue))
                {
                    label = (string)_resourceDictionary[ResourceKeys.ParameterPositionActualValue];
                }
                return label;
            }
        }

        /// <summary>
        /// Fallback label for averaged torque, looked up and cast the same way as the position
        /// label.
        /// </summary>
        private string ParameterTorqueActualValueAveraged
        {
            get
            {
                string label = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterTorqueActualValueAveraged))
                {
                    label = (string)_resourceDictionary[ResourceKeys.ParameterTorqueActualValueAveraged];
                }
                return label;
            }
        }

        /// <summary>
        /// Fallback label for averaged current; gives null when the key is missing from
        /// Generic.xaml.
        /// </summary>
        private string ParameterCurrentActualValueAveraged
        {
            get
            {
                string label = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterCurrentActualValueAveraged))
                {
                    label = (string)_resourceDictionary[ResourceKeys.ParameterCurrentActualValueAveraged];
                }
                return label;
            }
        }

        /// <summary>
        /// Fallback label for averaged velocity, with the same null-when-missing rule.
        /// </summary>
        private string ParameterVelocityActualValueAveraged
        {
            get
            {
                string label = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterVelocityActualValueAveraged))
                {
                    label = (string)_resourceDictionary[ResourceKeys.ParameterVelocityActualValueAveraged];
                }
                return label;
            }
        }

        /// <summary>
        /// Fallback label for temperature. It depends on InitResources having set
        /// _resourceDictionary in the constructor, since this getter does not null-check it.
        /// </summary>
        private string ParameterTemperaturePowerStage
        {
            get
            {
                string label = null;
                if (_resourceDictionary.Contains(ResourceKeys.ParameterTemperaturePowerStage))
                {
                    label = (string)_resourceDictionary[ResourceKeys.ParameterTemperaturePowerStage];
                }
                return label;
            }
        }
    }
}
