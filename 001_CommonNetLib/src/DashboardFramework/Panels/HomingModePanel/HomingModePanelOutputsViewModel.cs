/*
 * Shows five live, read-only drive readings (averaged current, averaged velocity, position demand,
 * position actual and power-stage temperature) through parameter edit view models bound to drive
 * parameters of one axis. The constructor loads a theme resource dictionary and sets up each
 * editor's format and range, but parameters are connected only when Initialize runs in Maximized
 * mode, using index and sub-index values taken from the axis info. Show and Hide then start or
 * stop auto-update of each connection in a fixed order. Release in Maximized mode unbinds each
 * view model and disconnects its parameter. Each label property returns the connected parameter's
 * label, or a string from the resource dictionary while no connection exists.
 */
using System;
using System.Linq;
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

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    /// <summary>
    /// The five connection fields are the state that the other members share: a non-null field
    /// means that reading is connected, and the label properties, the AutoUpdate methods and the
    /// Release methods all test it.
    /// </summary>
    public sealed class HomingModePanelOutputsViewModel : UiElementViewModel
    {
        /// <summary>
        /// Source of AxisInfo; it may be null, and the AxisInfo property then yields null, which
        /// makes ConnectViewModelParameters fail.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// Connects and disconnects parameters by index and sub-index; when null, every
        /// Init*Connection returns false and DisconnectViewModelParameters does nothing.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Backing fields for the lazily created editor view models; the public properties below
        /// create them on first access.
        /// </summary>
        private ParameterEditViewModel _currentActualValueViewModel;
        private ParameterEditViewModel _velocityActualValueViewModel;
        private ParameterEditViewModel _positionDemandValueViewModel;
        private ParameterEditViewModel _positionActualValueViewModel;
        private ParameterEditViewModel _temperaturePowerStageViewModel;


        /// <summary>
        /// Read by the Parameter* fallback label properties, which dereference it without a null
        /// check, so it must be loaded before any label is read.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Set through the out argument of ConnectParameter and reset to null once the parameter is
        /// released and disconnected.
        /// </summary>
        private ViewConnectedParameterProxy _currentActualValueConnection;
        private ViewConnectedParameterProxy _positionActualValueConnection;
        private ViewConnectedParameterProxy _positionDemandValueConnection;
        private ViewConnectedParameterProxy _velocityActualValueConnection;
        private ViewConnectedParameterProxy _temperaturePowerStageConnection;


        public HomingModePanelOutputsViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("HomingModePanelOutputs")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // InitResources runs first so the fallback label strings are available before anything
            // can read a label; InitControls creates and configures the five editors through their
            // lazy properties.
            InitResources();
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        private IAxisInfo AxisInfo
        {
            // Re-read from the proxy on each access rather than cached, so it follows whatever the
            // proxy currently reports.
            get { return _axisProxy?.AxisInfo; }
        }

        private void InitControls()
        {
            InitCurrentActualValueControl();
            InitVelocityActualValueControl();
            InitPositionActualValueControl();
            InitPositionDemandValueControl();
            InitTemperaturePowerStageControl();
        }

        private void InitResources()
        {
            // Builds a relative pack URI from the name of the assembly holding this code, so
            // Generic.xaml under Themes is loaded from that assembly.
            _resourceDictionary = new ResourceDictionary { Source = new Uri($"/{Assembly.GetExecutingAssembly().GetName().Name};component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        /// <summary>
        /// The editors are display-only: no built-in label (the *Label properties supply text), no
        /// spinner, and read-only.
        /// </summary>
        private void InitCurrentActualValueControl()
        {
            CurrentActualValueViewModel.ShowLabel = false;
            CurrentActualValueViewModel.IsSpinnerVisible = false;
            CurrentActualValueViewModel.IsReadOnly = true;
            CurrentActualValueViewModel.Unit = "mA";
            // Integer bounds of -1000 to 1000 with a starting value of 0 until a connection
            // supplies data.
            CurrentActualValueViewModel.IntValueMin = -1000;
            CurrentActualValueViewModel.IntValueMax = 1000;
            CurrentActualValueViewModel.IntValue = 0;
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

        private void InitPositionDemandValueControl()
        {
            PositionDemandValueViewModel.ShowLabel = false;
            PositionDemandValueViewModel.IsSpinnerVisible = false;
            PositionDemandValueViewModel.IsReadOnly = true;
            PositionDemandValueViewModel.Unit = "rpm";
            PositionDemandValueViewModel.IntValueMin = -1000;
            PositionDemandValueViewModel.IntValueMax = 1000;
            PositionDemandValueViewModel.IntValue = 0;
        }


        private void InitPositionActualValueControl()
        {
            PositionActualValueViewModel.ShowLabel = false;
            PositionActualValueViewModel.IsSpinnerVisible = false;
            PositionActualValueViewModel.IsReadOnly = true;
            PositionActualValueViewModel.Unit = "rpm";
            PositionActualValueViewModel.IntValueMin = -1000;
            PositionActualValueViewModel.IntValueMax = 1000;
            PositionActualValueViewModel.IntValue = 0;
        }

        private void InitTemperaturePowerStageControl()
        {
            TemperaturePowerStageViewModel.ShowLabel = false;
            TemperaturePowerStageViewModel.IsSpinnerVisible = false;
            TemperaturePowerStageViewModel.IsReadOnly = true;
            TemperaturePowerStageViewModel.Unit = "°C";
            // Temperature switches the editor to double format with one decimal place, and its
            // bounds span the whole double range.
            TemperaturePowerStageViewModel.Format = CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE;
            TemperaturePowerStageViewModel.DecimalPlaces = 1;
            TemperaturePowerStageViewModel.DoubleValueMin = double.MinValue;
            TemperaturePowerStageViewModel.DoubleValueMax = double.MaxValue;
            TemperaturePowerStageViewModel.DoubleValue = 0;
        }

        /// <summary>
        /// Created on first read via ??, so the Init*Control methods, the AutoUpdate methods and
        /// the view all share one instance per reading; the temperature editor is the only one
        /// created with the double format.
        /// </summary>
        public ParameterEditViewModel CurrentActualValueViewModel => _currentActualValueViewModel ?? (_currentActualValueViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));

        public ParameterEditViewModel PositionDemandValueViewModel => _positionDemandValueViewModel ?? (_positionDemandValueViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));

        public ParameterEditViewModel PositionActualValueViewModel => _positionActualValueViewModel ?? (_positionActualValueViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));

        public ParameterEditViewModel VelocityActualValueViewModel => _velocityActualValueViewModel ?? (_velocityActualValueViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));

        public ParameterEditViewModel TemperaturePowerStageViewModel => _temperaturePowerStageViewModel ?? (_temperaturePowerStageViewModel = new ParameterEditViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE));
        
        #region ParameterConnection

        /// <summary>
        /// In Maximized mode the parameters are connected first, and the base initialization runs
        /// only if every connection succeeded. Other modes skip connecting and go straight to the
        /// base, so a non-maximized panel has no connections and Show will return false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                result = ConnectViewModelParameters();
            }

            // A failed connection skips base.Initialize entirely and returns false to the caller.
            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        /// <summary>
        /// Connects the five readings in a fixed order and stops at the first failure. Connections
        /// made before the failure stay in their fields, and a Maximized-mode Release disconnects
        /// them.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            // The && short-circuits, so a null AxisInfo returns false before any connection is
            // attempted; the later Init*Connection methods rely on this check to dereference
            // AxisInfo safely.
            var result = null != AxisInfo && InitCurrentActualValueConnection();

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

        /// <summary>
        /// Same pattern as the other Init*Connection methods: connect by index and sub-index, set
        /// read access to Cache, bind the editor's model to the connection, then raise change
        /// notification for the matching label.
        /// </summary>
        private bool InitCurrentActualValueConnection()
        {
            // Current and velocity come from the DcsDeviceDrive descriptor, while the two position
            // readings come from DcsCanOpenDrive.
            var device = AxisInfo.DcsDeviceDrive;
            var result = false;

            if (null != _connectionManager)
            {
                result = _connectionManager.ConnectParameter(device.CurrentActualValueAveraged.Index, device.CurrentActualValueAveraged.SubIndex, out _currentActualValueConnection);
            }

            if (result)
            {
                _currentActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                CurrentActualValueViewModel.InitModel(_currentActualValueConnection);
                // The label getter switches from the resource string to the connection's own Label
                // once the field is set, so bindings must be told to re-read it.
                OnPropertyChanged(nameof(CurrentActualValueAveragedLabel));
            }

            return result;
        }

        private bool InitPositionDemandValueConnection()
        {
            // The position demand parameter is looked up on the DcsCanOpenDrive descriptor.
            var device = AxisInfo.DcsCanOpenDrive;
            var result = false;

            if (null != _connectionManager)
            {
                result = _connectionManager.ConnectParameter(device.PositionDemandValue.Index, device.PositionDemandValue.SubIndex, out _positionDemandValueConnection);
            }

            if (result)
            {
                _positionDemandValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                PositionDemandValueViewModel.InitModel(_positionDemandValueConnection);
                OnPropertyChanged(nameof(PositionDemandValueLabel));

            }

            return result;
        }

        private bool InitPositionActualValueConnection()
        {
            var device = AxisInfo.DcsCanOpenDrive;
            var result = false;

            if (null != _connectionManager)
            {
                result = _connectionManager.ConnectParameter(device.PositionActualValue.Index, device.PositionActualValue.SubIndex, out _positionActualValueConnection);
            }

            if (result)
            {
                _positionActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                PositionActualValueViewModel.InitModel(_positionActualValueConnection);
                OnPropertyChanged(nameof(PositionActualValueLabel));
            }

            return result;
        }




        private bool InitVelocityActualValueConnection()
        {
            var device = AxisInfo.DcsDeviceDrive;
            var result = false;

            if (null != _connectionManager)
            {
                result = _connectionManager.ConnectParameter(device.VelocityActualValueAveraged.Index, device.VelocityActualValueAveraged.SubIndex, out _velocityActualValueConnection);
            }

            if (result)
            {
                _velocityActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
                OnPropertyChanged(nameof(VelocityActualValueAveragedLabel));
            }

            return result;
        }

        private bool InitTemperaturePowerStageConnection()
        {
            var result = false;

            // Unlike the other four Init*Connection methods, this one checks AxisInfo itself and
            // returns false when it is null.
            if (null != AxisInfo)
            {
                var device = AxisInfo.DcsDeviceDrive;

                if (null != _connectionManager)
                {
                    result = _connectionManager.ConnectParameter(device.TemperaturePowerStage.Index, device.TemperaturePowerStage.SubIndex, out _temperaturePowerStageConnection);
                }

                if (result)
                {
                    _temperaturePowerStageConnection.ReadAccessMode = ReadAccessMode.Cache;
                    TemperaturePowerStageViewModel.InitModel(_temperaturePowerStageConnection);
                    OnPropertyChanged(nameof(TemperaturePowerStageLabel));
                }
            }

            return result;
        }

        /// <summary>
        /// Each label uses the connected parameter's Label and falls back to the resource string,
        /// which is null when the key is missing from the dictionary.
        /// </summary>
        public string PositionDemandValueLabel => _positionDemandValueConnection != null ? _positionDemandValueConnection.Label : ParameterPositionDemandValue;

        public string PositionActualValueLabel => _positionActualValueConnection != null ? _positionActualValueConnection.Label : ParameterPositionActualValue;

        public string VelocityActualValueAveragedLabel => _velocityActualValueConnection != null ? _velocityActualValueConnection.Label : ParameterVelocityActualValueAveraged;

        public string CurrentActualValueAveragedLabel => _currentActualValueConnection != null ? _currentActualValueConnection.Label : ParameterCurrentActualValueAveraged;

        public string TemperaturePowerStageLabel => _temperaturePowerStageConnection != null ? _temperaturePowerStageConnection.Label : ParameterTemperaturePowerStage;

        #endregion

        #region FeatureMethods

        /// <summary>
        /// Auto-update starts only after base.Show succeeds, and then runs in the connection order.
        /// Each AutoUpdate method returns false for a null connection, which stops the chain. For
        /// example, if only the position demand connection is null, current starts, the chain stops
        /// there, and Show returns false with the remaining three not started.
        /// </summary>
        public override bool Show()
        {
            var result = base.Show();

            if (result)
            {
                result = AutoUpdateCurrentActualValue(true);
            }

            if(result)
            {
                result = AutoUpdatePositionDemandValue(true);
            }

            if (result)
            {
                result = AutoUpdatePositionActualValue(true);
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
        /// base.Hide runs first, and if it fails no auto-update is stopped. Afterwards the
        /// connections are stopped in the same order as Show, and the chain again ends at the first
        /// false result.
        /// </summary>
        public override bool Hide()
        {
            var result = base.Hide();

            if (result)
            {
                result = AutoUpdateCurrentActualValue(false);
            }

            if(result)
            {
                result = AutoUpdatePositionDemandValue(false);
            }

            if (result)
            {
                result = AutoUpdatePositionActualValue(false);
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
        /// Returns false when the connection is null, whether starting or stopping. Otherwise it
        /// returns the result of StartAutoUpdate at Middle priority or of StopAutoUpdate, depending
        /// on show.
        /// </summary>
        private bool AutoUpdateCurrentActualValue(bool show)
        {
            var result = false;
            if (null != _currentActualValueConnection)
            {
                if (show)
                {
                    // For current, the model data is initialized before auto-update starts, while
                    // the other four AutoUpdate methods start first and initialize afterwards. The
                    // editor's data is also initialized again on every Show.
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

        private bool AutoUpdatePositionDemandValue(bool show)
        {
            var result = false;
            if (null != _positionDemandValueConnection)
            {
                if (show)
                {
                    result = _positionDemandValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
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
            var result = false;
            if (null != _positionActualValueConnection)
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

        private bool AutoUpdateVelocityActualValue(bool show)
        {
            var result = false;
            if (null != _velocityActualValueConnection)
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

        private bool AutoUpdateTemperaturePowerStage(bool show)
        {
            var result = false;
            if (null != _temperaturePowerStageConnection)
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
        /// Mirrors Initialize: parameters are disconnected only in Maximized mode, and base.Release
        /// always runs and supplies the return value, whatever each disconnect did.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Nothing is released when the connection manager is null, so any connection fields stay
        /// set. The release order differs from the connect order, but each reading is handled on
        /// its own.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            if (null != _connectionManager)
            {
                ReleaseCurrentActualValueConnection();
                ReleasePositionActualValueConnection();
                ReleasePositionDemandValueConnection();
                ReleaseVelocityActualValueConnection();
                ReleaseTemperaturePowerStageConnection();
            }
        }

        /// <summary>
        /// The parameter is disconnected only after the editor's ReleaseModel reports success. If
        /// ReleaseModel returns false, the field keeps its connection, so the label and auto-update
        /// still treat that reading as connected.
        /// </summary>
        private void ReleaseCurrentActualValueConnection()
        {
            if ((null != _currentActualValueConnection) &&
                (CurrentActualValueViewModel.ReleaseModel(_currentActualValueConnection)))
            {
                _connectionManager.DisconnectParameter(_currentActualValueConnection);
                // Clearing the field sends the label back to its resource string and makes later
                // Show and Hide calls return false for this reading.
                _currentActualValueConnection = null;
            }
        }

        private void ReleasePositionActualValueConnection()
        {
            if ((null != _positionActualValueConnection) &&
                (PositionActualValueViewModel.ReleaseModel(_positionActualValueConnection)))
            {
                _connectionManager.DisconnectParameter(_positionActualValueConnection);
                _positionActualValueConnection = null;
            }
        }

        private void ReleasePositionDemandValueConnection()
        {
            if ((null != _positionDemandValueConnection) &&
                (PositionDemandValueViewModel.ReleaseModel(_positionDemandValueConnection)))
            {
                _connectionManager.DisconnectParameter(_positionDemandValueConnection);
                _positionDemandValueConnection = null;
            }
        }

        private void ReleaseVelocityActualValueConnection()
        {
            if ((null != _velocityActualValueConnection) &&
                (VelocityActualValueViewModel.ReleaseModel(_velocityActualValueConnection)))
            {
                _connectionManager.DisconnectParameter(_velocityActualValueConnection);
                _velocityActualValueConnection = null;
            }
        }

        private void ReleaseTemperaturePowerStageConnection()
        {
            if ((null != _temperaturePowerStageConnection) &&
                (TemperaturePowerStageViewModel.ReleaseModel(_temperaturePowerStageConnection)))
            {
                _connectionManager.DisconnectParameter(_temperaturePowerStageConnection);
                _temperaturePowerStageConnection = null;
            }
        }

        #endregion

        #region ParameterInfoStrings

        /// <summary>
        /// Returns null when the key is absent. The explicit cast throws InvalidCastException if
        /// the resource under the key is not a string.
        /// </summary>
        private string ParameterCurrentActualValueAveraged => _resourceDictionary.Contains(ResourceKeys.ParameterCurrentActualValueAveraged) ? (string)_resourceDictionary[ResourceKeys.ParameterCurrentActualValueAveraged] : null;

        private string ParameterVelocityActualValueAveraged => _resourceDictionary.Contains(ResourceKeys.ParameterVelocityActualValueAveraged) ? (string)_resourceDictionary[ResourceKeys.ParameterVelocityActualValueAveraged] : null;

        private string ParameterPositionDemandValue => _resourceDictionary.Contains(ResourceKeys.ParameterPositionDemandValue) ? (string)_resourceDictionary[ResourceKeys.ParameterPositionDemandValue] : null;

        private string ParameterPositionActualValue => _resourceDictionary.Contains(ResourceKeys.ParameterPositionActualValue) ? (string)_resourceDictionary[ResourceKeys.ParameterPositionActualValue] : null;

        private string ParameterTemperaturePowerStage => _resourceDictionary.Contains(ResourceKeys.ParameterTemperaturePowerStage) ? (string)_resourceDictionary[ResourceKeys.ParameterTemperaturePowerStage] : null;
		
        #endregion
    }
}
