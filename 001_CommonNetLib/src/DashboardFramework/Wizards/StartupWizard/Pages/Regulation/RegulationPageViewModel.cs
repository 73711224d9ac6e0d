/*
 * Drives the startup wizard's regulation page by binding combos for current, velocity and position
 * control structure and for main and auxiliary sensor to sub-variables of the drive's
 * control-structure parameter. Initialize in Minimized mode first fills the bit-to-name mapping,
 * then looks up each sub-variable and subscribes to its changes. Each change reruns Validate,
 * which marks combo entries that conflict with the other selections as invalid. It then either
 * re-derives ControlStructureModel or first rewrites the process value reference from the chosen
 * main sensor's mounting position. Sensor texts are told apart by the substrings "X4", "X5" and
 * "X6", checked against mounting-position variables 3, 1 and 2.
 */
using System;
using System.Linq;

using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.Parameters.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation
{
    public class RegulationPageViewModel : StartupWizardPageViewModel
    {
        #region Fields

        /// <summary>
        /// IsDualLoopActivated compares the position combo's selected index with this value, so it
        /// has to match where the dual-loop entry sits in that combo's value range.
        /// </summary>
        private const int PositionControlStructureDualLoop = 2;
        /// <summary>
        /// Created lazily by ControlStructureMappingDefinition and filled by
        /// InitControlStructureDefinition; every Connect method reads sub-variable names from it.
        /// </summary>
        private MappingDefinition _controlStructureMappingDefinition;
        /// <summary>
        /// The result of ValidateProcessValueReference. It is reset to Undefined at the start of
        /// each derivation.
        /// </summary>
        private ControlStructureModel _controlStructureModel;
        /// <summary>
        /// Backing fields for the lazily created combo properties; each stays null until its
        /// property is first read.
        /// </summary>
        private ParameterComboViewModel _currentControlStructureViewModel;
        private ParameterComboViewModel _velocityControlStructureViewModel;
        private ParameterComboViewModel _positionControlStructureViewModel;
        private ParameterComboViewModel _mainSensorViewModel;
        private ParameterComboViewModel _auxiliarySensorViewModel;

        /// <summary>
        /// Read by GetControllerType; it is set only when ConnectControlStructure succeeded.
        /// </summary>
        private ParameterEntryProxy _activeControllerTypeParameter;
        /// <summary>
        /// Parent entry holding all control-structure sub-variables. It is found by
        /// ConnectControlStructure, and every other Connect method does nothing while it is null.
        /// </summary>
        private ParameterEntryProxy _controlStructureParameter;
        /// <summary>
        /// Its value decides IsGearActivated; it is null when the sub-variable was not found.
        /// </summary>
        private ParameterStructVariableProxy _gearVariable;
        /// <summary>
        /// Mounting-position variables for the sensors whose texts contain "X5", "X6" and "X4"
        /// respectively, as SensorMountingPosition and the UpdateSensor methods read them.
        /// </summary>
        private ParameterStructVariableProxy _mountingPositionSensor1Variable;
        private ParameterStructVariableProxy _mountingPositionSensor2Variable;
        private ParameterStructVariableProxy _mountingPositionSensor3Variable;
        /// <summary>
        /// Both read to derive ControlStructureModel and written by UpdateProcessValueReference
        /// from the main sensor's mounting position.
        /// </summary>
        private ParameterStructVariableProxy _processValueReference;

        /// <summary>
        /// Starts true; the first Validate overwrites it with IsDualLoopActivated.
        /// </summary>
        private bool _isVisibleAuxiliarySensor = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Only sets texts and the automation id; no parameter is connected until Initialize runs
        /// in Minimized mode.
        /// </summary>
        public RegulationPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, so one derivation notifies twice:
        /// once for the reset to Undefined and once for the final value.
        /// </summary>
        public ControlStructureModel ControlStructureModel
        {
            get { return _controlStructureModel; }

            set
            {
                _controlStructureModel = value;
                OnPropertyChanged(nameof(ControlStructureModel));
            }
        }

        /// <summary>
        /// Resource text used as a substring marker: any combo value containing it counts as "no
        /// sensor" or "no loop".
        /// </summary>
        public string LabelNone { get; set; }

        /// <summary>
        /// Resource text of the dual-loop entry, invalidated in the position combo when dual loop
        /// is not possible.
        /// </summary>
        public string LabelDualLoop { get; set; }

        /// <summary>
        /// Besides binding, this flag decides whether SetAuxiliarySensorToNone writes the none
        /// label and whether the auxiliary combo gets validated.
        /// </summary>
        public bool IsVisibleAuxiliarySensor
        {
            get { return _isVisibleAuxiliarySensor; }
            set
            {
                _isVisibleAuxiliarySensor = value;
                OnPropertyChanged(nameof(IsVisibleAuxiliarySensor));
            }
        }

        #endregion

        #region Properties

        protected MappingDefinition ControlStructureMappingDefinition
        {
            get { return _controlStructureMappingDefinition ?? (_controlStructureMappingDefinition = new MappingDefinition()); }
        }

        /// <summary>
        /// Each combo property creates its view model on first read, parented to this page. A combo
        /// that Connect never bound has no Model, so ShowModelData skips it.
        /// </summary>
        public ParameterComboViewModel MainSensorViewModel
        {
            get { return _mainSensorViewModel ?? (_mainSensorViewModel = CreateParameterComboViewModel()); }
        }

        public ParameterComboViewModel AuxiliarySensorViewModel
        {
            get { return _auxiliarySensorViewModel ?? (_auxiliarySensorViewModel = CreateParameterComboViewModel()); }
        }

        public ParameterComboViewModel CurrentControlStructureViewModel
        {
            get { return _currentControlStructureViewModel ?? (_currentControlStructureViewModel = CreateParameterComboViewModel()); }
        }

        public ParameterComboViewModel VelocityControlStructureViewModel
        {
            get { return _velocityControlStructureViewModel ?? (_velocityControlStructureViewModel = CreateParameterComboViewModel()); }
        }

        public ParameterComboViewModel PositionControlStructureViewModel
        {
            get { return _positionControlStructureViewModel ?? (_positionControlStructureViewModel = CreateParameterComboViewModel()); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the Minimized mode builds the mapping, sets the help id and connects parameters. If
        /// the control-structure parameter is not found, false is returned and base.Initialize is
        /// skipped; other modes go straight to the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;

            if (mode == UiElementInitializeMode.Minimized)
            {
                // Has to run before ConnectViewModelsWithParameters, because every Connect method
                // looks up its sub-variable name in this mapping.
                InitControlStructureDefinition();
                SetHelpId(48,
                    HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupRegulation, 0);
                // Only the control-structure lookup decides the result; the other connections run
                // regardless.
                result = ConnectViewModelsWithParameters();
            }

            if (result)
            {
                result = base.Initialize(source, mode);
            }

            return result;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Virtual so a derived page can register its own set. A Connect method hides its combo
        /// when the bit's unique id comes back null or empty, and otherwise looks the sub-variable
        /// up under that name.
        /// </summary>
        protected virtual void InitControlStructureDefinition()
        {
            // Cleared first so a repeated Minimized initialization starts from an empty mapping.
            ControlStructureMappingDefinition.Clear();
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.Current, "SControlStructureBits_CurrentControlStructure"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.Velocity, "SControlStructureBits_VelocityControlStructure"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.Position, "SControlStructureBits_PositionControlStructure"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.MainSensor, "SControlStructureBits_MainSensor"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.AuxiliarySensor, "SControlStructureBits_AuxiliarySensor"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.Gear, "SControlStructureBits_Gear"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.MountingPositionSensor1, "SControlStructureBits_MountingPositionSensor1"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.MountingPositionSensor2, "SControlStructureBits_MountingPositionSensor2"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.MountingPositionSensor3, "SControlStructureBits_MountingPositionSensor3"));
            ControlStructureMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.ProcessValueReference, "SControlStructureBits_ProcessValueReference"));
        }

        #endregion

        #region Private methods

        private void InitAutomationId()
        {
            AutomationId = "Regulation";
        }

        private void InitLabelDescription()
        {
            // Each resource is cast to string, so a non-string resource throws
            // InvalidCastException here.
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelRegulationKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionRegulationPage];
            LabelNone = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNoneKey];
            LabelDualLoop = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDualLoopKey];
        }

        /// <summary>
        /// base.Show runs first, then each bound combo reloads its data. Validation runs last
        /// because it reads the combos' current values and ranges. The base result is returned
        /// whatever validation finds.
        /// </summary>
        public override bool Show()
        {
            bool result = base.Show();
            ShowModelData(CurrentControlStructureViewModel);
            ShowModelData(VelocityControlStructureViewModel);
            ShowModelData(PositionControlStructureViewModel);
            ShowModelData(MainSensorViewModel);
            ShowModelData(AuxiliarySensorViewModel);
            // Validate comes first because it can change the auxiliary selection, which the
            // derivation reads.
            Validate();
            ValidateProcessValueReference();
            return result;
        }

        /// <summary>
        /// Skips combos without a model, i.e. ones never bound. Show is called only on combos that
        /// are not already visible.
        /// </summary>
        private void ShowModelData(ParameterViewModelBase model)
        {
            if (model?.Model != null)
            {
                model.InitModelData();
                if (!model.IsVisible)
                {
                    model.Show();
                }
            }
        }

        /// <summary>
        /// The label is hidden and this page becomes the parent of the new combo.
        /// </summary>
        private ParameterComboViewModel CreateParameterComboViewModel()
        {
            ParameterComboViewModel vm = new ParameterComboViewModel() { ShowLabel = false };
            vm.InitParent(this, false);
            return vm;
        }

        /// <summary>
        /// Virtual factory. SourceParameterModel is set by object initializer after the
        /// constructor, so the model's maps can be built only once InitConversion runs.
        /// </summary>
        protected virtual MainSensorModel CreateMainSensorModel(ParameterEntryProxy sensorsConfiguration, ParameterStructVariableProxy mainSensorVariable)
        {
            return new MainSensorModel(Connectors, sensorsConfiguration) { SourceParameterModel = mainSensorVariable };
        }

        /// <summary>
        /// Same as CreateMainSensorModel, but for the auxiliary sensor sub-variable.
        /// </summary>
        protected virtual AuxiliarySensorModel CreateAuxiliarySensorModel(ParameterEntryProxy sensorsConfiguration, ParameterStructVariableProxy auxiliarySensorVariable)
        {
            return new AuxiliarySensorModel(Connectors, sensorsConfiguration) { SourceParameterModel = auxiliarySensorVariable };
        }

        /// <summary>
        /// Order: the control-structure entry is looked up first, because every later Connect
        /// method reads _controlStructureParameter. The controller type is looked up only when that
        /// search succeeded.
        /// </summary>
        private bool ConnectViewModelsWithParameters()
        {
            bool result = ConnectControlStructure();
            ConnectCurrentControlStructure();
            ConnectVelocityControlStructure();
            ConnectPositionControlStructure();
            ConnectMainSensor();
            ConnectAuxiliarySensor();
            ConnectProcessValueReference();
            ConnectGear();
            ConnectMountingPositionSensor1();
            ConnectMountingPositionSensor2();
            ConnectMountingPositionSensor3();
            if (result)
            {
                ConnectActiveControllerType();
            }
            return result;
        }

        /// <summary>
        /// Returns false when the drive description has no control-structure entry or
        /// SearchParameter fails. The found entry is kept in _controlStructureParameter for all
        /// later Connect methods.
        /// </summary>
        private bool ConnectControlStructure()
        {
            bool result = false;
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            if (dcsDevice.ControlStructure != null)
            {
                result = SearchParameter(dcsDevice.ControlStructure.Index, dcsDevice.ControlStructure.SubIndex, out _controlStructureParameter);
            }
            return result;
        }

        /// <summary>
        /// Looks up the current-loop sub-variable by its mapped name, subscribes
        /// OnControlStructureChanged so any edit revalidates the page, and binds the combo. An
        /// empty name hides the combo; a name that isn't found leaves the combo visible but
        /// unbound.
        /// </summary>
        private void ConnectCurrentControlStructure()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.Current);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    ParameterStructVariableProxy parameterModel = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (parameterModel != null)
                    {
                        parameterModel.Changed += OnControlStructureChanged;
                        CurrentControlStructureViewModel.InitModel(parameterModel);
                    }
                }
                else
                {
                    CurrentControlStructureViewModel.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as ConnectCurrentControlStructure, for the velocity-loop sub-variable.
        /// </summary>
        private void ConnectVelocityControlStructure()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.Velocity);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    ParameterStructVariableProxy parameterModel = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (parameterModel != null)
                    {
                        parameterModel.Changed += OnControlStructureChanged;
                        VelocityControlStructureViewModel.InitModel(parameterModel);
                    }
                }
                else
                {
                    VelocityControlStructureViewModel.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as ConnectCurrentControlStructure, for the position-loop sub-variable; this
        /// combo's selected index also decides dual loop.
        /// </summary>
        private void ConnectPositionControlStructure()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.Position);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    ParameterStructVariableProxy parameterModel = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (parameterModel != null)
                    {
                        parameterModel.Changed += OnControlStructureChanged;
                        PositionControlStructureViewModel.InitModel(parameterModel);
                    }
                }
                else
                {
                    PositionControlStructureViewModel.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Binds the combo to a MainSensorModel instead of the raw sub-variable, so the combo shows
        /// converted texts, and the "X4", "X5" and "X6" checks elsewhere run against these texts.
        /// </summary>
        private void ConnectMainSensor()
        {
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.MainSensor);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    ParameterStructVariableProxy model = _controlStructureParameter.GetStructVariable(uniqueId);
                    // Both the sub-variable and the sensors-configuration entry must be found;
                    // otherwise the combo stays unbound.
                    if (model != null && SearchParameter(dcsDevice.SensorsConfiguration.Index, dcsDevice.SensorsConfiguration.SubIndex, out ParameterEntryProxy sensorsConfiguration))
                    {
                        if (Connectors != null && sensorsConfiguration != null)
                        {
                            MainSensorModel parameterModel = CreateMainSensorModel(sensorsConfiguration, model);
                            MainSensorViewModel.InitModel(parameterModel);
                            // The model raises Changed after the sensors configuration changes,
                            // which revalidates the page and rewrites the process value reference.
                            parameterModel.Changed += OnMainSensorModelChanged;
                        }
                    }
                }
                else
                {
                    MainSensorViewModel.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Mirrors ConnectMainSensor for the auxiliary sensor, using an AuxiliarySensorModel bound
        /// to the auxiliary sub-variable.
        /// </summary>
        private void ConnectAuxiliarySensor()
        {
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.AuxiliarySensor);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    ParameterStructVariableProxy model = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (model != null && SearchParameter(dcsDevice.SensorsConfiguration.Index, dcsDevice.SensorsConfiguration.SubIndex, out ParameterEntryProxy sensorsConfiguration))
                    {
                        if (Connectors != null && sensorsConfiguration != null)
                        {
                            AuxiliarySensorModel parameterModel = CreateAuxiliarySensorModel(sensorsConfiguration, model);
                            AuxiliarySensorViewModel.InitModel(parameterModel);
                            parameterModel.Changed += OnAuxiliarySensorModelChanged;
                        }
                    }
                }
                else
                {
                    AuxiliarySensorViewModel.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Keeps the variable read by SensorMountingPosition for "X5" sensors and by
        /// UpdateSensor1ProcessValueReference.
        /// </summary>
        private void ConnectMountingPositionSensor1()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.MountingPositionSensor1);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    // Stored even when Connectors is null; only the change subscription depends on
                    // Connectors.
                    _mountingPositionSensor1Variable = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (_mountingPositionSensor1Variable != null && Connectors != null && _mountingPositionSensor1Variable != null)
                    {
                        _mountingPositionSensor1Variable.Changed += OnMountingPositionSensorChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Same as ConnectMountingPositionSensor1; this variable serves "X6" sensors.
        /// </summary>
        private void ConnectMountingPositionSensor2()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.MountingPositionSensor2);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    _mountingPositionSensor2Variable = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (_mountingPositionSensor2Variable != null && Connectors != null && _mountingPositionSensor2Variable != null)
                    {
                        _mountingPositionSensor2Variable.Changed += OnMountingPositionSensorChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Same as ConnectMountingPositionSensor1; this variable serves "X4" sensors.
        /// </summary>
        private void ConnectMountingPositionSensor3()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.MountingPositionSensor3);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    _mountingPositionSensor3Variable = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (_mountingPositionSensor3Variable != null && Connectors != null && _mountingPositionSensor3Variable != null)
                    {
                        _mountingPositionSensor3Variable.Changed += OnMountingPositionSensorChanged;
                    }
                }
            }
        }

        /// <summary>
        /// The search result is not checked. GetControllerType returns -1 whenever the field is
        /// null, and IsControllerTypeServo is then false.
        /// </summary>
        private void ConnectActiveControllerType()
        {
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            if (dcsDevice?.ActiveControllerType != null)
            {
                this.SearchParameter(dcsDevice.ActiveControllerType.Index, dcsDevice.ActiveControllerType.SubIndex, out _activeControllerTypeParameter);
            }
        }

        /// <summary>
        /// After subscribing, it calls UpdateProcessValueReference at once, so the reference is
        /// seeded from the current main sensor and ControlStructureModel is derived during
        /// Initialize.
        /// </summary>
        private void ConnectProcessValueReference()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.ProcessValueReference);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    _processValueReference = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (_processValueReference != null)
                    {
                        if (Connectors != null && _processValueReference != null)
                        {
                            _processValueReference.Changed += OnProcessValueReferenceChanged;
                        }

                        // Initialize the first time the page is displayed
                        UpdateProcessValueReference();
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes OnGearChanged so toggling the gear revalidates the page and rewrites the
        /// process value reference.
        /// </summary>
        private void ConnectGear()
        {
            if (_controlStructureParameter != null)
            {
                string uniqueId = ControlStructureMappingDefinition.GetTypeUniqueId(ControlStructureBits.Gear);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    _gearVariable = _controlStructureParameter.GetStructVariable(uniqueId);
                    if (_gearVariable != null && Connectors != null && _gearVariable != null)
                    {
                        _gearVariable.Changed += OnGearChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the velocity and position combos are restricted first, then the auxiliary
        /// visibility is updated from the dual-loop selection, and only then are the sensor combos
        /// restricted, since both read that selection and the auxiliary one reads the visibility
        /// flag.
        /// </summary>
        protected virtual void Validate()
        {
            SetInvalidValuesForVelocityControlStructure();
            SetInvalidValuesForPositionControlStructure();
            UpdateAuxiliarySensorVisibility();
            SetInvalidValuesForMainSensor();
            SetInvalidValuesForAuxiliarySensor();
        }

        /// <summary>
        /// Leaves Undefined when the reference variable is missing or cannot be read. Otherwise
        /// dual loop (position index 2) uses only the sensors and gear, and single loop also uses
        /// the reference value.
        /// </summary>
        private void ValidateProcessValueReference()
        {
            ControlStructureModel = ControlStructureModel.Undefined;
            if (GetProcessValueReference(_processValueReference, out ProcessValueReferenceItem processValueReferenceItem))
            {
                if (IsDualLoopActivated())
                {
                    ValidateProcessValueReferenceForDualLoop();
                }
                else
                {
                    ValidateProcessValueReferenceForSingleLoop(processValueReferenceItem);
                }
            }
        }

        /// <summary>
        /// Three checks pick one of eight values: main sensor on gear, auxiliary sensor on motor,
        /// and gear active. For example, a main sensor on the gear, auxiliary "none" and gear value
        /// 1 give DualGearMainSensorOnGearAuxiliarySensorNotAvailable.
        /// </summary>
        private void ValidateProcessValueReferenceForDualLoop()
        {
            if (MainSensorValidForDualLoop())
            {
                if (AuxiliarySensorValidForDualLoop())
                {
                    if (IsGearActivated())
                    {
                        ControlStructureModel = ControlStructureModel.DualGearMainSensorOnGearAuxiliarySensorOnMotor;
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.DualGearNotAvailableMainSensorOnGearAuxiliarySensorOnMotor;
                    }
                }
                else
                {
                    if (IsGearActivated())
                    {
                        ControlStructureModel = ControlStructureModel.DualGearMainSensorOnGearAuxiliarySensorNotAvailable;
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.DualGearNotAvailableMainSensorOnGearAuxiliarySensorNotAvailable;
                    }
                }
            }
            else
            {
                if (AuxiliarySensorValidForDualLoop())
                {
                    if (IsGearActivated())
                    {
                        ControlStructureModel = ControlStructureModel.DualGearMainSensorNotAvailableAuxiliarySensorOnMotor;
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorOnMotor;
                    }
                }
                else
                {
                    if (IsGearActivated())
                    {
                        ControlStructureModel = ControlStructureModel.DualGearMainSensorNotAvailableAuxiliarySensorNotAvailable;
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorNotAvailable;
                    }
                }
            }
        }

        /// <summary>
        /// For a main sensor with "X5" or "X6", gear value 1 and reference 1 (OnGear), the result
        /// is SingleGearMainSensorOnGear. The same sensor without gear gives
        /// SingleMainSensorOnMotor for both OnMotor and OnGear. An unnamed reference value such as
        /// 3 matches no branch and leaves Undefined.
        /// </summary>
        private void ValidateProcessValueReferenceForSingleLoop(ProcessValueReferenceItem processValueReferenceItem)
        {
            bool gearIsActivated = IsGearActivated();
            string sensorString = MainSensorViewModel.GetStringValue();
            // Main control counts as supported when velocity or position is not "none"; otherwise
            // the four not-available outcomes below are used.
            if (!sensorString.Contains(LabelNone) && IsMainControlSupported())
            {
                // An "X4" sensor yields a model only with reference OnMotor, whatever the gear.
                if (sensorString.Contains("X4"))
                {
                    if (processValueReferenceItem == ProcessValueReferenceItem.OnMotor)
                    {
                        if (gearIsActivated)
                        {
                            ControlStructureModel = ControlStructureModel.SingleGearMainSensorOnMotor;
                        }
                        else
                        {
                            ControlStructureModel = ControlStructureModel.SingleMainSensorOnMotor;
                        }
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.Undefined;
                    }
                }
                else if (sensorString.Contains("X5") || sensorString.Contains("X6"))
                {
                    // With gear, each reference maps to its own outcome, and OnLinearUnit gives
                    // Undefined.
                    if (gearIsActivated)
                    {
                        if (processValueReferenceItem == ProcessValueReferenceItem.OnMotor)
                        {
                            ControlStructureModel = ControlStructureModel.SingleGearMainSensorOnMotor;
                        }
                        else if (processValueReferenceItem == ProcessValueReferenceItem.OnGear)
                        {
                            ControlStructureModel = ControlStructureModel.SingleGearMainSensorOnGear;
                        }
                        else if (processValueReferenceItem == ProcessValueReferenceItem.OnLinearUnit)
                        {
                            ControlStructureModel = ControlStructureModel.Undefined;
                        }
                    }
                    else
                    {
                        // Without gear there is no gear outcome, so OnGear is treated like
                        // OnMotor.
                        if (processValueReferenceItem == ProcessValueReferenceItem.OnMotor)
                        {
                            ControlStructureModel = ControlStructureModel.SingleMainSensorOnMotor;
                        }
                        else if (processValueReferenceItem == ProcessValueReferenceItem.OnGear)
                        {
                            ControlStructureModel = ControlStructureModel.SingleMainSensorOnMotor;
                        }

                        if (processValueReferenceItem == ProcessValueReferenceItem.OnLinearUnit)
                        {
                            ControlStructureModel = ControlStructureModel.Undefined;
                        }
                    }
                }
            }
            else
            {
                // Reached when the main sensor is "none" or neither velocity nor position loop is
                // chosen.
                if (IsMainControlSupported())
                {
                    if (gearIsActivated)
                    {
                        ControlStructureModel = ControlStructureModel.SingleGearMainSensorNotAvailable;
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.SingleMainSensorNotAvailable;
                    }
                }
                else
                {
                    if (gearIsActivated)
                    {
                        ControlStructureModel = ControlStructureModel.GearMainControlNotAvailable;
                    }
                    else
                    {
                        ControlStructureModel = ControlStructureModel.MainControlNotAvailable;
                    }
                }
            }
        }

        /// <summary>
        /// The invalid list is reset first, so each run starts fresh.
        /// </summary>
        private void SetInvalidValuesForVelocityControlStructure()
        {
            VelocityControlStructureViewModel.ResetInvalidStringValueRange();
            if (IsMainSensorAvailable())
            {
                // IsMainSensorRequired also reads this combo, so once velocity or position is set
                // to something other than "none", "none" is ruled out here.
                if (IsMainSensorRequired())
                {
                    VelocityControlStructureViewModel.InvalidateValue(LabelNone);
                }
            }
            else
            {
                // No selectable main sensor exists, so only "none" stays valid.
                VelocityControlStructureViewModel.InvalidateAllOtherValuesThan(LabelNone);
            }
        }

        /// <summary>
        /// Restricts the position combo: dual loop needs gear and suitably mounted sensors, and
        /// "none" is ruled out for a servo that needs a main sensor.
        /// </summary>
        private void SetInvalidValuesForPositionControlStructure()
        {
            PositionControlStructureViewModel.ResetInvalidStringValueRange();

            // Dual loop is offered only when the gear is active, at least one auxiliary option
            // sits on the motor shaft and at least one main option sits on the gear.
            if (!IsGearActivated() || !IsAnyAuxiliarySensorOnMotorShaft() || !IsAnyMainSensorOnGear())
            {
                PositionControlStructureViewModel.InvalidateValue(LabelDualLoop);
            }

            if (IsMainSensorAvailable())
            {
                // If it is a Servo, the position loop is also required
                if (IsMainSensorRequired() && IsControllerTypeServo())
                {
                    // Controller type 0 counts as servo; with type -1 (unread) "none" stays
                    // allowed.
                    PositionControlStructureViewModel.InvalidateValue(LabelNone);
                }
            }
            else
            {
                // Without any main sensor only "none" stays valid.
                PositionControlStructureViewModel.InvalidateAllOtherValuesThan(LabelNone);
            }
        }

        /// <summary>
        /// If a main sensor is available and required, "none" entries are ruled out, and in dual
        /// loop also every entry not mounted on the gear. Otherwise only "none" stays valid.
        /// </summary>
        private void SetInvalidValuesForMainSensor()
        {
            MainSensorViewModel.ResetInvalidStringValueRange();
            if (IsMainSensorAvailable())
            {
                if (IsMainSensorRequired())
                {
                    foreach (ParameterStringValueItem mainSensorItem in MainSensorViewModel.GetStringValueRange())
                    {
                        if (mainSensorItem.StringValue.Contains(LabelNone) )
                        {
                            MainSensorViewModel.AddInvalidStringValue(mainSensorItem.StringValue);
                        }
                        else if (IsDualLoopActivated() && !IsSensorMountingPositionOnGear(mainSensorItem.StringValue))
                        {
                            // A sensor whose mounting position isn't OnGear cannot serve the gear
                            // side of a dual loop.
                            MainSensorViewModel.AddInvalidStringValue(mainSensorItem.StringValue);
                        }
                    }
                }
                else
                {
                    // No loop needs the main sensor, so only "none" is offered.
                    MainSensorViewModel.InvalidateAllOtherValuesThan(LabelNone);
                }
            }
            else
            {
                MainSensorViewModel.InvalidateAllOtherValuesThan(LabelNone);
            }
        }

        /// <summary>
        /// Runs after UpdateAuxiliarySensorVisibility, so a hidden auxiliary combo is not
        /// restricted and has already been set to "none".
        /// </summary>
        private void SetInvalidValuesForAuxiliarySensor()
        {
            AuxiliarySensorViewModel.ResetInvalidStringValueRange();
            if (IsMainSensorAvailable())
            {
                // Only sensors mounted on the motor shaft stay valid, and "none" is ruled out.
                if (IsMainSensorRequired() && IsVisibleAuxiliarySensor)
                {
                    foreach (ParameterStringValueItem auxiliarySensorItem in AuxiliarySensorViewModel.GetStringValueRange())
                    {
                        if (auxiliarySensorItem.StringValue.Contains(LabelNone) ||
                            !IsSensorMountingPositionOnMotorShaft(auxiliarySensorItem.StringValue))
                        {
                            AuxiliarySensorViewModel.AddInvalidStringValue(auxiliarySensorItem.StringValue);
                        }
                    }
                }
            }
            else if (IsVisibleAuxiliarySensor)
            {
                // Without a main sensor, the visible auxiliary combo keeps only "none".
                AuxiliarySensorViewModel.InvalidateAllOtherValuesThan(LabelNone);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Edits to a loop sub-variable only re-derive; the process value reference itself is left
        /// as it is.
        /// </summary>
        private void OnControlStructureChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            Validate();
            ValidateProcessValueReference();
        }

        /// <summary>
        /// A sensor change also rewrites the process value reference, which re-derives
        /// ControlStructureModel at its end.
        /// </summary>
        private void OnMainSensorModelChanged(object sender, EventArgs e)
        {
            Validate();
            UpdateProcessValueReference();
        }

        private void OnAuxiliarySensorModelChanged(object sender, EventArgs e)
        {
            Validate();
            UpdateProcessValueReference();
        }

        private void OnGearChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            Validate();
            UpdateProcessValueReference();
        }

        private void OnMountingPositionSensorChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            Validate();
            UpdateProcessValueReference();
        }

        private void OnProcessValueReferenceChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            Validate();
            ValidateProcessValueReference();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Scans all non-"none" options of the auxiliary combo, not the selection, and stops at the
        /// first one on the motor shaft; an empty range gives false.
        /// </summary>
        private bool IsAnyAuxiliarySensorOnMotorShaft()
        {
            bool result = false;
            foreach (ParameterStringValueItem item in AuxiliarySensorViewModel.GetStringValueRange())
            {
                if (!item.StringValue.Contains(LabelNone))
                {
                    result = IsSensorMountingPositionOnMotorShaft(item.StringValue);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same scan over the main sensor options, looking for one mounted on the gear.
        /// </summary>
        private bool IsAnyMainSensorOnGear()
        {
            bool result = false;
            foreach (ParameterStringValueItem item in MainSensorViewModel.GetStringValueRange())
            {
                if (!item.StringValue.Contains(LabelNone))
                {
                    result = IsSensorMountingPositionOnGear(item.StringValue);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True when any option in the range, not the current selection, lacks the none label.
        /// </summary>
        private bool IsMainSensorAvailable()
        {
            bool result = false;
            foreach (ParameterStringValueItem item in MainSensorViewModel.GetStringValueRange())
            {
                if (!item.StringValue.Contains(LabelNone))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the selected texts: either loop other than "none" makes the main sensor required.
        /// </summary>
        private bool IsMainSensorRequired()
        {
            return !PositionControlStructureViewModel.StringValue.Contains(LabelNone) || !VelocityControlStructureViewModel.StringValue.Contains(LabelNone);
        }

        private bool IsSensorMountingPositionOnGear(string sensor)
        {
            return (SensorMountingPosition(sensor) == MountingPositionItem.OnGear);
        }

        private bool IsSensorMountingPositionOnMotorShaft(string sensor)
        {
            return (SensorMountingPosition(sensor) == MountingPositionItem.OnMotor);
        }

        /// <summary>
        /// Dual loop means the position combo's selected index equals 2.
        /// </summary>
        private bool IsDualLoopActivated()
        {
            return PositionControlStructureViewModel.GetStringValueIndex() == RegulationPageViewModel.PositionControlStructureDualLoop;
        }

        /// <summary>
        /// False when the gear variable is missing or cannot be read.
        /// </summary>
        private bool IsGearActivated()
        {
            bool result = false;
            long value = 0;
            string errorMessage = string.Empty;
            if (_gearVariable != null)
            {
                if (_gearVariable.GetValue(ref value, ref errorMessage))
                {
                    // Any positive value counts, e.g. 1 gives true and 0 gives false.
                    result = (value > 0);
                }
            }

            return result;
        }

        private bool IsVelocityControlSupported()
        {
            return !VelocityControlStructureViewModel.StringValue.Contains(LabelNone);
        }

        private bool IsPositionControlSupported()
        {
            return !PositionControlStructureViewModel.StringValue.Contains(LabelNone);
        }

        private bool IsMainControlSupported()
        {
            return IsVelocityControlSupported() || IsPositionControlSupported();
        }

        /// <summary>
        /// Controller type 0 is treated as servo; -1, returned when nothing was read, is not.
        /// </summary>
        private bool IsControllerTypeServo()
        {
            return GetControllerType() == 0;
        }

        /// <summary>
        /// Resolves a sensor text to the mounting-position variable of its connector marker and
        /// casts the raw value.
        /// </summary>
        private MountingPositionItem SensorMountingPosition(string sensor)
        {
            long sensorMountingPosition = 0;
            string errorMessage = string.Empty;

            // "X4" is checked first, so a text containing both "X4" and "X5" is read from variable
            // 3.
            if (sensor.Contains("X4"))
            {
                _mountingPositionSensor3Variable.GetValue(ref sensorMountingPosition, ref errorMessage);
            }
            else if (sensor.Contains("X5"))
            {
                _mountingPositionSensor1Variable.GetValue(ref sensorMountingPosition, ref errorMessage);
            }
            else if (sensor.Contains("X6"))
            {
                _mountingPositionSensor2Variable.GetValue(ref sensorMountingPosition, ref errorMessage);
            }

            // The read result is ignored, so a failed read or a text without any marker yields the
            // cast of 0.
            return (MountingPositionItem)sensorMountingPosition;
        }

        /// <summary>
        /// The current auxiliary selection counts for dual loop only if it is not "none" and is
        /// mounted on the motor shaft.
        /// </summary>
        private bool AuxiliarySensorValidForDualLoop()
        {
            string sensorString = AuxiliarySensorViewModel.GetStringValue();

            return (sensorString.Contains(LabelNone) == false) && (IsSensorMountingPositionOnMotorShaft(sensorString));
        }

        /// <summary>
        /// The current main selection counts for dual loop only if it is not "none" and is mounted
        /// on the gear.
        /// </summary>
        private bool MainSensorValidForDualLoop()
        {
            string sensorString = MainSensorViewModel.GetStringValue();

            return (sensorString.Contains(LabelNone) == false) && (IsSensorMountingPositionOnGear(sensorString));
        }

        /// <summary>
        /// Writes the none label through the bound sensor model, so a hidden auxiliary combo cannot
        /// keep a sensor selected.
        /// </summary>
        private void SetAuxiliarySensorToNone()
        {
            if (this.IsVisibleAuxiliarySensor == false)
            {
                AuxiliarySensorViewModel?.Model?.SetValue(LabelNone);
            }
        }

        /// <summary>
        /// Unlike SensorMountingPosition, this reports read failure. Undefined is returned with
        /// false when the variable is null or the read fails.
        /// </summary>
        private bool GetSensorMountingPosition(ParameterStructVariableProxy mountingPositionVariable, out MountingPositionItem mountingPositionItem)
        {
            bool success = false;
            long value = default(long);
            string errorMessage = string.Empty;

            mountingPositionItem = MountingPositionItem.Undefined;
            if (mountingPositionVariable != null)
            {
                success = mountingPositionVariable.GetValue(ref value, ref errorMessage);
                if (success)
                {
                    // Cast without a range check, so an unnamed value passes through and matches
                    // no mounting branch.
                    mountingPositionItem = (MountingPositionItem)value;
                }
            }

            return success;
        }

        /// <summary>
        /// Returns false and Undefined when the variable is null or unreadable;
        /// ValidateProcessValueReference then leaves ControlStructureModel Undefined.
        /// </summary>
        private bool GetProcessValueReference(ParameterStructVariableProxy parameterStructVariable, out ProcessValueReferenceItem processValueReferenceItem)
        {
            bool success = false;
            long value = default(long);
            string errorMessage = string.Empty;

            processValueReferenceItem = ProcessValueReferenceItem.Undefined;
            if (parameterStructVariable != null)
            {
                success = parameterStructVariable.GetValue(ref value, ref errorMessage);
                if (success)
                {
                    // Cast without a range check; e.g. 3 becomes an unnamed value that no
                    // single-loop branch matches.
                    processValueReferenceItem = (ProcessValueReferenceItem)value;
                }
            }

            return success;
        }

        private long GetControllerType()
        {
            // -1 stays when the parameter is null, since the null-conditional call is skipped.
            long controllerType = -1;
            string errorMessage = string.Empty;

            _activeControllerTypeParameter?.GetValue(ref controllerType, ref errorMessage);

            return controllerType;
        }

        /// <summary>
        /// Auxiliary selection is offered only in dual loop; leaving dual loop forces it to "none".
        /// </summary>
        private void UpdateAuxiliarySensorVisibility()
        {
            IsVisibleAuxiliarySensor = IsDualLoopActivated();
            SetAuxiliarySensorToNone();
        }

        /// <summary>
        /// Writes the process value reference from the selected main sensor, then re-derives
        /// ControlStructureModel, even when the reference variable is missing.
        /// </summary>
        private void UpdateProcessValueReference()
        {
            if (_processValueReference != null)
            {
                string sensorString = MainSensorViewModel.GetStringValue();
                // A text without "X4", "X5" or "X6" writes nothing and keeps the old reference.
                if (!sensorString.Contains(LabelNone))
                {
                    bool gearIsActive = IsGearActivated();
                    if (sensorString.Contains("X4"))
                    {
                        UpdateSensor3ProcessValueReference();
                    }
                    else if (sensorString.Contains("X5"))
                    {
                        UpdateSensor1ProcessValueReference(gearIsActive);
                    }
                    else if (sensorString.Contains("X6"))
                    {
                        UpdateSensor2ProcessValueReference(gearIsActive);
                    }
                }
                else
                {
                    // With no main sensor the reference falls back to OnMotor.
                    _processValueReference.SetValue((long)ProcessValueReferenceItem.OnMotor);
                }
            }

            // When the page is displayed the ControlStructureModel
            // has to be set directly after update the process value reference
            ValidateProcessValueReference();
        }

        /// <summary>
        /// Leaves the reference untouched when the mounting position cannot be read.
        /// </summary>
        private void UpdateSensor2ProcessValueReference(bool gearActive)
        {
            if (_processValueReference != null && _mountingPositionSensor2Variable != null)
            {
                if (GetSensorMountingPosition(_mountingPositionSensor2Variable, out MountingPositionItem mountingPositionItem))
                {
                    // With gear, each mounting position maps to the reference of the same name,
                    // e.g. OnGear writes OnGear (1).
                    if (gearActive)
                    {
                        if (mountingPositionItem == MountingPositionItem.OnMotor)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnMotor);
                        }
                        else if (mountingPositionItem == MountingPositionItem.OnGear)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnGear);
                        }
                        else if (mountingPositionItem == MountingPositionItem.OnLinearUnit)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnLinearUnit);
                        }
                        else
                        {
                            // No update process value reference
                        }
                    }
                    else
                    {
                        // Without gear only OnMotor is written; other positions keep the current
                        // reference.
                        if (mountingPositionItem == MountingPositionItem.OnMotor)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnMotor);
                        }
                        else
                        {
                            // No update process value reference
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as UpdateSensor2ProcessValueReference, read from mounting-position variable 1
        /// for "X5" sensors.
        /// </summary>
        private void UpdateSensor1ProcessValueReference(bool gearActive)
        {
            if (_processValueReference != null && _mountingPositionSensor1Variable != null)
            {
                if (GetSensorMountingPosition(_mountingPositionSensor1Variable, out MountingPositionItem mountingPositionItem))
                {
                    if (gearActive)
                    {
                        if (mountingPositionItem == MountingPositionItem.OnMotor)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnMotor);
                        }
                        else if (mountingPositionItem == MountingPositionItem.OnGear)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnGear);
                        }
                        else if (mountingPositionItem == MountingPositionItem.OnLinearUnit)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnLinearUnit);
                        }
                        else
                        {
                            // No update process value reference
                        }
                    }
                    else
                    {
                        if (mountingPositionItem == MountingPositionItem.OnMotor)
                        {
                            _processValueReference.SetValue((long)ProcessValueReferenceItem.OnMotor);
                        }
                        else
                        {
                            // No update process value reference
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For "X4" sensors the gear is not considered: only an OnMotor mounting writes OnMotor,
        /// and anything else keeps the current reference.
        /// </summary>
        private void UpdateSensor3ProcessValueReference()
        {
            if (_processValueReference != null && _mountingPositionSensor3Variable != null)
            {
                if (GetSensorMountingPosition(_mountingPositionSensor3Variable, out MountingPositionItem mountingPositionItem))
                {
                    if (mountingPositionItem == MountingPositionItem.OnMotor)
                    {
                        _processValueReference.SetValue((long)ProcessValueReferenceItem.OnMotor);
                    }
                    else
                    {
                        // No update process value reference
                    }
                }
            }
        }

        #endregion
    }
}
