/*
 * Drives the sensors page of the startup wizard. It reads a device parameter to decide whether the
 * motor is an EC type, and it has a ConnectorListViewModel build the sensor choices for each
 * connector. It marks X4 and X6 choices that break the EC rules as invalid, and it shows an info
 * or error message when every sensor is set to None. Initialize in Minimized mode sets up the
 * connector list and subscribes to the motor type and sensors configuration parameters; Release
 * removes those subscriptions. Show re-reads the motor type, rebuilds items, checks and messages,
 * and then subscribes to sensor selections until Hide.
 */
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.Connectors;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors
{
    public class SensorsPageViewModel : StartupWizardPageViewModel
    {
        #region ---------------------------------- Fields ------------------------------------
        /// <summary>
        /// Maps connector types X4 and X6 to an entry name and a number; GetTypeIndex on it gives
        /// the index used to fetch that connector's selection item.
        /// </summary>
        private ConnectorMappingDefinition _connectorMappingDefinition;
        private SensorSelectionItem _selectedSensorItem;
        private ConnectorListViewModel _connectorListViewModel;
        private bool _isEcMotorType;
        /// <summary>
        /// True when the device has an SSI commutation offset parameter; set in
        /// InitializeParameters and passed to the connector list each time selection items are
        /// built.
        /// </summary>
        private bool _isSsiCommutationCompatible;
        /// <summary>
        /// Filled by SearchParameter through an out argument and read back through MotorTypeProxy;
        /// its Changed handler is added in InitializeParameters and removed in Release.
        /// </summary>
        private ParameterEntryProxy _motorTypeParameterEntry;
        private ParameterEntryProxy _sensorsConfigurationParameterEntry;
        private bool _showSensorsMessage;
        private bool _isErrorMessage;
        private string _sensorsMessage = string.Empty;
        private string _sensorsAdvice = string.Empty;
        private MappingDefinition _sensorsMappingDefinition;
        #endregion

        #region ------------------------------ Construction ----------------------------------
        /// <summary>
        /// Sets only the automation id and the localized label and description; all
        /// device-dependent setup waits for Initialize.
        /// </summary>
        public SensorsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }
        #endregion

        #region -------------------------------- Properties ------------------------------------
        protected ParameterEntryProxy MotorTypeProxy
        {
            get { return _motorTypeParameterEntry; }
            set { _motorTypeParameterEntry = value; }
        }

        public SensorSelectionItem SelectedSensorItem
        {
            get { return _selectedSensorItem; }
            set
            {
                _selectedSensorItem = value;

                OnPropertyChanged("SelectedSensorItem");
            }
        }

        public ConnectorListViewModel ConnectorListViewModel
        {
            // Created on first read through the virtual factory, so the null checks on this
            // property below only matter when an override of CreateConnectorListViewModel returns
            // null. Any first read creates the list, including the one in the IsEcMotorType
            // setter.
            get { return _connectorListViewModel ?? (_connectorListViewModel = CreateConnectorListViewModel(SensorsMappingDefinition)); }
        }

        protected ConnectorMappingDefinition ConnectorMappingDefinition
        {
            // Created empty on first read and filled by InitConnectorDefinition.
            get { return _connectorMappingDefinition ?? (_connectorMappingDefinition = new ConnectorMappingDefinition()); }
        }

        protected MappingDefinition SensorsMappingDefinition
        {
            get { return _sensorsMappingDefinition ?? (_sensorsMappingDefinition = new MappingDefinition()); }
        }

        public bool IsEcMotorType
        {
            get { return _isEcMotorType; }
            // Unlike the message properties, this raises PropertyChanged even when the value is
            // unchanged. It also keeps the connector list's value in step, which is how a motor
            // type read after the list was initialized reaches the list.
            set
            {
                _isEcMotorType = value;

                if (ConnectorListViewModel != null)
                {
                    ConnectorListViewModel.IsEcMotorType = IsEcMotorType;
                }

                OnPropertyChanged("IsEcMotorType");
            }
        }

        public bool ShowSensorsMessage
        {
            get { return _showSensorsMessage; }
            set
            {
                // Each message property raises PropertyChanged only when its value actually
                // changes.
                if (_showSensorsMessage != value)
                {
                    _showSensorsMessage = value;
                    OnPropertyChanged("ShowSensorsMessage");
                }
            }
        }

        public bool IsErrorMessage
        {
            get { return _isErrorMessage; }
            set
            {
                if (_isErrorMessage != value)
                {
                    _isErrorMessage = value;
                    OnPropertyChanged("IsErrorMessage");
                }
            }
        }

        public string SensorsMessage
        {
            get { return _sensorsMessage; }
            set
            {
                if (_sensorsMessage != value)
                {
                    _sensorsMessage = value;
                    OnPropertyChanged("SensorsMessage");
                }
            }
        }

        public string SensorsAdvice
        {
            get { return _sensorsAdvice; }
            set
            {
                if (_sensorsAdvice != value)
                {
                    _sensorsAdvice = value;
                    OnPropertyChanged("SensorsAdvice");
                }
            }
        }
        #endregion

        #region ----------------------------- Interface methods ----------------------------------
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = false;

            // Only Minimized mode does any setup. In any other mode success stays false,
            // base.Initialize is skipped and false is returned. In Minimized mode each step runs
            // only if the one before it succeeded.
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitConnectorDefinition();
                InitSensorsMappingDefinition();
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupSensors, 0);
                // The list receives whatever IsEcMotorType holds at this point;
                // InitializeParameters then reads the real motor type, and the setter forwards it
                // to the list.
                success = InitializeConnectorListViewModel(source, mode);
                if (success)
                {
                    success = InitializeParameters();
                }
                if (success)
                {
                    // Items are built only after InitializeParameters has set the SSI flag and the
                    // motor type.
                    SetSensorSelectionItems();
                }
            }

            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        protected virtual void InitConnectorDefinition()
        {
            // Cleared first so that a second Initialize does not add X4 and X6 twice; the method
            // is virtual so a derived page can map other connectors.
            ConnectorMappingDefinition.Clear();
            ConnectorMappingDefinition.AddItem(new ConnectorMappingDefinitionItem(ConnectorType.X4, "IndexSensorX4", 3));
            ConnectorMappingDefinition.AddItem(new ConnectorMappingDefinitionItem(ConnectorType.X6, "IndexSensorX6", 2));
        }

        protected virtual void InitSensorsMappingDefinition()
        {
            // Follows the same clear-then-add pattern, with a single entry for the mounting
            // position sensor control structure bit.
            SensorsMappingDefinition.Clear();
            SensorsMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.MountingPositionSensor, "SControlStructureBits_MountingPositionSensor"));
        }

        private bool InitializeConnectorListViewModel(object source, UiElementInitializeMode mode)
        {
            bool success = false;

            if (ConnectorListViewModel != null)
            {
                // Hands the list the shared wizard context before its own Initialize runs;
                // AxisInfo must not be null here, because its DcsDeviceDrive is read directly.
                ConnectorListViewModel.ParameterDictionary = ParameterDictionary;
                ConnectorListViewModel.StartupWizardDeviceInfos = StartupWizardDeviceInfos;
                ConnectorListViewModel.InitParent(this, false);
                ConnectorListViewModel.IsEcMotorType = IsEcMotorType;
                ConnectorListViewModel.Axis = Axis;
                ConnectorListViewModel.DcsDeviceDrive = AxisInfo.DcsDeviceDrive;
                ConnectorListViewModel.Connectors = Connectors;

                success = ConnectorListViewModel.Initialize(source, mode);
                if (success)
                {
                    // On success the page starts with the same selected item as the list.
                    SelectedSensorItem = ConnectorListViewModel.SelectedSensorItem;
                }
            }

            return success;
        }

        protected virtual bool InitializeParameters()
        {
            bool success = false;

            // Without AxisInfo no parameter is looked up and false is returned.
            if (AxisInfo != null)
            {
                DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
                DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;

                // A parameter that is not found is simply not subscribed; only the motor type
                // decides success, through CheckMotorType below.
                if (SearchParameter(dcsCanOpenDrive.MotorType.Index, dcsCanOpenDrive.MotorType.SubIndex, out _motorTypeParameterEntry))
                {
                    _motorTypeParameterEntry.Changed += OnMotorTypeChanged;
                }

                if (SearchParameter(dcsDeviceDrive.SensorsConfiguration.Index, dcsDeviceDrive.SensorsConfiguration.SubIndex, out _sensorsConfigurationParameterEntry))
                {
                    _sensorsConfigurationParameterEntry.Changed += OnSensorsConfigurationChanged;
                }

                ParameterEntryProxy ssiCommutationParameterEntry;
                // Only whether the SSI commutation offset parameter exists is kept; the proxy that
                // was found is not used.
                _isSsiCommutationCompatible = SearchParameter(dcsDeviceDrive.SsiCommutationOffsetValue.Index, dcsDeviceDrive.SsiCommutationOffsetValue.SubIndex, out ssiCommutationParameterEntry);
                success = CheckMotorType();
            }

            return success;
        }

        private void InitAutomationId()
        {
            AutomationId = "Sensors";
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSensorsKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionSensorsPage];
        }

        private void InitSensorsMessages(bool showMessage, string message, string advice)
        {
            // The texts are set before the visibility flag, so a view reacting to
            // ShowSensorsMessage already has the new text; hiding clears both strings.
            SensorsMessage = showMessage ? message : string.Empty;
            SensorsAdvice = showMessage ? advice : string.Empty;
            ShowSensorsMessage = showMessage;
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Mirrors Initialize. Only Minimized mode releases the list's selection items and
            // removes both Changed handlers, and the null checks cover parameters that
            // SearchParameter did not find.
            if (mode == UiElementInitializeMode.Minimized)
            {
                ConnectorListViewModel.ReleaseSensorSelectionItems(source, mode);

                if (_motorTypeParameterEntry != null)
                {
                    _motorTypeParameterEntry.Changed -= OnMotorTypeChanged;
                }

                if (_sensorsConfigurationParameterEntry != null)
                {
                    _sensorsConfigurationParameterEntry.Changed -= OnSensorsConfigurationChanged;
                }
            }

            return base.Release(source, mode);
        }

        public override bool Show()
        {
            // Order matters here. The motor type is read first because both the item rebuild and
            // the invalid checks depend on IsEcMotorType, and the checks need the rebuilt items.
            // Each Show adds the SensorSelected handler again, so every Show must be paired with a
            // Hide, which removes it.
            CheckMotorType();
            SetSensorSelectionItems();
            SetInvalidSensorSelectionItems();
            UpdateSensorsMessages();
            ShowConnectorListViewModel(true);
            RegisterEvents(true);

            return base.Show();
        }

        private void RegisterEvents(bool register)
        {
            if (register)
            {
                ConnectorListViewModel.SensorSelected += OnSensorSelectionChanged;
            }
            else
            {
                ConnectorListViewModel.SensorSelected -= OnSensorSelectionChanged;
            }
        }

        private void ShowConnectorListViewModel(bool show)
        {
            if (ConnectorListViewModel != null)
            {
                if (show)
                {
                    ConnectorListViewModel.Show();
                }
                else
                {
                    ConnectorListViewModel.Hide();
                }
            }
        }

        public override bool Hide()
        {
            // Removes the handler added by Show, so selections made while the page is hidden no
            // longer rerun the checks.
            ShowConnectorListViewModel(false);
            RegisterEvents(false);

            return base.Hide();
        }

        /// <summary>
        /// Virtual factory used by the lazy ConnectorListViewModel getter; an override may supply a
        /// derived list.
        /// </summary>
        protected virtual ConnectorListViewModel CreateConnectorListViewModel(MappingDefinition sensorsMappingDefinition)
        {
            return new ConnectorListViewModel(sensorsMappingDefinition);
        }

        protected virtual void SetSensorSelectionItems()
        {
            // After the list rebuilds its items, the page's enabled state is recomputed from how
            // many items exist.
            ConnectorListViewModel?.SetSensorSelectionItems(_isSsiCommutationCompatible);

            CheckEnablePageState();
        }

        protected virtual void SetInvalidSensorSelectionItems()
        {
            // Earlier invalid marks are cleared first so each call starts from a fresh state; for
            // a non-EC motor nothing is marked after that.
            ResetInvalidSensorSelectionItems();

            if (IsEcMotorType)
            {
                // The X4 and X6 items are looked up by the index the connector mapping gives them.
                // The rules run only when both items and their current functionalities exist.
                int x4Index = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X4);
                int x6Index = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);
                SensorSelectionItem sensorSelectionItemX4 = ConnectorListViewModel.GetSensorSelectionItem(x4Index);
                SensorSelectionItem sensorSelectionItemX6 = ConnectorListViewModel.GetSensorSelectionItem(x6Index);

                if ((sensorSelectionItemX4 != null) && (sensorSelectionItemX6 != null) && (sensorSelectionItemX4.Functionality != null) && (sensorSelectionItemX6.Functionality != null))
                {
                    // Rule one: X4 None with X6 None, incremental or analog incremental marks None
                    // invalid on both connectors. For example, X4 None with X6 IncrementalEncoder
                    // marks X4's current None choice and X6's None option.
                    if (sensorSelectionItemX4.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.None)
                    {
                        if ((sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.None) ||
                            (sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.IncrementalEncoder) ||
                            (sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.AnalogIncrementalEncoder))
                        {
                            SetFunctionalitySelectionItemToInvalid(sensorSelectionItemX4, Definitions.SensorPredefinedFunctionality.None);
                            SetFunctionalitySelectionItemToInvalid(sensorSelectionItemX6, Definitions.SensorPredefinedFunctionality.None);
                        }
                    }

                    // Rule two: X4 Hall sensors with X6 None or an incremental type leaves the
                    // Hall choice as it is and marks only the None option on X4.
                    if (sensorSelectionItemX4.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.HallSensors)
                    {
                        if ((sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.None) ||
                            (sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.IncrementalEncoder) ||
                            (sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.AnalogIncrementalEncoder))
                        {
                            SetFunctionalitySelectionItemToInvalid(sensorSelectionItemX4, Definitions.SensorPredefinedFunctionality.None);
                        }
                    }

                    // Rule three: X4 None with X6 SSI marks None and both incremental types on X6,
                    // leaving SSI as the only unmarked X6 choice among these.
                    if ((sensorSelectionItemX4.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.None) &&
                        (sensorSelectionItemX6.Functionality.PredefinedFunctionality == Definitions.SensorPredefinedFunctionality.SsiEncoder))
                    {
                        SetFunctionalitySelectionItemToInvalid(sensorSelectionItemX6, Definitions.SensorPredefinedFunctionality.None);
                        SetFunctionalitySelectionItemToInvalid(sensorSelectionItemX6, Definitions.SensorPredefinedFunctionality.IncrementalEncoder);
                        SetFunctionalitySelectionItemToInvalid(sensorSelectionItemX6, Definitions.SensorPredefinedFunctionality.AnalogIncrementalEncoder);
                    }
                }
            }
        }

        protected void SetFunctionalitySelectionItemToInvalid(SensorSelectionItem connector, Definitions.SensorPredefinedFunctionality functionality)
        {
            // Only the first matching functionality of the connector is marked, and nothing
            // happens if the connector offers none. The connector's current Functionality must not
            // be null.
            SensorViewModelBase sensor = connector.Functionalities.Where(x => x.PredefinedFunctionality == functionality).FirstOrDefault();

            if (sensor != null)
            {
                // For an option that is not the connector's current choice,
                // ForwardValidStateToParent is cleared before IsValid is set to false.
                if (connector.Functionality.PredefinedFunctionality != functionality)
                {
                    sensor.ForwardValidStateToParent = false;
                }

                sensor.IsValid = false;
            }
        }

        protected void ResetInvalidSensorSelectionItems()
        {
            ConnectorListViewModel?.ResetInvalidSensorSelectionItems();
        }

        protected virtual bool SelectDefaultConnector()
        {
            // Returns whatever the list reports, or false when there is no list.
            bool update = false;

            if (ConnectorListViewModel != null)
            {
                update = ConnectorListViewModel.SelectDefaultConnector();
            }

            return update;
        }

        protected void CheckEnablePageState()
        {
            // A non-empty item list enables the page and an empty one disables it; when there is
            // no list, IsEnabled keeps its earlier value.
            List<SensorSelectionItem> items = ConnectorListViewModel?.SensorSelectionItems;
            if ((items != null) && (items.Count > 0))
            {
                IsEnabled = true;
            }
            else if (items != null)
            {
                IsEnabled = false;
            }
        }

        protected bool CheckMotorType()
        {
            bool success = false;
            long motorType = 0;

            // Returns false and leaves IsEcMotorType unchanged when the motor type parameter was
            // not found or its raw value cannot be read.
            if ((MotorTypeProxy != null) && MotorTypeProxy.GetRawValue(ref motorType))
            {
                // A raw value of 1 means a non-EC motor and every other value means an EC motor.
                // For example, 1 gives IsEcMotorType false and 10 gives true; both return true.
                if ((int)motorType == 1)
                {
                    IsEcMotorType = false;
                    success = true;
                }
                else
                {
                    IsEcMotorType = true;
                    success = true;
                }
            }

            return success;
        }
        #endregion

        #region --------------------------- Eventing -------------------------------------------
        private void OnMotorTypeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // A change without a parameter is ignored; otherwise the motor type is read again and
            // items and invalid marks are rebuilt, as in Show.
            if (args.Parameter != null)
            {
                CheckMotorType();
                SetSensorSelectionItems();
                SetInvalidSensorSelectionItems();
            }
        }

        private void OnSensorsConfigurationChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args.Parameter != null)
            {
                // Only the messages depend on the sensors configuration, so nothing else is rerun.
                UpdateSensorsMessages();
            }
        }

        private void OnSensorSelectionChanged(object sender, GenericEventArgs<SensorSelectionItem> args)
        {
            if (args.Parameter != null)
            {
                // SelectedSensorItem is set last, after the checks and messages, and it raises a
                // property change named SelectedSensorItem, the name
                // SensorFunctionalityTemplateSelector watches for.
                SetInvalidSensorSelectionItems();
                UpdateSensorsMessages();
                SelectedSensorItem = args.Parameter;
            }
        }

        protected virtual void UpdateSensorsMessages()
        {
            // IsEcMotorType makes the two cases exclusive. Non-EC with every sensor None gives an
            // info message with no advice. EC with every sensor None gives an error message naming
            // the connectors, plus commutation advice. In any other case the message is hidden and
            // both texts are cleared, while IsErrorMessage keeps its last value.
            bool showMessage = false;
            string message = string.Empty;
            string advice = string.Empty;

            if (!IsEcMotorType && AreAllSensorsConfiguredWithNone() && GetMessageNoSensors(out message, out advice))
            {
                showMessage = true;
                IsErrorMessage = false;
            }

            if (IsEcMotorType && AreAllSensorsConfiguredWithNone() && GetMessageEcMotorRequiresAtLeastHallOrAbsolutSensor(out message, out advice))
            {
                showMessage = true;
                IsErrorMessage = true;
            }

            InitSensorsMessages(showMessage, message, advice);
        }

        private bool AreAllSensorsConfiguredWithNone()
        {
            // Without a connector list every sensor counts as None.
            bool allSensorsWithNone = true;
            if(ConnectorListViewModel != null)
            {
                allSensorsWithNone = ConnectorListViewModel.AreAllSensorsConfiguredWithNone();
            }

            return allSensorsWithNone;
        }

        private bool GetMessageNoSensors(out string message, out string advice)
        {
            // It always returns true, so in UpdateSensorsMessages the outcome rests on the other
            // two conditions.
            message = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNoSensors];
            advice = string.Empty;

            return true;
        }

        private bool GetMessageEcMotorRequiresAtLeastHallOrAbsolutSensor(out string message, out string advice)
        {
            int x4Index = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X4);
            int x6Index = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);
            string additionalInfo;
            // The list builds the label text for the X4 and X6 items and an extra info string;
            // these fill format arguments 0 and 1 of the resource text.
            string sensorConnectors = ConnectorListViewModel.GetSensorConnectorLabels(x4Index, x6Index, out additionalInfo);

            message = string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNoSensorsConfiguredForConnectors], sensorConnectors, additionalInfo);
            advice = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.AdviceConfigureCommutationSensor];

            return true;
        }
        #endregion
    }
}
