/*
 * Shows a drive's statusword as a hex string plus three bit indicators (bits 12, 13 and 15) with
 * LED images and labels from a resource dictionary. The indicators are enabled only while the
 * modes-of-operation display parameter reads 8. Initialize in Maximized mode connects three drive
 * parameters through the connection manager in a fixed order. Show and Hide start and stop their
 * automatic updates, and Release disconnects them. Change events from the statusword, the display
 * parameter and the axis communication state all end in UpdateStatusword, which refreshes
 * ControlsEnabled first and then recomputes the bits.
 */
using System;
using System.Reflection;
using System.Windows;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncPositionModePanel
{
    public sealed class CyclicSyncPositionModePanelStatusViewModel : UiElementViewModel
    {
        #region attributes

        /// <summary>
        /// Supplies AxisInfo for the parameter indices and raises CommunicationStateChanged, which
        /// the constructor subscribes to.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// Creates and releases all three connections; when it is null every Init method returns
        /// false, so Maximized initialization fails before base.Initialize runs.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        /// <summary>
        /// Loaded once in InitResources; the three label helpers look their strings up here.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        /// <summary>
        /// Backing field for ControlsEnabled; it stays false until the display parameter has been
        /// read as 8, so the bits show "0" before that.
        /// </summary>
        private bool _controlsEnabled;
        private ViewConnectedParameterProxy _modesOfOperationConnection;
        private ViewConnectedParameterProxy _modesOfOperationDisplayConnection;
        private ViewConnectedParameterProxy _statuswordConnection;
        /// <summary>
        /// Display strings start empty, so before the first update all three images resolve to the
        /// inactive LED, because only "1" selects the active one.
        /// </summary>
        private string _statusword = string.Empty;
        private string _bit12 = string.Empty;
        private string _bit13 = string.Empty;
        private string _bit15 = string.Empty;

        #endregion

        #region construction and initialization

        public CyclicSyncPositionModePanelStatusViewModel(
            AxisProxy axisProxy,
            ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncPositionModePanelStatus")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // The subscription exists before any connection does; an event arriving then finds
            // _statuswordConnection null and UpdateStatusword does nothing.
            InitEvents();
            InitResources();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        private IAxisInfo AxisInfo { get { return _axisProxy == null ? null : _axisProxy.AxisInfo; } }

        private void InitEvents()
        {
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }

        private void InitResources()
        {
            // Setting Source loads the dictionary from this assembly's Themes/Generic.xaml, with
            // the assembly name read at run time, e.g. an assembly named X gives
            // "/X;component/Themes/Generic.xaml".
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(String.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute)
            };
        }

        #endregion

        #region properties

        public string StatuswordValueViewModel
        {
            get { return _statusword; }
            // Setters raise PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _statusword = value;
                OnPropertyChanged("StatuswordValueViewModel");
            }
        }

        public string Bit12ValueViewModel
        {
            get { return _bit12; }
            // The label and image are computed from this value and have no setters, so their
            // notifications are raised here too.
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
            get { return LabelStatuswordDriveFollowsCommandValue; }
        }

        public string Bit12ImageViewModel
        {
            get
            {
                // Only the exact string "1" selects the active LED; "0" and the initial empty
                // string both give the inactive one.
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
            get { return LabelStatuswordFollowingError; }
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
                // Also notifies ImageEnabled, which is computed from this flag.
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                OnPropertyChanged("ImageEnabled");
            }
        }

        public double ImageEnabled
        {
            // Yields 1.0 while controls are enabled and 0.5 otherwise; it has no backing field.
            get { return ControlsEnabled ? 1.0 : 0.5; }
        }

        #endregion

        #region lifecycle

        /// <summary>
        /// Connections are made only in Maximized mode; other modes go straight to base.Initialize.
        /// The order matters: the display connection must exist before the statusword's first
        /// update, or that update leaves ControlsEnabled false and every bit "0". The first failing
        /// step skips the remaining steps, including base.Initialize, and returns false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool functionResult = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                functionResult = InitModesOfOperationDisplayConnection();

                if (functionResult)
                {
                    functionResult = InitModesOfOperationConnection();
                }

                if (functionResult)
                {
                    functionResult = InitStatuswordConnection();
                }
            }

            if (functionResult)
            {
                functionResult = base.Initialize(source, mode);
            }

            return functionResult;
        }

        private bool InitStatuswordConnection()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

            bool functionResult = false;

            if (_connectionManager != null)
            {
                // The out connection is used only when ConnectParameter returned true.
                functionResult = _connectionManager.ConnectParameter(dcsCanOpenDrive.StatusWord.Index, dcsCanOpenDrive.StatusWord.SubIndex, out _statuswordConnection);
            }
            if (functionResult)
            {
                // Cache read mode and the Changed handler are set before the first
                // UpdateStatusword. A failed first read makes this method return false while the
                // connection stays open and subscribed.
                _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                _statuswordConnection.Changed += OnStatuswordChanged;

                functionResult = UpdateStatusword();
            }

            return functionResult;
        }

        private bool InitModesOfOperationDisplayConnection()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

            bool functionResult = false;

            if (_connectionManager != null)
            {
                functionResult = _connectionManager.ConnectParameter(dcsCanOpenDrive.ModesOfOperationDisplay.Index, dcsCanOpenDrive.ModesOfOperationDisplay.SubIndex, out _modesOfOperationDisplayConnection);
            }
            if (functionResult)
            {
                _modesOfOperationDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _modesOfOperationDisplayConnection.Changed += OnModesOfOperationDisplayChanged;

                // Seeds ControlsEnabled from the current display value; a failed read sets it
                // false and fails initialization.
                functionResult = UpdateModesOfOperationDisplay();
            }

            return functionResult;
        }

        private bool InitModesOfOperationConnection()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;

            bool functionResult = false;

            if (_connectionManager != null)
            {
                // Connected without a read mode, Changed handler or initial read; the field is
                // kept so Release can disconnect it.
                functionResult = _connectionManager.ConnectParameter(dcsCanOpenDrive.ModesOfOperation.Index, dcsCanOpenDrive.ModesOfOperation.SubIndex, out _modesOfOperationConnection);
            }

            return functionResult;
        }

        private bool UpdateStatusword()
        {
            bool functionResult = false;

            Int64 value = 0;
            string errorMessage = string.Empty;

            if (_statuswordConnection != null)
            {
                // On failure the shown values stay as they were and false goes back to the caller;
                // Initialize acts on it, while OnCommunicationStateChanged and
                // OnModesOfOperationDisplayChanged ignore it.
                functionResult = _statuswordConnection.GetValue(ref value, ref errorMessage);
                if (functionResult)
                {
                    UpdateStatusword(value);
                }
            }

            return functionResult;
        }

        private void UpdateStatusword(Int64 value)
        {
            // Refreshes ControlsEnabled first so the branch below uses the current mode. Its
            // result is ignored, and a null display connection leaves the previous flag in place.
            UpdateModesOfOperationDisplay();
            // X4 pads to at least four hex digits: 0x1A gives "0x001A", 0x9237 gives "0x9237", and
            // larger values print more digits.
            StatuswordValueViewModel = String.Format("0x{0:X4}", value);
            if (ControlsEnabled)
            {
                // The masks select bits 12, 13 and 15. Example 0x9237: 0x1000 is set giving "1",
                // 0x2000 is clear giving "0", and 0x8000 is set giving "1".
                Bit12ValueViewModel = (value & 0x1000) != 0 ? "1" : "0";
                Bit13ValueViewModel = (value & 0x2000) != 0 ? "1" : "0";
                Bit15ValueViewModel = (value & 0x8000) != 0 ? "1" : "0";
            }
            else
            {
                // While disabled every bit reads "0" whatever the statusword holds, so all LEDs
                // show inactive.
                Bit12ValueViewModel = "0";
                Bit13ValueViewModel = "0";
                Bit15ValueViewModel = "0";
            }
        }

        private bool UpdateModesOfOperationDisplay()
        {
            bool functionResult = false;

            Int64 value = 0;
            string errorMessage = string.Empty;

            if (_modesOfOperationDisplayConnection != null)
            {
                functionResult = _modesOfOperationDisplayConnection.GetValue(ref value, ref errorMessage);
                if (functionResult)
                {
                    // Enabled only when the display value is exactly 8; the int cast keeps the low
                    // 32 bits of the Int64 before the comparison.
                    ControlsEnabled = 8 == (int)value;
                }
                else
                {
                    ControlsEnabled = false;
                }
            }

            return functionResult;
        }

        /// <summary>
        /// base.Show must succeed before auto-update starts, with the statusword at high priority
        /// and the display at low. If the statusword start fails, the display start is skipped.
        /// Without connections, for example when not initialized in Maximized mode, Show returns
        /// false after base.Show has already run.
        /// </summary>
        public override bool Show()
        {
            bool functionResult = base.Show();
            if (functionResult)
            {
                functionResult = AutoUpdateStatusword(true);
            }
            if (functionResult)
            {
                functionResult = AutoUpdateModesOfOperationDisplay(true);
            }
            return functionResult;
        }

        public override bool Hide()
        {
            // Mirrors Show: if base.Hide fails, both auto-updates keep running, and a failed
            // statusword stop skips the display stop.
            bool functionResult = base.Hide();
            if (functionResult)
            {
                functionResult = AutoUpdateStatusword(false);
            }
            if (functionResult)
            {
                functionResult = AutoUpdateModesOfOperationDisplay(false);
            }
            return functionResult;
        }

        private bool AutoUpdateStatusword(bool start)
        {
            bool functionResult = false;

            if (_statuswordConnection != null)
            {
                functionResult = start
                    ? _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High)
                    : _statuswordConnection.StopAutoUpdate();
            }

            return functionResult;
        }

        private bool AutoUpdateModesOfOperationDisplay(bool start)
        {
            bool functionResult = false;

            if (_modesOfOperationDisplayConnection != null)
            {
                functionResult = start
                    ? _modesOfOperationDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low)
                    : _modesOfOperationDisplayConnection.StopAutoUpdate();
            }

            return functionResult;
        }

        #endregion

        #region events

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // Re-reads the statusword through its connection; before Initialize or after Release
            // the connection is null and nothing changes.
            UpdateStatusword();
        }

        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            Int64 value = 0;
            string errorMessage = string.Empty;

            // Takes the value from the event's parameter instead of re-reading the connection; a
            // null parameter or failed read leaves the display unchanged.
            if (args.Parameter != null && args.Parameter.GetValue(ref value, ref errorMessage))
            {
                UpdateStatusword(value);
            }
        }

        private void OnModesOfOperationDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // A mode change re-reads the statusword so the bits are recomputed, or cleared,
            // against the new ControlsEnabled.
            UpdateStatusword();
        }

        #endregion

        #region disposal

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Disconnects only in Maximized mode, matching where Initialize connects, and then
            // always calls base.Release.
            if (mode == UiElementInitializeMode.Maximized)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            // With no connection manager nothing is disconnected and the connection fields keep
            // their values.
            if (_connectionManager != null)
            {
                ReleaseStatuswordConnection();
                ReleaseModesOfOperationDisplayConnection();
                ReleaseModesOfOperationConnection();
            }
        }

        private void ReleaseStatuswordConnection()
        {
            if (_statuswordConnection != null)
            {
                _connectionManager.DisconnectParameter(_statuswordConnection);
                // Nulling the field makes a repeated release a no-op and makes the update and
                // auto-update helpers return false afterwards.
                _statuswordConnection = null;
            }
        }

        private void ReleaseModesOfOperationDisplayConnection()
        {
            if (_modesOfOperationDisplayConnection != null)
            {
                _connectionManager.DisconnectParameter(_modesOfOperationDisplayConnection);
                _modesOfOperationDisplayConnection = null;
            }
        }

        private void ReleaseModesOfOperationConnection()
        {
            if (_modesOfOperationConnection != null)
            {
                _connectionManager.DisconnectParameter(_modesOfOperationConnection);
                _modesOfOperationConnection = null;
            }
        }

        #endregion

        #region helpers

        private string LabelStatuswordPositionReferencedToHomePosition
        {
            get
            {
                // Returns null when the key is missing; a resource under the key that is not a
                // string makes the cast throw.
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordPositionReferencedToHomePosition))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordPositionReferencedToHomePosition];
                }
                return null;
            }
        }

        private string LabelStatuswordDriveFollowsCommandValue
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordDriveFollowsCommandValue))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordDriveFollowsCommandValue];
                }
                return null;
            }
        }

        private string LabelStatuswordFollowingError
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordFollowingError))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordFollowingError];
                }
                return null;
            }
        }

        #endregion
    }
}
