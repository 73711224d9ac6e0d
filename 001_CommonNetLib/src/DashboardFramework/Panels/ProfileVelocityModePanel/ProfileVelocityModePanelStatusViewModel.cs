namespace CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using CommonNetLib.CommunicationModel.Definitions;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Panels.BaseClasses;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Axis.Definitions;
    using CommonNetLib.ManagedProxy.Axis.Interfaces;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
    using CommonNetLib.ManagedProxy.StatusManager.Events;
    using CommonNetLib.Themes;
    /// <summary>
    /// This class is the controller for the ProfileVelocityModePanel status
    /// </summary>
    public sealed class ProfileVelocityModePanelStatusViewModel : UiElementViewModel
    {
        //--------------------------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------------------------
        /// <summary>Axis proxy object</summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>Connection manager object</summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>Used to access assembly Resources</summary>
        private ResourceDictionary _resourceDictionary;

        /// <summary>Indicates whether the controls are enabled</summary>
        private bool _controlsEnabled;

        /// <summary>Visibility of isPositionReferencedToHomePosition</summary>
        private bool _isPositionReferencedToHomePositionVisible;

        /// <summary>Access <c>Modes of Operation Display</c> parameter in Object Dictionary</summary>
        private ViewConnectedParameterProxy _operationModeDisplayConnection;

        /// <summary>Access <c>Statusword</c> parameter in Object Dictionary</summary>
        private ViewConnectedParameterProxy _statuswordConnection;

        /// <summary>Access <c>Modes of Operation</c> parameter in Object Dictionary</summary>
        private ViewConnectedParameterProxy _modesOfOperationConnection;

        /// <summary>Statusword Value for userControl</summary>
        private string _statusword = string.Empty;

        /// <summary>Bit10Value for userControl</summary>
        private string _bit10 = string.Empty;

        /// <summary>Bit12Value for userControl</summary>
        private string _bit12 = string.Empty;

        /// <summary>Bit15Value for userControl</summary>
        private string _bit15 = string.Empty;

        //--------------------------------------------------------------------------------------------
        // Constructors / Destructor
        //--------------------------------------------------------------------------------------------
        /// <summary>
        /// ProfileVelocityModePanelStatusViewModel constructor
        /// </summary>
        /// <param name="axisProxy">Axis proxy instance</param>
        /// <param name="connectionManager">Connection manager of parameter view</param>
        public ProfileVelocityModePanelStatusViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
            : base("ProfileVelocityModePanelStatus")
        {
            // The proxy must not be null, because InitEvents subscribes to it right away; the
            // AxisInfo property guards against null, but this constructor does not.
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;

            // Init
            InitEvents();
            // The resource dictionary must be loaded before any label getter runs, since the Label
            // properties dereference it without a null check.
            InitResources();
            // Initialize is not called here; the parameter connections exist only after the
            // framework calls Initialize in Maximized mode, so the properties read as empty
            // strings until then.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
        }

        //--------------------------------------------------------------------------------------------
        // Properties
        //--------------------------------------------------------------------------------------------    
        /// <summary>View model for StatuswordValue</summary>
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

        /// <summary>View model for Bit10Value</summary>
        public string Bit10ValueViewModel
        {
            get
            {
                return _bit10;
            }

            set
            {
                _bit10 = value;
                OnPropertyChanged("Bit10ValueViewModel");
                // The label and image are derived from this value, so both are raised here to make
                // the bindings re-read them.
                OnPropertyChanged("Bit10LabelViewModel");
                OnPropertyChanged("Bit10ImageViewModel");
            }
        }

        /// <summary>View model for Bit10Label</summary>
        public string Bit10LabelViewModel
        {
            get
            {
                return this.LabelStatuswordTargetReached;
            }
        }

        /// <summary>View model for Bit10Image</summary>
        public string Bit10ImageViewModel
        {
            get
            {
                // Lights are packaged images in ResourcesNetLib; only the exact string "1" selects
                // the active LED, so empty or "0" both show inactive.
                var imagePath = "pack://application:,,,/ResourcesNetLib;component/Resources/ico/";
                if (this.Bit10ValueViewModel == "1")
                {
                    imagePath += "led_active.png";
                }
                else
                {
                    imagePath += "led_inactive.png";
                }
                return imagePath;
            }
        }

        /// <summary>View model for Bit12Value</summary>
        public string Bit12ValueViewModel
        {
            get
            {
                return _bit12;
            }

            set
            {
                _bit12 = value;
                OnPropertyChanged("Bit12ValueViewModel");
                OnPropertyChanged("Bit12LabelViewModel");
                OnPropertyChanged("Bit12ImageViewModel");
            }
        }

        /// <summary>View model for Bit12Label</summary>
        public string Bit12LabelViewModel
        {
            get
            {
                return this.LabelStatuswordSpeed;
            }
        }

        /// <summary>View model for Bit12Image</summary>
        public string Bit12ImageViewModel
        {
            get
            {
                var imagePath = "pack://application:,,,/ResourcesNetLib;component/Resources/ico/";
                if (this.Bit12ValueViewModel == "1")
                {
                    imagePath += "led_active.png";
                }
                else
                {
                    imagePath += "led_inactive.png";
                }
                return imagePath;
            }
        }

        /// <summary>View model for Bit15Value</summary>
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

        /// <summary>View model for Bit15Label</summary>
        public string Bit15LabelViewModel
        {
            get
            {
                return this.LabelStatuswordPositionReferencedToHomePosition;
            }
        }

        /// <summary>View model for Bit15Image</summary>
        public string Bit15ImageViewModel
        {
            get
            {
                var imagePath = "pack://application:,,,/ResourcesNetLib;component/Resources/ico/";
                if (this.Bit15ValueViewModel == "1")
                {
                    imagePath += "led_active.png";
                }
                else
                {
                    imagePath += "led_inactive.png";
                }
                return imagePath;
            }
        }

        /// <summary>Determines whether items are enabled or disabled</summary>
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
                // ImageEnabled is derived from ControlsEnabled, so its change must be raised along
                // with it.
                OnPropertyChanged("ImageEnabled");
            }
        }

        /// <summary>If basic enabled = 1 -> Images -> Enabled</summary>
        public double ImageEnabled
        {
            get
            {
                // Outside profile velocity mode the images render at half opacity, 0.5, rather
                // than being hidden.
                if (this.ControlsEnabled)
                {
                    return 1.0;
                }
                else
                {
                    return 0.5;
                }
            }
        }

        /// <summary>Visibility of isPositionReferencedToHomePosition</summary>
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

        //--------------------------------------------------------------------------------------------
        // Private Properties
        //--------------------------------------------------------------------------------------------
        /// <summary>Axis information interface instance</summary>
        private IAxisInfo AxisInfo
        {
            get { return _axisProxy?.AxisInfo; }
        }

        //--------------------------------------------------------------------------------------------
        // Private Methods: Initialization
        //--------------------------------------------------------------------------------------------
        /// <summary>Init events</summary>
        private void InitEvents()
        {
            _axisProxy.CommunicationStateChanged += new EventHandler<CommunicationStatusChangedEventArgs>(OnCommunicationStateChanged);
        }

        /// <summary>
        /// Init resources of this elements
        /// </summary>
        private void InitResources()
        {
            // Load resources for images
            var assembly = Assembly.GetExecutingAssembly();
            // The dictionary is loaded from this assembly's own Generic.xaml, so the label keys
            // must exist in that file.
            var resourceDictionaryLocation = "/" + assembly.GetName().Name + ";component/Themes/Generic.xaml";
            _resourceDictionary = new ResourceDictionary() { Source = new Uri(resourceDictionaryLocation, UriKind.RelativeOrAbsolute) };
        }

        //--------------------------------------------------------------------------------------------
        // Public Methods: Initialization
        //--------------------------------------------------------------------------------------------
        /// <summary>
        /// Initializes this viewmodel.
        /// </summary>
        /// <param name="source">A source instance from which the initialization should be performed. 
        /// If null all UiElement that needed an initialization will be initialized.</param>
        /// <param name="mode">Initialize mode of the UiElements to be initialized</param>
        /// <returns>true if initialization succeeded</returns>
        public override bool Initialize(Object source, UiElementInitializeMode mode)
        {
            var result = true;

            if (UiElementInitializeMode.Maximized == mode)
            {
                // The order matters: the mode display must connect first so that UpdateStatusword,
                // called inside InitStatuswordConnection, can already decide whether the lights
                // are enabled.
                result = InitOperationModeDisplayConnection();

                if (result)
                {
                    result = InitModesOfOperationConnection();
                }

                if (result)
                {
                    result = InitStatuswordConnection();
                }
            }

            // The base initialization runs only when every connection succeeded; an early failure
            // skips the remaining connections and the base call.
            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        /// <summary>
        /// Initialize the statusword connection
        /// </summary>
        /// <returns>True if no error occurred</returns>
        private bool InitStatuswordConnection()
        {
            // Connect Parameters
            var dcsModel = AxisInfo.DcsCanOpenDrive;
            var result = false;
            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(dcsModel.StatusWord.Index,
                                                             dcsModel.StatusWord.SubIndex,
                                                             out _statuswordConnection);
            }

            if (result)
            {
                // Setup parameter for ReadAccess
                _statuswordConnection.ReadAccessMode = ReadAccessMode.Cache;

                // The view must observe changes
                _statuswordConnection.Changed += new EventHandler<Common.GenericEventArgs<IParameterModel>>(OnStatuswordChanged);

                // Initial Setup
                result = UpdateStatusword();
            }
            return result;
        }

        /// <summary>
        /// Initialize the operation mode display connection
        /// </summary>
        /// <returns>True if no error occurred</returns>
        private bool InitOperationModeDisplayConnection()
        {
            // Connect Parameters
            var dcsModel = AxisInfo.DcsCanOpenDrive;
            var result = false;
            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(dcsModel.ModesOfOperationDisplay.Index,
                                                             dcsModel.ModesOfOperationDisplay.SubIndex,
                                                             out _operationModeDisplayConnection);
            }

            if (result)
            {
                // Setup parameter for ReadAccess
                _operationModeDisplayConnection.ReadAccessMode = ReadAccessMode.Cache;

                // The view must observe changes
                _operationModeDisplayConnection.Changed += new EventHandler<Common.GenericEventArgs<IParameterModel>>(OnOperationModeDisplayChanged);

                // Initial Setup
                result = UpdateOperationModeDisplay();
            }
            return result;
        }

        /// <summary>
        /// Initialize the modes of operation connection
        /// </summary>
        /// <returns>True if no error occurred</returns>
        private bool InitModesOfOperationConnection()
        {
            // Connect Parameters
            var dcsModel = AxisInfo.DcsCanOpenDrive;
            var result = false;
            if (_connectionManager != null)
            {
                result = _connectionManager.ConnectParameter(dcsModel.ModesOfOperation.Index,
                                                             dcsModel.ModesOfOperation.SubIndex,
                                                             out _modesOfOperationConnection);
            }

            if (result)
            {
                // The mode list is read only once, at connect time; the connection is not
                // subscribed to changes and is not auto-updated.
                UpdateIsPositionReferencedToHomePositionVisible();
            }

            return result;
        }

        //--------------------------------------------------------------------------------------------
        // Private Methods
        //--------------------------------------------------------------------------------------------
        /// <summary>
        /// Update statusword
        /// </summary>
        /// <returns>True if successfully updated, otherwise false</returns>
        private bool UpdateStatusword()
        {
            var result = false;
            Int64 value = 0;
            string symbolicValue = string.Empty;

            if (_statuswordConnection != null)
            {
                result = _statuswordConnection.GetValue(ref value, ref symbolicValue);
                if (result)
                {
                    UpdateStatusword(value);
                }
            }

            return result;
        }

        /// <summary>
        /// Updates statusword
        /// </summary>
        /// <param name="value">Axis status value</param>
        private void UpdateStatusword(Int64 value)
        {
            // The operation mode is re-read first so that ControlsEnabled is current before it
            // decides whether the bits are shown or forced to "0".
            UpdateOperationModeDisplay();

            // The word is always formatted as at least four hex digits, for example 1024 becomes
            // "0x0400"; larger values simply widen the text.
            this.StatuswordValueViewModel = String.Format("0x{0:X4}", value);
            // Outside profile velocity mode all three lights are forced off, even when the drive
            // sets those bits, so the lights reflect only this mode.
            if (this.ControlsEnabled)
            {
                // Bit 10 drives the target reached light: a word of 0x0400 gives "1", and 0x0000
                // gives "0".
                Bit10ValueViewModel = ((value & (1 << 10)) != 0) ? "1" : "0";
                // Bit 12 drives the speed light; for example 0x1000 lights it.
                Bit12ValueViewModel = ((value & (1 << 12)) != 0) ? "1" : "0";
                // Bit 15 drives the homed light; for example 0x8000 lights it, independent of
                // whether that light is visible.
                Bit15ValueViewModel = ((value & (1 << 15)) != 0) ? "1" : "0";
            }
            else
            {
                Bit10ValueViewModel = "0";
                Bit12ValueViewModel = "0";
                Bit15ValueViewModel = "0";
            }
        }

        /// <summary>
        /// Update operation mode display
        /// </summary>
        /// <returns>True if successfully updated, otherwise false</returns>
        private bool UpdateOperationModeDisplay()
        {
            var result = false;
            Int64 value = 0;
            string symbolicValue = string.Empty;

            // When there is no connection (not initialized or already released), ControlsEnabled
            // keeps its last value and false is returned.
            if (_operationModeDisplayConnection != null)
            {
                result = _operationModeDisplayConnection.GetValue(ref value, ref symbolicValue);
                if (result)
                {
                    // Check, Profile Velocity Mode (= 3)
                    this.ControlsEnabled = ((int)value == 3);
                }
                else
                {
                    // A failed read disables the controls, so stale bits cannot keep the lights
                    // on.
                    this.ControlsEnabled = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Update visibility of isPositionReferencedToHomePosition
        /// </summary>
        private void UpdateIsPositionReferencedToHomePositionVisible()
        {
            // Is homing mode supported?
            var enumValues = new List<Int64>();
            // The light stays hidden unless the drive lists homing among its supported modes; an
            // empty or unread enum range keeps it hidden.
            this.IsPositionReferencedToHomePositionVisible = false;

            if (_modesOfOperationConnection != null)
            {
                // The return value of GetEnumRange is ignored; whatever list it yields is scanned
                // as is.
                _modesOfOperationConnection.GetEnumRange(ref enumValues);

                foreach (var item in enumValues)
                {
                    if (item == (Int64)Cia402OperationMode.HomingMode)
                    {
                        this.IsPositionReferencedToHomePositionVisible = true;
                        break;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // Public Methods
        //--------------------------------------------------------------------------------------------
        /// <summary>
        /// Show
        /// </summary>
        /// <returns>True if no error occurred</returns>
        public override bool Show()
        {
            var result = base.Show();

            if (result)
            {
                // The status word polls at high priority and the mode display at low priority,
                // because the lights track the status word and the mode changes rarely.
                result = AutoUpdateStatusword(true);
            }

            if (result)
            {
                // If the status word fails to start, the mode display is never started; Show
                // returns false with the base already shown.
                result = AutoUpdateOperationModeDisplay(true);
            }

            return result;
        }

        /// <summary>
        /// Hide
        /// </summary>
        /// <returns>True if no error occurred</returns>
        public override bool Hide()
        {
            var result = base.Hide();

            if (result)
            {
                // Stopping follows the same short-circuit as Show, so a failed stop of the status
                // word leaves the mode display polling.
                result = AutoUpdateStatusword(false);
            }

            if (result)
            {
                result = AutoUpdateOperationModeDisplay(false);
            }

            return result;
        }

        /// <summary>
        /// Auto update of statusword
        /// </summary>
        /// <param name="start">Start or stop auto update</param>
        /// <returns>True if successfully updated, otherwise false</returns>
        private bool AutoUpdateStatusword(bool start)
        {
            var result = false;

            // Start auto update
            if (_statuswordConnection != null)
            {
                if (start)
                {
                    result = _statuswordConnection.StartAutoUpdate(ViewConnectedParameterPriority.High);
                }
                else
                {
                    result = _statuswordConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Auto update of operation mode display
        /// </summary>
        /// <param name="start">Start or stop auto update</param>
        /// <returns>True if successfully updated, otherwise false</returns>
        private bool AutoUpdateOperationModeDisplay(bool start)
        {
            var result = false;

            // Start auto update
            if (_operationModeDisplayConnection != null)
            {
                if (start)
                {
                    result = _operationModeDisplayConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    result = _operationModeDisplayConnection.StopAutoUpdate();
                }
            }

            return result;
        }

        /// <summary>
        /// Data for Communication State has changed
        /// </summary>
        /// <param name="sender">Instance of the caller</param>
        /// <param name="args">Event args</param>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            // After a communication change the status word is read back from the cache instead of
            // waiting for the next Changed event.
            UpdateStatusword();
        }

        /// <summary>
        /// Event handler function for <c>Statusword</c> parameter changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="args">event arguments containing the parameter instance</param>
        private void OnStatuswordChanged(Object sender, Common.GenericEventArgs<IParameterModel> args)
        {
            // The result value is already available inside hte parameter model, no need to read it.
            Int64 value = 0;
            string symStr = string.Empty;

            if (args.Parameter != null)
            {
                var result = args.Parameter.GetValue(ref value, ref symStr);

                if (result)
                {
                    UpdateStatusword(value);
                }
            }
        }

        /// <summary>
        /// Event handler function for <c>OperationMode Display</c> parameter changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="args">event arguments containing the parameter instance</param>
        private void OnOperationModeDisplayChanged(Object sender, Common.GenericEventArgs<IParameterModel> args)
        {
            // A mode change re-runs the full status update, since the same status word must switch
            // between real bits and forced zeros.
            UpdateStatusword();
        }

        /// <summary>
        /// release this viewmodel
        /// </summary>
        /// <param name="source">A source instance from which the releasing should be performed. If null all UiElement that needed an initialization will be released.</param>
        /// <param name="mode">Release mode of the UiElements to be released</param>
        /// <returns>true if release succeeded</returns>
        public override bool Release(Object source, UiElementInitializeMode mode)
        {
            // Connections are made only in Maximized mode, so they are released only there,
            // mirroring Initialize.
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Disconnect all parameter from this view model
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            // The fields are nulled once disconnected, so repeated releases are no-ops; with no
            // connection manager the fields are never set and nothing needs release.
            if (_connectionManager != null)
            {
                this.ReleaseStatuswordConnection();
                this.ReleaseOperationModeDisplayConnection();
                this.ReleaseModesOfOperationConnection();
            }
        }

        /// <summary>
        /// Disconnect statusword parameter from this view model
        /// </summary>
        private void ReleaseStatuswordConnection()
        {
            if (_statuswordConnection != null)
            {
                _connectionManager.DisconnectParameter(_statuswordConnection);
                _statuswordConnection = null;
            }
        }

        /// <summary>
        /// Disconnect operation mode display parameter from this view model
        /// </summary>
        private void ReleaseOperationModeDisplayConnection()
        {
            if (_operationModeDisplayConnection != null)
            {
                _connectionManager.DisconnectParameter(_operationModeDisplayConnection);
                _operationModeDisplayConnection = null;
            }
        }

        /// <summary>
        /// Disconnect modes of operation parameter from this view model
        /// </summary>
        private void ReleaseModesOfOperationConnection()
        {
            if (_modesOfOperationConnection != null)
            {
                _connectionManager.DisconnectParameter(_modesOfOperationConnection);
                _modesOfOperationConnection = null;
            }
        }

        /// <summary>
        /// Get StatuswordTargetReached label
        /// </summary>
        /// <returns>Label</returns>
        private string LabelStatuswordTargetReached
        {
            get
            {
                // A missing key yields null, leaving the label blank rather than throwing.
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordTargetReached))
                {
                    return _resourceDictionary[ResourceKeys.LabelStatuswordTargetReached] as string;
                }
                return null;
            }
        }

        /// <summary>
        /// Get StatuswordSpeed label
        /// </summary>
        /// <returns>Label</returns>
        private string LabelStatuswordSpeed
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordSpeed))
                {
                    return _resourceDictionary[ResourceKeys.LabelStatuswordSpeed] as string;
                }
                return null;
            }
        }

        /// <summary>
        /// Get StatuswordPositionReferencedToHomePosition label
        /// </summary>
        /// <returns>Label</returns>
        private string LabelStatuswordPositionReferencedToHomePosition
        {
            get
            {
                if (_resourceDictionary.Contains(ResourceKeys.LabelStatuswordPositionReferencedToHomePosition))
                {
                    return _resourceDictionary[ResourceKeys.LabelStatuswordPositionReferencedToHomePosition] as string;
                }
                return null;
            }
        }
    }
}
