/*
 * Runs a startup-wizard page where the user picks a commutation type and commutation sensors for a
 * motor axis, and can edit an SSI commutation offset. The first Initialize, in Minimized mode,
 * builds the connector and control-structure mapping definitions, looks up the drive parameters
 * and subscribes to their Changed events. Show reloads both combos, marks the choices that the
 * current connector setup rules out, selects a default sensor entry and recomputes the warning
 * text and the offset visibility. The change handlers repeat parts of that validation, so invalid
 * combo entries, the selected sensor and the message follow later parameter edits.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Commutation
{
    using System.Collections.Generic;
    using System.ComponentModel;

    using CommonNetLib.Common;
    using static CommonNetLib.Common.ResourceDictionaries;
    using CommonNetLib.CommunicationModel.Definitions;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.Controls.Parameters.Classes;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
    using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
    using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Commutation.Classes;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.Themes;

    public class CommutationPageViewModel : StartupWizardPageViewModel
    {
        #region Fields

        private string _sensorsAdvice = string.Empty;

        private string _sensorsMessage = string.Empty;

        /// <summary>
        /// Maps connector types X4, X5 and X6 to sensor indexes for the Connectors lookups. It is
        /// created lazily and filled by InitConnectorDefinition, so lookups made before Initialize
        /// use an empty definition.
        /// </summary>
        private ConnectorMappingDefinition _connectorMappingDefinition;

        /// <summary>
        /// Holds the mounting-position control-structure bit. GetMountingPositionVariable uses its
        /// unique id as the prefix of struct variable names.
        /// </summary>
        private MappingDefinition _commutationMappingDefinition;

        private ParameterComboViewModel _commutationTypeViewModel;

        private ParameterComboViewModel _commutationSensorsViewModel;
        
        private ParameterEditViewModel _ssiCommutationOffsetViewModel;

        private CommutationTypeModel _commutationTypeModel;

        private CommutationSensorModel _commutationSensorModel;

        /// <summary>
        /// Commutation sensors parameter. Its raw value is what the message, visibility and
        /// connector-label helpers read, so all of them return their empty or false defaults while
        /// it is null.
        /// </summary>
        private ParameterEntryProxy _commutationSensorsParameter;

        private ParameterEntryProxy _motorTypeParameterEntry;

        private ParameterEntryProxy _sensorsConfigurationParameterEntry;
        
        private ParameterEntryProxy _ssiCommutationOffsetParameterEntry;

        private bool _isSensorsMessageVisible;

        /// <summary>
        /// Set to true only when the SSI offset parameter is found. It chooses which of the two
        /// branches UpdateSensorsMessages takes.
        /// </summary>
        private bool _isSsiCommutationCompatible;
        
        private bool _isSsiCommutationOffsetVisible;

        /// <summary>
        /// Mounting-position struct variable for the X5 sensor index, or null when not found. A
        /// value of 1 makes ValidateSensorMountingPosition mark matching sensor entries invalid.
        /// </summary>
        private ParameterStructVariableProxy _x5MountingPosition;

        private ParameterStructVariableProxy _x6MountingPosition;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets only the automation id, label and description. Parameters and models are connected
        /// later in Initialize, because connecting needs the axis information.
        /// </summary>
        public CommutationPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }

        #endregion Constructors

        #region Properties

        protected CommutationTypeModel CommutationTypeModel
        {
            get
            {
                return _commutationTypeModel;
            }
        }

        protected CommutationSensorModel CommutationSensorModel
        {
            get
            {
                return _commutationSensorModel;
            }
        }

        /// <summary>
        /// Created on first access with this page as parent. Reading the property before
        /// ConnectCommutationTypeViewModel gives a combo with no model bound.
        /// </summary>
        public ParameterComboViewModel CommutationTypeViewModel
        {
            get
            {
                return _commutationTypeViewModel ?? (_commutationTypeViewModel = CreateParameterComboViewModel());
            }
        }

        public ParameterComboViewModel CommutationSensorsViewModel
        {
            get
            {
                return _commutationSensorsViewModel ?? (_commutationSensorsViewModel = CreateParameterComboViewModel());
            }
        }
        
        public ParameterEditViewModel SsiCommutationOffsetViewModel
        {
            get
            {
                return _ssiCommutationOffsetViewModel ?? (_ssiCommutationOffsetViewModel = CreateParameterEditViewModel());
            }
        }
        
        /// <summary>
        /// Each setter below raises PropertyChanged only when the value actually changes, so
        /// repeated writes of the same value from UpdateSensorsMessages cause no UI refresh.
        /// </summary>
        public bool IsSensorsMessageVisible
        {
            get
            {
                return _isSensorsMessageVisible;
            }

            set
            {
                if (_isSensorsMessageVisible != value)
                {
                    _isSensorsMessageVisible = value;
                    OnPropertyChanged("IsSensorsMessageVisible");
                }
            }
        }

        public string SensorsMessage
        {
            get
            {
                return _sensorsMessage;
            }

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
            get
            {
                return _sensorsAdvice;
            }

            set
            {
                if (_sensorsAdvice != value)
                {
                    _sensorsAdvice = value;
                    OnPropertyChanged("SensorsAdvice");
                }
            }
        }        
        
        public bool IsSsiCommutationOffsetVisible
        {
            get
            {
                return _isSsiCommutationOffsetVisible;
            }

            set
            {
                if (_isSsiCommutationOffsetVisible != value)
                {
                    _isSsiCommutationOffsetVisible = value;
                    OnPropertyChanged("IsSsiCommutationOffsetVisible");
                }
            }
        }

        /// <summary>
        /// Falls back to an empty string when the SSI offset parameter was not found on this axis.
        /// </summary>
        public string SsiCommutationOffsetLabel
        {
            get
            {
                if (_ssiCommutationOffsetParameterEntry != null)
                {
                    return _ssiCommutationOffsetParameterEntry.Label;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        protected ConnectorMappingDefinition ConnectorMappingDefinition
        {
            get
            {
                return _connectorMappingDefinition ?? (_connectorMappingDefinition = new ConnectorMappingDefinition());
            }
        }

        protected MappingDefinition CommutationMappingDefinition
        {
            get
            {
                return _commutationMappingDefinition ?? (_commutationMappingDefinition = new MappingDefinition());
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Wiring happens only for the Minimized mode. base.Initialize runs only if that wiring
        /// succeeded, and for other modes result stays true, so the base call always runs. A failed
        /// lookup of the commutation sensors parameter makes the whole call return false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;

            if (mode == UiElementInitializeMode.Minimized)
            {
                // First time, so all create models, etc..
                InitConnectorDefinition();
                InitCommutationMappingDefinition();
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupCommutation, 0);
                // The connector definition must already be filled at this point, because the
                // sensor model and the mounting-position lookups read sensor indexes from it.
                result = ConnectModelsWithParameters();
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        /// <summary>
        /// The single &amp; evaluates both init calls even if the first fails, so both combos are
        /// always refreshed. Selecting the default sensor entry comes after validation, so it runs
        /// on the current range. The message and the visibility are computed last, from the state
        /// this leaves behind.
        /// </summary>
        public override bool Show()
        {
            bool success = InitCommutationTypeModelData() &
                           InitCommutationsSensorsModelData();
            SsiCommutationOffsetViewModel.InitModelData();
            SelectFirstCommutationSensorItem();
            UpdateSensorsMessages();
            UpdateIsSsiCommutationOffsetVisible();

            return success;
        }

        /// <summary>
        /// Overridable factory. It receives the same Connectors and ConnectorMappingDefinition
        /// instances that this page uses for its own validation, so both sides resolve sensor
        /// indexes the same way.
        /// </summary>
        protected virtual CommutationSensorModel CreateCommutationSensorModel(ParameterEntryProxy commutationSensorsParameter)
        {
            return
                new CommutationSensorModel(
                    Connectors,
                    ConnectorMappingDefinition,
                    commutationSensorsParameter);
        }

        /// <summary>
        /// Reads _motorTypeParameterEntry, so it must be called after that field is assigned, as
        /// ConnectCommutationTypeViewModel does.
        /// </summary>
        protected virtual CommutationTypeModel CreateCommutationTypeModel()
        {
            var result = new CommutationTypeModel
            {
                SourceParameterModel = _motorTypeParameterEntry
            };
            return result;
        }

        /// <summary>
        /// Returns false when the motor type parameter was not found, which skips the EC-only
        /// sensor check in ValidateSensors.
        /// </summary>
        protected bool IsEcMotor()
        {
            bool result = false;

            if (_motorTypeParameterEntry != null)
            {
                result = MotorTypeCheck.IsEcMotor(_motorTypeParameterEntry);
            }
            return result;
        }

        /// <summary>
        /// Adds invalid marks but does not reset earlier ones; InitCommutationTypeInvalidValues
        /// resets first. If GetEnumRange fails, nothing is marked.
        /// </summary>
        protected virtual void ValidateType()
        {
            var values = new List<string>();
            int sensorIndexX4 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X4);
            int sensorIndexX5 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X5);
            int sensorIndexX6 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);

            if (CommutationTypeModel.GetEnumRange(ref values))
            {
                foreach (string comutationType in values)
                {
                    // A sinus-commutated type is ruled out only when both X5 and X6 report no
                    // sensor functionality. A block-commutated type needs X4, so it is ruled out
                    // when X4 reports none. One value can be added twice if it matches both
                    // checks.
                    if (CommutationTypeModel.IsEcMotorSinusCommutated(comutationType) &&
                        Connectors.IsSensorIdFunctionalityNone(sensorIndexX5) &&
                        Connectors.IsSensorIdFunctionalityNone(sensorIndexX6))
                    {
                        CommutationTypeViewModel.AddInvalidStringValue(comutationType);
                    }

                    if (CommutationTypeModel.IsEcMotorBlockCommutated(comutationType) &&
                        Connectors.IsSensorIdFunctionalityNone(sensorIndexX4))
                    {
                        CommutationTypeViewModel.AddInvalidStringValue(comutationType);
                    }
                }
            }
        }

        protected virtual void ValidateSensors()
        {
            // Starts from a clean invalid set, so every call rebuilds the marks from the EC check
            // and the mounting positions alone.
            CommutationSensorsViewModel.ResetInvalidStringValueRange();

            if (IsEcMotor())
            {
                // If connectorId is NoFunction or
                // NotValid, sensor is not compatible with ecmotor
                var values = new List<long>();
                var valueDescriptions = new List<string>();
                if (CommutationSensorModel != null &&
                    CommutationSensorModel.GetEnumRanges(ref values, ref valueDescriptions))
                {
                    // The first entry is marked only when there is more than one entry. For
                    // example, values [0, 17, 32] mark description[0] invalid, while a lone [0]
                    // stays selectable so the combo is never left with nothing valid.
                    if (values.Count > 1)
                    {
                        if (values[0] == 0)
                        {
                            CommutationSensorsViewModel.AddInvalidStringValue(valueDescriptions[0]);
                        }
                    }
                }
            }

            ValidateAllSensorMountingPositions();
        }

        /// <summary>
        /// Checks X5 and then X6. Their invalid marks add up on the same combo, because only
        /// ValidateSensors resets them.
        /// </summary>
        private void ValidateAllSensorMountingPositions()
        {
            int sensorIndexX5 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X5);
            int sensorIndexX6 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);

            ValidateMountingPosition(_x5MountingPosition, sensorIndexX5);
            ValidateMountingPosition(_x6MountingPosition, sensorIndexX6);

            // When the mounting-position checks leave no sensor entry selectable, every commutation
            // type is set invalid and the first sensor entry is selected. Selection only happens if
            // nothing is selected yet, so the combo never stays empty.
            if(!IsAnyCommutationSensorValid())
            {
                SetAllCommutationTypesAsValid(false);
                SelectFirstCommutationSensorItem();
            }
        }

        /// <summary>
        /// A missing variable or a failed GetValue leaves the combo unchanged for that connector.
        /// </summary>
        private void ValidateMountingPosition(ParameterStructVariableProxy mountingPosition, int indexSensor)
        {
            var optionalInfo = string.Empty;
            long value = 0;
            if (mountingPosition != null &&
                mountingPosition.GetValue(ref value, ref optionalInfo))
            {
                ValidateSensorMountingPosition(indexSensor, value);
            }
        }

        /// <summary>
        /// Only a mounting-position value of 1 rules out entries. It marks every sensor description
        /// that contains the connector's label as a substring.
        /// </summary>
        private void ValidateSensorMountingPosition(int sensorIndex, long mountingPositionValue)
        {
            var connectorLabel = GetConnectorLabel(sensorIndex);

            var commutationSensorsEnums = new List<string>();
            if (CommutationSensorModel != null)
            {
                CommutationSensorModel.GetEnumRange(ref commutationSensorsEnums);
            }

            foreach(var commutationSensorsEnum in commutationSensorsEnums)
            {
                // If GetConnectorLabel finds no connector, the label is empty. string.Contains of
                // an empty string is true, so in that case a value of 1 marks every entry invalid.
                if (mountingPositionValue == 1 &&
                    commutationSensorsEnum.Contains(connectorLabel))
                {
                    CommutationSensorsViewModel.AddInvalidStringValue(commutationSensorsEnum);
                }
            }
        }

        /// <summary>
        /// Only writes items whose flag differs from the requested one. The only caller passes
        /// false, which disables every commutation type when no sensor entry is left selectable.
        /// </summary>
        private void SetAllCommutationTypesAsValid(bool valid)
        {
            var stringValues = CommutationTypeViewModel.StringValueRange;
            if (stringValues != null)
            {
                foreach (ParameterStringValueItem stringValue in stringValues)
                {
                    if (stringValue.IsValid != valid)
                    {
                        stringValue.IsValid = valid;
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. The sensor model must exist before InitMountingPositionMonitoring,
        /// because that method ends with ValidateSensors. Only the commutation sensors result is
        /// returned; a missing motor type or SSI offset parameter does not fail Initialize.
        /// </summary>
        private bool ConnectModelsWithParameters()
        {
            ConnectCommutationTypeViewModel();
            bool result = ConnectCommutationSensorsViewModel();
            ConnectSsiCommutationOffsetViewModel();

            InitSensorsConfigurationModel();
            InitMountingPositionMonitoring();
            return result;
        }

        /// <summary>
        /// Subscribes to motor type changes before the model is created. The page's enabled state
        /// is set only when the combo accepts the model.
        /// </summary>
        private void ConnectCommutationTypeViewModel()
        {
            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(
                dcsCanOpenDrive.MotorType.Index,
                dcsCanOpenDrive.MotorType.SubIndex,
                out _motorTypeParameterEntry))
            {
                _motorTypeParameterEntry.Changed += OnMotorTypeChanged;

                _commutationTypeModel = CreateCommutationTypeModel();
                if (CommutationTypeViewModel.InitModel(_commutationTypeModel))
                {
                    CheckEnablePageState(_motorTypeParameterEntry);
                }
            }
        }

        /// <summary>
        /// Returns false when the axis has no commutation sensors definition or the parameter
        /// search fails. In both cases the sensor model stays null.
        /// </summary>
        private bool ConnectCommutationSensorsViewModel()
        {
            bool result = false;
            DcsDeviceDrive axis = AxisInfo.DcsDeviceDrive;
            
            if (axis.CommutationSensors != null && 
                SearchParameter(axis.CommutationSensors.Index, axis.CommutationSensors.SubIndex, out _commutationSensorsParameter))
            {
                _commutationSensorModel = 
                    CreateCommutationSensorModel(_commutationSensorsParameter);
                result = CommutationSensorsViewModel.InitModel(_commutationSensorModel);
                _commutationSensorsParameter.Changed += OnCommutationSensorsChanged;
            }

            return result;
        }

        private void ConnectSsiCommutationOffsetViewModel()
        {
            DcsDeviceDrive axis = AxisInfo.DcsDeviceDrive;

            // An axis without this definition or parameter keeps _isSsiCommutationCompatible
            // false, and UpdateSensorsMessages then uses its plain branch.
            if (axis.SsiCommutationOffsetValue != null && 
                SearchParameter(axis.SsiCommutationOffsetValue.Index, axis.SsiCommutationOffsetValue.SubIndex, out _ssiCommutationOffsetParameterEntry))
            {                
                _isSsiCommutationCompatible = true;
                SsiCommutationOffsetViewModel.InitModel(_ssiCommutationOffsetParameterEntry);
            }
        }

        private CommonNetLib.Controls.Parameters.ParameterComboViewModel CreateParameterComboViewModel()
        {
            var parameterComboViewModel = new ParameterComboViewModel
            {
                ShowLabel = false // No label needed, using description instead
            };
            parameterComboViewModel.InitParent(this, false);
            return parameterComboViewModel;
        }

        private CommonNetLib.Controls.Parameters.ParameterEditViewModel CreateParameterEditViewModel()
        {
            var parameterEditViewModel = new ParameterEditViewModel
            {
                ShowLabel = false // No label needed, using description instead
            };
            parameterEditViewModel.InitParent(this, false);
            return parameterEditViewModel;
        }

        /// <summary>
        /// True when X4 has some sensor functionality, or when X6 has a functionality other than
        /// none, 1 or 2. For example, X4 none with X6 at 3 gives true, while X4 none with X6 at 2
        /// gives false. It returns false when Connectors is null.
        /// </summary>
        protected virtual bool IsSensorConfigurationValid()
        {
            bool result = false;

            if (Connectors != null)
            {       
                int sensorIndexX4 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X4);
                int sensorIndexX6 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);

                bool isX4FunctionalityNone = Connectors.IsSensorIdFunctionalityNone(sensorIndexX4);
                bool isX6FunctionalityNone = Connectors.IsSensorIdFunctionalityNone(sensorIndexX6);

                bool isX6IndexIncrementalEncoder1 = Connectors.IsSensorIdFunctionality(sensorIndexX6, 1);
                bool isX6SinCosIncrementalEncoder = Connectors.IsSensorIdFunctionality(sensorIndexX6, 2);

                // The non-short-circuit | evaluates all three X6 checks before the negation is
                // applied.
                result = !isX4FunctionalityNone || 
                    !(isX6FunctionalityNone | isX6IndexIncrementalEncoder1 | isX6SinCosIncrementalEncoder); 
            }

            return result;
        }

        /// <summary>
        /// Returns at the first valid item. A null range counts as no valid sensor.
        /// </summary>
        private bool IsAnyCommutationSensorValid()
        {
            bool result = false;
            var stringValues = CommutationSensorsViewModel.StringValueRange;
            if (stringValues != null)
            {
                foreach (var stringValue in stringValues)
                {
                    if(stringValue.IsValid)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private bool InitCommutationTypeModelData()
        {
            bool result = CommutationTypeViewModel.InitModelData();
            InitCommutationTypeInvalidValues();
            return result;
        }

        /// <summary>
        /// Invalid type marks are rebuilt only when the sensor configuration passes. Otherwise the
        /// reset leaves no marks from ValidateType.
        /// </summary>
        private void InitCommutationTypeInvalidValues()
        {
            CommutationTypeViewModel.ResetInvalidStringValueRange();
            if (IsSensorConfigurationValid())
            {
                ValidateType();
            }
        }

        private bool InitCommutationsSensorsModelData()
        {
            bool result = CommutationSensorsViewModel.InitModelData();
            InitCommutationSensorsViewModelHelpId();
            ValidateSensors();
            return result;
        }

        /// <summary>
        /// Packs 16 into the top byte, the sensors configuration index into the middle 16 bits and
        /// the subindex into the low byte. For example, index 0x2100 and subindex 1 give ((16
        /// &lt;&lt; 16) + 0x2100) &lt;&lt; 8 + 1 = 0x10210001. This holds as long as the index fits
        /// in 16 bits and the subindex in 8.
        /// </summary>
        private void InitCommutationSensorsViewModelHelpId()
        {
            DcsDeviceDrive dcsDeviceDrive = AxisInfo.DcsDeviceDrive;
            if (dcsDeviceDrive != null)
            {
                uint result = 16u;
                result <<= 16;
                result += dcsDeviceDrive.SensorsConfiguration.Index;
                result <<= 8;
                result += dcsDeviceDrive.SensorsConfiguration.SubIndex;
                CommutationSensorsViewModel.HelpId = result;
            }
        }

        /// <summary>
        /// Chooses entry 0 only when nothing is selected and the range is not empty, so an existing
        /// user choice is kept.
        /// </summary>
        private void SelectFirstCommutationSensorItem()
        {
            if (CommutationSensorsViewModel.StringValueIndex == -1 && 
                CommutationSensorsViewModel.GetStringValueRange().Count > 0)
            {
                CommutationSensorsViewModel.StringValueIndex = 0;
            }
        }

        /// <summary>
        /// Virtual, so a derived page can register a different bit. The id returned for this bit
        /// must not be empty, or GetMountingPositionVariable finds nothing.
        /// </summary>
        protected virtual void InitCommutationMappingDefinition()
        {
            CommutationMappingDefinition.Clear();
            CommutationMappingDefinition.AddItem(
                new ControlStructureMappingDefinitionItem(ControlStructureBits.MountingPositionSensor, "SControlStructureBits_MountingPositionSensor"));
        }

        /// <summary>
        /// Clearing first makes repeated calls safe against duplicate items. A derived page can
        /// override this to map other connectors.
        /// </summary>
        protected virtual void InitConnectorDefinition()
        {
            ConnectorMappingDefinition.Clear();
            ConnectorMappingDefinition.AddItem(
                new ConnectorMappingDefinitionItem(ConnectorType.X4, "IndexSensorX4", 3));
            ConnectorMappingDefinition.AddItem(
                new ConnectorMappingDefinitionItem(ConnectorType.X5, "IndexSensorX5", 1));
            ConnectorMappingDefinition.AddItem(
                new ConnectorMappingDefinitionItem(ConnectorType.X6, "IndexSensorX6", 2));
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionary[ResourceKeys.LabelCommutationKey];
            Description = (string)ResourceDictionary[ResourceKeys.DescriptionCommutationPage];
        }

        /// <summary>
        /// Both variables share one handler, because any mounting-position change means the full
        /// sensor validation has to run again. The final ValidateSensors makes the initial marks
        /// match the current positions.
        /// </summary>
        private void InitMountingPositionMonitoring()
        {
            int sensorIndexX5 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X5);
            int sensorIndexX6 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);

            _x5MountingPosition = GetMountingPositionVariable(sensorIndexX5);
            _x6MountingPosition = GetMountingPositionVariable(sensorIndexX6);

            if (_x5MountingPosition != null)
            {
                _x5MountingPosition.Changed += OnMountingPositionChanged;
            }

            if (_x6MountingPosition != null)
            {
                _x6MountingPosition.Changed += OnMountingPositionChanged;
            }

            ValidateSensors();
        }

        private void InitAutomationId()
        {
            AutomationId = "Commutation";
        }

        /// <summary>
        /// Only subscribes here. The sensors configuration affects both combos, and
        /// OnSensorsConfigurationChanged revalidates them.
        /// </summary>
        private void InitSensorsConfigurationModel()
        {
            DcsDeviceDrive axis = AxisInfo.DcsDeviceDrive;
            if (axis.SensorsConfiguration != null && 
                SearchParameter(axis.SensorsConfiguration.Index, axis.SensorsConfiguration.SubIndex, out _sensorsConfigurationParameterEntry))
            {
                _sensorsConfigurationParameterEntry.Changed += OnSensorsConfigurationChanged;
            }
        }

        /// <summary>
        /// When the message is hidden, the text and the advice are also cleared, so stale text is
        /// not kept behind a hidden panel.
        /// </summary>
        private void InitSensorsMessages(bool showMessage, string message, string advice)
        {
            SensorsMessage = showMessage ? message : string.Empty;
            SensorsAdvice = showMessage ? advice : string.Empty;
            IsSensorsMessageVisible = showMessage;

        }

        /// <summary>
        /// A motor that is neither DC nor EC leaves IsEnabled as it was.
        /// </summary>
        private void CheckEnablePageState(IParameterModel parameter)
        {
            if (MotorTypeCheck.IsDcMotor(parameter))
            {
                IsEnabled = false;
            }
            else if (MotorTypeCheck.IsEcMotor(parameter))
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// When the selected sensor is invalid, writes the first valid item's string value to the
        /// model. If no item is valid, the selection is left unchanged.
        /// </summary>
        private void MakeSureSelectedSensorsIsValid()
        {
            if (CommutationSensorModel != null && 
                !CommutationSensorsViewModel.IsValid)
            {
                foreach (ParameterStringValueItem item  in CommutationSensorsViewModel.StringValueRange)
                {
                    if (item.IsValid)
                    {
                        CommutationSensorModel.SetValue(item.StringValue);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The offset editor is shown only when the sensors raw value equals 32 and X6 has
        /// functionality 3. A missing parameter or a failed read hides it.
        /// </summary>
        private void UpdateIsSsiCommutationOffsetVisible()
        {
            long sensorIndexes = 0;
            bool hasSsiCommutatorSelected = false;
            bool isX6Connector = false;

            if(_commutationSensorsParameter != null &&
               _commutationSensorsParameter.GetRawValue(ref sensorIndexes))
            {
                hasSsiCommutatorSelected = sensorIndexes == 32;
            }

            int typeIndex = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);

            if (Connectors != null)
            {
                isX6Connector = Connectors.IsSensorIdFunctionality(typeIndex, 3);
            }

            IsSsiCommutationOffsetVisible = isX6Connector && hasSsiCommutatorSelected;
        }

        /// <summary>
        /// Re-evaluates the page enable state first. It then reloads the sensors, where
        /// ValidateSensors depends on IsEcMotor, and finally moves the selection off an entry that
        /// became invalid. Commutation type marks are not rebuilt here.
        /// </summary>
        private void OnMotorTypeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args.Parameter != null)
            {
                CheckEnablePageState(args.Parameter);
                InitCommutationsSensorsModelData();
                MakeSureSelectedSensorsIsValid();
                
            }
        }

        /// <summary>
        /// A sensor choice does not change which entries are valid, so only the message and the
        /// offset visibility are refreshed.
        /// </summary>
        private void OnCommutationSensorsChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args.Parameter != null)
            {
                UpdateSensorsMessages();
                UpdateIsSsiCommutationOffsetVisible();
            }
         
        }

        /// <summary>
        /// Types are revalidated before sensors, and the selection is corrected last, so it moves
        /// to an item that is valid under the new configuration.
        /// </summary>
        private void OnSensorsConfigurationChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args.Parameter != null)
            {
                InitCommutationTypeInvalidValues();
                
                ValidateSensors();
                MakeSureSelectedSensorsIsValid();
            }
        }

        /// <summary>
        /// Only revalidates; ValidateAllSensorMountingPositions already falls back to the first
        /// entry when none remain valid.
        /// </summary>
        private void OnMountingPositionChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            ValidateSensors();
        }

        /// <summary>
        /// In SSI mode a message appears only when IsSensorConfigurationValid fails and X4 has no
        /// functionality while the absolute label is known. The two-connector text is used when, in
        /// addition, the relative label starts with X5 or X6 and that connector reports none.
        /// Otherwise the message is hidden.
        /// </summary>
        private void UpdateSensorsMessages()
        {
            bool showMessage = false;
            string relativeConnectorSensor = string.Empty;
            string absoluteConnectorSensor = string.Empty;
            string message = string.Empty;
            string advice = string.Empty;

            if (_isSsiCommutationCompatible)
            {
                bool isSensorConfigurationValid = IsSensorConfigurationValid();
                if (!isSensorConfigurationValid)
                {
                    int sensorIndexX4 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X4);
                    int sensorIndexX5 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X5);
                    int sensorIndexX6 = ConnectorMappingDefinition.GetTypeIndex(ConnectorType.X6);

                    showMessage = true;
                    absoluteConnectorSensor = GetAbsoluteSensorConnectorLabel();
                    relativeConnectorSensor = GetRelativeSensorConnectorLabel();

                    bool isConnectorConfiguredProperlyForSsiCommutation =
                        !string.IsNullOrEmpty(absoluteConnectorSensor) &&
                        Connectors.IsSensorIdFunctionalityNone(sensorIndexX4);

                    bool isConnectorNotConfiguredProperlyForSsiCommutation =
                        !string.IsNullOrEmpty(relativeConnectorSensor) &&
                        Connectors.IsSensorIdFunctionalityNone(sensorIndexX5) &&
                        relativeConnectorSensor.StartsWith("X5");

                    bool isConnectorNotConfiguredProperlyForSsiCommutation2 =
                        !string.IsNullOrEmpty(relativeConnectorSensor) &&
                        Connectors.IsSensorIdFunctionalityNone(sensorIndexX6) &&
                        relativeConnectorSensor.StartsWith("X6");

                    if (isConnectorConfiguredProperlyForSsiCommutation &&
                       (isConnectorNotConfiguredProperlyForSsiCommutation ||
                       isConnectorNotConfiguredProperlyForSsiCommutation2))
                    {
                        message = string.Format((string)ResourceDictionary[ResourceKeys.MsgNoSensorsConfiguredForConnectors], absoluteConnectorSensor, relativeConnectorSensor);
                        advice = (string)ResourceDictionary[ResourceKeys.AdviceConfigureSensorsOnPage];
                    }
                    else if (isConnectorConfiguredProperlyForSsiCommutation)
                    {
                        message = string.Format((string)ResourceDictionary[ResourceKeys.MsgNoSensorConfiguredForConnector], absoluteConnectorSensor);
                        advice = (string)ResourceDictionary[ResourceKeys.AdviceConfigureSensorOnPage];
                    }
                    else
                    {
                        showMessage = false;
                    }
                }
            }
            else
            {
                // In plain mode each unconfigured side contributes its label. For example, a
                // configured absolute sensor and an unconfigured relative one give the
                // single-connector text with the relative label.
                if (!IsAbsoluteSensorConfigured())
                {
                    absoluteConnectorSensor = GetAbsoluteSensorConnectorLabel();
                    showMessage = true;
                }

                if (!IsRelativeSensorConfigured())
                {
                    relativeConnectorSensor = GetRelativeSensorConnectorLabel();
                    showMessage = true;
                }

                // If both labels come back empty, for example when Connectors is null, the message
                // stays visible with empty text and advice.
                if (showMessage)
                {
                    if (!string.IsNullOrEmpty(absoluteConnectorSensor) &&
                        !string.IsNullOrEmpty(relativeConnectorSensor))
                    {
                        message = string.Format((string)ResourceDictionary[ResourceKeys.MsgNoSensorsConfiguredForConnectors], absoluteConnectorSensor, relativeConnectorSensor);
                        advice = (string)ResourceDictionary[ResourceKeys.AdviceConfigureSensorsOnPage];
                    }
                    else if (!string.IsNullOrEmpty(absoluteConnectorSensor))
                    {
                        message = string.Format((string)ResourceDictionary[ResourceKeys.MsgNoSensorConfiguredForConnector], absoluteConnectorSensor);
                        advice = (string)ResourceDictionary[ResourceKeys.AdviceConfigureSensorOnPage];
                    }
                    else if (!string.IsNullOrEmpty(relativeConnectorSensor))
                    {
                        message = string.Format((string)ResourceDictionary[ResourceKeys.MsgNoSensorConfiguredForConnector], relativeConnectorSensor);
                        advice = (string)ResourceDictionary[ResourceKeys.AdviceConfigureSensorOnPage];
                    }
                }
            }

            InitSensorsMessages(showMessage, message, advice);
        }

        /// <summary>
        /// Passes the raw sensors value with argument 0 to GetSensorId, while the absolute variant
        /// passes 4. Both return empty when anything needed is missing or the read fails.
        /// </summary>
        private string GetRelativeSensorConnectorLabel()
        {
            string result = string.Empty;
            long value = 0;
            
            if (Connectors != null &&
                _commutationSensorsParameter != null &&
                _commutationSensorsParameter.GetRawValue(ref value))
            {
                result = Connectors.GetSensorId((int)value, 0);
            }

            return result;
        }

        private string GetAbsoluteSensorConnectorLabel()
        {
            string result = string.Empty;
            long value = 0;

            if (Connectors != null &&
                _commutationSensorsParameter != null &&
                _commutationSensorsParameter.GetRawValue(ref value))
            {
                result = Connectors.GetSensorId((int)value, 4);
            }

            return result;
        }

        private bool IsRelativeSensorConfigured()
        {
            bool result = false;
            long value = 0;

            if (Connectors != null &&
                _commutationSensorsParameter != null &&
                _commutationSensorsParameter.GetRawValue(ref value))
            {
                result = IsRelativeSensorConfigured(value);
            }

            return result;
        }

        /// <summary>
        /// Overload used after the raw value has been read. It expects Connectors to be non-null,
        /// which the parameterless overload checks.
        /// </summary>
        private bool IsRelativeSensorConfigured(long sensorIndexes)
        {
            return !Connectors.IsSensorIdFunctionalityNone((int)sensorIndexes, 0);
        }

        private bool IsAbsoluteSensorConfigured()
        {
            bool result = false;
            long value = 0;

            if (Connectors != null &&
                _commutationSensorsParameter != null &&
                _commutationSensorsParameter.GetRawValue(ref value))
            {
                result = IsAbsoluteSensorConfigured(value);
            }

            return result;
        }

        private bool IsAbsoluteSensorConfigured(long sensorIndexes)
        {
            return !Connectors.IsSensorIdFunctionalityNone((int)sensorIndexes, 4);
        }

        /// <summary>
        /// Linear search of ConnectorItems by index. It returns an empty string when no connector
        /// matches.
        /// </summary>
        private string GetConnectorLabel(int sensorIndex)
        {
            var result = string.Empty;

            foreach (var connectorProxy in Connectors.ConnectorItems)
            {
                if (connectorProxy.Index == sensorIndex)
                {
                    result = connectorProxy.Id;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when the axis, the bit id, the control structure parameter or the struct
        /// variable is missing.
        /// </summary>
        private ParameterStructVariableProxy GetMountingPositionVariable(int sensorIndex)
        {
            ParameterStructVariableProxy mountingPosition = null;

            var axis = AxisInfo.DcsDeviceDrive;
            var id = CommutationMappingDefinition.GetTypeUniqueId(ControlStructureBits.MountingPositionSensor);
            ParameterEntryProxy controlStructureParameter;

            if (axis != null &&
                !string.IsNullOrEmpty(id) &&
                SearchParameter(
                    axis.ControlStructure.Index,
                    axis.ControlStructure.SubIndex,
                out controlStructureParameter) && controlStructureParameter != null)
            {
                // The variable name is the bit id followed by the sensor index, so an id P and
                // sensor index 2 give P2.
                var variableId = string.Format("{0}{1}", id, sensorIndex);
                var structVariable = controlStructureParameter.GetStructVariable(variableId);

                if (structVariable != null)
                {
                    mountingPosition = structVariable;
                }
            }

            return mountingPosition;
        }

        #endregion Methods
    }
}
