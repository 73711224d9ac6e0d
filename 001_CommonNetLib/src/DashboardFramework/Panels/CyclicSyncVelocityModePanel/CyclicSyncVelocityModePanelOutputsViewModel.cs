/*
 * Builds a read-only dashboard panel view model that shows six drive outputs for one axis:
 * velocity demand, actual velocity, averaged velocity, averaged current, averaged torque and
 * power-stage temperature. The constructor loads the theme resource dictionary and configures one
 * ParameterEditViewModel per output, but connects nothing. Initialize in maximized mode asks the
 * connection manager for one ViewConnectedParameterProxy per output, using the index and subindex
 * that the axis info supplies, binds it to its edit view model and raises the matching label
 * change. Show starts auto-update on each connection and Hide stops it, in the same fixed order,
 * and Release in maximized mode unbinds and disconnects them. Each label property returns the
 * connection's label once connected and otherwise falls back to a string from the resource
 * dictionary.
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

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncVelocityModePanel
{
    public sealed class CyclicSyncVelocityModePanelOutputsViewModel : UiElementViewModel
    {
        /// <summary>
        /// Panel name handed to the base constructor.
        /// </summary>
        private const string Name = "CyclicSyncVelocityModePanelOutputs";
        /// <summary>
        /// Source of AxisInfo; when it is null every Init*Connection method returns false and
        /// nothing is connected.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// When this is null no parameter can connect, and none of the Release* methods will
        /// disconnect.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// Backing fields for the edit view models; each is created on the first read of its
        /// property and kept for the life of this object.
        /// </summary>
        private ParameterEditViewModel _velocityDemandValueViewModel;
        private ParameterEditViewModel _velocityActualValueViewModel;
        private ParameterEditViewModel _velocityActualValueAveragedViewModel;
        private ParameterEditViewModel _currentActualValueAveragedViewModel;
        private ParameterEditViewModel _torqueActualValueAveragedViewModel;
        private ParameterEditViewModel _temperaturePowerStageViewModel;
        /// <summary>
        /// Created once in the constructor and read by the fallback label getters at the end of the
        /// class.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        /// <summary>
        /// Connection fields, filled through the out argument of ConnectParameter during Initialize
        /// and set back to null only after a successful release. The label getters and AutoUpdate
        /// methods test them for null to decide what to do.
        /// </summary>
        private ViewConnectedParameterProxy _velocityDemandValueConnection;
        private ViewConnectedParameterProxy _velocityActualValueConnection;
        private ViewConnectedParameterProxy _velocityActualValueAveragedConnection;
        private ViewConnectedParameterProxy _currentActualValueAveragedConnection;
        private ViewConnectedParameterProxy _torqueActualValueAveragedConnection;
        private ViewConnectedParameterProxy _temperaturePowerStageConnection;
        /// <summary>
        /// Starts true, so torque counts as enabled until ConnectViewModelParameters overwrites it
        /// with the outcome of the torque connection.
        /// </summary>
        private bool _isTorqueActualValueEnabled = true;

        /// <summary>
        /// Construction calls nothing on the axis proxy or connection manager; InitResources runs
        /// first, then InitControls configures the edit view models.
        /// </summary>
        public CyclicSyncVelocityModePanelOutputsViewModel(AxisProxy axisProxy,
            ParameterViewConnectionManagerProxy connectionManager) : base(Name)
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            InitResources();
            InitControls();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        /// <summary>
        /// Each call below reads its property, which creates the edit view model, then applies
        /// fixed settings: no label, no spinner and read-only, because the text for each output is
        /// exposed separately by the *Label properties.
        /// </summary>
        private void InitControls()
        {
            InitVelocityDemandValueControl();
            InitVelocityActualValueControl();
            InitVelocityActualValueAveragedControl();
            InitCurrentActualValueAveragedControl();
            InitTorqueActualValueAveragedControl();
            InitTemperaturePowerStageControl();
        }

        /// <summary>
        /// Builds a pack URI from the running assembly's name, so an assembly named CommonNetLib
        /// yields /CommonNetLib;component/Themes/Generic.xaml. Setting Source loads that
        /// dictionary.
        /// </summary>
        private void InitResources()
        {
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(String.Format("/{0};component/Themes/Generic.xaml",
                    Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// Integer bounds of -1000 and 1000 with a start value of 0 in rpm; the actual and averaged
        /// velocity controls below use the same settings.
        /// </summary>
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

        private void InitVelocityActualValueAveragedControl()
        {
            VelocityActualValueAveragedViewModel.ShowLabel = false;
            VelocityActualValueAveragedViewModel.IsSpinnerVisible = false;
            VelocityActualValueAveragedViewModel.IsReadOnly = true;
            VelocityActualValueAveragedViewModel.Unit = "rpm";
            VelocityActualValueAveragedViewModel.IntValueMin = -1000;
            VelocityActualValueAveragedViewModel.IntValueMax = 1000;
            VelocityActualValueAveragedViewModel.IntValue = 0;
        }

        /// <summary>
        /// Same read-only integer setup as the velocity controls, but in milliamperes.
        /// </summary>
        private void InitCurrentActualValueAveragedControl()
        {
            CurrentActualValueAveragedViewModel.ShowLabel = false;
            CurrentActualValueAveragedViewModel.IsSpinnerVisible = false;
            CurrentActualValueAveragedViewModel.IsReadOnly = true;
            CurrentActualValueAveragedViewModel.Unit = "mA";
            CurrentActualValueAveragedViewModel.IntValueMin = -1000;
            CurrentActualValueAveragedViewModel.IntValueMax = 1000;
            CurrentActualValueAveragedViewModel.IntValue = 0;
        }

        /// <summary>
        /// Same bounds and start value, with the unit shown as percent.
        /// </summary>
        private void InitTorqueActualValueAveragedControl()
        {
            TorqueActualValueAveragedViewModel.ShowLabel = false;
            TorqueActualValueAveragedViewModel.IsSpinnerVisible = false;
            TorqueActualValueAveragedViewModel.IsReadOnly = true;
            TorqueActualValueAveragedViewModel.Unit = "%";
            TorqueActualValueAveragedViewModel.IntValueMin = -1000;
            TorqueActualValueAveragedViewModel.IntValueMax = 1000;
            TorqueActualValueAveragedViewModel.IntValue = 0;
        }

        /// <summary>
        /// Unlike the others, this control is switched to the double format with one decimal place,
        /// and its bounds span the full double range instead of -1000 to 1000.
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
        /// Creates the view model on the first read through ?? plus assignment, so every later read
        /// returns that same instance; the data format passed here is fixed at creation. The other
        /// five properties follow this pattern.
        /// </summary>
        public ParameterEditViewModel VelocityDemandValueViewModel
        {
            get
            {
                return _velocityDemandValueViewModel ??
                       (_velocityDemandValueViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel VelocityActualValueViewModel
        {
            get
            {
                return _velocityActualValueViewModel ??
                       (_velocityActualValueViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel VelocityActualValueAveragedViewModel
        {
            get
            {
                return _velocityActualValueAveragedViewModel ??
                       (_velocityActualValueAveragedViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        public ParameterEditViewModel CurrentActualValueAveragedViewModel
        {
            get
            {
                return _currentActualValueAveragedViewModel ??
                       (_currentActualValueAveragedViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        /// <summary>
        /// Created with the double format, as is the temperature model below; the first four use
        /// the integer format.
        /// </summary>
        public ParameterEditViewModel TorqueActualValueAveragedViewModel
        {
            get
            {
                return _torqueActualValueAveragedViewModel ??
                       (_torqueActualValueAveragedViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_DOUBLE));
            }
        }

        public ParameterEditViewModel TemperaturePowerStageViewModel
        {
            get
            {
                return _temperaturePowerStageViewModel ??
                       (_temperaturePowerStageViewModel =
                           new ParameterEditViewModel(DaltelixTextBox.EDataFormat.DF_DOUBLE));
            }
        }

        /// <summary>
        /// In maximized mode the parameters are connected first, and base.Initialize runs only if
        /// that reports success; in any other mode connection is skipped and base.Initialize alone
        /// decides the result.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var success = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                success = ConnectViewModelParameters();
            }

            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        /// <summary>
        /// The non-short-circuit &amp; makes every Init call run even after one fails; with
        /// &amp;&amp; a failed velocity demand connection would leave all later outputs
        /// unconnected. For example, if only the averaged current fails, the other five still
        /// connect and the method returns false. The torque result is kept out of success and
        /// stored in IsTorqueActualValueEnabled, so a missing torque parameter disables that output
        /// without failing initialization.
        /// </summary>
        private bool ConnectViewModelParameters()
        {
            var success = (InitVelocityDemandValueConnection()
                           & InitVelocityActualValueConnection()
                           & InitVelocityActualValueAveragedConnection()
                           & InitCurrentActualValueAveragedConnection());

            IsTorqueActualValueEnabled = InitTorqueActualValueAveragedConnection();

            return (success
                    & InitTemperaturePowerStageConnection());
        }

        /// <summary>
        /// Returns true only when axis info and the connection manager both exist and
        /// ConnectParameter succeeds for this object's index and subindex. On success, reads are
        /// set to come from the cache, the view model is bound to the connection, and the label
        /// change is raised so bindings switch from the resource fallback to the connection's
        /// label. The other five Init*Connection methods differ only in the drive object and fields
        /// they use.
        /// </summary>
        private bool InitVelocityDemandValueConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                // Velocity demand and actual velocity are taken from DcsCanOpenDrive; the averaged
                // values and the power-stage temperature are taken from DcsDeviceDrive.
                DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(dcsCanOpenDrive.VelocityDemandValue.Index,
                        dcsCanOpenDrive.VelocityDemandValue.SubIndex,
                        out _velocityDemandValueConnection);
                }

                if (success)
                {
                    _velocityDemandValueConnection.ReadAccessMode = ReadAccessMode.Cache;

                    VelocityDemandValueViewModel.InitModel(_velocityDemandValueConnection);
                    // Needed because VelocityDemandValueLabel has no setter; without this notice a
                    // bound label would keep showing the fallback text.
                    OnPropertyChanged("VelocityDemandValueLabel");
                }
            }

            return success;
        }

        private bool InitVelocityActualValueConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(dcsCanOpenDrive.VelocityActualValue.Index,
                        dcsCanOpenDrive.VelocityActualValue.SubIndex,
                        out _velocityActualValueConnection);
                }

                if (success)
                {
                    _velocityActualValueConnection.ReadAccessMode = ReadAccessMode.Cache;

                    VelocityActualValueViewModel.InitModel(_velocityActualValueConnection);
                    OnPropertyChanged("VelocityActualValueLabel");
                }
            }

            return success;
        }

        private bool InitVelocityActualValueAveragedConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;

                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(dcsDeviceDrive.VelocityActualValueAveraged.Index,
                        dcsDeviceDrive.VelocityActualValueAveraged.SubIndex,
                        out _velocityActualValueAveragedConnection);
                }

                if (success)
                {
                    _velocityActualValueAveragedConnection.ReadAccessMode = ReadAccessMode.Cache;

                    VelocityActualValueAveragedViewModel.InitModel(_velocityActualValueAveragedConnection);
                    OnPropertyChanged("VelocityActualValueAveragedLabel");
                }
            }

            return success;
        }

        private bool InitCurrentActualValueAveragedConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;

                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(dcsDeviceDrive.CurrentActualValueAveraged.Index,
                        dcsDeviceDrive.CurrentActualValueAveraged.SubIndex,
                        out _currentActualValueAveragedConnection);
                }

                if (success)
                {
                    _currentActualValueAveragedConnection.ReadAccessMode = ReadAccessMode.Cache;

                    CurrentActualValueAveragedViewModel.InitModel(_currentActualValueAveragedConnection);
                    OnPropertyChanged("CurrentActualValueAveragedLabel");
                }
            }

            return success;
        }

        private bool InitTorqueActualValueAveragedConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive dcsDrive = AxisInfo.DcsDeviceDrive;

                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(dcsDrive.TorqueActualValueAveraged.Index,
                        dcsDrive.TorqueActualValueAveraged.SubIndex,
                        out _torqueActualValueAveragedConnection);
                }

                if (success)
                {
                    _torqueActualValueAveragedConnection.ReadAccessMode = ReadAccessMode.Cache;

                    TorqueActualValueAveragedViewModel.InitModel(_torqueActualValueAveragedConnection);
                    OnPropertyChanged("TorqueActualValueAveragedLabel");
                }
            }

            return success;
        }

        private bool InitTemperaturePowerStageConnection()
        {
            var success = false;

            if (AxisInfo != null)
            {
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;

                if (_connectionManager != null)
                {
                    success = _connectionManager.ConnectParameter(dcsDeviceDrive.TemperaturePowerStage.Index,
                        dcsDeviceDrive.TemperaturePowerStage.SubIndex,
                        out _temperaturePowerStageConnection);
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
        /// Yields null when the axis proxy is null, through the ?. operator; every connect method
        /// checks for this first.
        /// </summary>
        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }

        /// <summary>
        /// The setter raises the change notice on every assignment, even when the value is
        /// unchanged. Show and Hide read this flag to ignore a failed torque auto-update call.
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
        /// Returns the connection's label while a connection is held, else the resource string,
        /// which is null when the dictionary lacks the key. Because a connection field stays set
        /// when its release fails, the label can keep the connection's text after Release. The
        /// other five label properties work the same way.
        /// </summary>
        public string VelocityDemandValueLabel
        {
            get
            {
                return (_velocityDemandValueConnection != null
                    ? _velocityDemandValueConnection.Label
                    : ParameterVelocityDemandValue);
            }
        }

        public string VelocityActualValueLabel
        {
            get
            {
                return (_velocityActualValueConnection != null
                    ? _velocityActualValueConnection.Label
                    : ParameterVelocityActualValue);
            }
        }

        public string VelocityActualValueAveragedLabel
        {
            get
            {
                return (_velocityActualValueAveragedConnection != null
                    ? _velocityActualValueAveragedConnection.Label
                    : ParameterVelocityActualValueAveraged);
            }
        }

        public string CurrentActualValueAveragedLabel
        {
            get
            {
                return (_currentActualValueAveragedConnection != null
                    ? _currentActualValueAveragedConnection.Label
                    : ParameterCurrentActualValueAveraged);
            }
        }

        public string TorqueActualValueAveragedLabel
        {
            get
            {
                return (_torqueActualValueAveragedConnection != null
                    ? _torqueActualValueAveragedConnection.Label
                    : ParameterTorqueActualValueAveraged);
            }
        }

        public string TemperaturePowerStageLabel
        {
            get
            {
                return (_temperaturePowerStageConnection != null
                    ? _temperaturePowerStageConnection.Label
                    : ParameterTemperaturePowerStage);
            }
        }

        /// <summary>
        /// base.Show runs first, and each later step runs only while every step before it
        /// succeeded. Connections already started before a failure stay started; Show does not stop
        /// them again.
        /// </summary>
        public override bool Show()
        {
            var success = base.Show();

            if (success)
            {
                // An AutoUpdate call returns false when its connection is null. A parameter that
                // never connected, other than the disabled torque parameter, therefore makes Show
                // return false and skips every parameter after it.
                success = AutoUpdateVelocityDemandValue(true);
            }

            if (success)
            {
                success = AutoUpdateVelocityActualValue(true);
            }

            if (success)
            {
                success = AutoUpdateVelocityActualValueAveraged(true);
            }

            if (success)
            {
                success = AutoUpdateCurrentActualValueAveraged(true);
            }

            if (success)
            {
                // The AutoUpdate call is evaluated first, so the torque connection is still
                // started when it exists; the ! term only masks its result. When the torque
                // connection failed during Initialize the flag is false, so a false here does not
                // block the temperature step.
                success = AutoUpdateTorqueActualValueAveraged(true) || !IsTorqueActualValueEnabled;
            }

            if (success)
            {
                success = AutoUpdateTemperaturePowerStage(true);
            }

            return success;
        }

        /// <summary>
        /// Mirrors Show, calling StopAutoUpdate in the same order with the same early stop, so a
        /// failing stop leaves the connections after it still updating.
        /// </summary>
        public override bool Hide()
        {
            var success = base.Hide();

            if (success)
            {
                success = AutoUpdateVelocityDemandValue(false);
            }

            if (success)
            {
                success = AutoUpdateVelocityActualValue(false);
            }

            if (success)
            {
                success = AutoUpdateVelocityActualValueAveraged(false);
            }

            if (success)
            {
                success = AutoUpdateCurrentActualValueAveraged(false);
            }

            if (success)
            {
                // As in Show, a failed torque stop is ignored only while the torque output is
                // disabled.
                success = AutoUpdateTorqueActualValueAveraged(false) || !IsTorqueActualValueEnabled;
            }

            if (success)
            {
                success = AutoUpdateTemperaturePowerStage(false);
            }

            return success;
        }

        /// <summary>
        /// Returns false when no connection is held. With show true it starts auto-update at middle
        /// priority and then calls InitModelData; with show false it only stops auto-update. The
        /// result reflects only the start or stop call, and InitModelData runs whatever the start
        /// returned.
        /// </summary>
        private bool AutoUpdateVelocityDemandValue(bool show)
        {
            var success = false;

            if (_velocityDemandValueConnection != null)
            {
                if (show)
                {
                    success =
                        _velocityDemandValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityDemandValueViewModel.InitModelData();
                }
                else
                {
                    success = _velocityDemandValueConnection.StopAutoUpdate();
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
                    success =
                        _velocityActualValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityActualValueViewModel.InitModelData();
                }
                else
                {
                    success = _velocityActualValueConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdateVelocityActualValueAveraged(bool show)
        {
            var success = false;

            if (_velocityActualValueAveragedConnection != null)
            {
                if (show)
                {
                    success =
                        _velocityActualValueAveragedConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    VelocityActualValueAveragedViewModel.InitModelData();
                }
                else
                {
                    success = _velocityActualValueAveragedConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        /// <summary>
        /// Here InitModelData runs before StartAutoUpdate, the reverse of the velocity and
        /// temperature methods; the torque method below uses the same order as this one.
        /// </summary>
        private bool AutoUpdateCurrentActualValueAveraged(bool show)
        {
            var success = false;

            if (_currentActualValueAveragedConnection != null)
            {
                if (show)
                {
                    CurrentActualValueAveragedViewModel.InitModelData();
                    success =
                        _currentActualValueAveragedConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    success = _currentActualValueAveragedConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        private bool AutoUpdateTorqueActualValueAveraged(bool show)
        {
            var success = false;

            if (_torqueActualValueAveragedConnection != null)
            {
                if (show)
                {
                    TorqueActualValueAveragedViewModel.InitModelData();
                    success =
                        _torqueActualValueAveragedConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                }
                else
                {
                    success = _torqueActualValueAveragedConnection.StopAutoUpdate();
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
                    success =
                        _temperaturePowerStageConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle);
                    TemperaturePowerStageViewModel.InitModelData();
                }
                else
                {
                    success = _temperaturePowerStageConnection.StopAutoUpdate();
                }
            }

            return success;
        }

        /// <summary>
        /// Disconnects only in maximized mode, matching Initialize, which connects only in that
        /// mode; base.Release runs in every mode and alone decides the result.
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
        /// Every release runs whatever the outcome of the ones before it, and no result is
        /// reported.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            ReleaseVelocityDemandValueConnection();
            ReleaseVelocityActualValueConnection();
            ReleaseVelocityActualValueAveragedConnection();
            ReleaseCurrentActualValueAveragedConnection();
            ReleaseTorqueActualValueAveragedConnection();
            ReleaseTemperaturePowerStageConnection();
        }

        /// <summary>
        /// The &amp;&amp; chain unbinds the view model first, and the manager disconnects only if
        /// ReleaseModel returns true; only then is the field cleared. If ReleaseModel returns false
        /// the field keeps the connection, so a later Show, Hide or Release still acts on it. The
        /// other five Release* methods follow this pattern.
        /// </summary>
        private void ReleaseVelocityDemandValueConnection()
        {
            if (_velocityDemandValueConnection != null
                && _connectionManager != null
                && VelocityDemandValueViewModel.ReleaseModel(_velocityDemandValueConnection))
            {
                _connectionManager.DisconnectParameter(_velocityDemandValueConnection);
                _velocityDemandValueConnection = null;
            }
        }

        private void ReleaseVelocityActualValueConnection()
        {
            if (_velocityActualValueConnection != null
                && _connectionManager != null
                && VelocityActualValueViewModel.ReleaseModel(_velocityActualValueConnection))
            {
                _connectionManager.DisconnectParameter(_velocityActualValueConnection);
                _velocityActualValueConnection = null;
            }
        }

        private void ReleaseVelocityActualValueAveragedConnection()
        {
            if (_velocityActualValueAveragedConnection != null
                && _connectionManager != null
                && VelocityActualValueAveragedViewModel.ReleaseModel(_velocityActualValueAveragedConnection))
            {
                _connectionManager.DisconnectParameter(_velocityActualValueAveragedConnection);
                _velocityActualValueAveragedConnection = null;
            }
        }

        private void ReleaseCurrentActualValueAveragedConnection()
        {
            if (_currentActualValueAveragedConnection != null
                && _connectionManager != null
                && CurrentActualValueAveragedViewModel.ReleaseModel(_currentActualValueAveragedConnection))
            {
                _connectionManager.DisconnectParameter(_currentActualValueAveragedConnection);
                _currentActualValueAveragedConnection = null;
            }
        }

        private void ReleaseTorqueActualValueAveragedConnection()
        {
            if (_torqueActualValueAveragedConnection != null
                && _connectionManager != null
                && TorqueActualValueAveragedViewModel.ReleaseModel(_torqueActualValueAveragedConnection))
            {
                _connectionManager.DisconnectParameter(_torqueActualValueAveragedConnection);
                _torqueActualValueAveragedConnection = null;
            }
        }

        private void ReleaseTemperaturePowerStageConnection()
        {
            if (_temperaturePowerStageConnection != null
                && _connectionManager != null
                && TemperaturePowerStageViewModel.ReleaseModel(_temperaturePowerStageConnection))
            {
                _connectionManager.DisconnectParameter(_temperaturePowerStageConnection);
                _temperaturePowerStageConnection = null;
            }
        }

        /// <summary>
        /// Fallback label text: returns null when the dictionary is null or lacks the key. The
        /// explicit cast throws InvalidCastException if the stored resource is not a string.
        /// </summary>
        private string ParameterVelocityDemandValue
        {
            get
            {
                string parameterVelocityDemandValue = null;

                if (_resourceDictionary != null
                    && _resourceDictionary.Contains(ResourceKeys.ParameterVelocityDemandValue))
                {
                    parameterVelocityDemandValue =
                        (string) _resourceDictionary[ResourceKeys.ParameterVelocityDemandValue];
                }

                return parameterVelocityDemandValue;
            }
        }

        private string ParameterVelocityActualValue
        {
            get
            {
                string parameterVelocityActualValue = null;

                if (_resourceDictionary != null
                    && _resourceDictionary.Contains(ResourceKeys.ParameterVelocityActualValue))
                {
                    parameterVelocityActualValue =
                        (string) _resourceDictionary[ResourceKeys.ParameterVelocityActualValue];
                }

                return parameterVelocityActualValue;
            }
        }

        private string ParameterVelocityActualValueAveraged
        {
            get
            {
                string parameterVelocityActualValueAveraged = null;

                if (_resourceDictionary != null
                    && _resourceDictionary.Contains(ResourceKeys.ParameterVelocityActualValueAveraged))
                {
                    parameterVelocityActualValueAveraged =
                        (string)_resourceDictionary[ResourceKeys.ParameterVelocityActualValueAveraged];
                }

                return parameterVelocityActualValueAveraged;
            }
        }

        private string ParameterCurrentActualValueAveraged
        {
            get
            {
                string parameterCurrentActualValue = null;

                if (_resourceDictionary != null
                    && _resourceDictionary.Contains(ResourceKeys.ParameterCurrentActualValueAveraged))
                {
                    parameterCurrentActualValue = (string) _resourceDictionary[ResourceKeys.ParameterCurrentActualValueAveraged];
                }

                return parameterCurrentActualValue;
            }
        }

        private string ParameterTorqueActualValueAveraged
        {
            get
            {
                string parameterTorqueActualValueAveraged = null;

                if (_resourceDictionary != null
                    && _resourceDictionary.Contains(ResourceKeys.ParameterTorqueActualValueAveraged))
                {
                    parameterTorqueActualValueAveraged =
                        (string)_resourceDictionary[ResourceKeys.ParameterTorqueActualValueAveraged];
                }

                return parameterTorqueActualValueAveraged;
            }
        }

        private string ParameterTemperaturePowerStage
        {
            get
            {
                string parameterTemperaturePowerStage = null;

                // Relies on the dictionary that InitResources creates in the constructor; returns
                // null when the key is absent.
                if (_resourceDictionary.Contains(ResourceKeys.ParameterTemperaturePowerStage))
                {
                    parameterTemperaturePowerStage =
                        (string) _resourceDictionary[ResourceKeys.ParameterTemperaturePowerStage];
                }

                return parameterTemperaturePowerStage;
            }
        }
    }
}
