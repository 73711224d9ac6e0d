/*
 * Displays five live, read-only drive values: position demand, position actual, averaged current,
 * averaged velocity and power-stage temperature. Each value has its own parameter edit view model
 * bound to a parameter connection. The constructor loads a theme resource dictionary and
 * configures the five controls. Initialize in maximized mode connects the five parameters in a
 * fixed order, stops at the first failure, and raises the matching label notification for each
 * connection made. Show and Hide start and stop middle-priority auto-update on each connection,
 * and Release in maximized mode hands each connection back to the connection manager. Labels come
 * from the connection once connected and from the resource dictionary otherwise.
 */
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using System.Reflection;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel
{
    public sealed class ProfilePositionModePanelOutputsViewModel : UiElementViewModel
    {
        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        private ParameterEditViewModel _positionDemandValueViewModel;
        private ParameterEditViewModel _positionActualValueViewModel;
        private ParameterEditViewModel _velocityActualValueViewModel;
        private ParameterEditViewModel _currentActualValueViewModel;
        private ParameterEditViewModel _temperaturePowerStageViewModel;
        /// <summary>
        /// Theme resources are loaded once in the constructor and read only by the fallback label
        /// properties at the end of the class.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        /// <summary>
        /// These connection fields stay null until Initialize connects them in maximized mode, and
        /// return to null when a release succeeds. The label and auto-update members test them for
        /// null.
        /// </summary>
        private ViewConnectedParameterProxy _positionDemandValueConnection;
        private ViewConnectedParameterProxy _positionActualValueConnection;
        private ViewConnectedParameterProxy _velocityActualValueConnection;
        private ViewConnectedParameterProxy _currentActualValueConnection;
        private ViewConnectedParameterProxy _temperaturePowerStageConnection;

        public ProfilePositionModePanelOutputsViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("ProfilePositionModePanelOutputs")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            // Resources are loaded before the controls are configured. InitControls reads each
            // view model property, which creates the view models lazily.
            InitResources();
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        private void InitControls()
        {
            // Each call sets properties only on its own view model, so the calls do not depend on
            // one another.
            InitPositionDemandValueControl();
            InitPositionActualValueControl();
            InitCurrentActualValueControl();
            InitVelocityActualValueControl();
            InitTemperaturePowerStageControl();
        }

        private void InitResources()
        {
            // The relative URI points at Themes/Generic.xaml inside the running assembly; for an
            // assembly named Foo it becomes /Foo;component/Themes/Generic.xaml. Setting Source
            // loads the dictionary, so a missing resource fails here in the constructor.
            _resourceDictionary = new ResourceDictionary()
            {
                Source = new System.Uri(string.Format("/{0};component/Themes/Generic.xaml",
                    Assembly.GetExecutingAssembly().GetName().Name), System.UriKind.RelativeOrAbsolute)
            };
        }

        private void InitPositionDemandValueControl()
        {
            // Read-only integer display shown in increments with no label or spinner. The -1000 to
            // 1000 range and the value 0 are set here, before any connection exists.
            PositionDemandValueViewModel.ShowLabel = false;
            PositionDemandValueViewModel.IsSpinnerVisible = false;
            PositionDemandValueViewModel.IsReadOnly = true;
            PositionDemandValueViewModel.Unit = "inc";
            PositionDemandValueViewModel.IntValueMin = -1000;
            PositionDemandValueViewModel.IntValueMax = 1000;
            PositionDemandValueViewModel.IntValue = 0;
        }

        private void InitPositionActualValueControl()
        {
            // Same setup as the demand control, applied to the measured position.
            PositionActualValueViewModel.ShowLabel = false;
            PositionActualValueViewModel.IsSpinnerVisible = false;
            PositionActualValueViewModel.IsReadOnly = true;
            PositionActualValueViewModel.Unit = "inc";
            PositionActualValueViewModel.IntValueMin = -1000;
            PositionActualValueViewModel.IntValueMax = 1000;
            PositionActualValueViewModel.IntValue = 0;
        }

        private void InitCurrentActualValueControl()
        {
            // Current uses the same integer setup, shown in mA.
            CurrentActualValueViewModel.ShowLabel = false;
            CurrentActualValueViewModel.IsSpinnerVisible = false;
            CurrentActualValueViewModel.IsReadOnly = true;
            CurrentActualValueViewModel.Unit = "mA";
            CurrentActualValueViewModel.IntValueMin = -1000;
            CurrentActualValueViewModel.IntValueMax = 1000;
            CurrentActualValueViewModel.IntValue = 0;
        }

        private void InitVelocityActualValueControl()
        {
            // Velocity uses the same integer setup, shown in rpm.
            VelocityActualValueViewModel.ShowLabel = false;
            VelocityActualValueViewModel.IsSpinnerVisible = false;
            VelocityActualValueViewModel.IsReadOnly = true;
            VelocityActualValueViewModel.Unit = "rpm";
            VelocityActualValueViewModel.IntValueMin = -1000;
            VelocityActualValueViewModel.IntValueMax = 1000;
            VelocityActualValueViewModel.IntValue = 0;
        }

        private void InitTemperaturePowerStageControl()
        {
            // Unlike the other four, the temperature uses double format with one decimal place.
            // Its bounds span the whole double range.
            TemperaturePowerStageViewModel.ShowLabel = false;
            TemperaturePowerStageViewModel.IsSpinnerVisible = false;
            TemperaturePowerStageViewModel.IsReadOnly = true;
            TemperaturePowerStageViewModel.Unit = "°C";
            TemperaturePowerStageViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TemperaturePowerStageViewModel.DecimalPlaces = 1;
            TemperaturePowerStageViewModel.DoubleValueMin = double.MinValue;
            TemperaturePowerStageViewModel.DoubleValueMax = double.MaxValue;
            TemperaturePowerStageViewModel.DoubleValue = 0;
        }

        #region Properties
        public ParameterEditViewModel PositionDemandValueViewModel
        {
            get
            {
                // Each view model is created on first access, and its data format is fixed at
                // construction: integer for four values, double for the temperature.
                return _positionDemandValueViewModel
                       ?? (_positionDemandValueViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel PositionActualValueViewModel
        {
            get
            {
                return _positionActualValueViewModel
                       ?? (_positionActualValueViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel CurrentActualValueViewModel
        {
            get
            {
                return _currentActualValueViewModel
                       ?? (_currentActualValueViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel VelocityActualValueViewModel
        {
            get
            {
                return _velocityActualValueViewModel
                       ?? (_velocityActualValueViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel TemperaturePowerStageViewModel
        {
            get
            {
                return _temperaturePowerStageViewModel
                       ?? (_temperaturePowerStageViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_DOUBLE));
            }
        }
        #endregion Properties

        #region Initialization

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;

            // Only maximized mode connects; other modes go straight to base.Initialize. A failed
            // connection skips base.Initialize and returns false.
            if (UiElementInitializeMode.Maximized == mode)
            {
                result = ConnectViewModelParameters();
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        private bool ConnectViewModelParameters()
        {
            // A null AxisInfo short-circuits to false before anything connects. The order is
            // current, position demand, position actual, velocity, temperature, and each step runs
            // only if the previous one succeeded. Example: if the velocity connection fails,
            // current and both positions are connected, temperature is not tried, and Initialize
            // returns false.
            bool result = null != AxisInfo && InitCurrentActualValueConnection();

            if (result)
            {
                result = InitPositionDemandValueConnection();
            }

            if (result)
            {
                result = InitPositionActualValueConnection();
            }

            if (result)
            {
                result = InitVelocityActualValueConnection();
            }

            if (result)
            {
                result = InitTemperaturePowerStageConnection();
            }

            return result;
        }

        private bool InitPositionDemandValueConnection()
        {
            // Both position values read their index and subindex from AxisInfo.DcsCanOpenDrive.
            // Current, velocity and temperature read theirs from AxisInfo.DcsDeviceDrive.
            DcsCanOpenDrive dcsDrive = AxisInfo.DcsCanOpenDrive;
            bool result = false;

            if (_connectionManager != null)
            {
                // Passes index and subindex and receives the connection in the out field. Without
                // a connection manager, this step reports false and the field stays null.
                result = _connectionManager.ConnectParameter(
                    dcsDrive.PositionDemandValue.Index,
                    dcsDrive.PositionDemandValue.SubIndex,
                    out _positionDemandValueConnection);
            }

            if (result)
            {
                _positionDemandValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                PositionDemandValueViewModel.InitModel(_positionDemandValueConnection);
                // Raising the label notification makes bindings re-read PositionDemandValueLabel,
                // which now returns the connection's label instead of the resource fallback.
                OnPropertyChanged("PositionDemandValueLabel");
            }

            return result;
        }

        private bool InitPositionActualValueConnection()
        {
            DcsCanOpenDrive dcsDrive = AxisInfo.DcsCanOpenDrive;
            bool result = false;

            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(
                    dcsDrive.PositionActualValue.Index,
                    dcsDrive.PositionActualValue.SubIndex,
                    out _positionActualValueConnection);
            }

            if (result)
            {
                _positionActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                PositionActualValueViewModel.InitModel(_positionActualValueConnection);
                OnPropertyChanged("PositionActualValueLabel");
            }

            return result;
        }

        private bool InitCurrentActualValueConnection()
        {
            DcsDeviceDrive dcsDrive = AxisInfo.DcsDeviceDrive;
            bool result = false;

            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(
                    dcsDrive.CurrentActualValueAveraged.Index,
                    dcsDrive.CurrentActualValueAveraged.SubIndex,
                    out _currentActualValueConnection);
            }

            if (result)
            {
                _currentActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                CurrentActualValueViewModel.InitModel(_currentActualValueConnection);
                // The notification name must match the label property name, here
                // CurrentActualValueAveragedLabel, or bound labels keep showing the fallback text.
                OnPropertyChanged("CurrentActualValueAveragedLabel");
            }

            return result;
        }

        private bool InitVelocityActualValueConnection()
        {
            DcsDeviceDrive dcsDrive = AxisInfo.DcsDeviceDrive;
            bool result = false;

            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(
                    dcsDrive.VelocityActualValueAveraged.Index,
                    dcsDrive.VelocityActualValueAveraged.SubIndex,
                    out _velocityActualValueConnection);
            }

            if (result)
            {
                _velocityActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
                OnPropertyChanged("VelocityActualValueAveragedLabel");
            }

            return result;
        }

        private bool InitTemperaturePowerStageConnection()
        {
            bool result = false;

            // Only this method checks _axisProxy before reading AxisInfo. It is reached only after
            // ConnectViewModelParameters found AxisInfo non-null.
            if (_axisProxy != null)
            {
                DcsDeviceDrive dcsDrive = AxisInfo.DcsDeviceDrive;

                if (_connectionManager != null)
                {
                    result = _connectionManager.ConnectParameter(
                        dcsDrive.TemperaturePowerStage.Index,
                        dcsDrive.TemperaturePowerStage.SubIndex,
                        out _temperaturePowerStageConnection);
                }

                if (result)
                {
                    _temperaturePowerStageConnection.ReadAccessMode = ReadAccessMode.Cache;
                    TemperaturePowerStageViewModel.InitModel(_temperaturePowerStageConnection);
                    OnPropertyChanged("TemperaturePowerStageLabel");
                }
            }

            return result;
        }
        #endregion Initialization

        #region Properties
        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }

        public string PositionDemandValueLabel
        {
            get
            {
                // Returns the connected parameter's label. Before connection, or after a
                // successful release, it falls back to the resource string, which is null when the
                // key is absent.
                if (_positionDemandValueConnection != null)
                {
                    return _positionDemandValueConnection.Label;
                }
                return ParameterPositionDemandValue;
            }
        }

        public string PositionActualValueLabel
        {
            get
            {
                if (_positionActualValueConnection != null)
                {
                    return _positionActualValueConnection.Label;
                }
                return ParameterPositionActualValue;
            }
        }

        public string VelocityActualValueAveragedLabel
        {
            get
            {
                if (_velocityActualValueConnection != null)
                {
                    return _velocityActualValueConnection.Label;
                }
                return ParameterVelocityActualValueAveraged;
            }
        }

        public string CurrentActualValueAveragedLabel
        {
            get
            {
                if (_currentActualValueConnection != null)
                {
                    return _currentActualValueConnection.Label;
                }
                return ParameterCurrentActualValueAveraged;
            }
        }

        public string TemperaturePowerStageLabel
        {
            get
            {
                if (_temperaturePowerStageConnection != null)
                {
                    return _temperaturePowerStageConnection.Label;
                }
                return ParameterTemperaturePowerStage;
            }
        }
        #endregion Properties

        #region Show/Hide
        public override bool Show()
        {
            // Auto-update starts only after base.Show succeeds, and each connection starts only if
            // the previous one started. Example: after a non-maximized Initialize, all connections
            // are null, so the first step returns false and Show returns false with nothing
            // started.
            bool result = base.Show();

            if (result)
            {
                result = AutoUpdatePositionDemandValue(true);
            }

            if (result)
            {
                result = AutoUpdatePositionActualValue(true);
            }

            if (result)
            {
                result = AutoUpdateCurrentActualValue(true);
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

        public override bool Hide()
        {
            // Stopping follows the same chain. Once one step returns false, the connections after
            // it in this order are not stopped in this call.
            bool result = base.Hide();

            if (result)
            {
                result = AutoUpdatePositionDemandValue(false);
            }

            if (result)
            {
                result = AutoUpdatePositionActualValue(false);
            }

            if (result)
            {
                result = AutoUpdateCurrentActualValue(false);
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
        /// Returns false when the connection is null, which also ends the Show and Hide chains at
        /// this step.
        /// </summary>
        private bool AutoUpdatePositionDemandValue(bool show)
        {
            bool result = false;

            if (_positionDemandValueConnection != null)
            {
                if (show)
                {
                    // The returned result reflects only StartAutoUpdate; InitModelData does not
                    // affect it.
                    result = _positionDemandValueConnection.StartAutoUpdate(
                        ViewConnectedParameterPriority.Middle);
                    PositionDemandValueViewModel.InitModelData();
                }
                else
                {
                    result = _positionDemandValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        private bool AutoUpdatePositionActualValue(bool show)
        {
            bool result = false;

            if (_positionActualValueConnection != null)
            {
                if (show)
                {
                    result = _positionActualValueConnection.StartAutoUpdate(
                        ViewConnectedParameterPriority.Middle);
                    PositionActualValueViewModel.InitModelData();
                }
                else
                {
                    result = _positionActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        private bool AutoUpdateCurrentActualValue(bool show)
        {
            bool result = false;

            if (_currentActualValueConnection != null)
            {
                if (show)
                {
                    // For the current value, InitModelData runs before auto-update starts, so the
                    // returned result comes from StartAutoUpdate alone.
                    CurrentActualValueViewModel.InitModelData();
                    result = _currentActualValueConnection.StartAutoUpdate(
                        ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    result = _currentActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        private bool AutoUpdateVelocityActualValue(bool show)
        {
            bool result = false;

            if (_velocityActualValueConnection != null)
            {
                if (show)
                {
                    result = _velocityActualValueConnection.StartAutoUpdate(
                        ViewConnectedParameterPriority.Middle);
                    VelocityActualValueViewModel.InitModelData();
                }
                else
                {
                    result = _velocityActualValueConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        private bool AutoUpdateTemperaturePowerStage(bool show)
        {
            bool result = false;

            if (_temperaturePowerStageConnection != null)
            {
                if (show)
                {
                    result = _temperaturePowerStageConnection.StartAutoUpdate(
                        ViewConnectedParameterPriority.Middle);
                    TemperaturePowerStageViewModel.InitModelData();
                }
                else
                {
                    result = _temperaturePowerStageConnection.StopAutoUpdate();
                }
            }

            return result;
        }
        #endregion Show/Hide

        #region Cleanup
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Connections are released only for maximized mode, which is the only mode in which
            // Initialize creates them; base.Release runs in every mode.
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }
            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            // Without a connection manager, nothing is released. Each release below runs
            // regardless of whether the earlier ones succeeded.
            if (_connectionManager != null)
            {
                ReleaseCurrentActualValueConnection();
                ReleasePositionActualValueConnection();
                ReleasePositionDemandValueConnection();
                ReleaseVelocityActualValueConnection();
                ReleaseTemperaturePowerStageConnection();
            }
        }

        private void ReleaseCurrentActualValueConnection()
        {
            // A connection is disconnected and its field cleared only when the view model releases
            // it. If ReleaseModel returns false, the connection stays, and the label keeps using
            // it.
            if (_currentActualValueConnection != null
                && CurrentActualValueViewModel.ReleaseModel(_currentActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_currentActualValueConnection);
                _currentActualValueConnection = null;
            }
        }

        private void ReleasePositionActualValueConnection()
        {
            if (_positionActualValueConnection != null
                && PositionActualValueViewModel.ReleaseModel(_positionActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_positionActualValueConnection);
                _positionActualValueConnection = null;
            }
        }

        private void ReleasePositionDemandValueConnection()
        {
            if (_positionDemandValueConnection != null
                && PositionDemandValueViewModel.ReleaseModel(_positionDemandValueConnection))
            {
                _connectionManager.DisconnectParameter(_positionDemandValueConnection);
                _positionDemandValueConnection = null;
            }
        }

        private void ReleaseVelocityActualValueConnection()
        {
            if (_velocityActualValueConnection != null
                && VelocityActualValueViewModel.ReleaseModel(_velocityActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_velocityActualValueConnection);
                _velocityActualValueConnection = null;
            }
        }

        private void ReleaseTemperaturePowerStageConnection()
        {
            if (_temperaturePowerStageConnection != null
                && TemperaturePowerStageViewModel.ReleaseModel(_temperaturePowerStageConnection))
            {
                _connectionManager.DisconnectParameter(_temperaturePowerStageConnection);
                _temperaturePowerStageConnection = null;
            }
        }
        #endregion Cleanup

        #region Resources
        private string ParameterPositionDemandValue
        {
            get
            {
                // Returns null when the key is missing rather than throwing; a stored entry that
                // is not a string would throw on the cast.
                if (_resourceDictionary.Contains(
                    Themes.ResourceKeys.ParameterPositionDemandValue))
                {
                    return (string)_resourceDictionary[
                        Themes.ResourceKeys.ParameterPositionDemandValue];
                }
                return null;
            }
        }

        private string ParameterPositionActualValue
        {
            get
            {
                if (_resourceDictionary.Contains(
                    Themes.ResourceKeys.ParameterPositionActualValue))
                {
                    return (string)_resourceDictionary[
                        Themes.ResourceKeys.ParameterPositionActualValue];
                }
                return null;
            }
        }

        private string ParameterCurrentActualValueAveraged
        {
            get
            {
                if (_resourceDictionary.Contains(
                    Themes.ResourceKeys.ParameterCurrentActualValueAveraged))
                {
                    return (string)_resourceDictionary[
                        Themes.ResourceKeys.ParameterCurrentActualValueAveraged];
                }
                return null;
            }
        }

        private string ParameterVelocityActualValueAveraged
        {
            get
            {
                if (_resourceDictionary.Contains(
                    Themes.ResourceKeys.ParameterVelocityActualValueAveraged))
                {
                    return (string)_resourceDictionary[
                        Themes.ResourceKeys.ParameterVelocityActualValueAveraged];
                }
                return null;
            }
        }

        private string ParameterTemperaturePowerStage
        {
            get
            {
                // Same lookup for the temperature label key, also returning null when the key is
                // missing.
                if (_resourceDictionary.Contains(
                    Themes.ResourceKeys.ParameterTemperaturePowerStage))
                {
                    return (string)_resourceDictionary[
                        Themes.ResourceKeys.ParameterTemperaturePowerStage];
                }
                return null;
            }
        }
        #endregion Resources
    }
}
