using System;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Gear
{
    public class GearPageViewModel : StartupWizardPageViewModel
    {
        #region private_members

        private MappingDefinition _gearMappingDefinition;

        private ParameterEditViewModel _maxContinuousInputSpeedViewModel;

        private ParameterEditViewModel _reductionNumeratorViewModel;

        private ParameterEditViewModel _reductionDenominatorViewModel;

        private ParameterCheckBoxViewModel _gearActivatorViewModel;

        private ParameterRadioGroupViewModel _gearDirectionViewModel;

        private bool _isMaxContinuousInputSpeedSupported;

        private ParameterEntryProxy _maxContinuousInputSpeedParameterEntry;

        private ParameterEntryProxy _reductionNumeratorParameterEntry;

        private ParameterEntryProxy _reductionDenominatorParameterEntry;

        private ParameterStructVariableProxy _gearVariable;

        #endregion

        /// <summary>
        /// Default of constructor
        /// </summary>
        public GearPageViewModel()
        {
            // The automation id and the label are set before InitControls, whose getters create
            // the child view models.
            InitAutomationId();
            InitLabelDescription();
            InitControls();
        }

        /// <summary>
        /// Gets the mapping data for the gear miscellaneous type and the control structure bit.
        /// </summary>
        protected MappingDefinition GearMappingDefinition
        {
            get
            {
                // Created lazily and cached; the same instance is cleared and refilled on each
                // Minimized initialization.
                return _gearMappingDefinition ?? (_gearMappingDefinition = new MappingDefinition());
            }
        }

        /// <summary>
        /// Gets the max continuous input speed edit view model.
        /// </summary>
        public ParameterEditViewModel MaxContinuousInputSpeedViewModel
        {
            get
            {
                return _maxContinuousInputSpeedViewModel ?? (_maxContinuousInputSpeedViewModel = CreateParameterEditViewModel());
            }
        }

        /// <summary>
        /// Gets the reduction numerator edit view model.
        /// </summary>
        public ParameterEditViewModel ReductionNumeratorViewModel
        {
            get
            {
                return _reductionNumeratorViewModel ?? (_reductionNumeratorViewModel = CreateParameterEditViewModel());
            }
        }

        /// <summary>
        /// Gets the reduction denominator edit view model.
        /// </summary>
        public ParameterEditViewModel ReductionDenominatorViewModel
        {
            get
            {
                return _reductionDenominatorViewModel ?? (_reductionDenominatorViewModel = CreateParameterEditViewModel());
            }
        }

        /// <summary>
        /// Gets the gear activator check box view model.
        /// </summary>
        public ParameterCheckBoxViewModel GearActivatorViewModel
        {
            get
            {
                return _gearActivatorViewModel ?? (_gearActivatorViewModel = new ParameterCheckBoxViewModel());
            }
        }

        /// <summary>
        /// Gets the gear direction radio group view model.
        /// </summary>
        public ParameterRadioGroupViewModel GearDirectionViewModel
        {
            get
            {
                return _gearDirectionViewModel ?? (_gearDirectionViewModel = new ParameterRadioGroupViewModel());
            }
        }

        /// <summary>
        /// Gets or sets whether the max continuous input speed is supported (true) or not supported (false).
        /// </summary>
        public bool IsMaxContinuousInputSpeedSupported
        {
            get
            {
                return _isMaxContinuousInputSpeedSupported;
            }
            set
            {
                _isMaxContinuousInputSpeedSupported = value;
                OnPropertyChanged("IsMaxContinuousInputSpeedSupported");
            }
        }

        /// <summary>
        /// Sends the initialization request to the UI element.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="mode">The mode of initialization.</param>
        /// <returns>True, if the initialization was successful.</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool status = true;
            // Parameter binding and the mapping definition are set up only in Minimized mode;
            // other modes go straight to the base initialization.
            if (mode == UiElementInitializeMode.Minimized)
            {
                // Must run before ConnectViewModelsWithParameters, since the connect methods read
                // the unique ids from this mapping.
                InitGearMappingDefinition();
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupGear, 0);
                status = ConnectViewModelsWithParameters();
            }

            // The base initialization is skipped when connecting the parameters failed, so a
            // failed page never reaches it.
            if (status)
            {
                status = base.Initialize(source, mode);
            }

            return status;
        }

        /// <summary>
        /// Inits the gear mapping definition.
        /// </summary>
        protected virtual void InitGearMappingDefinition()
        {
            // Cleared first so that repeated initialization does not add duplicate mapping items.
            GearMappingDefinition.Clear();
            GearMappingDefinition.AddItem(new GearMiscConfigurationMappingDefinitionItem(GearMiscConfigurationType.Direction, "SGearMiscellaneousConfiguration_Direction"));
            GearMappingDefinition.AddItem(new ControlStructureMappingDefinitionItem(ControlStructureBits.Gear, "SControlStructureBits_Gear"));
        }

        /// <summary>
        /// Inits the view model properties.
        /// </summary>
        private void InitControls()
        {
            // Labels are hidden on the edit fields; the view supplies the captions.
            MaxContinuousInputSpeedViewModel.ShowLabel = false;
            ReductionNumeratorViewModel.ShowLabel = false;
            ReductionDenominatorViewModel.ShowLabel = false;
            GearActivatorViewModel.Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSystemWithGear];
        }

        /// <summary>
        /// Inits the automaton id.
        /// </summary>
        private void InitAutomationId()
        {
            AutomationId = "Gear";
        }

        /// <summary>
        /// Inits the name and discription for the view.
        /// </summary>
        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelGearKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionGearPage];
        }

        /// <summary>
        /// Inits the data of the specific view models.
        /// </summary>
        /// <returns>True, if all view model initialized successfully.</returns>
        private bool InitModelsData()
        {
            // Uses non-short-circuit & so every view model gets its data loaded even if an earlier
            // one fails; the result is true only if all required ones succeed. The optional max-speed
            // view model is only required when the drive supports that parameter.
            return (!IsMaxContinuousInputSpeedSupported || InitValidModelData(MaxContinuousInputSpeedViewModel))
                & InitValidModelData(ReductionNumeratorViewModel)
                & InitValidModelData(ReductionDenominatorViewModel)
                & GearActivatorViewModel.InitModelData()
                & GearDirectionViewModel.InitModelData();
        }

        /// <summary>
        /// Inits the data of a parameter edit view model.
        /// </summary>
        /// <param name="parameterEditViewModel">The  parameter edit view model.</param>
        /// <returns>True, if the data successfully passed to the parameter edit view model.</returns>
        private bool InitValidModelData(ParameterEditViewModel parameterEditViewModel)
        {
            bool status = false;
            // An edit view model that never got a model, like the max speed on a drive without
            // that parameter, is reported as failed without calling InitModelData.
            if (parameterEditViewModel.IsValid)
            {
                status = parameterEditViewModel.InitModelData();
            }

            return status;            
        }

        /// <summary>
        /// Inits the gear direction.
        /// </summary>
        /// <param name="gearDirectionConnection">The gear direction connection.</param>
        private bool InitGearDirection(IParameterModel gearDirectionConnection)
        {
            bool status = false;
            // The getter creates the view model on demand, so this check always passes.
            if (GearDirectionViewModel != null)
            {
                // Previous models are removed so that reinitializing does not leave extra radio
                // buttons behind.
                GearDirectionViewModel.RemoveAllModels();
                // Both radio entries are bound to the same struct variable; 0 stands for the same
                // direction and 1 for the inverted direction. Short-circuit && means the inverted
                // entry is not added if the first AddModel returns null.
                if (GearDirectionViewModel.AddModel(gearDirectionConnection, (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSame], 0) != null
                    && GearDirectionViewModel.AddModel(gearDirectionConnection, (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelInverted], 1) != null)
                {
                    status = true;
                }
            }

            return status;            
        }

        /// <summary>
        /// Displays this page.
        /// </summary>
        /// <returns>True, if the page was shown and its data initialized successfully.</returns>
        public override bool Show()
        {
            // Non-short-circuit & so the page data is still loaded when base.Show reports failure;
            // the page counts as shown only if both succeed.
            return base.Show() & InitModelsData();
        }

        /// <summary>
        /// Connects the view models with parameters.
        /// </summary>
        private bool ConnectViewModelsWithParameters()
        {
            // Non-short-circuit & so every required parameter is searched and bound even after one
            // fails, and all their view models get a model.
            bool status = ConnectReductionNumerator()
                & ConnectReductionDenominator()
                & ConnectGearDirectionViewModel();

            // the optional parameters must be set 
            ConnectMaxContinuousInputSpeed();

            // The gear state variable is connected last but still counts toward the result, so a
            // missing control structure parameter or bit fails initialization.
            return status & ConnectGearStateVariable();
        }

        /// <summary>
        /// Connects the max continuous input speed.
        /// </summary>
        private void ConnectMaxContinuousInputSpeed()
        {
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            // When the parameter is not found, IsMaxContinuousInputSpeedSupported keeps its
            // previous value and the result is ignored, because this parameter is optional.
            if (SearchParameter(dcsDevice.GearMaxSpeed.Index, dcsDevice.GearMaxSpeed.SubIndex, out _maxContinuousInputSpeedParameterEntry))
            {
                bool status = MaxContinuousInputSpeedViewModel.InitModel(_maxContinuousInputSpeedParameterEntry);
                // Drives the visibility of the max speed input; it is true only when the parameter
                // was found and bound.
                IsMaxContinuousInputSpeedSupported = status;
            }
        }

        /// <summary>
        /// Connects the reduction numerator.
        /// </summary>
        private bool ConnectReductionNumerator()
        {
            bool status = false;
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDevice.GearRatioNumerator.Index, dcsDevice.GearRatioNumerator.SubIndex, out _reductionNumeratorParameterEntry))
            {
                status = ReductionNumeratorViewModel.InitModel(_reductionNumeratorParameterEntry);
            }

            return status;
        }

        /// <summary>
        /// Connects the reduction denominator.
        /// </summary>
        private bool ConnectReductionDenominator()
        {
            bool status = false;
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDevice.GearRatioDenominator.Index, dcsDevice.GearRatioDenominator.SubIndex, out _reductionDenominatorParameterEntry))
            {
                status = ReductionDenominatorViewModel.InitModel(_reductionDenominatorParameterEntry);
            }

            return status;            
        }

        /// <summary>
        /// Connects the gear direction view model.
        /// </summary>
        private bool ConnectGearDirectionViewModel()
        {
            bool status = false;
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            string unique = GearMappingDefinition.GetTypeUniqueId(GearMiscConfigurationType.Direction);
            ParameterEntryProxy gearMiscellaneousConfigurationParameter;
            // An empty unique id means the direction is missing from the mapping definition, and
            // then the parameter search is skipped.
            if (!String.IsNullOrEmpty(unique) && SearchParameter(dcsDevice.GearMiscellaneousConfiguration.Index, dcsDevice.GearMiscellaneousConfiguration.SubIndex, out gearMiscellaneousConfigurationParameter))
            {
                // The direction is one member of the gear miscellaneous configuration struct,
                // addressed by the unique id taken from the mapping.
                ParameterStructVariableProxy structVar = gearMiscellaneousConfigurationParameter.GetStructVariable(unique);
                status = InitGearDirection(structVar);
            }

            return status;            
        }

        /// <summary>
        /// Connects the gear state variable.
        /// </summary>
        private bool ConnectGearStateVariable()
        {
            
            bool status = false;
            DcsDeviceDrive dcsDevice = AxisInfo.DcsDeviceDrive;
            string unique = GearMappingDefinition.GetTypeUniqueId(ControlStructureBits.Gear);
            ParameterEntryProxy controlStructureParameter;
            if (!String.IsNullOrEmpty(unique) && SearchParameter(dcsDevice.ControlStructure.Index, dcsDevice.ControlStructure.SubIndex, out controlStructureParameter))
            {
                // The gear on/off state is one bit of the control structure parameter, addressed
                // by its unique id; the struct variable is stored on the page.
                _gearVariable = controlStructureParameter.GetStructVariable(unique);
                GearActivatorViewModel.InitModel(_gearVariable);
                // Success depends only on finding the parameter; the result of InitModel is not
                // checked here.
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Creates a parameter edit view model.
        /// </summary>
        /// <returns>A parameter edit view model.</returns>
        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            ParameterEditViewModel parameterEditViewModel = new ParameterEditViewModel();
            // Every edit view model is parented to this page as it is created, so the lazy getters
            // return view models that are already wired.
            parameterEditViewModel.InitParent(this, false);

            return parameterEditViewModel;
        }
    }
}
