/*
 * Drives a read-only dashboard panel that shows four live drive values: averaged actual current,
 * velocity demand, averaged actual velocity and power stage temperature. The constructor loads
 * theme resources and gives each value its own lazily created edit view model with units and
 * formats. Initializing in maximized mode connects the four parameters in a fixed order through
 * the connection manager, binds each to its view model and raises label changes. The labels then
 * come from the connections, or from the theme resources when a connection is missing. Show and
 * Hide start and stop middle-priority polling in the same order, and Release in maximized mode
 * unbinds and disconnects all four.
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
using EDataFormat = CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat;

namespace CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel
{
    public sealed class ProfileVelocityModePanelOutputsViewModel : UiElementViewModel
    {
        #region Attributes

        /// <summary>
        /// Supplies axis info with the parameter indices. AxisInfo returns null when this proxy is
        /// null.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// When null, no connection is made, so Initialize in maximized mode fails and Release
        /// disconnects nothing.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        private ParameterEditViewModel _currentActualValueViewModel;
        private ParameterEditViewModel _velocityActualValueViewModel;
        private ParameterEditViewModel _velocityDemandValueViewModel;
        private ParameterEditViewModel _temperaturePowerStageViewModel;

        /// <summary>
        /// Holds the theme dictionary loaded in the constructor. Every fallback label getter reads
        /// it, so it has to be set before any label is requested.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Each connection field is null until its ConnectParameter succeeds and again after a
        /// successful release. Its label property and auto-update method both check for null.
        /// </summary>
        private ViewConnectedParameterProxy _currentActualValueConnection;
        private ViewConnectedParameterProxy _velocityDemandValueConnection;
        private ViewConnectedParameterProxy _velocityActualValueConnection;
        private ViewConnectedParameterProxy _temperaturePowerStageConnection;

        #endregion
        #region Constructors

        public ProfileVelocityModePanelOutputsViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("ProfileVelocityModePanelOutputs")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // Resources load before the controls are set up; control setup does not read them, but
            // the label getters do.
            InitResources();
            InitControls();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion
        #region Controls

        private void InitControls()
        {
            // Each call creates its view model through the lazy property and sets its display
            // defaults.
            InitCurrentActualValueControl();
            InitVelocityActualValueControl();
            InitVelocityDemandValueControl();
            InitTemperaturePowerStageControl();
        }

        private void InitResources()
        {
            // Builds a resource URI from the executing assembly's name; for an assembly named X it
            // reads "/X;component/Themes/Generic.xaml".
            _resourceDictionary = new ResourceDictionary { Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute) };
        }

        private void InitCurrentActualValueControl()
        {
            CurrentActualValueViewModel.ShowLabel = false;
            CurrentActualValueViewModel.IsSpinnerVisible = false;
            CurrentActualValueViewModel.IsReadOnly = true;
            CurrentActualValueViewModel.Unit = "mA";
            // Initial integer range and value shown before the connected parameter supplies data;
            // the two velocity controls use the same -1000 to 1000 range.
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

        private void InitVelocityDemandValueControl()
        {
            VelocityDemandValueViewModel.ShowLabel = false;
            VelocityDemandValueViewModel.IsSpinnerVisible = false;
            VelocityDemandValueViewModel.IsReadOnly = true;
            VelocityDemandValueViewModel.Unit = "rpm";
            VelocityDemandValueViewModel.IntValueMin = -1000;
            VelocityDemandValueViewModel.IntValueMax = 1000;
            VelocityDemandValueViewModel.IntValue = 0;
        }

        private void InitTemperaturePowerStageControl()
        {
            TemperaturePowerStageViewModel.ShowLabel = false;
            TemperaturePowerStageViewModel.IsSpinnerVisible = false;
            TemperaturePowerStageViewModel.IsReadOnly = true;
            // Unlike the other three values, temperature is shown as a double with one decimal
            // place. Its minimum and maximum span the whole double range.
            TemperaturePowerStageViewModel.Unit = "°C";
            TemperaturePowerStageViewModel.Format = EDataFormat.DF_DOUBLE;
            TemperaturePowerStageViewModel.DecimalPlaces = 1;
            TemperaturePowerStageViewModel.DoubleValueMin = Double.MinValue;
            TemperaturePowerStageViewModel.DoubleValueMax = Double.MaxValue;
            TemperaturePowerStageViewModel.DoubleValue = 0;
        }

        public ParameterEditViewModel CurrentActualValueViewModel
        {
            // Each view model is created on first access with its data format: integer for current
            // and velocities, double for temperature.
            get { return _currentActualValueViewModel ?? (_currentActualValueViewModel = new ParameterEditViewModel(EDataFormat.DF_INT)); }
        }

        public ParameterEditViewModel VelocityDemandValueViewModel
        {
            get { return _velocityDemandValueViewModel ?? (_velocityDemandValueViewModel = new ParameterEditViewModel(EDataFormat.DF_INT)); }
        }

        public ParameterEditViewModel VelocityActualValueViewModel
        {
            get { return _velocityActualValueViewModel ?? (_velocityActualValueViewModel = new ParameterEditViewModel(EDataFormat.DF_INT)); }
        }

        public ParameterEditViewModel TemperaturePowerStageViewModel
        {
            get { return _temperaturePowerStageViewModel ?? (_temperaturePowerStageViewModel = new ParameterEditViewModel(EDataFormat.DF_DOUBLE)); }
        }

        #endregion
        #region Main

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool retVal = true;
            // Only maximized mode connects parameters. If any connection fails, base.Initialize is
            // skipped and the method returns false.
            if (UiElementInitializeMode.Maximized == mode)
            {
                retVal = ConnectViewModelParameters();
            }
            if (retVal)
            {
                retVal = base.Initialize(source, mode);
            }
            return retVal;
        }
        
        private bool ConnectViewModelParameters()
        {
            // The short-circuit stops at the first failure, so later parameters stay unconnected.
            // Those already connected stay connected until Release. A null AxisInfo returns false
            // before any connection is tried.
            bool retVal = null != AxisInfo && InitCurrentActualValueConnection();
            if (retVal)
            {
                retVal = InitVelocityDemandValueConnection();
            }
            if (retVal)
            {
                retVal = InitVelocityActualValueConnection();
            }
            if (retVal)
            {
                retVal = InitTemperaturePowerStageConnection();
            }
            return retVal;
        }

        private bool InitCurrentActualValueConnection()
        {
            // AxisInfo is dereferenced unchecked here; ConnectViewModelParameters checks it first.
            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            bool retVal = false;
            if (_connectionManager != null)
            {
                // A successful connect reads through the cache, binds the view model and raises
                // the label property so the view picks up the connection's label instead of the
                // resource fallback.
                retVal = _connectionManager.ConnectParameter(dcsDeviceDrive.CurrentActualValueAveraged.Index, dcsDeviceDrive.CurrentActualValueAveraged.SubIndex, out _currentActualValueConnection);
            }
            if (retVal)
            {
                _currentActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                CurrentActualValueViewModel.InitModel(_currentActualValueConnection);
                OnPropertyChanged("CurrentActualValueAveragedLabel");
            }
            return retVal;
        }

        private bool InitVelocityDemandValueConnection()
        {
            // Like the current connection, this and the velocity connection depend on
            // ConnectViewModelParameters having already checked that AxisInfo is not null.
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            bool retVal = false;
            if (_connectionManager != null)
            {
                retVal = _connectionManager.ConnectParameter(dcsCanOpenDrive.VelocityDemandValue.Index, dcsCanOpenDrive.VelocityDemandValue.SubIndex, out _velocityDemandValueConnection);
            }
            if (retVal)
            {
                _velocityDemandValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                VelocityDemandValueViewModel.InitModel(_velocityDemandValueConnection);
                OnPropertyChanged("VelocityDemandValueLabel");
            }
            return retVal;
        }
    
        private bool InitVelocityActualValueConnection()
        {
            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            bool retVal = false;
            if (_connectionManager != null)
            {
                retVal = _connectionManager.ConnectParameter(dcsDeviceDrive.VelocityActualValueAveraged.Index, dcsDeviceDrive.VelocityActualValueAveraged.SubIndex, out _velocityActualValueConnection);
            }
            if (retVal)
            {
                _velocityActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
                OnPropertyChanged("VelocityActualValueAveragedLabel");
            }
            return retVal;

        }

        private bool InitTemperaturePowerStageConnection()
        {
            bool retVal = false;
            // This method checks AxisInfo itself and returns false when it is null.
            if (AxisInfo != null)
            {
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
                if (_connectionManager != null)
                {
                    retVal = _connectionManager.ConnectParameter(dcsDeviceDrive.TemperaturePowerStage.Index, dcsDeviceDrive.TemperaturePowerStage.SubIndex, out _temperaturePowerStageConnection);
                }
                if (retVal)
                {
                    _temperaturePowerStageConnection.ReadAccessMode = ReadAccessMode.Cache;
                    TemperaturePowerStageViewModel.InitModel(_temperaturePowerStageConnection);
                    OnPropertyChanged("TemperaturePowerStageLabel");
                }
            }
            return retVal;
        }

        #endregion
        #region Import and Export
        #endregion
        #region Accessors
        
        private IAxisInfo AxisInfo
        {
            get
            {
                return _axisProxy?.AxisInfo;
            }
        }
        /// <summary>
        /// Uses the live connection's label, or else the theme resource string. That string is null
        /// when the key is missing from the dictionary.
        /// </summary>
        public string VelocityDemandValueLabel
        {
            get
            {
                if (_velocityDemandValueConnection != null)
                {
                    return _velocityDemandValueConnection.Label;
                }
                return ParameterVelocityDemandValue;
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

        /// <summary>
        /// Same fallback as the other labels.
        /// </summary>
        public string TemperaturePowerStageLabel
        {
            get
            {
                string retVal;
                if (_temperaturePowerStageConnection != null)
                {
                    retVal = _temperaturePowerStageConnection.Label;
                }
                else
                {
                    retVal = ParameterTemperaturePowerStage;
                }
                return retVal;
            }
        }

        #endregion
        #region Events

        public override bool Show()
        {
            // Polling starts in the same order as the connections. The first failure, including a
            // connection that is null, stops the chain, so the remaining values are not polled and
            // Show returns false.
            bool retVal = base.Show();

            if (retVal)
            {
                retVal = AutoUpdateCurrentActualValue(true);
            }
            if (retVal)
            {
                retVal = AutoUpdateVelocityDemandValue(true);
            }
            if (retVal)
            {
                retVal = AutoUpdateVelocityActualValue(true);
            }
            if (retVal)
            {
                retVal = AutoUpdateTemperaturePowerStage(true);
            }
            return retVal;
        }

        public override bool Hide()
        {
            // Stops polling in the same order. The first failure leaves the remaining connections
            // polling and makes Hide return false.
            bool retVal = base.Hide();

            if (retVal)
            {
                retVal = AutoUpdateCurrentActualValue(false);
            }
            if (retVal)
            {
                retVal = AutoUpdateVelocityDemandValue(false);
            }
            if (retVal)
            {
                retVal = AutoUpdateVelocityActualValue(false);
            }
            if (retVal)
            {
                retVal = AutoUpdateTemperaturePowerStage(false);
            }
            return retVal;
        }

        /// <summary>
        /// Returns false when the connection is null. For this value, view model data is
        /// initialized before polling starts; the other three start polling first and initialize
        /// afterwards.
        /// </summary>
        private bool AutoUpdateCurrentActualValue(bool show)
        {
            bool retVal = false;
            if (_currentActualValueConnection != null)
            {
                if (show)
                {
                    CurrentActualValueViewModel.InitModelData();
                    retVal = _currentActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    retVal = _currentActualValueConnection.StopAutoUpdate();
                }
            }
            return retVal;
        }

        private bool AutoUpdateVelocityDemandValue(bool show)
        {
            bool retVal = false;
            if (_velocityDemandValueConnection != null)
            {
                if (show)
                {
                    retVal = _velocityDemandValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityDemandValueViewModel.InitModelData();
                }
                else
                {
                    retVal = _velocityDemandValueConnection.StopAutoUpdate();
                }
            }
            return retVal;
        }

        private bool AutoUpdateVelocityActualValue(bool show)
        {
            bool retVal = false;
            if (_velocityActualValueConnection != null)
            {
                if (show)
                {
                    retVal = _velocityActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityActualValueViewModel.InitModelData();
                }
                else
                {
                    retVal = _velocityActualValueConnection.StopAutoUpdate();
                }
            }
            return retVal;
        }

        private bool AutoUpdateTemperaturePowerStage(bool show)
        {
            bool retVal = false;
            if (_temperaturePowerStageConnection != null)
            {
                if (show)
                {
                    retVal = _temperaturePowerStageConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    TemperaturePowerStageViewModel.InitModelData();
                }
                else
                {
                    retVal = _temperaturePowerStageConnection.StopAutoUpdate();
                }
            }
            return retVal;
        }

        #endregion


        /// <summary>
        /// Connections exist only in maximized mode, so only that mode disconnects them before the
        /// base release.
        /// </summary>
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
            // Each release runs on its own, so a connection that fails to release does not stop
            // the others.
            if (_connectionManager != null)
            {
                ReleaseCurrentActualValueConnection();
                ReleaseVelocityDemandValueConnection();
                ReleaseVelocityActualValueConnection();
                ReleaseTemperaturePowerStageConnection();
            }
        }

        private void ReleaseVelocityDemandValueConnection()
        {
            // A connection is disconnected and cleared only if the view model gives up the model.
            // If ReleaseModel returns false, the field keeps the connection.
            if ((_velocityDemandValueConnection != null) && VelocityDemandValueViewModel.ReleaseModel(_velocityDemandValueConnection))
            {
                _connectionManager.DisconnectParameter(_velocityDemandValueConnection);
                _velocityDemandValueConnection = null;
            }
        }

        private void ReleaseCurrentActualValueConnection()
        {
            if ((_currentActualValueConnection != null) && CurrentActualValueViewModel.ReleaseModel(_currentActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_currentActualValueConnection);
                _currentActualValueConnection = null;
            }
        }

        private void ReleaseVelocityActualValueConnection()
        {
            if ((_velocityActualValueConnection != null) && VelocityActualValueViewModel.ReleaseModel(_velocityActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_velocityActualValueConnection);
                _velocityActualValueConnection = null;
            }
        }

        private void ReleaseTemperaturePowerStageConnection()
        {
            if ((_temperaturePowerStageConnection != null) && TemperaturePowerStageViewModel.ReleaseModel(_temperaturePowerStageConnection))
            {
                _connectionManager.DisconnectParameter(_temperaturePowerStageConnection);
                _temperaturePowerStageConnection = null;
            }
        }
        
        /// <summary>
        /// Fallback label lookups return null when the theme dictionary lacks the key. When the key
        /// exists, its value is cast to string.
        /// </summary>
        private string ParameterCurrentActualValueAveraged
        {
            get
            {
                string retVal = null;
                if (_resourceDictionary.Contains(ResourceKeys.ParameterCurrentActualValueAveraged))
                {
                    retVal = (string)_resourceDictionary[ResourceKeys.ParameterCurrentActualValueAveraged];
                }
                return retVal;
            }
        }

        private string ParameterVelocityActualValueAveraged
        {
            get
            {
                string retVal = null;
                if (_resourceDictionary.Contains(ResourceKeys.ParameterVelocityActualValueAveraged))
                {
                    retVal = (string)_resourceDictionary[ResourceKeys.ParameterVelocityActualValueAveraged];
                }
                return retVal;
            }
        }

        private string ParameterVelocityDemandValue
        {
            get
            {
                string retVal = null;
                if (_resourceDictionary.Contains(ResourceKeys.ParameterVelocityDemandValue))
                {
                    retVal = (string)_resourceDictionary[ResourceKeys.ParameterVelocityDemandValue];
                }
                return retVal;
            }
        }

        private string ParameterTemperaturePowerStage
        {
            get
            {
                string retVal = null;
                if (_resourceDictionary.Contains(ResourceKeys.ParameterTemperaturePowerStage))
                {
                    retVal = (string)_resourceDictionary[ResourceKeys.ParameterTemperaturePowerStage];
                }
                return retVal;
            }
        }
    }
}
