/*
 * Shows a drive's statusword in hex plus four bit indicators for a homing panel, and the bits are
 * live only while the operation-mode display reads 6. In Maximized mode, Initialize connects the
 * operation-mode display parameter and then the statusword, and each is read once on connect. Show
 * and Hide start and stop their automatic updates, and Release disconnects them. Every statusword
 * refresh first rereads the operation mode, which sets ControlsEnabled, and that flag decides
 * whether bits 10, 12, 13 and 15 come from the value or are forced to "0". Changes in either
 * parameter or in the axis communication state all lead into this same refresh.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.HomingModePanel
{
    public sealed class HomingModePanelStatusViewModel : UiElementViewModel
    {
        #region Members

        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        private ResourceDictionary _resourceDictionary;
        /// <summary>
        /// Set only from the operation-mode read; it gates the bit values and ImageEnabled.
        /// </summary>
        private bool _controlsEnabled;

        /// <summary>
        /// Both connections stay null until Initialize succeeds in Maximized mode, and are null
        /// again after Release; every update and auto-update helper returns false while they are
        /// null.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;
        private ViewConnectedParameterProxy _statuswordConnection;

        /// <summary>
        /// Bit fields start empty, so each LED shows the inactive image until the first successful
        /// read.
        /// </summary>
        private string _statusword = String.Empty;
        private string _bit10 = String.Empty;
        private string _bit12 = String.Empty;
        private string _bit13 = String.Empty;
        private string _bit15 = String.Empty;

        #endregion

        #region Constructor

        public HomingModePanelStatusViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("HomingModePanelStatus")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            InitEvents();
            InitResources();
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion

        #region Private properties

        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }

        #endregion

        #region Event registration

        private void InitEvents()
        {
            // A communication change triggers a fresh statusword read, which returns false with no
            // effect while no connection exists.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }

        #endregion

        #region Resources

        private void InitResources()
        {
            _resourceDictionary = new ResourceDictionary { Source = new Uri(String.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute) };
        }

        #endregion

        #region Data binding

        public string StatuswordValueViewModel
        {
            get { return _statusword; }
            set
            {
                _statusword = value;
                OnPropertyChanged("StatuswordValueViewModel");
            }
        }

        public string Bit10ValueViewModel
        {
            get { return _bit10; }
            set
            {
                _bit10 = value;
                OnPropertyChanged("Bit10ValueViewModel");
                // Label and image are derived from this value, so their notifications are raised
                // together with it; the same pattern holds for bits 12, 13 and 15.
                OnPropertyChanged("Bit10LabelViewModel");
                OnPropertyChanged("Bit10ImageViewModel");
            }
        }

        public string Bit10LabelViewModel
        {
            get { return LabelStatuswordTargetReached; }
        }

        public string Bit10ImageViewModel
        {
            get
            {
                // Only the exact string "1" lights the LED; "0" and the initial empty string both
                // show the inactive image.
                if (Bit10ValueViewModel == "1")
                {
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                }

                return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public string Bit12ValueViewModel
        {
            get { return _bit12; }
            set
            {
                _bit12 = value;
                OnPropertyChanged("Bit12ValueViewModel");
                OnPropertyChanged("Bit12LabelViewModel");
                OnPropertyChanged("Bit12ImageViewModel");
            }
        }

        public string Bit12LabelViewModel
        {
            get { return LabelStatuswordHomingAttained; }
        }

        public string Bit12ImageViewModel
        {
            get
            {
                if (Bit12ValueViewModel == "1")
                {
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                }

                return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public string Bit13ValueViewModel
        {
            get { return _bit13; }
            set
            {
                _bit13 = value;
                OnPropertyChanged("Bit13ValueViewModel");
                OnPropertyChanged("Bit13LabelViewModel");
                OnPropertyChanged("Bit13ImageViewModel");
            }
        }

        public string Bit13LabelViewModel
        {
            get { return LabelStatuswordHomingError; }
        }

        public string Bit13ImageViewModel
        {
            get
            {
                if (Bit13ValueViewModel == "1")
                {
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                }

                return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public string Bit15ValueViewModel
        {
            get { return _bit15; }
            set
            {
                _bit15 = value;
                OnPropertyChanged("Bit15ValueViewModel");
                OnPropertyChanged("Bit15LabelViewModel");
                OnPropertyChanged("Bit15ImageViewModel");
            }
        }

        public string Bit15LabelViewModel
        {
            get { return LabelStatuswordPositionReferencedToHomePosition; }
        }

        public string Bit15ImageViewModel
        {
            get
            {
                if (Bit15ValueViewModel == "1")
                {
                    return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                }

                return "pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                OnPropertyChanged("ImageEnabled");
            }
        }

        public double ImageEnabled
        {
            // 1.0 when the last mode read equalled 6, 0.5 otherwise.
            get { return ControlsEnabled ? 1.0 : 0.5; }
        }

        #endregion

        #region Initialize

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = true;

            // The operation-mode connection comes first because the statusword connection's first
            // read calls UpdateOperationModeDisplay to decide ControlsEnabled. If either
            // connection fails, the later step and base.Initialize are skipped and false is
            // returned.
            if (UiElementInitializeMode.Maximized == mode)
            {
                result = InitOperationModeDisplayConnection();

                if (result)
                {
                    result = InitStatuswordConnection();
                }
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        private bool InitStatuswordConnection()
        {
            var canOpenDrive = AxisInfo.DcsCanOpenDrive;
            var result = false;

            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(canOpenDrive.StatusWord.Index,
                    canOpenDrive.StatusWord.SubIndex, out _statuswordConnection);
            }

            if (result)
            {
                // Cache read access and the Changed handler are set before the first read, so
                // changes arriving after connection reach OnStatuswordChanged.
                _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                _statuswordConnection.Changed += OnStatuswordChanged;
                result = UpdateStatusword();
            }

            return result;
        }

        private bool InitOperationModeDisplayConnection()
        {
            var canOpenDrive = AxisInfo.DcsCanOpenDrive;
            var result = false;

            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(canOpenDrive.ModesOfOperationDisplay.Index,
                    canOpenDrive.ModesOfOperationDisplay.SubIndex, out _operationModeDisplayConnection);
            }

            if (result)
            {
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;
                // The initial read sets ControlsEnabled; a failed read makes Initialize fail even
                // though the connection exists.
                result = UpdateOperationModeDisplay();
            }

            return result;
        }

        #endregion

        #region Update

        private bool UpdateStatusword()
        {
            var result = false;
            long value = 0;
            var errorString = String.Empty;

            if (_statuswordConnection != null)
            {
                // On a failed read the displayed values are left unchanged.
                result = _statuswordConnection.GetValue(ref value, ref errorString);

                if (result)
                {
                    UpdateStatusword(value);
                }
            }
            return result;
        }

        private void UpdateStatusword(long value)
        {
            // Rereading the mode first means the bit decision below uses the current
            // ControlsEnabled rather than the value from an earlier read.
            UpdateOperationModeDisplay();
            // Four upper-case hex digits: 5120 gives "0x1400".
            StatuswordValueViewModel = String.Format("0x{0:X4}", value);

            if (ControlsEnabled)
            {
                // Each bit is masked separately: with 0x1400, bits 10 and 12 give "1" and bits 13
                // and 15 give "0".
                Bit10ValueViewModel = (value & (1 << 10)) != 0 ? "1" : "0";
                Bit12ValueViewModel = (value & (1 << 12)) != 0 ? "1" : "0";
                Bit13ValueViewModel = (value & (1 << 13)) != 0 ? "1" : "0";
                Bit15ValueViewModel = (value & (1 << 15)) != 0 ? "1" : "0";
            }
            else
            {
                // Outside mode 6 every indicator is shown as off, whatever the statusword holds.
                Bit10ValueViewModel = "0";
                Bit12ValueViewModel = "0";
                Bit13ValueViewModel = "0";
                Bit15ValueViewModel = "0";
            }
        }

        private bool UpdateOperationModeDisplay()
        {
            var result = false;
            long value = 0;
            var errorString = String.Empty;

            if (_operationModeDisplayConnection != null)
            {
                result = _operationModeDisplayConnection.GetValue(ref value, ref errorString);

                if (result)
                {
                    // Enabled only when the value read equals 6; any other value or a failed read
                    // disables. With no connection, ControlsEnabled keeps its last value.
                    ControlsEnabled = 6 == (int) value;
                }
                else
                {
                    ControlsEnabled = false;
                }
            }

            return result;
        }

        #endregion

        #region Start / stop auto update

        public override bool Show()
        {
            // Auto-update starts only after base.Show succeeds. The statusword starts first at
            // high priority, and the mode display starts at middle priority only if that
            // succeeded.
            var result = base.Show();

            if (result)
            {
                result = AutoUpdateStatusword(true);
            }

            if (result)
            {
                result = AutoUpdateOperationModeDisplay(true);
            }

            return result;
        }

        public override bool Hide()
        {
            // Mirrors Show; if base.Hide fails, both automatic updates keep running.
            var result = base.Hide();

            if (result)
            {
                result = AutoUpdateStatusword(false);
            }

            if (result)
            {
                result = AutoUpdateOperationModeDisplay(false);
            }

            return result;
        }

        private bool AutoUpdateStatusword(bool start)
        {
            var result = false;

            if (_statuswordConnection != null)
            {
                result = start
                    ? _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High)
                    : _statuswordConnection.StopAutoUpdate();
            }

            return result;
        }

        private bool AutoUpdateOperationModeDisplay(bool start)
        {
            var result = false;

            if (_operationModeDisplayConnection != null)
            {
                result = start
                    ? _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Middle)
                    : _operationModeDisplayConnection.StopAutoUpdate();
            }

            return result;
        }

        #endregion

        #region Event handling

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateStatusword();
        }

        /// <summary>
        /// Uses the value carried by the changed parameter instead of reading the connection again;
        /// a null parameter or a failed read leaves the display as it was.
        /// </summary>
        private void OnStatuswordChanged(object sender, Common.GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
        {
            long value = 0;
            var errorString = String.Empty;

            if ((args.Parameter != null) &&
                (args.Parameter.GetValue(ref value, ref errorString)))
            {
                UpdateStatusword(value);
            }
        }

        private void OnOperationModeDisplayChanged(object sender, Common.GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
        {
            // A mode change can flip ControlsEnabled, so the statusword is reread to recompute the
            // bits under the new mode.
            UpdateStatusword();
        }

        #endregion

        #region Release

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Disconnects only for Maximized mode, matching the only mode in which Initialize
            // connects.
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            // Without a manager, ConnectParameter was never called, so there is nothing to
            // release.
            if (_connectionManager != null)
            {
                ReleaseStatuswordConnection();
                ReleaseOperationModeDisplayConnection();
            }
        }

        private void ReleaseStatuswordConnection()
        {
            if (_statuswordConnection != null)
            {
                _connectionManager.DisconnectParameter(_statuswordConnection);
                // Nulling the field makes later update and auto-update calls return false instead
                // of using the released connection.
                _statuswordConnection = null;
            }
        }

        private void ReleaseOperationModeDisplayConnection()
        {
            if (_operationModeDisplayConnection != null)
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }
        }

        #endregion

        #region Resources from Xaml

        private string LabelStatuswordTargetReached
        {
            get
            {
                // Each label getter returns null when the theme lacks its key.
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordTargetReached))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordTargetReached];
                }

                return null;
            }
        }

        private string LabelStatuswordHomingAttained
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordHomingAttained))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordHomingAttained];
                }

                return null;
            }
        }

        private string LabelStatuswordHomingError
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordHomingError))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordHomingError];
                }

                return null;
            }
        }

        private string LabelStatuswordPositionReferencedToHomePosition
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordPositionReferencedToHomePosition))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordPositionReferencedToHomePosition];
                }

                return null;
            }
        }

        #endregion
    }
}
