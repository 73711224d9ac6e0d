/*
 * Drives the startup wizard page that lists an axis's digital outputs and checks them against the
 * wiring of sensor 2. Initialize in Minimized mode fills two mapping definitions, finds the sensor
 * configuration and encoder parameters, then builds one DigitalOutputSelectionItem per digital
 * output and selects the first. Show, and every Changed event of the subscribed parameters, run
 * UpdateSensorUsage. It marks each output that sensor 2 occupies, derives IsSensorActivated from
 * those marks and sets IsValid. The page counts as valid only while every occupied output keeps
 * the None functionality, and the grid commands keep SelectedOutput in step with the row the user
 * picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.Controls.Infos;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Definitions;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs
{
    /// <summary>
    /// Holds the output list and selected output that the page's grid binds to, plus the parameter
    /// proxies that decide which outputs sensor 2 occupies.
    /// </summary>
    public class DigitalOutputsPageViewModel : StartupWizardPageViewModel
    {
        #region Attributes

        /// <summary>
        /// Backing value of IsSensorActivated; UpdateSensorState sets it to true as soon as any
        /// item in Outputs is marked as used by the sensor.
        /// </summary>
        private bool _sensorState;
        private DigitalOutputSelectionItem _selectedOutput;
        private List<DigitalOutputSelectionItem> _outputs;
        private ICommand _outputSelectionChanged;
        private ICommand _mouseLeftButtonDownCommand;
        /// <summary>
        /// Set by the search in InitSensorConfiguration; when that search fails, Initialize stops
        /// before the outputs are built.
        /// </summary>
        private ParameterEntryProxy _sensorConfigurationParameter;
        private ParameterEntryProxy _ssiEncoderDataRateParameter;
        /// <summary>
        /// Optional encoder parameters; each is read only when GetSensor2Type reports the matching
        /// sensor 2 type (1 digital, 2 analog), and their Changed events re-run UpdateSensorUsage.
        /// </summary>
        private ParameterEntryProxy _digitalIncrementalEncoder2Type;
        private ParameterEntryProxy _analogIncrementalEncoderType;
        /// <summary>
        /// Created on first access and kept; the Init methods clear and refill the same instance
        /// instead of replacing it.
        /// </summary>
        private IOMappingDefinition _ioMappingDefinition;
        private MappingDefinition _digitalOutputsMappingDefinition;

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Only sets the automation id and the localized label and description; the parameter
        /// lookups and the output list wait for Initialize in Minimized mode.
        /// </summary>
        public DigitalOutputsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }

        #endregion Constructor

        #region Mapping Definitions

        /// <summary>
        /// Passed to every DigitalOutputSelectionItem and also used by CheckValidity to find the
        /// unique id of NoneFunctionality, so items and validation read the same entries.
        /// </summary>
        protected IOMappingDefinition IOMappingDefinition
        {
            get
            {
                // Cache the mapping definition to share it between all function selection items:
                return _ioMappingDefinition ?? (_ioMappingDefinition = new IOMappingDefinition());
            }
        }
        /// <summary>
        /// Maps the sensor and encoder enum values to the struct variable ids read from the
        /// parameter proxies; the readers treat a null or empty id as unknown and keep their
        /// defaults.
        /// </summary>
        protected MappingDefinition DigitalOutputsMappingDefinition
        {
            get
            {
                // Cache the mapping definition to share it between all template selectors:
                return _digitalOutputsMappingDefinition ?? (_digitalOutputsMappingDefinition = new MappingDefinition());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Notifies only when a different list instance is assigned; InitializeOutputs always
        /// assigns a new list, so each Minimized Initialize notifies the grid.
        /// </summary>
        public List<DigitalOutputSelectionItem> Outputs
        {
            get
            {
                return _outputs;
            }
            set
            {
                if (value != _outputs)
                {
                    _outputs = value;
                    OnPropertyChanged("Outputs");
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, even of the same item, so listeners for "SelectedOutput"
        /// always get a chance to refresh.
        /// </summary>
        public DigitalOutputSelectionItem SelectedOutput
        {
            get
            {
                return _selectedOutput;
            }
            set
            {
                _selectedOutput = value;
                OnPropertyChanged("SelectedOutput");
            }
        }

        /// <summary>
        /// Written by UpdateSensorState; the setter notifies even when the value is unchanged.
        /// </summary>
        public bool IsSensorActivated
        {
            get
            {
                return _sensorState;
            }
            set
            {
                _sensorState = value;
                OnPropertyChanged("IsSensorActivated");
            }
        }

        /// <summary>
        /// Example: sensor active and data rate parameter not writable gives true; sensor active
        /// but writable gives false; no sensor gives false.
        /// </summary>
        public bool IsSensorMessageVisible
        {
            get
            {
                return IsSensorActivated && IsSsiEncoderDataRateReadOnly;
            }
        }

        private bool IsSsiEncoderDataRateReadOnly
        {
            get
            {
                // Defaults to true when the data rate parameter is missing; otherwise the value
                // is the inverse of IsWritable.
                var isReadOnly = true;

                if (_ssiEncoderDataRateParameter != null)
                {
                    isReadOnly = !_ssiEncoderDataRateParameter.IsWritable;
                }
                return isReadOnly;
            }
        }

        #endregion Properties

        #region ICommands

        /// <summary>
        /// Built once on first access; its CanExecute always returns true and the routed event args
        /// are passed on to OnOutputSelectionChanged.
        /// </summary>
        public ICommand OutputSelectionChanged
        {
            get
            {
                return _outputSelectionChanged ?? (_outputSelectionChanged = new DelegateCommand<System.Windows.RoutedEventArgs>(OnOutputSelectionChanged, e => true));
            }
        }

        /// <summary>
        /// Built once; forwards the mouse event args to OnMouseLeftButtonDown and can always
        /// execute.
        /// </summary>
        public ICommand MouseLeftButtonDownCommand
        {
            get
            {
                return _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(OnMouseLeftButtonDown, e => true));
            }
        }

        #endregion ICommands

        #region IProcessDataUiElement

        /// <summary>
        /// Only Minimized mode does the page setup; other modes go straight to base.Initialize.
        /// Each step runs only if the previous one succeeded, so a missing sensor configuration
        /// parameter skips the output list and base.Initialize and returns false.
        /// </summary>
        public override bool Initialize(object source, DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            var result = true;

            if (mode == DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Minimized)
            {
                // The mapping definitions are filled before the parameter lookup and before items
                // are created, because the items receive IOMappingDefinition and the sensor
                // readers need ids from DigitalOutputsMappingDefinition.
                InitIOMappingDefinition();
                InitDigitalOutputsMappingDefinition();
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupDigitalOutputs, 0);
                // Fails only when the sensor configuration parameter cannot be found; the encoder
                // and data rate parameters are optional.
                result = ConnectViewModelsWithParameters();

                if (result)
                {
                    result = InitializeOutputs(source, mode);
                }
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        #endregion IProcessDataUiElement

        #region Definitions

        /// <summary>
        /// Clears before adding so that repeated initialization does not stack duplicate entries;
        /// derived pages can override it to register more functionalities.
        /// </summary>
        protected virtual void InitIOMappingDefinition()
        {
            IOMappingDefinition.Clear();
            IOMappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.NoneFunctionality, "None", 0xFF));
        }

        /// <summary>
        /// The three entries supply the struct variable ids read by IsDigitalIncEncoder2WithIndex,
        /// IsAnalogIncEncoderWithIndex and GetSensor2Type.
        /// </summary>
        protected virtual void InitDigitalOutputsMappingDefinition()
        {
            DigitalOutputsMappingDefinition.Clear();
            // For detail description of the type & value compare XLM file:
            DigitalOutputsMappingDefinition.AddItem(new IncEncoderMappingDefinitionItem(IncEncoderType.Index, "SIncEncoderType_Index"));
            DigitalOutputsMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.Index, "SAnalogIncEncoderType_Index"));
            DigitalOutputsMappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.Sensor2Type, "SSensorConfigBits_Sensor2Type"));
        }

        #endregion Definitions

        #region Init

        private void InitAutomationId()
        {
            AutomationId = "DigitalOutputs";
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDigitalOutputsKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionDigitalOutputsPage];
        }

        /// <summary>
        /// Builds a fresh list and swaps it in, so a repeated Initialize replaces the old items
        /// rather than appending. Results combine with &amp;=, so an item that fails still leaves
        /// the others initialized and listed, but the method returns false. With InputsOutputs null
        /// it returns true and leaves Outputs as it was.
        /// </summary>
        private bool InitializeOutputs(object source, DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            var result = true;

            if (InputsOutputs != null)
            {
                var reloadOutputList = new List<DigitalOutputSelectionItem>();

                foreach (var digitalOutput in InputsOutputs.DigitalOutputItems)
                {
                    // On the first Initialize IsSensorActivated is still false, because
                    // InitSensorConfiguration ran UpdateSensorState while Outputs was null; the
                    // real per-output sensor marks are set later by UpdateSensorUsage.
                    var digitalOutputSelectionItem = CreateDigitalOutputSelectionItem(digitalOutput, IOMappingDefinition, IsSensorActivated);

                    // A null from an overriding factory skips that output.
                    if (digitalOutputSelectionItem != null)
                    {
                        // Update bag varibles which are normally set by the data context parent:
                        digitalOutputSelectionItem.Axis = Axis;
                        // Axis and ParameterDictionary are set before CreateViewModels and
                        // Initialize run on this item.
                        digitalOutputSelectionItem.ParameterDictionary = ParameterDictionary;

                        digitalOutputSelectionItem.CreateViewModels();
                        digitalOutputSelectionItem.InitParent(this, false);

                        // Display required sub views every digital output:
                        result &= digitalOutputSelectionItem.Initialize(source, mode);

                        reloadOutputList.Add(digitalOutputSelectionItem);
                    }
                }

                // Let the reassignments part of this function. This will
                // recreate all of the data template selector and will
                // re-register this page with all available sub view
                // view ressource which belong to the attached ressource
                // manager. I.e. the functionality spcific data
                // template
                Outputs = reloadOutputList;
                // Runs after Outputs is assigned so the first item of the new list is selected;
                // SelectDefaultOutput always returns true and leaves SelectedOutput unchanged for
                // an empty list.
                result &= SelectDefaultOutput();
            }

            return result;
        }

        #endregion

        #region Parameter

        /// <summary>
        /// The only parameter whose absence fails the page; the Changed subscription makes any edit
        /// of the sensor configuration re-run UpdateSensorUsage.
        /// </summary>
        private bool InitSensorConfiguration()
        {
            var result = false;
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDeviceDrive.SensorsConfiguration.Index, dcsDeviceDrive.SensorsConfiguration.SubIndex, out _sensorConfigurationParameter))
            {
                _sensorConfigurationParameter.Changed += OnSensorConfigurationParameterChanged;
                UpdateSensorState();
                result = true;
            }
            return result;
        }

        private void InitSsiEncoderDataRate()
        {
            // Only search is made here. It will not connect the IsWritable method
            // to OnPropertyChanged.
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            SearchParameter(dcsDeviceDrive.SsiEncoderDataRate.Index, dcsDeviceDrive.SsiEncoderDataRate.SubIndex, out _ssiEncoderDataRateParameter);
        }

        /// <summary>
        /// No Changed subscription is made when the search fails, and IsDigitalIncEncoder2WithIndex
        /// then keeps its default of true whenever it gets no value.
        /// </summary>
        private void InitDigIncEncoder2Type()
        {
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDeviceDrive.DigitalIncrementalEncoder2Type.Index, dcsDeviceDrive.DigitalIncrementalEncoder2Type.SubIndex, out _digitalIncrementalEncoder2Type))
            {
                _digitalIncrementalEncoder2Type.Changed += OnDigitalIncrementalEncoder2TypeChanged;
            }
        }

        /// <summary>
        /// Same pattern for the analog encoder type read by IsAnalogIncEncoderWithIndex.
        /// </summary>
        private void InitAnalogIncEncoderType()
        {
            var dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDeviceDrive.AnalogIncrementalEncoderType.Index, dcsDeviceDrive.AnalogIncrementalEncoderType.SubIndex, out _analogIncrementalEncoderType))
            {
                _analogIncrementalEncoderType.Changed += OnAnalogIncrementalEncoderTypeChanged;
            }
        }

        #endregion Parameter

        #region IUiElement

        /// <summary>
        /// Releases every item even after a failure, but base.Release runs only when all items were
        /// released successfully.
        /// </summary>
        public override bool Release(object source, DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            var result = true;

            foreach (var outputs in _outputs)
            {
                result &= outputs.Release(source, mode);
            }

            if (result)
            {
                result = base.Release(source, mode);
            }

            return result;
        }

        #endregion IUiElement

        #region IUiElementPresentation

        /// <summary>
        /// Refreshes the sensor marks and IsValid before the items are shown. Each item's Show and
        /// base.Show run regardless of earlier results; the return is the AND of all of them.
        /// </summary>
        public override bool Show()
        {
            var result = true;

            UpdateSensorUsage();

            foreach (var output in Outputs)
            {
                result &= output.Show();
            }

            result &= base.Show();
            return result;
        }

        #endregion IUiElementPresentation

        #region Parameter

        /// <summary>
        /// The three optional lookups run only after the sensor configuration was found; the data
        /// rate lookup only caches the proxy.
        /// </summary>
        private bool ConnectViewModelsWithParameters()
        {
            var result = InitSensorConfiguration();
            if (result)
            {
                InitDigIncEncoder2Type();
                InitAnalogIncEncoderType();
                InitSsiEncoderDataRate();
            }
            return result;
        }

        #endregion Parameter

        #region Sensor

        /// <summary>
        /// Creates a new instance of the DigitalInputOutputSensorInfo class. It will be
        /// used to determine the usage of a digital output used by a sensor.
        /// </summary>
        /// <returns>Returns a DigitalInputOutputSensorInfo instance.</returns>
        private DigitalInputOutputSensorInfo CreateSensorInfo()
        {
            var deviceName = GetDeviceName();
            return CreateSensorInfo(deviceName);
        }

        /// <summary>
        /// Overridable so a derived page can supply its own sensor info for the device name; if an
        /// override returns null, UpdateItemSensorState leaves the item marks unchanged.
        /// </summary>
        protected virtual DigitalInputOutputSensorInfo CreateSensorInfo(string deviceName)
        {
            return new DigitalInputOutputSensorInfo(deviceName);
        }

        /// <summary>
        /// Creates a new instance of a DigitalOutputSelectionItem.
        /// </summary>
        /// <returns>Returns a DigitalOutputSelectionItem instance.</returns>
        protected virtual DigitalOutputSelectionItem CreateDigitalOutputSelectionItem(DigitalOutputProxy digitalOutput,
            IOMappingDefinition mappingDefinition, bool sensorState)
        {
            return new DigitalOutputSelectionItem(digitalOutput, IOMappingDefinition, IsSensorActivated);
        }

        private bool SelectDefaultOutput()
        {
            if (Outputs.Count > 0)
            {
                SelectedOutput = Outputs[0];
            }

            return true;
        }

        /// <summary>
        /// Order matters: item marks are updated first, IsSensorActivated is derived from them, and
        /// only then is the None functionality rule checked. Example: if sensor 2 occupies an
        /// output whose functionality is holding brake, IsValid becomes false; with no occupied
        /// output IsValid is true.
        /// </summary>
        private void UpdateSensorUsage()
        {
            var result = true;

            UpdateItemSensorState();
            UpdateSensorState();

            if (IsSensorActivated)
            {
                result = CheckValidity();
            }

            IsValid = result;
        }

        /// <summary>
        /// Reads the sensor 2 type and its index flag once, then asks the sensor info, per output
        /// id, whether that output is taken. Nothing changes when Outputs is null.
        /// </summary>
        private void UpdateItemSensorState()
        {
            if (Outputs != null)
            {
                var sensorInfo = CreateSensorInfo();
                if (sensorInfo != null)
                {
                    var sensor2Type = GetSensor2Type();
                    var isSensorWithIndex = IsSensorWithIndex(sensor2Type);

                    foreach (var digitalOutput in Outputs)
                    {
                        digitalOutput.IsSensorActivated = sensorInfo.IsDigitalOutputUsedForSensor2(digitalOutput.Id, sensor2Type, isSensorWithIndex);
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as one item is marked; a null or empty Outputs gives false.
        /// </summary>
        private void UpdateSensorState()
        {
            var isSensorActivated = false;
            if (Outputs != null)
            {
                foreach (var digitalOutput in Outputs)
                {
                    if (digitalOutput.IsSensorActivated)
                    {
                        isSensorActivated = true;
                        break;
                    }
                }
            }

            IsSensorActivated = isSensorActivated;
        }

        /// <summary>
        /// Empty string when WizardDeviceInfos is not set.
        /// </summary>
        private string GetDeviceName()
        {
            var deviceName = string.Empty;
            if (WizardDeviceInfos != null)
            {
                deviceName = WizardDeviceInfos.DeviceName;
            }
            return deviceName;
        }

        /// <summary>
        /// Returns 0 when the mapping id is missing, the proxy is null, the struct variable is
        /// missing or GetValue fails; 0 matches neither branch of IsSensorWithIndex, so such a
        /// sensor counts as without index.
        /// </summary>
        private int GetSensor2Type()
        {
            var sensor2MappingId = 0;
            var sensor2TypeValue = (Int64)0;
            var localeString = String.Empty;
            var sensor2TypeId = DigitalOutputsMappingDefinition.GetTypeUniqueId(SensorMappingType.Sensor2Type);

            if (!String.IsNullOrEmpty(sensor2TypeId))
            {
                var sensorConfigSensor2Type = _sensorConfigurationParameter?.GetStructVariable(sensor2TypeId);

                if (sensorConfigSensor2Type != null && sensorConfigSensor2Type.GetValue(ref sensor2TypeValue, ref localeString))
                {
                    // The Int64 value is narrowed to int by an explicit cast.
                    sensor2MappingId = (int)sensor2TypeValue;
                }
            }

            return sensor2MappingId;
        }

        /// <summary>
        /// Any other type value, including the 0 fallback, returns false.
        /// </summary>
        private bool IsSensorWithIndex(int sensor2Type)
        {
            var isSensorWithIndex = false;

            // 1 represents the digital inc. encoder 2 representation of sensor 2 type
            if (sensor2Type == 1)
            {
                isSensorWithIndex = IsDigitalIncEncoder2WithIndex();
            }
            // 2 represents the analog inc. encoder representation of sensor 2 type
            else
                if (sensor2Type == 2)
                {
                    isSensorWithIndex = IsAnalogIncEncoderWithIndex();
                }

            return isSensorWithIndex;
        }

        /// <summary>
        /// Defaults to true when the id, the proxy or the read is missing, so an unreadable type
        /// counts as having an index; a value that is read counts as with index when positive, e.g.
        /// 0 gives false and 2 gives true.
        /// </summary>
        private bool IsDigitalIncEncoder2WithIndex()
        {
            var isWithIndex = true;
            var indexTypeValue = (Int64)0;
            var localeString = String.Empty;
            var indexTypeId = DigitalOutputsMappingDefinition.GetTypeUniqueId(IncEncoderType.Index);
            if (!String.IsNullOrEmpty(indexTypeId))
            {
                var digitalIncrementalEncoder2Type = _digitalIncrementalEncoder2Type?.GetStructVariable(indexTypeId);
                if (digitalIncrementalEncoder2Type != null && digitalIncrementalEncoder2Type.GetValue(ref indexTypeValue, ref localeString))
                {
                    isWithIndex = indexTypeValue > 0;
                }
            }
            return isWithIndex;
        }

        /// <summary>
        /// Same rule as IsDigitalIncEncoder2WithIndex, read from the analog encoder type parameter.
        /// </summary>
        private bool IsAnalogIncEncoderWithIndex()
        {
            var isWithIndex = true;
            var indexTypeValue = (Int64)0;
            var localeString = String.Empty;
            var indexTypeId = DigitalOutputsMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.Index);
            if (!String.IsNullOrEmpty(indexTypeId))
            {
                var analogIncrementalEncoderType = _analogIncrementalEncoderType?.GetStructVariable(indexTypeId);
                if (analogIncrementalEncoderType != null && analogIncrementalEncoderType.GetValue(ref indexTypeValue, ref localeString))
                {
                    isWithIndex = indexTypeValue > 0;
                }
            }
            return isWithIndex;
        }

        #endregion Sensor

        #region check validation

        /// <summary>
        /// Same rule that UpdateSensorUsage applies: only while a sensor is active must the
        /// occupied outputs keep the None functionality.
        /// </summary>
        private bool IsSensorSelectionValid()
        {
            var result = true;
            if (IsSensorActivated)
            {
                result = CheckValidity();
            }
            return result;
        }


        /// <summary>
        /// Runs base validation for descendants only, then adds the sensor rule; the combined
        /// result is stored with SetInternalIsValid before it is returned.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            var result = base.GetIsValid(true);

            if (result)
            {
                result = IsSensorSelectionValid();
            }

            SetInternalIsValid(result);

            return result;
        }

        /// <summary>
        /// Checks for each entry of the output list if the functionality
        /// for this output is still NoneFunctionality.  This is a
        /// requirement for the usage of sensors.
        /// </summary>
        /// <returns>Returns true if each output has the predefined functionality type
        /// NoneFunctionality. Otherwise false is returned.</returns>
        private bool CheckValidity()
        {
            var result = true;
            foreach (var digitalOutput in Outputs)
            {
                if (digitalOutput.IsSensorActivated)
                {
                    // Looked up for each occupied output; the label is compared with the unique id
                    // that InitIOMappingDefinition registered for NoneFunctionality.
                    var noneFunctionalityId = IOMappingDefinition.GetTypeUniqueId(IOFunctionalityType.NoneFunctionality);
                    if (digitalOutput.Functionality.Label != noneFunctionalityId)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Occurs when the Selector.SelectionChanged event occurs on the DigitalOutputs datagrid.
        /// Caches the selected entry to determine which subview should be shown.
        /// </summary>
        /// <param name="e">The RoutedEventArgs received.</param>
        private void OnOutputSelectionChanged(System.Windows.RoutedEventArgs e)
        {
            // Determine what has initiated the event.
            if (e != null)
            {
                // Received sender should be the datagrid control:
                var selector = e.Source as System.Windows.Controls.Primitives.Selector;
                // A source that is not a Selector, or a selected item that is not a
                // DigitalOutputSelectionItem, leaves SelectedOutput unchanged, while IsValid is
                // still set to true for any non-null event args.
                if (selector != null)
                {
                    // The previous rowEditEnding event removed the row from the grid so the
                    // bounded source is already deleted at this place:
                    var currentSelection = selector.SelectedItem as DigitalOutputSelectionItem;
                    if (currentSelection != null)
                    {
                        // Cache the datagrid selected entry as an extra entry:
                        SelectedOutput = currentSelection;
                    }
                }
                // Allow closure of the dialog by clicking the OK button:
                IsValid = true;
            }
        }

        /// <summary>
        /// Makes one click enough to edit: for an editable cell not yet in edit mode it focuses the
        /// cell and starts editing on its grid, then focuses and selects the row that holds the
        /// cell.
        /// </summary>
        private void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e != null)
            {
                var dataGridCell = GenericUtils.FindVisualParent<System.Windows.Controls.DataGridCell>(e.OriginalSource as System.Windows.FrameworkElement);
                // Ensure that the clicked cell supports the selection mode:
                if (dataGridCell != null && !dataGridCell.IsEditing && !dataGridCell.IsReadOnly)
                {
                    var dataGrid = GenericUtils.FindVisualParent<System.Windows.Controls.DataGrid>(dataGridCell);
                    if (dataGrid != null)
                    {
                        if (!dataGridCell.IsFocused)
                        {
                            dataGridCell.Focus();
                        }
                        dataGrid.BeginEdit();
                    }
                }

                // Determine the row clicked:
                var dataGridRow = GenericUtils.FindVisualParent<System.Windows.Controls.DataGridRow>(dataGridCell);
                // Focus and selection are set only when they differ, so an already selected row is
                // not selected again.
                if (dataGridRow != null)
                {
                    if (!dataGridRow.IsFocused)
                    {
                        dataGridRow.Focus();
                    }
                    if (!dataGridRow.IsSelected)
                    {
                        dataGridRow.IsSelected = true;
                    }
                }

                // Leaving Handled false lets the click continue to the grid's own handling.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Each of the three parameter handlers re-runs the full UpdateSensorUsage, so a change of
        /// the sensor type or of an encoder type refreshes the item marks and IsValid.
        /// </summary>
        private void OnSensorConfigurationParameterChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateSensorUsage();
        }

        private void OnDigitalIncrementalEncoder2TypeChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            UpdateSensorUsage();
        }

        private void OnAnalogIncrementalEncoderTypeChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            UpdateSensorUsage();
        }

        #endregion Commands
    }
}
