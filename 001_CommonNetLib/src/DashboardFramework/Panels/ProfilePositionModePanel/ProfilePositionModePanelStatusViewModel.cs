/*
 * Shows a drive's statusword as a hex string plus four single-bit indicators, each with a label
 * and an LED image, and greys those indicators out unless the mode-of-operation display reads 1.
 * Initialize in Maximized mode connects two parameters through the connection manager (mode
 * display first, then statusword), subscribes to their Changed events and reads both once. Show
 * starts their high-priority auto-update, Hide stops it, and Release disconnects them. Every
 * update path ends in UpdateStatusword(long), which first refreshes ControlsEnabled from the mode
 * display and then either decodes the bits or forces them to "0".
 */
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Common;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel
{
    public sealed class ProfilePositionModePanelStatusViewModel : UiElementViewModel
    {
        #region Fields

        private readonly AxisProxy _axisProxy;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Loaded once in the constructor and read only by the four label getters at the end of the
        /// class, which return null when a key is absent.
        /// </summary>
        private System.Windows.ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Set only by UpdateOperationModeDisplay; it decides whether UpdateStatusword(long)
        /// decodes real bits and drives the ImageEnabled opacity.
        /// </summary>
        private bool _controlsEnabled;

        /// <summary>
        /// Null until Initialize connects it in Maximized mode, and null again after Release; every
        /// method below checks for null before use.
        /// </summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;

        private ViewConnectedParameterProxy _statuswordConnection;

        /// <summary>
        /// Backing strings start empty so bound views get "" rather than null before the first
        /// read; after an update the bit fields hold only "1" or "0".
        /// </summary>
        private string _statusword = string.Empty;
        private string _bit10 = string.Empty;
        private string _bit12 = string.Empty;
        private string _bit13 = string.Empty;
        private string _bit15 = string.Empty;

        #endregion

        #region Constructor, Init
        /// <summary>
        /// Both arguments are stored unchecked; InitEvents dereferences axisProxy at once, so it
        /// must be non-null, while a null connectionManager only makes Initialize return false.
        /// </summary>
        public ProfilePositionModePanelStatusViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("ProfilePositionModePanelStatus")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // Subscribing here means communication changes arrive even before Initialize; until
            // the connections exist, UpdateStatusword returns false and changes nothing.
            InitEvents();
            InitResources();

            // Maximized is also the only mode in which Initialize and Release touch the parameter
            // connections.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        #endregion


        #region Properties

        private IAxisInfo AxisInfo
        {
            // Yields null without an axis proxy; both Init*Connection methods dereference the
            // result directly.
            get { return (_axisProxy != null) ? _axisProxy.AxisInfo : null; }
        }
        private void InitEvents()
        {
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }
        private void InitResources()
        {
            // Builds a relative pack URI from the running assembly's name, so an assembly named X
            // yields "/X;component/Themes/Generic.xaml"; the theme file must live in the assembly
            // that contains this class.
            _resourceDictionary = new System.Windows.ResourceDictionary()
            {
                Source = new System.Uri(string.Format("/{0};component/Themes/Generic.xaml", System.Reflection.Assembly.GetExecutingAssembly().GetName().Name), System.UriKind.RelativeOrAbsolute)
            };
        }

        #endregion

        #region View model properties

        public string StatuswordValueViewModel
        {
            get { return _statusword; }
            set
            {
                _statusword = value;
                OnPropertyChanged("StatuswordValueViewModel");
            }
        }

        /// <summary>
        /// The setter also notifies the label and image properties because the image getter derives
        /// from this value.
        /// </summary>
        public string Bit10ValueViewModel
        {
            get { return _bit10; }
            set
            {
                _bit10 = value;
                OnPropertyChanged(@"Bit10ValueViewModel");
                OnPropertyChanged(@"Bit10LabelViewModel");
                OnPropertyChanged(@"Bit10ImageViewModel");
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
                // Only the exact string "1" selects the active LED; "0", an empty string or
                // anything else shows the inactive one.
                if (Bit10ValueViewModel == @"1")
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                else
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public string Bit12ValueViewModel
        {
            get { return _bit12; }
            set
            {
                _bit12 = value;
                OnPropertyChanged(@"Bit12ValueViewModel");
                OnPropertyChanged(@"Bit12LabelViewModel");
                OnPropertyChanged(@"Bit12ImageViewModel");
            }
        }
        public string Bit12LabelViewModel
        {
            get { return LabelStatuswordSetpointAck; }
        }
        public string Bit12ImageViewModel
        {
            get
            {
                if (Bit12ValueViewModel == @"1")
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                else
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public string Bit13ValueViewModel
        {
            get { return _bit13; }
            set
            {
                _bit13 = value;
                OnPropertyChanged(@"Bit13ValueViewModel");
                OnPropertyChanged(@"Bit13LabelViewModel");
                OnPropertyChanged(@"Bit13ImageViewModel");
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
                if (Bit13ValueViewModel == @"1")
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                else
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        public string Bit15ValueViewModel
        {
            get { return _bit15; }
            set
            {
                _bit15 = value;
                OnPropertyChanged(@"Bit15ValueViewModel");
                OnPropertyChanged(@"Bit15LabelViewModel");
                OnPropertyChanged(@"Bit15ImageViewModel");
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
                if (Bit15ValueViewModel == @"1")
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_active.png";
                else
                    return @"pack://application:,,,/ResourcesNetLib;component/Resources/ico/led_inactive.png";
            }
        }

        /// <summary>
        /// ImageEnabled is raised too because its value is computed from this flag and has no
        /// setter of its own.
        /// </summary>
        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                OnPropertyChanged(@"ControlsEnabled");
                OnPropertyChanged(@"ImageEnabled");
            }
        }
        public double ImageEnabled
        {
            // Opacity for the indicators: 1.0 when enabled, 0.5 when disabled.
            get { return ControlsEnabled ? 1.0 : 0.5; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// The mode display is connected first so that the initial statusword read inside
        /// InitStatuswordConnection already sees a current ControlsEnabled. Any failure
        /// short-circuits the rest, including base.Initialize. Other modes skip the connections and
        /// go straight to the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                success = InitOperationModeDisplayConnection();
                if (success) success = InitStatuswordConnection();
            }
            if (success) success = base.Initialize(source, mode);

            return success;
        }

        #region Statusword connection
        private bool InitStatuswordConnection()
        {
            var dcs = AxisInfo.DcsCanOpenDrive;
            bool initOk = false;
        
            if (_connectionManager != null)
                initOk = _connectionManager.ConnectParameter(dcs.StatusWord.Index, dcs.StatusWord.SubIndex, out _statuswordConnection);

            if (initOk)
            {
                _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;
                _statuswordConnection.Changed += OnStatuswordChanged;
                // The handler keeps the view current from now on; this first read fills in the
                // value present at connect time, and its success becomes the method's result.
                initOk = UpdateStatusword();
            }
        
            return initOk;
        }
        #endregion
        #region Operation mode display connection
        private bool InitOperationModeDisplayConnection()
        {
            var dcs = AxisInfo.DcsCanOpenDrive;
            bool initOk = false;

            if (_connectionManager != null)
                initOk = _connectionManager.ConnectParameter(dcs.ModesOfOperationDisplay.Index, dcs.ModesOfOperationDisplay.SubIndex, out _operationModeDisplayConnection);

            if (initOk)
            {
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;
                _operationModeDisplayConnection.Changed += OnOperationModeDisplayChanged;
                initOk = UpdateOperationModeDisplay();
            }

            return initOk;
        }
        #endregion

        /// <summary>
        /// Reads the current value from the connection and passes it on only if the read succeeds.
        /// It returns false when unconnected or when the read fails, and then leaves the display
        /// unchanged.
        /// </summary>
        private bool UpdateStatusword()
        {
            bool success = false;
            long value = 0;
            string valueAsString = string.Empty;
            if (_statuswordConnection != null)
            {
                success = _statuswordConnection.GetValue<long>(ref value, ref valueAsString);
                if (success)
                    UpdateStatusword(value);
            }
            return success;
        }
        /// <summary>
        /// Worked example: value 0x8400 with ControlsEnabled true gives "0x8400" and bits 10 and 15
        /// at "1", bits 12 and 13 at "0"; with ControlsEnabled false the hex text is the same but
        /// all four bits show "0".
        /// </summary>
        private void UpdateStatusword(long value)
        {
            // ControlsEnabled is refreshed before the branch below so that it reflects the current
            // mode; the read's result is ignored.
            UpdateOperationModeDisplay();

            // X4 pads to at least four hex digits, so 0x25 becomes "0x0025".
            StatuswordValueViewModel = string.Format("0x{0:X4}", value);
            if (ControlsEnabled)
            {
                // Each mask isolates a single bit: 0x0400 is bit 10, 0x1000 bit 12, 0x2000 bit 13
                // and 0x8000 bit 15.
                Bit10ValueViewModel = ((value & 0x0400) != 0) ? "1" : "0";
                Bit12ValueViewModel = ((value & 0x1000) != 0) ? "1" : "0";
                Bit13ValueViewModel = ((value & 0x2000) != 0) ? "1" : "0";
                Bit15ValueViewModel = ((value & 0x8000) != 0) ? "1" : "0";
            }
            else
            {
                // While disabled, the raw hex value is still shown but every LED is forced to
                // inactive.
                Bit10ValueViewModel = "0";
                Bit12ValueViewModel = "0";
                Bit13ValueViewModel = "0";
                Bit15ValueViewModel = "0";
            }
        }
        /// <summary>
        /// A mode value of 1 enables the controls; any other value or a failed read disables them.
        /// Without a connection, ControlsEnabled is left as it was and the method returns false.
        /// </summary>
        private bool UpdateOperationModeDisplay()
        {
            bool success = false;
            long value = 0;
            string valueAsString = string.Empty;
            if (_operationModeDisplayConnection != null)
            {
                success = _operationModeDisplayConnection.GetValue<long>(ref value, ref valueAsString);
                if (success)
                    ControlsEnabled = (1 == (int)value);
                else
                    ControlsEnabled = false;
            }
            return success;
        }
        /// <summary>
        /// The base Show must succeed first, then statusword auto-update, then mode display; a
        /// failing step skips the later ones. Without connections, for example after a
        /// non-Maximized Initialize, this returns false.
        /// </summary>
        public override bool Show()
        {
            bool isShown = base.Show();
            if (isShown)
                isShown = AutoUpdateStatusword(true);
            if (isShown)
                isShown = AutoUpdateOperationModeDisplay(true);
            return isShown;
        }
        /// <summary>
        /// Mirrors Show: the base Hide runs first, then each auto-update is stopped, with the same
        /// short-circuit on failure.
        /// </summary>
        public override bool Hide()
        {
            bool isHidden = base.Hide();
            if (isHidden)
                isHidden = AutoUpdateStatusword(false);
            if (isHidden)
                isHidden = AutoUpdateOperationModeDisplay(false);
            return isHidden;
        }
        /// <summary>
        /// Passing true starts high-priority auto-update and false stops it; the method returns
        /// false when there is no connection.
        /// </summary>
        private bool AutoUpdateStatusword(bool start)
        {
            bool successful = false;
            if (_statuswordConnection != null)
                successful = start ? _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) : _statuswordConnection.StopAutoUpdate();
            return successful;
        }
        private bool AutoUpdateOperationModeDisplay(bool start)
        {
            bool successful = false;
            if (_operationModeDisplayConnection != null)
                successful = start ? _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.High) : _operationModeDisplayConnection.StopAutoUpdate();
            return successful;
        }
        #endregion

        #region Event handler
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // Update Statusbits with every State Change!
            // Especially the controlEnabled Status need a Repaint
            UpdateStatusword();
        }

        /// <summary>
        /// Uses the value carried by the event rather than re-reading the connection; nothing
        /// changes if the parameter is null or its read fails.
        /// </summary>
        private void OnStatuswordChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            long value = 0;
            string valueAsString = string.Empty;
            if ((args.Parameter != null) && args.Parameter.GetValue<long>(ref value, ref valueAsString))
                UpdateStatusword(value);
        }
        /// <summary>
        /// A mode change re-runs the full statusword update so the bits are decoded again against
        /// the new ControlsEnabled.
        /// </summary>
        private void OnOperationModeDisplayChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateStatusword();
        }
        #endregion

        #region Deinitializing
        /// <summary>
        /// Disconnects only for Maximized, matching the only mode in which Initialize connected;
        /// the base result is returned in every case.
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
            // Without a manager nothing could have been connected, so both connection fields are
            // already null.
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
                // Clearing the field turns later updates, Show and Hide into no-ops that return
                // false, and lets a repeated Release pass harmlessly.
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

        /// <summary>
        /// Each label getter returns the theme string for its key, or null when the loaded
        /// dictionary lacks that key; the cast requires the entry to be a string.
        /// </summary>
        private string LabelStatuswordTargetReached
        {
            get
            {
                return _resourceDictionary.Contains(Themes.ResourceKeys.LabelStatuswordTargetReached) ? (string)_resourceDictionary[Themes.ResourceKeys.LabelStatuswordTargetReached] : null;
            }
        }
        private string LabelStatuswordSetpointAck
        {
            get
            {
                return _resourceDictionary.Contains(Themes.ResourceKeys.LabelStatuswordSetpointAck) ? (string)_resourceDictionary[Themes.ResourceKeys.LabelStatuswordSetpointAck] : null;
            }
        }
        private string LabelStatuswordFollowingError
        {
            get
            {
                return _resourceDictionary.Contains(Themes.ResourceKeys.LabelStatuswordFollowingError) ? (string)_resourceDictionary[Themes.ResourceKeys.LabelStatuswordFollowingError] : null;
            }
        }
        private string LabelStatuswordPositionReferencedToHomePosition
        {
            get
            {
                return _resourceDictionary.Contains(Themes.ResourceKeys.LabelStatuswordPositionReferencedToHomePosition) ? (string)_resourceDictionary[Themes.ResourceKeys.LabelStatuswordPositionReferencedToHomePosition] : null;
            }
        }
    }
}
