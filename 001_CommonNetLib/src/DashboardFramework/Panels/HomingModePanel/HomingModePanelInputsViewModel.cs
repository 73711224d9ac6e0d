/*
 * Backs the homing-mode inputs panel with eight drive parameters: homing method, home offset, the
 * two search speeds, homing acceleration, homing current threshold, home position and quick-stop
 * deceleration. Each parameter pairs an edit view model with a parameter connection obtained from
 * the connection manager. The constructor subscribes to axis communication and operation-mode
 * events, loads the resource dictionary used for fallback labels and presets each edit control.
 * Initialize in Maximized mode connects the parameters in a fixed order, Show and Hide start and
 * stop their low-priority auto-updates, and Release in Maximized mode hands each connection back.
 * Between events, UpdateControls enables the inputs only when the drive is in homing mode and the
 * link is usable.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Linq;

using CommonNetLib;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.Panels.HomingModePanel.Classes;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel {
    /// <summary>
    /// Overrides Initialize, Show, Hide and Release from UiElementViewModel to add parameter
    /// connection, polling and disconnection to each base step; "HomingModePanelInputs" is passed
    /// to the base constructor.
    /// </summary>
    public sealed class HomingModePanelInputsViewModel : DashboardFramework.BaseClasses.UiElement.UiElementViewModel {

        #region Data fields

        /// <summary>
        /// Supplies the axis info used to look up parameter indices, the current communication
        /// status, and the CommunicationStateChanged event.
        /// </summary>
        private readonly AxisProxy                    _axisProxy;
        /// <summary>
        /// Supplies the current Cia402 operation mode and raises Cia402OperationModeChanged; both
        /// feed UpdateControls.
        /// </summary>
        private readonly AxisStatusManagerProxy       _statusManager;
        /// <summary>
        /// Creates and removes parameter connections. Every Init...Connection method and
        /// DisconnectViewModelParameters check it for null, so a null manager leaves all
        /// connections null and makes Initialize in Maximized mode return false at the homing
        /// method.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Backing fields for the lazily created edit view models below; each one is created on
        /// first access through its property, which InitControls triggers during construction.
        /// </summary>
        private HomingMethodViewModel                         _homingMethodViewModel;
        private ParameterEditViewModel _homeOffsetViewModel;
        private ParameterEditViewModel _speedForSwitchSearchViewModel;
        private ParameterEditViewModel _speedForZeroSearchViewModel;
        private ParameterEditViewModel _homingAccelerationViewModel;
        private ParameterEditViewModel _homingCurrentThresholdViewModel;
        private ParameterEditViewModel                        _homePositionViewModel;
        private ParameterEditViewModel                        _quickStopDecelerationViewModel;

        /// <summary>
        /// Loaded by InitResources and read only by the fallback label getters, which index it
        /// directly, so it must be loaded before any label is read while its connection is null.
        /// </summary>
        private ResourceDictionary                    _resourceDictionary;

        /// <summary>
        /// One connection per parameter, filled through the out argument of the matching
        /// Init...Connection method and set back to null when its Release... method disconnects it.
        /// A null connection makes the AutoUpdate helpers skip that parameter and makes its label
        /// getter fall back to the resource string.
        /// </summary>
        private ViewConnectedParameterProxy           _homingMethodConnection;
        private ViewConnectedParameterProxy           _homeOffsetConnection;
        private ViewConnectedParameterProxy           _speedForSwitchSearchConnection;
        private ViewConnectedParameterProxy           _speedForZeroSearchConnection;
        private ViewConnectedParameterProxy           _homingAccelerationConnection;
        private ViewConnectedParameterProxy           _homingCurrentThresholdConnection;
        private ViewConnectedParameterProxy           _homePositionConnection;
        private ViewConnectedParameterProxy           _quickStopDecelerationConnection;

        /// <summary>
        /// Backs IsEnabledControl and is recomputed by UpdateControls on construction and on each
        /// status or mode event.
        /// </summary>
        private bool                                  _isEnabledControl;
        /// <summary>
        /// Backs IsVisibleCurrentThreshold; it stays false unless the current-threshold connection
        /// succeeds.
        /// </summary>
        private bool _isVisibleCurrentThreshold;

        #endregion
        #region Constructors/destructors

        /// <summary>
        /// Hooks the events first, then loads resources and presets controls. It then passes
        /// Unknown for both arguments so that UpdateControls reads the current status and mode from
        /// the proxies and the enabled state is correct before any event arrives.
        /// </summary>
        public HomingModePanelInputsViewModel(
            AxisProxy                    axisProxy,
            AxisStatusManagerProxy       statusManager,
            ParameterViewConnectionManagerProxy connectionManager) : base("HomingModePanelInputs") {
            // axisProxy and statusManager must be non-null, because InitEvents subscribes to them
            // right away; connectionManager may be null.
            _axisProxy            = axisProxy;
            _statusManager        = statusManager;
            _connectionManager    = connectionManager;
            InitEvents();
            InitResources();
            InitControls();
            UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion
        #region Model

        /// <summary>
        /// Null when the axis proxy is null; the connection methods read DcsCanOpenDrive and
        /// DcsDeviceDrive from the result without checking it.
        /// </summary>
        private IAxisInfo                             AxisInfo      { get { return _axisProxy == null ? null : _axisProxy.AxisInfo; } }

        /// <summary>
        /// Both events funnel into UpdateControls, and each handler passes Unknown for the value
        /// its event does not carry.
        /// </summary>
        private void InitEvents() {
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            _statusManager.Cia402OperationModeChanged += OnOperationModeChanged;
        }

        #endregion
        #region Resources

        #region Parameter resource keys

        /// <summary>
        /// Each getter returns the resource string under its key, or null when Generic.xaml lacks
        /// that key; the homing method has no such label.
        /// </summary>
        private string ParameterHomeOffset { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterHomeOffset)) return ((string)_resourceDictionary[ResourceKeys.ParameterHomeOffset]); else return null; } }
        private string ParameterSpeedForSwitchSearch { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterSpeedForSwitchSearch)) return ((string)_resourceDictionary[ResourceKeys.ParameterSpeedForSwitchSearch]); else return null; } }
        private string ParameterSpeedForZeroSearch { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterSpeedForZeroSearch)) return ((string)_resourceDictionary[ResourceKeys.ParameterSpeedForZeroSearch]); else return null; } }
        private string ParameterHomingAcceleration { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterHomingAcceleration)) return ((string)_resourceDictionary[ResourceKeys.ParameterHomingAcceleration]); else return null; } }
        private string ParameterHomingCurrentThreshold { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterHomingCurrentThreshold)) return ((string)_resourceDictionary[ResourceKeys.ParameterHomingCurrentThreshold]); else return null; } }
        private string ParameterHomePosition { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterHomePosition)) return ((string)_resourceDictionary[ResourceKeys.ParameterHomePosition]); else return null; } }
        private string ParameterQuickStopDeceleration { get { if(_resourceDictionary.Contains(ResourceKeys.ParameterQuickStopDeceleration)) return ((string)_resourceDictionary[ResourceKeys.ParameterQuickStopDeceleration]); else return null; } }

        // Get parameter label from view connection, fall back to resource label
        public string ParameterHomeOffsetLabel { get { return _homeOffsetConnection != null ? _homeOffsetConnection.Label : ParameterHomeOffset; } }
        /// <summary>
        /// Each Init...Connection raises PropertyChanged for its label once connected, because this
        /// getter then switches from the resource string to the connection's Label.
        /// </summary>
        public string ParameterSpeedForSwitchSearchLabel { get { return _speedForSwitchSearchConnection != null ? _speedForSwitchSearchConnection.Label : ParameterSpeedForSwitchSearch; } }
        public string ParameterSpeedForZeroSearchLabel { get { return _speedForZeroSearchConnection != null ? _speedForZeroSearchConnection.Label : ParameterSpeedForZeroSearch; } }
        public string ParameterHomingAccelerationLabel { get { return _homingAccelerationConnection != null ? _homingAccelerationConnection.Label : ParameterHomingAcceleration; } }
        public string ParameterHomingCurrentThresholdLabel { get { return _homingCurrentThresholdConnection != null ? _homingCurrentThresholdConnection.Label : ParameterHomingCurrentThreshold; } }
        public string ParameterHomePositionLabel { get { return _homePositionConnection != null ? _homePositionConnection.Label : ParameterHomePosition; } }
        public string ParameterQuickStopDecelerationLabel { get { return _quickStopDecelerationConnection != null ? _quickStopDecelerationConnection.Label : ParameterQuickStopDeceleration; } }

        #endregion

        /// <summary>
        /// Builds a relative pack URI from the executing assembly's name; for an assembly named X
        /// this gives "/X;component/Themes/Generic.xaml", so the dictionary comes from the theme
        /// file of the assembly holding this code, whichever application hosts it.
        /// </summary>
        private void InitResources() {
            _resourceDictionary = new ResourceDictionary() {
                Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute),
            };
        }

        #endregion
        #region Controls

        /// <summary>
        /// Each helper reads its view model property, which creates the instance. The presets set
        /// here are what the controls hold until Initialize binds a connection through InitModel.
        /// </summary>
        private void InitControls() {
            InitHomingMethodControl();
            InitHomeOffsetControl();
            InitSpeedForSwitchSearchControl();
            InitSpeedForZeroSearchControl();
            InitHomingAccelerationControl();
            InitHomingCurrentThresholdControl();
            InitHomePositionControl();
            InitQuickStopDecelerationControl();
        }

        /// <summary>
        /// Every control hides its own label, and the panel exposes separate label properties
        /// instead; the homing method gets no unit or range here.
        /// </summary>
        private void InitHomingMethodControl() {
            HomingMethodViewModel.ShowLabel        = false;
            HomingMethodViewModel.StringValueIndex = -1;
        }

        /// <summary>
        /// The range is the full long span, so the control sets no limit of its own. Units are
        /// fixed per parameter: inc for positions, rpm for speeds, rpm/s for accelerations and mA
        /// for current.
        /// </summary>
        private void InitHomeOffsetControl() {
            HomeOffsetViewModel.ShowLabel   = false;
            HomeOffsetViewModel.Unit        = "inc";
            HomeOffsetViewModel.IntValueMin = long.MinValue;
            HomeOffsetViewModel.IntValueMax = long.MaxValue;
            HomeOffsetViewModel.IntValue    = 0;
        }

        /// <summary>
        /// Same preset as home offset, with the unit changed to rpm.
        /// </summary>
        private void InitSpeedForSwitchSearchControl() {
            SpeedForSwitchSearchViewModel.ShowLabel   = false;
            SpeedForSwitchSearchViewModel.Unit        = "rpm";
            SpeedForSwitchSearchViewModel.IntValueMin = long.MinValue;
            SpeedForSwitchSearchViewModel.IntValueMax = long.MaxValue;
            SpeedForSwitchSearchViewModel.IntValue    = 0;
        }

        /// <summary>
        /// Identical to the switch-search preset; the two speeds differ only in the parameter they
        /// connect to later.
        /// </summary>
        private void InitSpeedForZeroSearchControl() {
            SpeedForZeroSearchViewModel.ShowLabel   = false;
            SpeedForZeroSearchViewModel.Unit        = "rpm";
            SpeedForZeroSearchViewModel.IntValueMin = long.MinValue;
            SpeedForZeroSearchViewModel.IntValueMax = long.MaxValue;
            SpeedForZeroSearchViewModel.IntValue    = 0;
        }

        /// <summary>
        /// Acceleration preset with unit rpm/s; quick-stop deceleration below uses the same unit.
        /// </summary>
        private void InitHomingAccelerationControl() {
            HomingAccelerationViewModel.ShowLabel   = false;
            HomingAccelerationViewModel.Unit        = "rpm/s";
            HomingAccelerationViewModel.IntValueMin = long.MinValue;
            HomingAccelerationViewModel.IntValueMax = long.MaxValue;
            HomingAccelerationViewModel.IntValue    = 0;
        }

        /// <summary>
        /// The current-threshold control is preset even though it may stay hidden, since its
        /// visibility depends on the connection made later.
        /// </summary>
        private void InitHomingCurrentThresholdControl() {
            HomingCurrentThresholdViewModel.ShowLabel   = false;
            HomingCurrentThresholdViewModel.Unit        = "mA";
            HomingCurrentThresholdViewModel.IntValueMin = long.MinValue;
            HomingCurrentThresholdViewModel.IntValueMax = long.MaxValue;
            HomingCurrentThresholdViewModel.IntValue    = 0;
        }

        /// <summary>
        /// Shares the inc unit with home offset; both are position values.
        /// </summary>
        private void InitHomePositionControl() {
            HomePositionViewModel.ShowLabel   = false;
            HomePositionViewModel.Unit        = "inc";
            HomePositionViewModel.IntValueMin = long.MinValue;
            HomePositionViewModel.IntValueMax = long.MaxValue;
            HomePositionViewModel.IntValue    = 0;
        }

        /// <summary>
        /// Last control preset, matching the last step of ConnectViewModelParameters.
        /// </summary>
        private void InitQuickStopDecelerationControl() {
            QuickStopDecelerationViewModel.ShowLabel   = false;
            QuickStopDecelerationViewModel.Unit        = "rpm/s";
            QuickStopDecelerationViewModel.IntValueMin = long.MinValue;
            QuickStopDecelerationViewModel.IntValueMax = long.MaxValue;
            QuickStopDecelerationViewModel.IntValue    = 0;
        }

        /// <summary>
        /// Only the homing-method view model gets InitParent with this panel as parent, with false
        /// passed as the second argument. The ParameterEditViewModels are constructed directly with
        /// DF_INT.
        /// </summary>
        private HomingMethodViewModel CreateHomingMethodViewModel() {
            var model = new HomingMethodViewModel();
            model.InitParent(this, false);
            return model;
        }

        /// <summary>
        /// Lazy properties: the ?? assignment creates a view model on first read and returns the
        /// same instance afterwards, with no locking.
        /// </summary>
        public HomingMethodViewModel                          HomingMethodViewModel                           { get { return _homingMethodViewModel                           ?? (_homingMethodViewModel                          = CreateHomingMethodViewModel()); } }
        /// <summary>
        /// DF_INT gives integer data format, matching the IntValue, IntValueMin and IntValueMax
        /// presets set in InitControls.
        /// </summary>
        public ParameterEditViewModel HomeOffsetViewModel { get { return _homeOffsetViewModel ?? (_homeOffsetViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel SpeedForSwitchSearchViewModel { get { return _speedForSwitchSearchViewModel ?? (_speedForSwitchSearchViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel SpeedForZeroSearchViewModel { get { return _speedForZeroSearchViewModel ?? (_speedForZeroSearchViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel HomingAccelerationViewModel { get { return _homingAccelerationViewModel ?? (_homingAccelerationViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel HomingCurrentThresholdViewModel { get { return _homingCurrentThresholdViewModel ?? (_homingCurrentThresholdViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel HomePositionViewModel { get { return _homePositionViewModel ?? (_homePositionViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }
        public ParameterEditViewModel QuickStopDecelerationViewModel { get { return _quickStopDecelerationViewModel ?? (_quickStopDecelerationViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); } }

        #endregion
        #region Initialization

        /// <summary>
        /// Connections are made only in Maximized mode, and in that mode a failed connection
        /// returns false without calling base.Initialize. Other modes go straight to the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode) {
            bool success = true;
            if (UiElementInitializeMode.Maximized == mode) { success = ConnectViewModelParameters(); }
            if (success) { success = base.Initialize(source, mode); }
            return success;
        }

        /// <summary>
        /// Short-circuits, so after the first false every later step is skipped and its connection
        /// stays null. The current-threshold and quick-stop steps return true regardless. For
        /// example, if home position fails, quick-stop deceleration is never connected and
        /// Initialize returns false.
        /// </summary>
        private bool ConnectViewModelParameters() {
            bool success = InitHomingMethodConnection();
            if (success) { success = InitHomeOffsetConnection(); }
            if (success) { success = InitSpeedForSwitchSearchConnection(); }
            if (success) { success = InitSpeedForZeroSearchConnection(); }
            if (success) { success = InitHomingAccelerationConnection(); }
            if (success) { success = InitHomingCurrentThresholdConnection(); }
            if (success) { success = InitHomePositionConnection(); }
            if (success) { success = InitQuickStopDecelerationConnection(); }
            return success;
        }

        private bool InitHomingMethodConnection() {
            // Homing method, both search speeds, homing acceleration and quick-stop deceleration
            // are looked up in DcsCanOpenDrive; home offset, current threshold and home position
            // are looked up in DcsDeviceDrive.
            DcsCanOpenDrive cia402Drive = AxisInfo.DcsCanOpenDrive;
            bool connectionSuccess = false;
            // ConnectParameter fills the connection through its out argument by index and
            // sub-index; only a true result leads to the view model being bound.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(cia402Drive.HomingMethod.Index, cia402Drive.HomingMethod.SubIndex, out _homingMethodConnection); }
            if (connectionSuccess) {
                string dataValue = string.Empty, dataFormat = string.Empty;
                // Only the homing method reads its value here. It asks for decimal text and uses
                // "0" when GetValue fails, so IntValue becomes 0 in that case.
                if (!_homingMethodConnection.GetValue(ref dataValue, ref dataFormat, CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.ValueFormat.Dec)) { dataValue = "0"; }

                // Every connection gets ReadAccessMode.Cache before its view model is bound
                // through InitModel.
                _homingMethodConnection.ReadAccessMode = ReadAccessMode.Cache;
                HomingMethodViewModel.IntValue = Convert.ToInt32(dataValue);
                HomingMethodViewModel.InitModel(_homingMethodConnection);
            }
            return connectionSuccess;
        }

        private bool InitHomeOffsetConnection() {
            DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;
            bool connectionSuccess = false;
            // Same connect-then-bind sequence as the homing method, but without reading an initial
            // value.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(deviceDrive.HomeOffset.Index, deviceDrive.HomeOffset.SubIndex, out _homeOffsetConnection); }
            if (connectionSuccess) {
                _homeOffsetConnection.ReadAccessMode = ReadAccessMode.Cache;
                HomeOffsetViewModel.InitModel(_homeOffsetConnection);
                // Raised after the connection field is set, so bindings re-read the label from the
                // connection instead of the resource.
                OnPropertyChanged("ParameterHomeOffsetLabel");
            }
            return connectionSuccess;
        }

        private bool InitSpeedForSwitchSearchConnection() {
            DcsCanOpenDrive cia402Drive = AxisInfo.DcsCanOpenDrive;
            bool connectionSuccess = false;
            // Switch-search speed uses HomingSpeedSwitch from the CANopen drive description.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(cia402Drive.HomingSpeedSwitch.Index, cia402Drive.HomingSpeedSwitch.SubIndex, out _speedForSwitchSearchConnection); }
            if (connectionSuccess) {
                _speedForSwitchSearchConnection.ReadAccessMode = ReadAccessMode.Cache;
                SpeedForSwitchSearchViewModel.InitModel(_speedForSwitchSearchConnection);
                OnPropertyChanged("ParameterSpeedForSwitchSearchLabel");
            }
            return connectionSuccess;
        }

        private bool InitSpeedForZeroSearchConnection() {
            DcsCanOpenDrive cia402Drive = AxisInfo.DcsCanOpenDrive;
            bool connectionSuccess = false;
            // Zero-search speed uses HomingSpeedZero; apart from that it is the same as the
            // switch-search step.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(cia402Drive.HomingSpeedZero.Index, cia402Drive.HomingSpeedZero.SubIndex, out _speedForZeroSearchConnection); }
            if (connectionSuccess) {
                _speedForZeroSearchConnection.ReadAccessMode = ReadAccessMode.Cache;
                SpeedForZeroSearchViewModel.InitModel(_speedForZeroSearchConnection);
                OnPropertyChanged("ParameterSpeedForZeroSearchLabel");
            }
            return connectionSuccess;
        }

        private bool InitHomingAccelerationConnection() {
            DcsCanOpenDrive cia402Drive = AxisInfo.DcsCanOpenDrive;
            bool connectionSuccess = false;
            // Homing acceleration from the CANopen drive description; a failure here stops the
            // remaining connections.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(cia402Drive.HomingAcceleration.Index, cia402Drive.HomingAcceleration.SubIndex, out _homingAccelerationConnection); }
            if (connectionSuccess) {
                _homingAccelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
                HomingAccelerationViewModel.InitModel(_homingAccelerationConnection);
                OnPropertyChanged("ParameterHomingAccelerationLabel");
            }
            return connectionSuccess;
        }

        private bool InitHomingCurrentThresholdConnection() {
            DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;
            bool connectionSuccess = false;
            // Current threshold comes from DcsDeviceDrive.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(deviceDrive.HomingCurrentThreshold.Index, deviceDrive.HomingCurrentThreshold.SubIndex, out _homingCurrentThresholdConnection); }
            if (connectionSuccess) {
                _homingCurrentThresholdConnection.ReadAccessMode = ReadAccessMode.Cache;
                HomingCurrentThresholdViewModel.InitModel(_homingCurrentThresholdConnection);
                OnPropertyChanged("ParameterHomingCurrentThresholdLabel");
                // This is the only place the current-threshold input becomes visible, so it stays
                // hidden when the connection fails.
                IsVisibleCurrentThreshold = true;
            }
            // Returns true whatever the connection result, so a drive without this parameter still
            // lets Initialize succeed, with the input hidden and its connection null.
            return true;
        }

        private bool InitHomePositionConnection() {
            DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;
            bool connectionSuccess = false;
            // Home position is the last step whose failure can make Initialize return false.
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(deviceDrive.HomePosition.Index, deviceDrive.HomePosition.SubIndex, out _homePositionConnection); }
            if (connectionSuccess) {
                _homePositionConnection.ReadAccessMode = ReadAccessMode.Cache;
                HomePositionViewModel.InitModel(_homePositionConnection);
                OnPropertyChanged("ParameterHomePositionLabel");
            }
            return connectionSuccess;
        }

        private bool InitQuickStopDecelerationConnection() {
            DcsCanOpenDrive cia402Drive = AxisInfo.DcsCanOpenDrive;
            bool connectionSuccess = false;
            if (_connectionManager != null) { connectionSuccess = _connectionManager.ConnectParameter(cia402Drive.QuickStopDeceleration.Index, cia402Drive.QuickStopDeceleration.SubIndex, out _quickStopDecelerationConnection); }
            if (connectionSuccess) {
                _quickStopDecelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
                QuickStopDecelerationViewModel.InitModel(_quickStopDecelerationConnection);
                OnPropertyChanged("ParameterQuickStopDecelerationLabel");
            }
            // Returns true whatever the connection result, so quick-stop deceleration never makes
            // Initialize fail; on failure its field stays null and Show and Hide skip it.
            return true;
        }

        #endregion
        #region Show/hide

        /// <summary>
        /// Unlike ConnectViewModelParameters, every helper runs even after a failure. The result is
        /// false if the base or any helper failed, and parameters left unconnected count as
        /// success.
        /// </summary>
        public override bool Show() {
            bool success = base.Show();
            if (!AutoUpdateHomingMethod(true)) { success = false; }
            if (!AutoUpdateHomeOffset(true)) { success = false; }
            if (!AutoUpdateSpeedForSwitchSearch(true)) { success = false; }
            if (!AutoUpdateSpeedForZeroSearch(true)) { success = false; }
            if (!AutoUpdateHomingAcceleration(true)) { success = false; }
            if (!AutoUpdateHomingCurrentThreshold(true)) { success = false; }
            if (!AutoUpdateHomePosition(true)) { success = false; }
            if (!AutoUpdateQuickStopDeceleration(true)) { success = false; }
            return success;
        }

        /// <summary>
        /// Stops polling for the same eight parameters in the same order; base.Hide runs first,
        /// just as base.Show does in Show.
        /// </summary>
        public override bool Hide() {
            bool success = base.Hide();
            if (!AutoUpdateHomingMethod(false)) { success = false; }
            if (!AutoUpdateHomeOffset(false)) { success = false; }
            if (!AutoUpdateSpeedForSwitchSearch(false)) { success = false; }
            if (!AutoUpdateSpeedForZeroSearch(false)) { success = false; }
            if (!AutoUpdateHomingAcceleration(false)) { success = false; }
            if (!AutoUpdateHomingCurrentThreshold(false)) { success = false; }
            if (!AutoUpdateHomePosition(false)) { success = false; }
            if (!AutoUpdateQuickStopDeceleration(false)) { success = false; }
            return success;
        }

        /// <summary>
        /// Shared pattern of the AutoUpdate helpers: a null connection counts as success. On start,
        /// InitModelData runs on the view model before polling begins at Low priority; on stop,
        /// only the connection is touched.
        /// </summary>
        private bool AutoUpdateHomingMethod(bool start) {
            bool success = true;
            if (_homingMethodConnection != null) {
                if (start) { HomingMethodViewModel.InitModelData(); success = _homingMethodConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _homingMethodConnection.StopAutoUpdate(); }
            }
            return success;
        }

        /// <summary>
        /// Same pattern for home offset; the result is that of StartAutoUpdate or StopAutoUpdate.
        /// </summary>
        private bool AutoUpdateHomeOffset(bool start) {
            bool success = true;
            if (_homeOffsetConnection != null) {
                if (start) { HomeOffsetViewModel.InitModelData(); success = _homeOffsetConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _homeOffsetConnection.StopAutoUpdate(); }
            }
            return success;
        }

        private bool AutoUpdateSpeedForSwitchSearch(bool start) {
            bool success = true;
            if (_speedForSwitchSearchConnection != null) {
                if (start) { SpeedForSwitchSearchViewModel.InitModelData(); success = _speedForSwitchSearchConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _speedForSwitchSearchConnection.StopAutoUpdate(); }
            }
            return success;
        }

        private bool AutoUpdateSpeedForZeroSearch(bool start) {
            bool success = true;
            if (_speedForZeroSearchConnection != null) {
                if (start) { SpeedForZeroSearchViewModel.InitModelData(); success = _speedForZeroSearchConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _speedForZeroSearchConnection.StopAutoUpdate(); }
            }
            return success;
        }

        private bool AutoUpdateHomingAcceleration(bool start) {
            bool success = true;
            if (_homingAccelerationConnection != null) {
                if (start) { HomingAccelerationViewModel.InitModelData(); success = _homingAccelerationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _homingAccelerationConnection.StopAutoUpdate(); }
            }
            return success;
        }

        /// <summary>
        /// Skipped like the others when the current-threshold connection is null, which is also
        /// when its input is hidden.
        /// </summary>
        private bool AutoUpdateHomingCurrentThreshold(bool start) {
            bool success = true;
            if (_homingCurrentThresholdConnection != null) {
                if (start) { HomingCurrentThresholdViewModel.InitModelData(); success = _homingCurrentThresholdConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _homingCurrentThresholdConnection.StopAutoUpdate(); }
            }
            return success;
        }

        private bool AutoUpdateHomePosition(bool start) {
            bool success = true;
            if (_homePositionConnection != null) {
                if (start) { HomePositionViewModel.InitModelData(); success = _homePositionConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _homePositionConnection.StopAutoUpdate(); }
            }
            return success;
        }

        /// <summary>
        /// Quick-stop deceleration may be unconnected even after a successful Initialize, in which
        /// case this returns true.
        /// </summary>
        private bool AutoUpdateQuickStopDeceleration(bool start) {
            bool success = true;
            if (_quickStopDecelerationConnection != null) {
                if (start) { QuickStopDecelerationViewModel.InitModelData(); success = _quickStopDecelerationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low); }
                else { success = _quickStopDecelerationConnection.StopAutoUpdate(); }
            }
            return success;
        }

        #endregion
        #region Events

        /// <summary>
        /// Only the communication status arrives here; Unknown for the mode makes UpdateControls
        /// read it from the status manager.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args) {
            UpdateControls(args.NewStatus, Cia402OperationMode.Unknown);
        }

        /// <summary>
        /// Only the mode arrives here; Unknown for the status makes UpdateControls read it from the
        /// axis proxy.
        /// </summary>
        private void OnOperationModeChanged(object sender, Cia402OperationModeChangedEventArgs args) {
            UpdateControls(CommunicationStatus.Unknown, args.NewOperationMode);
        }

        /// <summary>
        /// Unknown in either argument means "read the current value". For example, a mode event to
        /// HomingMode reads the status from the axis proxy: if that is Paused, the inputs are
        /// disabled, and any status other than the three listed enables them.
        /// </summary>
        private void UpdateControls(CommunicationStatus communicationStatus, Cia402OperationMode operationMode) {
            if(CommunicationStatus.Unknown == communicationStatus) { communicationStatus = _axisProxy.CommunicationStatus; }

            if(Cia402OperationMode.Unknown == operationMode) { operationMode = _statusManager.Cia402OperationMode; }
            // Inputs are enabled only in homing mode and only while the link is not disconnected,
            // paused or offline. Any other status, including one still Unknown
            // after the lookup, enables them.
            if(Cia402OperationMode.HomingMode == operationMode) {
                switch(communicationStatus) {
                    case CommunicationStatus.Disconnected:
                    case CommunicationStatus.Paused:
                    case CommunicationStatus.Offline: { IsEnabledControl = false; break; }
                    default: IsEnabledControl = true; break;
                }
            } else { IsEnabledControl = false; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Both setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public  bool  IsEnabledControl  { get { return _isEnabledControl;  } set { _isEnabledControl = value;  OnPropertyChanged("IsEnabledControl");  } }
        public bool IsVisibleCurrentThreshold { get { return _isVisibleCurrentThreshold; } set { _isVisibleCurrentThreshold = value; OnPropertyChanged("IsVisibleCurrentThreshold"); } }

        #endregion
        #region Release

        /// <summary>
        /// Disconnects only in Maximized mode, matching Initialize; base.Release runs afterwards in
        /// every mode and supplies the result.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode) {
            if (UiElementInitializeMode.Maximized == mode) { DisconnectViewModelParameters(); }
            return base.Release(source, mode);
        }

        /// <summary>
        /// With a null manager nothing is released. Each Release... helper disconnects only when
        /// the view model's ReleaseModel returns true.
        /// </summary>
        private void DisconnectViewModelParameters() {
            if (_connectionManager != null) {
                ReleaseHomingMethodConnection();
                ReleaseHomeOffsetConnection();
                ReleaseSpeedForSwitchSearchConnection();
                ReleaseSpeedForZeroSearchConnection();
                ReleaseHomingAccelerationConnection();
                ReleaseHomingCurrentThresholdConnection();
                ReleaseHomePositionConnection();
                ReleaseQuickStopDecelerationConnection();
            }
        }

        private void ReleaseHomingMethodConnection() {
            // ReleaseModel unbinds the view model first, and only on success is the parameter
            // disconnected and the field cleared. A refused release keeps the field set, so a
            // later Show would still start polling that connection.
            if(_homingMethodConnection != null && HomingMethodViewModel.ReleaseModel(_homingMethodConnection)) { _connectionManager.DisconnectParameter(_homingMethodConnection); _homingMethodConnection = null; }
        }

        private void ReleaseHomeOffsetConnection() {
            // Same release sequence for home offset.
            if(_homeOffsetConnection != null && HomeOffsetViewModel.ReleaseModel(_homeOffsetConnection)) { _connectionManager.DisconnectParameter(_homeOffsetConnection);  _homeOffsetConnection = null; }
        }

        private void ReleaseSpeedForSwitchSearchConnection() {
            if (_speedForSwitchSearchConnection != null && SpeedForSwitchSearchViewModel.ReleaseModel(_speedForSwitchSearchConnection)) { _connectionManager.DisconnectParameter(_speedForSwitchSearchConnection); _speedForSwitchSearchConnection = null; }
        }

        private void ReleaseSpeedForZeroSearchConnection() {
            if (_speedForZeroSearchConnection != null && SpeedForZeroSearchViewModel.ReleaseModel(_speedForZeroSearchConnection)) { _connectionManager.DisconnectParameter(_speedForZeroSearchConnection); _speedForZeroSearchConnection = null; }
        }

        private void ReleaseHomingAccelerationConnection() {
            if (_homingAccelerationConnection != null && HomingAccelerationViewModel.ReleaseModel(_homingAccelerationConnection)) { _connectionManager.DisconnectParameter(_homingAccelerationConnection); _homingAccelerationConnection = null; }
        }

        private void ReleaseHomingCurrentThresholdConnection() {
            // Releasing the current threshold does not change IsVisibleCurrentThreshold.
            if (_homingCurrentThresholdConnection != null && HomingCurrentThresholdViewModel.ReleaseModel(_homingCurrentThresholdConnection)) { _connectionManager.DisconnectParameter(_homingCurrentThresholdConnection); _homingCurrentThresholdConnection = null; }
        }

        private void ReleaseHomePositionConnection() {
            if (_homePositionConnection != null && HomePositionViewModel.ReleaseModel(_homePositionConnection)) { _connectionManager.DisconnectParameter(_homePositionConnection); _homePositionConnection = null; }
        }

        private void ReleaseQuickStopDecelerationConnection() {
            // Last release step; the order of releases matches the order of connections.
            if (_quickStopDecelerationConnection != null && QuickStopDecelerationViewModel.ReleaseModel(_quickStopDecelerationConnection)) { _connectionManager.DisconnectParameter(_quickStopDecelerationConnection); _quickStopDecelerationConnection = null; }
        }

        #endregion
    }
}
