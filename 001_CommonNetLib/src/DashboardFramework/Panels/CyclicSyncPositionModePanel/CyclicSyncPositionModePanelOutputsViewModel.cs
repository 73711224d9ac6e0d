/*
 * Shows six live drive readings for an axis as read-only edit fields: averaged current, position
 * demand, actual position, averaged torque, averaged velocity and power stage temperature. The
 * constructor loads theme resources and configures each lazily created ParameterEditViewModel.
 * Initialize in Maximized mode then connects each field to a drive parameter through the
 * connection manager, using axis info that exists only after axis activation. Show starts
 * automatic updates on the connections in sequence, Hide stops them, and Release in Maximized mode
 * unbinds and disconnects them. Each label property returns the connection's label once connected
 * and a themed resource string otherwise.
 */
using System;
using System.Reflection;
using System.Windows;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel
{
    /// <summary>
    /// Connections and view models come in pairs, one pair per reading. A connection field is
    /// non-null only between a successful connect and a successful release, and the label, show,
    /// hide and release members all branch on that.
    /// </summary>
    public sealed class CyclicSyncPositionModePanelOutputsViewModel : UiElementViewModel
    {
        #region fields

        /// <summary>
        /// Dereferenced in AxisInfo without a null check, so it must be non-null for any connect to
        /// run; its AxisInfo may still be null, which the connect methods handle.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// May be null: every connect then reports false, Initialize then returns false, and every
        /// release step is skipped.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Set once in the constructor and afterwards only read by the Parameter* lookups that
        /// supply fallback label text.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        /// <summary>
        /// For each reading, the edit view model is created on first access by its property, and
        /// the connection stays null until its Init*Connection method succeeds and again after its
        /// Release*Connection method succeeds.
        /// </summary>
        private ParameterEditViewModel _currentActualValueViewModel;
        private ViewConnectedParameterProxy _currentActualValueConnection;

        private ParameterEditViewModel _positionDemandValueViewModel;
        private ViewConnectedParameterProxy _positionDemandValueConnection;

        private ParameterEditViewModel _positionActualValueViewModel;
        private ViewConnectedParameterProxy _positionActualValueConnection;

        private ParameterEditViewModel _torqueActualValueViewModel;
        private ViewConnectedParameterProxy _torqueActualValueConnection;
        /// <summary>
        /// Starts true, so the torque field counts as enabled until ConnectViewModelParameters
        /// replaces the value with the outcome of the torque connect.
        /// </summary>
        private bool _isTorqueActualValueEnabled = true;

        private ParameterEditViewModel _velocityActualValueViewModel;
        private ViewConnectedParameterProxy _velocityActualValueConnection;

        private ParameterEditViewModel _temperaturePowerStageViewModel;
        private ViewConnectedParameterProxy _temperaturePowerStageConnection;

        #endregion //fields

        #region constructor

        /// <summary>
        /// Only stores the dependencies and prepares resources and controls. No parameter is
        /// connected here, because the axis parameters are not yet available; connecting happens in
        /// Initialize.
        /// </summary>
        public CyclicSyncPositionModePanelOutputsViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncPositionModePanelOutputs")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // Loads the theme dictionary first, so the label fallbacks can return their resource
            // strings from the moment the view model exists.
            InitResources();
            InitControls();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        /// <summary>
        /// Each Init*Control call reads its property, which also creates the view model, so after
        /// construction all six view models exist.
        /// </summary>
        private void InitControls()
        {
            InitCurrentActualValueControl();
            InitPositionDemandValueControl();
            InitPositionActualValueControl();
            InitTorqueActualValueControl();
            InitVelocityActualValueControl();
            InitTemperaturePowerStageControl();
        }

        private void InitResources()
        {
            // The relative pack-style URI names Generic.xaml inside the executing assembly.
            // Example: for an assembly named Foo the source is
            // "/Foo;component/Themes/Generic.xaml".
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml",
                    Assembly.GetExecutingAssembly().GetName().Name),
                    UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// Setup shared by the integer fields: the edit view model's own label is hidden, because
        /// this class exposes label text through its *Label properties. The spinner is hidden, the
        /// field is read-only, the range is -1000 to 1000, and 0 is shown until a connection
        /// delivers data.
        /// </summary>
        private void InitCurrentActualValueControl()
        {
            CurrentActualValueViewModel.ShowLabel = false;
            CurrentActualValueViewModel.IsSpinnerVisible = false;
            CurrentActualValueViewModel.IsReadOnly = true;
            // The units differ per field: mA here, inc for the two positions, percent for torque
            // and rpm for velocity.
            CurrentActualValueViewModel.Unit = "mA";
            CurrentActualValueViewModel.IntValueMin = -1000;
            CurrentActualValueViewModel.IntValueMax = 1000;
            CurrentActualValueViewModel.IntValue = 0;
        }

        private void InitPositionActualValueControl()
        {
            PositionActualValueViewModel.ShowLabel = false;
            PositionActualValueViewModel.IsSpinnerVisible = false;
            PositionActualValueViewModel.IsReadOnly = true;
            PositionActualValueViewModel.Unit = "inc";
            PositionActualValueViewModel.IntValueMin = -1000;
            PositionActualValueViewModel.IntValueMax = 1000;
            PositionActualValueViewModel.IntValue = 0;
        }

        private void InitPositionDemandValueControl()
        {
            PositionDemandValueViewModel.ShowLabel = false;
            PositionDemandValueViewModel.IsSpinnerVisible = false;
            PositionDemandValueViewModel.IsReadOnly = true;
            PositionDemandValueViewModel.Unit = "inc";
            PositionDemandValueViewModel.IntValueMin = -1000;
            PositionDemandValueViewModel.IntValueMax = 1000;
            PositionDemandValueViewModel.IntValue = 0;
        }

        /// <summary>
        /// Torque gets the same range and start value as the other fields; only its unit, percent,
        /// differs.
        /// </summary>
        private void InitTorqueActualValueControl()
        {
            TorqueActualValueViewModel.ShowLabel = false;
            TorqueActualValueViewModel.IsSpinnerVisible = false;
            TorqueActualValueViewModel.IsReadOnly = true;
            TorqueActualValueViewModel.Unit = "%";
            TorqueActualValueViewModel.IntValueMin = -1000;
            TorqueActualValueViewModel.IntValueMax = 1000;
            TorqueActualValueViewModel.IntValue = 0;
        }

        private void InitVelocityActualValueControl()
        {
            VelocityActualValueViewModel.ShowLabel = false;
            VelocityActualValueViewModel.IsSpinnerVisible = false;
            VelocityActualValueViewModel.IsReadOnly = true;
            VelocityActualValueViewModel.Unit = "rpm";
            VelocityActualValueViewModel.IntValueMin = -1000;
            VelocityActualValueViewModel.IntValueMax = 1000;
            VelocityActualValueViewModel.IntValue = 0;
        }

        /// <summary>
        /// Unlike the other fields, temperature is set up as a double with one decimal place. It
        /// uses the full double range, so the range limits no reading in practice, and it starts at
        /// 0.
        /// </summary>
        private void InitTemperaturePowerStageControl()
        {
            TemperaturePowerStageViewModel.ShowLabel = false;
            TemperaturePowerStageViewModel.IsSpinnerVisible = false;
            TemperaturePowerStageViewModel.IsReadOnly = true;
            TemperaturePowerStageViewModel.Unit = "°C";
            TemperaturePowerStageViewModel.Format = CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TemperaturePowerStageViewModel.DecimalPlaces = 1;
            TemperaturePowerStageViewModel.DoubleValueMin = double.MinValue;
            TemperaturePowerStageViewModel.DoubleValueMax = double.MaxValue;
            TemperaturePowerStageViewModel.DoubleValue = 0;
        }

        #endregion //constructor

        #region properties

        public ParameterEditViewModel CurrentActualValueViewModel
        {
            get
            {
                // The ?? assignment creates the view model on first access and returns the same
                // instance afterwards. The data format passed here selects between integer and
                // double editing.
                return _currentActualValueViewModel ??
                       (_currentActualValueViewModel =
                           new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat
                               .DF_INT));
            }
        }

        public ParameterEditViewModel PositionDemandValueViewModel
        {
            get
            {
                return _positionDemandValueViewModel ??
                       (_positionDemandValueViewModel =
                           new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat
                               .DF_INT));
            }
        }

        public ParameterEditViewModel PositionActualValueViewModel
        {
            get
            {
                return _positionActualValueViewModel ??
                       (_positionActualValueViewModel =
                            new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat
                               .DF_INT));
            }
        }

        public ParameterEditViewModel TorqueActualValueViewModel
        {
            get
            {
                return _torqueActualValueViewModel ??
                       (_torqueActualValueViewModel =
                            new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat
                               .DF_DOUBLE));
            }
        }

        public ParameterEditViewModel VelocityActualValueViewModel
        {
            get
            {
                return _velocityActualValueViewModel ??
                       (_velocityActualValueViewModel =
                            new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat
                               .DF_INT));
            }
        }

        public ParameterEditViewModel TemperaturePowerStageViewModel
        {
            get
            {
                return _temperaturePowerStageViewModel ??
                       (_temperaturePowerStageViewModel =
                           new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat
                               .DF_DOUBLE));
            }
        }

        #endregion //properties

        #region methods

        /// <summary>
        /// Connects parameters only for Maximized mode, because the axis parameters exist only
        /// after axis activation. Other modes go straight to base initialization.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                //connect model parameters is just possible after the axis parameters are available which are not available before axis activation
                success = ConnectViewModelParameters();
            }

            // A failed connect skips base.Initialize and returns false, so base initialization
            // runs only after all readings except torque have connected.
            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        private bool ConnectViewModelParameters()
        {
            // The non-short-circuit & runs every connect even after one fails, so each reading
            // that can connect does. Example: if position demand fails, position actual, velocity
            // and current are still attempted, and success is false.
            bool success = InitPositionDemandValueConnection() &
                           InitPositionActualValueConnection() &
                           InitVelocityActualValueAvgConnection() &
                           InitCurrentActualValueAvgConnection();

            // Torque is optional: its result only sets IsTorqueActualValueEnabled and never
            // affects the returned value.
            IsTorqueActualValueEnabled = InitTorqueActualValueAvgConnection();

            // The temperature connect also always runs, since & does not short-circuit, and its
            // result counts toward the returned value.
            return success & InitTemperaturePowerStageConnection();
        }

        /// <summary>
        /// The connect methods share one pattern. Each reads the parameter's index and subindex
        /// from the axis info and asks the manager to connect. On success it sets cached reads,
        /// binds the edit view model and raises the label change. It returns false when the axis
        /// info or the manager is null, or when connecting fails.
        /// </summary>
        private bool InitCurrentActualValueAvgConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                // The averaged current, torque and velocity readings and the temperature come from
                // DcsDeviceDrive, while the two position values come from DcsCanOpenDrive.
                DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;
                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(drive.CurrentActualValueAveraged.Index,
                        drive.CurrentActualValueAveraged.SubIndex, out _currentActualValueConnection);
                }

                if (success)
                {
                    // The Cache read mode is set before InitModel, so the view model is bound to a
                    // connection that is already configured.
                    _currentActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                    CurrentActualValueViewModel.InitModel(_currentActualValueConnection);
                    // The name matches the CurrentActualValueAveragedLabel property, so a bound
                    // view re-reads it and now gets the connection's label instead of the resource
                    // text.
                    OnPropertyChanged("CurrentActualValueAveragedLabel");
                }
            }

            return success;
        }

        private bool InitPositionActualValueConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                // Position actual and position demand read their index and subindex from the
                // DcsCanOpenDrive object.
                DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;
                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(drive.PositionActualValue.Index,
                           drive.PositionActualValue.SubIndex, out _positionActualValueConnection);
                }

                if (success)
                {
                    _positionActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                    PositionActualValueViewModel.InitModel(_positionActualValueConnection);
                    OnPropertyChanged("PositionActualValueLabel");
                }
            }

            return success;
        }

        private bool InitPositionDemandValueConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;
                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(drive.PositionDemandValue.Index,
                        drive.PositionDemandValue.SubIndex, out _positionDemandValueConnection);
                }

                if (success)
                {
                    _positionDemandValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                    PositionDemandValueViewModel.InitModel(_positionDemandValueConnection);
                    OnPropertyChanged("PositionDemandValueLabel");
                }
            }

            return success;
        }

        /// <summary>
        /// Its result feeds IsTorqueActualValueEnabled instead of the overall success of
        /// ConnectViewModelParameters.
        /// </summary>
        private bool InitTorqueActualValueAvgConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;
                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(drive.TorqueActualValueAveraged.Index,
                        drive.TorqueActualValueAveraged.SubIndex, out _torqueActualValueConnection);
                }

                if (success)
                {
                    _torqueActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                    TorqueActualValueViewModel.InitModel(_torqueActualValueConnection);
                    OnPropertyChanged("TorqueActualValueAveragedLabel");
                }
            }

            return success;
        }

        private bool InitVelocityActualValueAvgConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;
                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(drive.VelocityActualValueAveraged.Index,
                        drive.VelocityActualValueAveraged.SubIndex, out _velocityActualValueConnection);
                }

                if (success)
                {
                    _velocityActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                    VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
                    OnPropertyChanged("VelocityActualValueAveragedLabel");
                }
            }

            return success;
        }

        /// <summary>
        /// The temperature connection binds a double-formatted view model; otherwise it follows the
        /// same pattern as the integer readings.
        /// </summary>
        private bool InitTemperaturePowerStageConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;
                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(drive.TemperaturePowerStage.Index,
                        drive.TemperaturePowerStage.SubIndex, out _temperaturePowerStageConnection);
                }

                if (success)
                {
                    _temperaturePowerStageConnection.ReadAccessMode = ReadAccessMode.Cache;
                    TemperaturePowerStageViewModel.InitModel(_temperaturePowerStageConnection);
                    OnPropertyChanged("TemperaturePowerStageLabel");
                }
            }

            return success;
        }

        /// <summary>
        /// Read through the proxy on every access, so it reflects the axis state at the time of the
        /// call. Each connect method checks it for null.
        /// </summary>
        private IAxisInfo AxisInfo
        {
            get
            {
                return _axisProxy.AxisInfo;
            }
        }

        /// <summary>
        /// Raises the change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsTorqueActualValueEnabled
        {
            get { return _isTorqueActualValueEnabled; }
            set
            {
                _isTorqueActualValueEnabled = value;
                OnPropertyChanged("IsTorqueActualValueEnabled");
            }
        }

        /// <summary>
        /// Returns null when the dictionary is missing or lacks the key. The cast expects the
        /// resource to be a string and throws InvalidCastException otherwise.
        /// </summary>
        private string ParameterPositionActualValue
        {
            get
            {
                string position = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterPositionActualValue))
                {
                    position = (string)_resourceDictionary[ResourceKeys.ParameterPositionActualValue];
                }
                return position;
            }
        }

        /// <summary>
        /// Returns the connection label while connected. Before Initialize and after a successful
        /// release it returns the resource text, which is null if the key is absent.
        /// </summary>
        public string PositionActualValueLabel
        {
            get
            {
                string label;
                if (_positionActualValueConnection != null)
                {
                    label = _positionActualValueConnection.Label;
                }
                else
                {
                    label = ParameterPositionActualValue;
                }
                return label;
            }
        }

        private string ParameterPositionDemandValue
        {
            get
            {
                string position = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterPositionDemandValue))
                {
                    position = (string)_resourceDictionary[ResourceKeys.ParameterPositionDemandValue];
                }
                return position;
            }
        }

        /// <summary>
        /// Follows the same fallback as PositionActualValueLabel, using the position demand
        /// connection and resource key.
        /// </summary>
        public string PositionDemandValueLabel
        {
            get
            {
                string label;
                if (_positionDemandValueConnection != null)
                {
                    label = _positionDemandValueConnection.Label;
                }
                else
                {
                    label = ParameterPositionDemandValue;
                }
                return label;
            }
        }

        private string ParameterTorqueActualValueAveraged
        {
            get
            {
                string position = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterTorqueActualValueAveraged))
                {
                    position = (string)_resourceDictionary[ResourceKeys.ParameterTorqueActualValueAveraged];
                }
                return position;
            }
        }

        /// <summary>
        /// Connection label while the torque connection exists, otherwise the averaged torque
        /// resource text.
        /// </summary>
        public string TorqueActualValueAveragedLabel
        {
            get
            {
                string label;
                if (_torqueActualValueConnection != null)
                {
                    label = _torqueActualValueConnection.Label;
                }
                else
                {
                    label = ParameterTorqueActualValueAveraged;
                }
                return label;
            }
        }

        private string ParameterVelocityActualValueAveraged
        {
            get
            {
                string position = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterVelocityActualValueAveraged))
                {
                    position = (string)_resourceDictionary[ResourceKeys.ParameterVelocityActualValueAveraged];
                }
                return position;
            }
        }

        /// <summary>
        /// Connection label while the velocity connection exists, otherwise the averaged velocity
        /// resource text.
        /// </summary>
        public string VelocityActualValueAveragedLabel
        {
            get
            {
                string label;
                if (_velocityActualValueConnection != null)
                {
                    label = _velocityActualValueConnection.Label;
                }
                else
                {
                    label = ParameterVelocityActualValueAveraged;
                }
                return label;
            }
        }

        private string ParameterCurrentActualValueAveraged
        {
            get
            {
                string position = null;
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterCurrentActualValueAveraged))
                {
                    position = (string)_resourceDictionary[ResourceKeys.ParameterCurrentActualValueAveraged];
                }
                return position;
            }
        }

        /// <summary>
        /// Connection label while the current connection exists, otherwise the averaged current
        /// resource text.
        /// </summary>
        public string CurrentActualValueAveragedLabel
        {
            get
            {
                string label;
                if (_currentActualValueConnection != null)
                {
                    label = _currentActualValueConnection.Label;
                }
                else
                {
                    label = ParameterCurrentActualValueAveraged;
                }
                return label;
            }
        }

        /// <summary>
        /// Resource text for the temperature label, used while the temperature connection is null.
        /// </summary>
        private string ParameterTemperaturePowerStage
        {
            get
            {
                string position = null;
                if (_resourceDictionary.Contains(ResourceKeys.ParameterTemperaturePowerStage))
                {
                    position = (string)_resourceDictionary[ResourceKeys.ParameterTemperaturePowerStage];
                }
                return position;
            }
        }

        public string TemperaturePowerStageLabel
        {
            get
            {
                string label;
                if (_temperaturePowerStageConnection != null)
                {
                    label = _temperaturePowerStageConnection.Label;
                }
                else
                {
                    label = ParameterTemperaturePowerStage;
                }
                return label;
            }
        }

        #region show / hide

        /// <summary>
        /// Starts auto updates in a fixed order, and only after base.Show succeeds. A false result
        /// from the current, position actual, torque, velocity or temperature step skips the steps
        /// after it. Those steps return false when their connection is null, so showing before a
        /// successful Initialize reports failure.
        /// </summary>
        public override bool Show()
        {
            bool success = base.Show();

            if (success)
            {
                success = AutoUpdateCurrentActualValue(true);
            }

            if (success)
            {
                AutoUpdatePositionDemandValue(true);
            }

            if (success)
            {
                success = AutoUpdatePositionActualValue(true);
            }

            // Torque is skipped rather than failed when it never connected, which matches its
            // optional role in ConnectViewModelParameters.
            if (success && _torqueActualValueConnection != null)
            {
                success = AutoUpdateTorqueActualValue(true);
            }

            if (success)
            {
                success = AutoUpdateVelocityActualValue(true);
            }

            if (success)
            {
                success = AutoUpdateTemperaturePowerStage(true);
            }

            return success;
        }

        /// <summary>
        /// Mirrors Show in the same order, stopping auto updates after base.Hide succeeds. A false
        /// stop result skips the remaining stops, which leaves those readings updating.
        /// </summary>
        public override bool Hide()
        {
            bool success = base.Hide();

            if (success)
            {
                success = AutoUpdateCurrentActualValue(false);
            }

            if (success)
            {
                success = AutoUpdatePositionDemandValue(false);
            }

            if (success)
            {
                success = AutoUpdatePositionActualValue(false);
            }
            if (success && _torqueActualValueConnection != null)
            {
                success = AutoUpdateTorqueActualValue(false);
            }

            if (success)
            {
                success = AutoUpdateVelocityActualValue(false);
            }

            if (success)
            {
                success = AutoUpdateTemperaturePowerStage(false);
            }

            return success;
        }

        /// <summary>
        /// The auto-update methods share one pattern. On show they call InitModelData and start
        /// auto update at Middle priority. On hide they stop auto update. Without a connection they
        /// return false and do nothing.
        /// </summary>
        private bool AutoUpdateCurrentActualValue(bool show)
        {
            var success = false;

            if (_currentActualValueConnection != null)
            {
                if (show)
                {
                    // Here InitModelData runs before StartAutoUpdate. In the position, velocity
                    // and temperature methods it runs right after the start call, regardless of
                    // its result.
                    CurrentActualValueViewModel.InitModelData();
                    success = _currentActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    success = _currentActualValueConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdatePositionDemandValue(bool show)
        {
            var success = false;

            if (_positionDemandValueConnection != null)
            {
                if (show)
                {
                    success = _positionDemandValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    PositionDemandValueViewModel.InitModelData();
                }
                else
                {
                    success = _positionDemandValueConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdatePositionActualValue(bool show)
        {
            var success = false;

            if (_positionActualValueConnection != null)
            {
                if (show)
                {
                    success = _positionActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    PositionActualValueViewModel.InitModelData();
                }
                else
                {
                    success = _positionActualValueConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdateTorqueActualValue(bool show)
        {
            var success = false;

            if (_torqueActualValueConnection != null)
            {
                if (show)
                {
                    TorqueActualValueViewModel.InitModelData();
                    success = _torqueActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    success = _torqueActualValueConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdateVelocityActualValue(bool show)
        {
            var success = false;

            if (_velocityActualValueConnection != null)
            {
                if (show)
                {
                    success = _velocityActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityActualValueViewModel.InitModelData();
                }
                else
                {
                    success = _velocityActualValueConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdateTemperaturePowerStage(bool show)
        {
            var success = false;

            if (_temperaturePowerStageConnection != null)
            {
                if (show)
                {
                    success = _temperaturePowerStageConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    TemperaturePowerStageViewModel.InitModelData();
                }
                else
                {
                    success = _temperaturePowerStageConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        #endregion //show / hide

        /// <summary>
        /// Disconnects only for Maximized mode, mirroring Initialize, which connects only in that
        /// mode. base.Release runs in every case, even when a disconnect is refused.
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
        /// Each release step is independent, so a refusal for one reading does not stop the others.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            ReleaseCurrentActualValueConnection();
            ReleasePositionDemandValueConnection();
            ReleasePositionActualValueConnection();
            ReleaseTorqueActualValueConnection();
            ReleaseVelocityActualValueConnection();
            ReleaseTemperaturePowerStageConnection();
        }

        private void ReleaseCurrentActualValueConnection()
        {
            // The connection is disconnected and cleared only when the view model agrees to
            // release it. Otherwise the field keeps it, and the label, Show and Hide still treat
            // the reading as connected.
            if (_currentActualValueConnection != null && _connectionManager != null &&
                CurrentActualValueViewModel.ReleaseModel(_currentActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_currentActualValueConnection);
                // Clearing the field makes the label fall back to resource text and makes later
                // AutoUpdate calls for this reading return false.
                _currentActualValueConnection = null;
            }
        }

        private void ReleasePositionDemandValueConnection()
        {
            if (_positionDemandValueConnection != null && _connectionManager != null &&
                PositionDemandValueViewModel.ReleaseModel(_positionDemandValueConnection))
            {
                _connectionManager.DisconnectParameter(_positionDemandValueConnection);
                _positionDemandValueConnection = null;
            }
        }

        private void ReleasePositionActualValueConnection()
        {
            if (_positionActualValueConnection != null && _connectionManager != null &&
                PositionActualValueViewModel.ReleaseModel(_positionActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_positionActualValueConnection);
                _positionActualValueConnection = null;
            }
        }

        private void ReleaseTorqueActualValueConnection()
        {
            if (_torqueActualValueConnection != null && _connectionManager != null &&
                TorqueActualValueViewModel.ReleaseModel(_torqueActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_torqueActualValueConnection);
                // Clearing the torque connection also makes Show and Hide skip the torque step
                // rather than fail.
                _torqueActualValueConnection = null;
            }
        }

        private void ReleaseVelocityActualValueConnection()
        {
            if (_velocityActualValueConnection != null && _connectionManager != null &&
                VelocityActualValueViewModel.ReleaseModel(_velocityActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_velocityActualValueConnection);
                _velocityActualValueConnection = null;
            }
        }

        private void ReleaseTemperaturePowerStageConnection()
        {
            if (_temperaturePowerStageConnection != null && _connectionManager != null &&
                TemperaturePowerStageViewModel.ReleaseModel(_temperaturePowerStageConnection))
            {
                _connectionManager.DisconnectParameter(_temperaturePowerStageConnection);
                // After this, TemperaturePowerStageLabel reads from the resource dictionary again.
                _temperaturePowerStageConnection = null;
            }
        }

        #endregion //methods
    }
}
