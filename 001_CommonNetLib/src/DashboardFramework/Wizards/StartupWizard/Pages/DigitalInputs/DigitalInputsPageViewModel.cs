/*
 * Drives the startup wizard page that lists the device's digital inputs, marks which of them the
 * second sensor occupies, and makes the page invalid while an occupied input still has a
 * functionality other than none. Initialize first looks up the drive parameters; the sensor
 * configuration parameter must be found or initialization fails. It then fills two mapping
 * definitions and builds one selection item per hardware input. Every later change of the sensor
 * configuration or encoder type parameters, and every Show, runs UpdateSensorUsage. That call
 * recomputes the per-item sensor flags, then the page flag IsSensorActivated, then IsValid, in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Controls.Infos;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.CommunicationModel;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Themes;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs
{
    public class DigitalInputsPageViewModel : StartupWizardPageViewModel
    {
        #region Class members

        /// <summary>
        /// Backing field for IsSensorActivated, recomputed by UpdateSensorState as true only when
        /// at least one input item is marked as used by the sensor.
        /// </summary>
        private bool _sensorState;

        private DigitalInputSelectionItem _selectedInput;
        private List<DigitalInputSelectionItem> _inputs;
        private ICommand _inputSelectionChanged;
        private ICommand _mouseLeftButtonDownCommand;
        /// <summary>
        /// Found by InitSensorConfiguration; without it Initialize returns false. GetSensor2Type
        /// reads the sensor 2 type from it as a struct variable.
        /// </summary>
        private ParameterEntryProxy _sensorConfigurationParameter;
        /// <summary>
        /// Optional parameter with no Changed subscription; when it is not found it stays null and
        /// the page treats the data rate as read-only.
        /// </summary>
        private ParameterEntryProxy _ssiEncoderDataRateParameter ;
        /// <summary>
        /// Optional; IsSensorWithIndex reads its index struct variable when the sensor 2 type is 1,
        /// and its Changed event re-runs UpdateSensorUsage.
        /// </summary>
        private ParameterEntryProxy _digitalIncrementalEncoder2Type ;
        /// <summary>
        /// Optional; IsSensorWithIndex reads its index struct variable when the sensor 2 type is 2,
        /// and its Changed event re-runs UpdateSensorUsage.
        /// </summary>
        private ParameterEntryProxy _analogIncrementalEncoderType ;
        private IOMappingDefinition _ioMappingDefinition;
        private MappingDefinition _digitalInputsMappingDefinition;

        #endregion


        #region C - Tors

        /// <summary>
        /// Only sets automation id, label and description here; binding to drive parameters and
        /// building the input list wait for Initialize.
        /// </summary>
        public DigitalInputsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets the mapping definition for the IO.
        /// </summary>
        protected IOMappingDefinition IOMappingDefinition
        {
            // Created on first access, so the getter never returns null; it stays empty until
            // InitIOMappingDefinition fills it.
            get { return _ioMappingDefinition ?? (_ioMappingDefinition = new IOMappingDefinition()); }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the mapping definition for the digital inputs.
        /// </summary>
        protected MappingDefinition DigitalInputsMappingDefinition
        {
            // Created on first access and filled by InitDigitalInputsMappingDefinition; the
            // lookups in GetSensor2Type and the encoder index checks go through it.
            get { return _digitalInputsMappingDefinition ?? (_digitalInputsMappingDefinition = new MappingDefinition()); }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the list of hardware defined digital inputs.
        /// </summary>
       public List<DigitalInputSelectionItem> Inputs
        {
            get { return _inputs; }
            set
            {
                // Reference comparison: assigning the same list instance raises no notification,
                // while a new list with equal contents does.
                if (value != _inputs)
                {
                    _inputs = value;
                    OnPropertyChanged("Inputs");
                }
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets or sets the selected input.
        /// </summary>
        public DigitalInputSelectionItem SelectedInput
        {
            get { return _selectedInput; }
            set
            {
                // Raises the notification on every assignment, even when the same item is set
                // again.
                _selectedInput = value;
                OnPropertyChanged("SelectedInput");
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets and Sets if the sensor is used or not .
        /// </summary>
        public bool IsSensorActivated
        {
            get { return _sensorState; }
            set
            {
                _sensorState = value;
                OnPropertyChanged("IsSensorActivated");
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Checks if a message regarding the sensor usage is visible.
        /// </summary>
        public bool IsSensorMessageVisible
        {
            // The message shows only when an input is taken by the sensor and the SSI data-rate
            // parameter reports read-only, or when that parameter was not found
            // (IsSsiEncoderDataRateReadOnly then defaults to true).
            get { return (IsSensorActivated) && (IsSsiEncoderDataRateReadOnly); }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Checks if the SSI Encoder data rate is read-only
        /// </summary>
        private bool IsSsiEncoderDataRateReadOnly
        {
            get
            {
                // Starts at true, so a missing data rate parameter counts as read-only and lets
                // the sensor message show.
                var isSsiEncoderDataRateReadOnly = true;

                if (_ssiEncoderDataRateParameter != null)
                {
                    // The result is the negation of IsWritable, so a writable parameter
                    // yields false here.
                    isSsiEncoderDataRateReadOnly = !_ssiEncoderDataRateParameter.IsWritable;
                }

                return isSsiEncoderDataRateReadOnly;
            }
        }


        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the command for selecting the input selection item.
        /// </summary>
        public ICommand InputSelectionChanged
        {
            get
            {
                // Built once on first access and cached; its CanExecute predicate always returns
                // true.
                return _inputSelectionChanged ?? (_inputSelectionChanged =
                                                  new DelegateCommand<RoutedEventArgs>(
                                                      OnInputSelectionChanged,
                                                      e => true));
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the command for opening the actuated edit state on the paramter value of a data grid cell.
        /// The command will be called when the left mouse button was pressed inside a data grid cell.
        /// </summary>
        public ICommand MouseLeftButtonDownCommand
        {
            get
            {
                // Cached like InputSelectionChanged and always executable; the handler needs the
                // mouse event arguments to find the clicked cell.
                return _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand =
                                                       new DelegateCommand<MouseButtonEventArgs>(OnMouseLeftButtonDown,
                                                                                                 e => true));
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Initializes this instance.
        /// </summary>
       public override bool Initialize(object source, UiElementInitializeMode mode)
       {
           // Parameters are connected before anything else; if the sensor configuration parameter
           // is not found, nothing else below runs and base.Initialize is skipped.
           var result = ConnectViewModelsWithParameters();

           // The mapping definitions, help id and input items are only set up in Minimized mode;
           // other modes go straight on to the base initialization.
           if (result && mode == UiElementInitializeMode.Minimized)
           {
               // Both mapping definitions must be filled before InitializeInputs, because each
               // item receives IOMappingDefinition and the sensor lookups use
               // DigitalInputsMappingDefinition.
               InitIOMappingDefinition();
               InitDigitalInputsMappingDefinition();
               SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupDigitalInputs, 0);
               result = InitializeInputs(source, mode);
           }

           if (result)
           {
               // The base initialization runs only after the page-specific steps have all
               // succeeded.
               result = base.Initialize(source, mode);
           }

           return result;
       }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes the mapping definitions for all IO utilized by this Wizard page.
        /// </summary>
        protected virtual void InitIOMappingDefinition()
        {
            // Clearing first keeps a repeated initialization from adding the same items twice.
            IOMappingDefinition.Clear();

            // Each item pairs a functionality type with a label and the numeric value passed as
            // third argument; CheckValidity compares item functionality labels against the unique
            // id looked up here for NoneFunctionality.
            IOMappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.NoneFunctionality, "None", 255L));
            IOMappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.PositiveLimitSwitch, "PositiveLimitSwitch", 1L));
            IOMappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.PositiveLimitSwitchWithoutErrors, "PositiveLimitSwitchWithoutErrors", 25L));
            IOMappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.NegativeLimitSwitch, "NegativeLimitSwitch", 0L));
            IOMappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.NegativeLimitSwitchWithoutErrors, "NegativeLimitSwitchWithoutErrors", 24L));
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Initializes the mapping definitions for the digital inputs.
        /// </summary>
        protected virtual void InitDigitalInputsMappingDefinition()
        {
            // Cleared for the same reason as the IO mapping, so repeated initialization keeps one
            // entry per type.
            DigitalInputsMappingDefinition.Clear();

            // The unique ids of these three entries are the struct variable keys passed to
            // GetStructVariable in IsDigitalIncEncoder2WithIndex, IsAnalogIncEncoderWithIndex and
            // GetSensor2Type.
            DigitalInputsMappingDefinition.AddItem(new IncEncoderMappingDefinitionItem(IncEncoderType.Index, "SIncEncoderType_Index"));
            DigitalInputsMappingDefinition.AddItem(new AnalogIncrementalEncoderMappingDefinitionItem(AnalogIncrementalEncoderType.Index, "SAnalogIncEncoderType_Index"));
            DigitalInputsMappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.Sensor2Type, "SSensorConfigBits_Sensor2Type"));
        }


        #endregion

        #region Private Methods

        private void InitAutomationId()
        {
            AutomationId = "DigitalInputs";
        }

        //---------------------------------------------------------------------

        private void InitLabelDescription()
        {
            // The as-cast yields null when the resource is missing or is not a string.
            Label = ResourceDictionary[ResourceKeys.LabelDigitalInputsKey] as string;
            Description = ResourceDictionary[ResourceKeys.DescriptionDigitalInputsPage] as string;
        }

        //---------------------------------------------------------------------

        private bool InitializeInputs(object source, UiElementInitializeMode mode)
        {
            var result = true;

            // With no InputsOutputs the Inputs list is left as it was and the method still reports
            // success.
            if (InputsOutputs != null)
            {
                var itemList = new List<DigitalInputSelectionItem>();

                foreach (var input in InputsOutputs.DigitalInputItems)
                {
                    // Uses the virtual factory so derived pages can supply their own item type; a
                    // null result skips that input.
                    var item = CreateDigitalInputSelectionItem(ParameterDictionary, input, IOMappingDefinition, IsSensorActivated);

                    if (item != null)
                    {
                        // Each item gets the axis, builds its view models, is parented to this
                        // page and is then initialized. A failing item clears the result but is
                        // still added, and the loop goes on.
                        item.Axis = Axis;
                        item.CreateViewModels();
                        item.InitParent(this, false);
                        result &= item.Initialize(source, mode);
                        itemList.Add(item);
                    }
                }

                // The finished list is assigned once, so bindings get a single change
                // notification.
                Inputs = itemList;

                // SelectDefaultInput always returns true, so it never changes the result.
                result &= SelectDefaultInput();
            }

            return result;
        }

        //---------------------------------------------------------------------

        private bool InitSensorConfiguration()
        {
            var res = false;
            var deviceDrive = AxisInfo.DcsDeviceDrive;

            // On success the Changed subscription makes every edit of the sensor configuration
            // re-run UpdateSensorUsage.
            if (SearchParameter(deviceDrive.SensorsConfiguration.Index, deviceDrive.SensorsConfiguration.SubIndex, out _sensorConfigurationParameter))
            {
                _sensorConfigurationParameter.Changed += OnSensorConfigurationParameterChanged;
                res = true;
            }

            return res;
        }

        //---------------------------------------------------------------------

        private void InitSsiEncoderDataRate()
        {
            var deviceDrive = AxisInfo.DcsDeviceDrive;

            // The search result is ignored; this parameter is only read by
            // IsSsiEncoderDataRateReadOnly.
            SearchParameter(deviceDrive.SsiEncoderDataRate.Index, deviceDrive.SsiEncoderDataRate.SubIndex, out _ssiEncoderDataRateParameter);
        }

        //---------------------------------------------------------------------

        private void InitDigIncEncoder2Type()
        {
            var deviceDrive = AxisInfo.DcsDeviceDrive;

            // Subscribes only when the parameter exists; otherwise the field stays null and
            // IsDigitalIncEncoder2WithIndex falls back to true.
            if (SearchParameter(deviceDrive.DigitalIncrementalEncoder2Type.Index, deviceDrive.DigitalIncrementalEncoder2Type.SubIndex, out _digitalIncrementalEncoder2Type))
            {
                _digitalIncrementalEncoder2Type.Changed += OnDigitalIncrementalEncoder2TypeChanged;
            }
        }

        //---------------------------------------------------------------------

        private void InitAnalogIncEncoderType()
        {
            var deviceDrive = AxisInfo.DcsDeviceDrive;

            // Subscribes only when the parameter exists; otherwise IsAnalogIncEncoderWithIndex
            // falls back to true.
            if (SearchParameter(deviceDrive.AnalogIncrementalEncoderType.Index, deviceDrive.AnalogIncrementalEncoderType.SubIndex, out _analogIncrementalEncoderType))
            {
                _analogIncrementalEncoderType.Changed += OnAnalogIncrementalEncoderTypeChanged;
            }
        }

        //---------------------------------------------------------------------

        public override bool Show()
        {
            var result = true;

            // Sensor usage is recomputed before the items are shown, so they show flags from the
            // current parameter values.
            UpdateSensorUsage();

            foreach (DigitalInputSelectionItem item in Inputs)
            {
                // The non-short-circuit &= makes every item's Show run even after one has failed.
                result &= item.Show();
            }

            result &= base.Show();

            return result;
        }

        //---------------------------------------------------------------------

        private DigitalInputOutputSensorInfo CreateSensorInfo()
        {
            // GetDeviceName returns an empty string when no wizard device info is set.
            var deviceName = GetDeviceName();

            return CreateSensorInfo(deviceName);
        }

        //---------------------------------------------------------------------

        protected virtual DigitalInputOutputSensorInfo CreateSensorInfo(string deviceName)
        {
            // Virtual so a derived page can return its own sensor info type.
            return new DigitalInputOutputSensorInfo(deviceName);
        }

        //---------------------------------------------------------------------

        protected virtual DigitalInputSelectionItem CreateDigitalInputSelectionItem(ParameterDictionaryProxy parameterDictionary, DigitalInputProxy digitalInput, IOMappingDefinition mappingDefinition, bool sensorState)
        {
            return new DigitalInputSelectionItem(parameterDictionary, digitalInput, mappingDefinition, sensorState);
        }

        //---------------------------------------------------------------------

        private bool SelectDefaultInput()
        {
            // With an empty list SelectedInput keeps its previous value.
            if (_inputs.Count > 0)
            {
                SelectedInput = _inputs[0];
            }

            return true;
        }

        //---------------------------------------------------------------------

        private bool ConnectViewModelsWithParameters()
        {
            // The sensor configuration parameter is required; the three optional parameters are
            // only looked up when it is found.
            var result = InitSensorConfiguration();

            if (result)
            {
                InitDigIncEncoder2Type();
                InitAnalogIncEncoderType();
                InitSsiEncoderDataRate();
                // On a first Initialize Inputs is still null, so this pass marks no items, sets
                // IsSensorActivated to false and IsValid to true.
                UpdateSensorUsage();
            }

            return result;
        }

        //---------------------------------------------------------------------

        private void UpdateSensorUsage()
        {
            // Defaults to valid; the functionality check below only runs when an input is in use
            // by the sensor.
            bool connectionState = true;

            // The order matters: items are marked first, the page flag is derived from them, and
            // the validity check depends on that flag.
            UpdateItemSensorState();
            UpdateSensorState();

            // check validity only, if Sensor is used
            if (IsSensorActivated)
            {
                connectionState = CheckValidity();
            }

            IsValid = connectionState;
        }

        //---------------------------------------------------------------------

        private void UpdateItemSensorState()
        {
            if (Inputs != null)
            {
                // A null info leaves every item's sensor flag unchanged.
                DigitalInputOutputSensorInfo info = CreateSensorInfo();

                if (info != null)
                {
                    // The sensor type and its index flag are read once per update and then applied
                    // to every item.
                    int sensor2Type = GetSensor2Type();
                    bool isSensorWithIndex = IsSensorWithIndex(sensor2Type);

                    foreach (DigitalInputSelectionItem item in Inputs)
                    {
                        // The info decides from the item's id, the sensor 2 type and the index
                        // flag whether the input is taken by the sensor, and overwrites the item's
                        // flag.
                        item.IsSensorActivated = info.IsDigitalInputUsedForSensor2(item.Id, sensor2Type, isSensorWithIndex);
                    }
                }
            }
        }

        //---------------------------------------------------------------------

        private void UpdateSensorState()
        {
            // Stays false when Inputs is null or empty, which clears the page flag.
            var result = false;

            if (Inputs != null)
            {
                foreach (DigitalInputSelectionItem item in Inputs)
                {
                    if (item.IsSensorActivated)
                    {
                        result = true;
                        break;
                    }
                }
            }

            IsSensorActivated = result;
        }

        //---------------------------------------------------------------------

        private bool CheckValidity()
        {
            var connectionState = true;

            if (IOMappingDefinition != null)
            {
                // This id is compared with each item's functionality label to tell whether the
                // item has no functionality assigned.
                var noneFunctionalityUniqueId = IOMappingDefinition.GetTypeUniqueId(IOFunctionalityType.NoneFunctionality);
                
                foreach (DigitalInputSelectionItem item in Inputs)
                {
                    // The first input that is used by the sensor and has a label other than the
                    // none id makes the page invalid. For example, a sensor-used input labelled
                    // with the none id passes, but one set to a limit switch fails.
                    if (item.IsSensorActivated && (item.Functionality.Label != noneFunctionalityUniqueId))
                    {
                        connectionState = false;
                        break;
                    }
                }
            }

            return connectionState;
        }

        //---------------------------------------------------------------------

        public void UpdateValidity()
        {
            // Calls CheckValidity directly without recomputing sensor flags; since that check only
            // fails on items already marked as used by the sensor, no extra gate on
            // IsSensorActivated is needed.
            IsValid = CheckValidity();
        }

        //---------------------------------------------------------------------

        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            // The base check is always asked for descendants only, whatever the argument; the
            // sensor check then runs only if the descendants are valid.
            var res = base.GetIsValid(true);

            if (res)
            {
                res = IsSensorSelectionValid();
            }

            // The combined result is stored as well as returned.
            SetInternalIsValid(res);

            return res;
        }

        //---------------------------------------------------------------------

        private bool IsSensorWithIndex(int sensor2Type)
        {
            var isSensorWithIndex = false;

            // Type 1 is checked against the digital encoder 2 parameter and type 2 against the
            // analog encoder parameter. Any other value, including the 0 GetSensor2Type returns
            // when nothing can be read, gives false.
            switch (sensor2Type)
            {
                case 1:
                    {
                        isSensorWithIndex = IsDigitalIncEncoder2WithIndex();
                        break;
                    }
                    
                case 2:
                    {
                         isSensorWithIndex = IsAnalogIncEncoderWithIndex();
                        break;
                    }
            }

            return isSensorWithIndex;
        }

        //---------------------------------------------------------------------

        private bool IsDigitalIncEncoder2WithIndex()
        {
            // Defaults to true, so a missing parameter, struct variable or unreadable value counts
            // as with index. A read value of 0 gives false and 3 gives true.
            var isDigitalIncEncoder2WithIndex = true;
            var value = 0L;
            var unit = string.Empty;

            var digitalIncEncoder2TypeUniqueIndex = DigitalInputsMappingDefinition.GetTypeUniqueId(IncEncoderType.Index);

            if (!string.IsNullOrEmpty(digitalIncEncoder2TypeUniqueIndex))
            {
                var digitalIncEncoder2TypeIndex = _digitalIncrementalEncoder2Type?.GetStructVariable(digitalIncEncoder2TypeUniqueIndex);

                if ((digitalIncEncoder2TypeIndex != null) &&
                    (digitalIncEncoder2TypeIndex.GetValue(ref value, ref unit)))
                {
                    isDigitalIncEncoder2WithIndex = (value > 0);
                }
            }

            return isDigitalIncEncoder2WithIndex;
        }

        //---------------------------------------------------------------------

        private bool IsAnalogIncEncoderWithIndex()
        {
            // Same rule as the digital encoder check: true unless a value is read, and then true
            // only for values above 0.
            var isAnalogIncoderWithIndex = true;
            var value = 0L;
            var unit = string.Empty;

            var analogIncoderTypeUniqueIndex = DigitalInputsMappingDefinition.GetTypeUniqueId(AnalogIncrementalEncoderType.Index);

            if (!string.IsNullOrEmpty(analogIncoderTypeUniqueIndex))
            {
                var analogIncoderTypeIndex = _analogIncrementalEncoderType?.GetStructVariable(analogIncoderTypeUniqueIndex);

                if ((analogIncoderTypeIndex != null) &&
                    (analogIncoderTypeIndex.GetValue(ref value, ref unit)))
                {
                    isAnalogIncoderWithIndex = (value > 0);
                }
            }

            return isAnalogIncoderWithIndex;
        }

        //---------------------------------------------------------------------

        private bool IsSensorSelectionValid()
        {
            var result = true;

            if (IsSensorActivated)
            {
                result = CheckValidity();
            }

            return result;
        }

        //---------------------------------------------------------------------

        string GetDeviceName()
        {
            var deviceName = string.Empty;

            if (WizardDeviceInfos != null)
            {
                deviceName = WizardDeviceInfos.DeviceName;
            }

            return deviceName;
        }

        //---------------------------------------------------------------------

        private int GetSensor2Type()
        {
            // Returns 0 when the id is empty, the parameter or struct variable is missing, or the
            // value cannot be read. IsSensorWithIndex treats that 0 as a sensor without index.
            var sensor2Type = 0;
            var value = 0L;
            var unit = string.Empty;

            var sensor2TypeUniqueIndex = DigitalInputsMappingDefinition.GetTypeUniqueId(SensorMappingType.Sensor2Type);

            if (!string.IsNullOrEmpty(sensor2TypeUniqueIndex))
            {
                var sensor2Type2TypeIndex = _sensorConfigurationParameter?.GetStructVariable(sensor2TypeUniqueIndex);

                if ((sensor2Type2TypeIndex != null) &&
                    (sensor2Type2TypeIndex.GetValue(ref value, ref unit)))
                {
                    // The long value is cast to int; in the default unchecked context, a value
                    // outside the int range keeps only its low 32 bits.
                    sensor2Type = (int)value;
                }
            }

            return sensor2Type;
        }

        //---------------------------------------------------------------------

        private void OnInputSelectionChanged(RoutedEventArgs e)
        {
            // Events whose source is not a Selector, or whose selected item is not a
            // DigitalInputSelectionItem, leave SelectedInput unchanged.
            if (e != null)
            {
                var selector = e.Source as Selector;

                if (selector != null)
                {
                    // And retrieve the corresponding item
                    DigitalInputSelectionItem sel = selector.SelectedItem as DigitalInputSelectionItem;

                    if (sel != null)
                    {
                        SelectedInput = sel;
                    }
                }
            }
        }

        //---------------------------------------------------------------------

        private void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // If the source of the event is a cell, the cell is to be activated directly.
            if (e != null)
            {
                // Walks up the visual tree from the clicked element to the cell that contains it.
                var cell = (e.OriginalSource as FrameworkElement).FindVisualParent<DataGridCell>();

                // Only cells that are editable and not already being edited are put into edit
                // mode.
                if ((cell != null) && !cell.IsEditing && !cell.IsReadOnly)
                {
                    var dataGrid = cell.FindVisualParent<DataGrid>();

                    if (dataGrid != null)
                    {
                        // Focusing the cell first lets BeginEdit act on the clicked cell.
                        if (!cell.IsFocused)
                        {
                            cell.Focus();
                        }

                        dataGrid.BeginEdit();
                    }
                }

                // The row that holds the cell is also focused and selected.
                var row = cell.FindVisualParent<DataGridRow>();

                if (row != null)
                {
                    if (!row.IsFocused)
                    {
                        row.Focus();
                    }

                    if (!row.IsSelected)
                    {
                        row.IsSelected = true;
                    }
                }

                // Leaving the event unhandled lets it keep routing to other handlers.
                e.Handled = false;
            }
        }

        //---------------------------------------------------------------------

        void OnSensorConfigurationParameterChanged(object sender, GenericEventArgs<IParameterModel> eventArgs)
        {
            // Any change of the sensor configuration re-runs the whole update: item flags, page
            // flag and IsValid.
            UpdateSensorUsage();
        }

        //---------------------------------------------------------------------

        void OnDigitalIncrementalEncoder2TypeChanged(object sender, GenericEventArgs<IParameterModel> eventArgs)
        {
            // A change of the digital encoder 2 type can change the index flag, so the full update
            // runs again.
            UpdateSensorUsage();
        }

        //---------------------------------------------------------------------

        void OnAnalogIncrementalEncoderTypeChanged(object sender, GenericEventArgs<IParameterModel> eventArgs)
        {
            // A change of the analog encoder type can change the index flag, so the full update
            // runs again.
            UpdateSensorUsage();
        }


        #endregion
    }
}
