/*
 * Shows a drive's status word as a hex string plus two LED flags for bits 12 and 15. The flags
 * show real bit values only while the drive's displayed mode of operation reads 10. In maximized
 * mode, Initialize connects three parameters through the connection manager in a fixed order: the
 * mode display, then the mode of operation, then the status word. The mode of operation is read
 * once, and its enum range decides whether the bit 15 row is visible. Show and Hide start and stop
 * cyclic updates of the status word and mode display, and Release disconnects all three. Every
 * status word refresh first rereads the mode display, so ControlsEnabled is current before the
 * bits are evaluated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Themes;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel
{
    public sealed class CyclicSyncTorqueModePanelStatusViewModel : UiElementViewModel
    {
        #region Constructors

        /// <summary>
        /// The axis proxy is dereferenced right away by InitEvents, so a null axisProxy throws
        /// here. A null connection manager is accepted, but it makes every connect step in
        /// Initialize return false.
        /// </summary>
        public CyclicSyncTorqueModePanelStatusViewModel(AxisProxy axisProxy,
            ParameterViewConnectionManagerProxy connectionManager)
            : base("CyclicSyncTorqueModePanelStatus")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            InitEvents();
            InitResources();

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null-safe only for the proxy itself: the Init methods dereference
        /// AxisInfo.DcsCanOpenDrive directly, so Initialize in maximized mode needs a non-null axis
        /// info.
        /// </summary>
        private IAxisInfo AxisInfo
        {
            get
            {
                return _axisProxy == null ? null : _axisProxy.AxisInfo;
            }
        }        

        #endregion

        #region init, release methods

        private void InitEvents()
        {
            // Any communication state change rereads the status word through its connection;
            // before Initialize or after Release that connection is null and nothing changes.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }

        private void InitResources()
        {
            var appAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            AssemblyName appAssemblyName = appAssembly.GetName();

            // A component path relative to the executing assembly, e.g. an assembly named Foo
            // gives "/Foo;component/Themes/Generic.xaml".
            string source = "/" + appAssemblyName.Name + ";component/Themes/Generic.xaml";

            // Loaded once here; the two label getters below look up their text in this dictionary
            // on every read.
            _resourceDictionary = new ResourceDictionary() { Source = new Uri(source, UriKind.RelativeOrAbsolute) };
        }

        #endregion

        #region ViewModel Properties

        /// <summary>
        /// Set only by UpdateStatusword(long), as "0x" followed by at least four uppercase hex
        /// digits.
        /// </summary>
        public string StatuswordValueViewModel
        {
            get
            {
                return _statusword;
            }
            set
            {
                _statusword = value;

                OnPropertyChanged("StatuswordValueViewModel");
            }
        }
        public string Bit12ValueViewModel
        {
            get
            {
                return _bit12;
            }
            set
            {
                _bit12 = value;

                // The label and image properties are derived from this value, so their bindings
                // are notified too.
                OnPropertyChanged("Bit12ValueViewModel");
                OnPropertyChanged("Bit12LabelViewModel");
                OnPropertyChanged("Bit12ImageViewModel");
            }
        }
        public string Bit12LabelViewModel
        {
            get
            {
                return LabelStatuswordDriveFollowsCommandValue;
            }
        }
        public string Bit12ImageViewModel
        {
            get
            {
                // Compares against the string "1"; the initial empty string or "0" both select the
                // inactive LED.
                if (Bit12ValueViewModel == "1")
                {
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                }
                else
                {
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
                }
            }
        }
        public string Bit15ValueViewModel
        {
            get
            {
                return _bit15;
            }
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
            get
            {
                return LabelStatuswordPositionReferencedToHomePosition;
            }
        }
        public string Bit15ImageViewModel
        {
            get
            {
                if (Bit15ValueViewModel == "1")
                {
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                }
                else
                {
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
                }
            }
        }
        /// <summary>
        /// Recomputed from the mode display on every status word refresh; ImageEnabled is notified
        /// with it because it is derived from this flag.
        /// </summary>
        public bool ControlsEnabled
        {
            get
            {
                return _controlsEnabled;
            }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged("ControlsEnabled");
                OnPropertyChanged("ImageEnabled");
            }
        }
        /// <summary>
        /// 1.0 while ControlsEnabled is true, otherwise 0.5.
        /// </summary>
        public double ImageEnabled
        {
            get
            {
                if (ControlsEnabled)
                {
                    return 1.0;
                }
                else
                {
                    return 0.5;
                }
            }
        }
        /// <summary>
        /// Set only by UpdateIsPositionReferencedToHomePositionVisible during Initialize; no later
        /// event changes it.
        /// </summary>
        public bool IsPositionReferencedToHomePositionVisible
        {
            get
            {
                return _isPositionReferencedToHomePositionVisible;
            }
            set
            {
                _isPositionReferencedToHomePositionVisible = value;
                OnPropertyChanged("IsPositionReferencedToHomePositionVisible");
            }
        }

        #endregion

        #region Connection and Initialization

        /// <summary>
        /// Non-maximized modes skip all connecting and go straight to the base. In maximized mode,
        /// each step runs only if the previous one succeeded. A failure anywhere skips
        /// base.Initialize and returns false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool ret = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                // The mode display is connected first because the status word's initial read calls
                // UpdateModesOfOperationDisplay. Without that connection, ControlsEnabled would
                // stay false and both bits would read "0".
                ret = InitModesOfOperationDisplayConnection();
                if (ret)
                {
                    ret = InitModesOfOperationConnection();
                }
                if (ret)
                {
                    ret = InitStatuswordConnection();
                }
            }

            if (ret)
            {
                ret = base.Initialize(source, mode);
            }

            return ret;
        }
       
        private bool InitStatuswordConnection()
        {
            DcsCanOpenDrive driveInfo = AxisInfo.DcsCanOpenDrive;

            bool ret = false;

            if (_connectionManager != null)
            {
                // The index and subindex come from the drive description; on success the out field
                // holds the live connection used by all later reads.
                ret = _connectionManager.ConnectParameter(driveInfo.StatusWord.Index, driveInfo.StatusWord.SubIndex, out _statuswordConnection);
            }

            if (ret == true)
            {
                _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                _statuswordConnection.Changed += OnStatuswordChanged;

                // The initial read fills the view before any Changed event arrives; if this read
                // fails, Initialize fails as a whole.
                ret = UpdateStatusword();
            }

            return ret;
        }
        private bool InitModesOfOperationDisplayConnection()
        {
            DcsCanOpenDrive driveInfo = AxisInfo.DcsCanOpenDrive;

            bool ret = false;

            if (_connectionManager != null)
            {
                ret = _connectionManager.ConnectParameter(driveInfo.ModesOfOperationDisplay.Index, driveInfo.ModesOfOperationDisplay.SubIndex,
                   out _modesOfOperationDisplayConnection);
            }

            if (ret == true)
            {
                _modesOfOperationDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _modesOfOperationDisplayConnection.Changed += OnModesOfOperationDisplayChanged;

                ret = UpdateModesOfOperationDisplay();
            }

            return ret;
        }
        private bool InitModesOfOperationConnection()
        {
            DcsCanOpenDrive driveInfo = AxisInfo.DcsCanOpenDrive;

            bool ret = false;

            if (_connectionManager != null)
            {
                ret = _connectionManager.ConnectParameter(driveInfo.ModesOfOperation.Index, driveInfo.ModesOfOperation.SubIndex,
                   out _modesOfOperationConnection);
            }

            // This connection is neither subscribed nor auto-updated; it is used only here, to
            // read its enum range once.
            if (ret == true)
            {
                UpdateIsPositionReferencedToHomePositionVisible();
            }

            return ret;
        } 

        private bool UpdateStatusword()
        {
            bool ret = false;

            long value = 0;
            string unit = string.Empty;

            if (_statuswordConnection != null)
            {
                // The unit is read but not used. On a failed read nothing is updated and false is
                // returned.
                ret = _statuswordConnection.GetValue(ref value, ref unit);
                if (ret == true)
                {
                    UpdateStatusword(value);
                }
            }

            return ret;
        }

        private void UpdateStatusword(long value)
        {
            // Refreshes ControlsEnabled before the bits are evaluated; the return value is
            // ignored. A failed mode read therefore forces both bits to "0" in this same call.
            UpdateModesOfOperationDisplay();

            // Example: 0x1237 gives "0x1237" and 0x37 gives "0x0037".
            StatuswordValueViewModel = string.Format("0x{0:X4}", value);

            if (ControlsEnabled)
            {
                // Example: 0x1237 has mask 0x1000 set and mask 0x8000 clear, so bit 12 shows "1"
                // and bit 15 shows "0".
                Bit12ValueViewModel = (value & 0x1000) != 0 ? "1" : "0";
                Bit15ValueViewModel = (value & 0x8000) != 0 ? "1" : "0";
            }
            else
            {
                Bit12ValueViewModel = "0";
                Bit15ValueViewModel = "0";
            }
        }

        private bool UpdateModesOfOperationDisplay()
        {
            bool ret = false;

            long value = 0;
            string unit = string.Empty;

            if (_modesOfOperationDisplayConnection != null)
            {
                ret = _modesOfOperationDisplayConnection.GetValue(ref value, ref unit);
                if (ret == true)
                {
                    // Example: a read of 10 enables the controls and 9 disables them; if the
                    // connection is null, ControlsEnabled keeps its previous value.
                    ControlsEnabled = ((int)value == 10);
                }
                else
                {
                    ControlsEnabled = false;
                }
            }

            return ret;
        }

        private void UpdateIsPositionReferencedToHomePositionVisible()
        {
            List<long> enums = new List<long>();
            // Reset first, so a null connection or a range without 6 leaves the row hidden.
            IsPositionReferencedToHomePositionVisible = false;

            if (_modesOfOperationConnection != null)
            {
                _modesOfOperationConnection.GetEnumRange(ref enums);

                foreach (long value in enums)
                {
                    if (value == 6) //Homing mode
                    {
                        IsPositionReferencedToHomePositionVisible = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The base must succeed first. The status word is then polled at high priority and the
        /// mode display at low priority; if the status word connection is missing, the mode display
        /// update is not started either.
        /// </summary>
        public override bool Show()
        {
            bool ret = base.Show();

            if (ret == true)
            {
                ret = AutoUpdateStatusword(true);
            }
            if (ret == true)
            {
                ret = AutoUpdateModesOfOperationDisplay(true);
            }

            return ret;
        }
        /// <summary>
        /// Mirrors Show: both auto-updates are stopped only after base.Hide succeeds, and a failed
        /// status word stop skips stopping the mode display.
        /// </summary>
        public override bool Hide()
        {
            bool ret = base.Hide();

            if (ret == true)
            {
                ret = AutoUpdateStatusword(false);
            }
            if (ret == true)
            {
                ret = AutoUpdateModesOfOperationDisplay(false);
            }

            return ret;
        }

        private bool AutoUpdateStatusword(bool start)
        {
            bool ret = false;

            if (_statuswordConnection != null)
            {
                ret = start ? _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) : _statuswordConnection.StopAutoUpdate();
            }

            return ret;
        }

        private bool AutoUpdateModesOfOperationDisplay(bool start)
        {
            bool ret = false;

            if (_modesOfOperationDisplayConnection != null)
            {
                ret = start ? _modesOfOperationDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _modesOfOperationDisplayConnection.StopAutoUpdate();
            }

            return ret;
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateStatusword();
        }

        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            long val = 0;
            string unit = string.Empty;

            // Reads the value from the event's parameter rather than through the connection. A
            // null parameter or a failed read leaves the view unchanged.
            if (args.Parameter != null && args.Parameter.GetValue(ref val, ref unit))
            {
                UpdateStatusword(val);
            }
        }

        private void OnModesOfOperationDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // A mode change triggers a full status word refresh, so the bits are re-evaluated
            // under the new ControlsEnabled value.
            UpdateStatusword();
        }

        /// <summary>
        /// Connections are torn down only for maximized mode, matching where Initialize created
        /// them, and before the base release runs.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            // With no connection manager, nothing is disconnected and the connection fields keep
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
                // Nulling the field makes later update and auto-update calls return false instead
                // of using a disconnected proxy.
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

        #region Ui-Text Getters
        private string LabelStatuswordDriveFollowsCommandValue
        {
            get
            {
                // Returns null when the key is absent; a non-string value under the key would make
                // the cast throw.
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordDriveFollowsCommandValue))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelStatuswordDriveFollowsCommandValue];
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


        #region Variable declaration

        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        private ResourceDictionary _resourceDictionary;

        private bool _controlsEnabled;
        private bool _isPositionReferencedToHomePositionVisible;

        /// <summary>
        /// Null until the matching Init method connects it, and again after Release.
        /// </summary>
        private ViewConnectedParameterProxy _modesOfOperationConnection;
        private ViewConnectedParameterProxy _modesOfOperationDisplayConnection;
        private ViewConnectedParameterProxy _statuswordConnection;

        /// <summary>
        /// Start empty so the image getters show the inactive LED before the first read.
        /// </summary>
        private string _statusword = string.Empty;
        private string _bit12 = string.Empty;
        private string _bit15 = string.Empty;

        #endregion
    }
}
