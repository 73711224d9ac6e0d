/*
 * Shows a startup wizard page for a drive axis's limit parameters: currents, acceleration, profile
 * velocity, following error, software position limits, power stage temperature and supply voltage
 * limits. The constructor creates one edit view model per limit, and Initialize in Minimized mode
 * looks up each parameter entry on AxisInfo's drive objects by index and subindex and binds it.
 * Show then loads model data and decides which groups are visible. A limit whose entry is never
 * found stays hidden, because its entry field stays null. Initialize must run before Show, or
 * every entry-based visibility comes out false.
 */
using System.Windows;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Controls;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Limits
{
    public class LimitsPageViewModel : StartupWizardPageViewModel
    {
        #region Properties

        /// <summary>
        /// Each edit view model is created on first access through CreateParameterEditViewModel.
        /// InitControls reads every one of these properties, so all of them exist once the
        /// constructor returns.
        /// </summary>
        public ParameterEditViewModel MaxContinuousCurrentViewModel =>
            _maxContinuousCurrentViewModel ?? (_maxContinuousCurrentViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel MaxOutputCurrentViewModel =>
            _maxOutputCurrentViewModel ?? (_maxOutputCurrentViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel MaxAccelerationViewModel =>
            _maxAccelerationViewModel ?? (_maxAccelerationViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel MaxProfileVelocityViewModel =>
            _maxProfileVelocityViewModel ?? (_maxProfileVelocityViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel MaxFollowingErrorViewModel =>
            _maxFollowingErrorViewModel ?? (_maxFollowingErrorViewModel = CreateParameterEditViewModel());

        /// <summary>
        /// Unlike the edit view models, this one does not go through CreateParameterEditViewModel
        /// and InitControls never reads it. It is first created when InitSoftwarePositionLimit or
        /// InitModelsData touches it.
        /// </summary>
        public ParameterCheckBoxValuesViewModel SoftwarePositionLimitViewModel =>
            _softwarePositionLimitViewModel ?? (_softwarePositionLimitViewModel = new ParameterCheckBoxValuesViewModel());

        public ParameterEditViewModel MinPositionLimitViewModel =>
            _minPositionLimitViewModel ?? (_minPositionLimitViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel MaxPositionLimitViewModel =>
            _maxPositionLimitViewModel ?? (_maxPositionLimitViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel MaxTemperaturePowerStageViewModel =>
            _maxTemperaturePowerStageViewModel ?? (_maxTemperaturePowerStageViewModel = CreateParameterEditViewModel());
 
        public ParameterEditViewModel PowerSupplyUndervoltageLimitViewModel =>
            _powerSupplyUndervoltageLimitViewModel ?? (_powerSupplyUndervoltageLimitViewModel = CreateParameterEditViewModel());

        public ParameterEditViewModel PowerSupplyOvervoltageLimitViewModel =>
            _powerSupplyOvervoltageLimitViewModel ?? (_powerSupplyOvervoltageLimitViewModel = CreateParameterEditViewModel());

        /// <summary>
        /// Read from the parameter entry, so it stays empty until ConnectMaxAcceleration has found
        /// the entry during Initialize.
        /// </summary>
        public string MaxAccelerationLabel => _maxAccelerationParameterEntry != null ? _maxAccelerationParameterEntry.Label : string.Empty;

        public string MaxProfileVelocityLabel => _maxProfileVelocityParameterEntry != null ? _maxProfileVelocityParameterEntry.Label : string.Empty;

        /// <summary>
        /// Read from the view model, not the entry. The view model is created in the constructor,
        /// so this returns its Label even when no parameter was connected.
        /// </summary>
        public string MaxFollowingErrorLabel => _maxFollowingErrorViewModel != null ? _maxFollowingErrorViewModel.Label : string.Empty;

        public string MinPositionLimitLabel => _minPositionLimitViewModel != null ? _minPositionLimitViewModel.Label : string.Empty;

        public string MaxPositionLimitLabel => _maxPositionLimitViewModel != null ? _maxPositionLimitViewModel.Label : string.Empty;

        /// <summary>
        /// Comes from the theme resources rather than from the parameter entry, so it is available
        /// before any parameter is connected.
        /// </summary>
        public string MaxTemperaturePowerStageLabel => (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelMaxTemperaturePowerStageKey];

        /// <summary>
        /// Only Label is null-coalesced here, because the view model itself always exists after the
        /// constructor.
        /// </summary>
        public string PowerSupplyUndervoltageLimitLabel => _powerSupplyUndervoltageLimitViewModel.Label ?? string.Empty;

        public string PowerSupplyOvervoltageLimitLabel => _powerSupplyOvervoltageLimitViewModel.Label ?? string.Empty;

        /// <summary>
        /// Set only in Show, which raises the change notification once the value is final. The
        /// same holds for IsPowerSupplyLimitVisible.
        /// </summary>
        public bool IsPositionLimitVisible { get; private set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change, so each Show notifies the view again. The other Is…Visible properties with
        /// setters behave the same way.
        /// </summary>
        public bool IsMaxAccelerationVisible
        {
            get => _isMaxAccelerationVisible;
            private set
            {
                _isMaxAccelerationVisible = value;
                OnPropertyChanged(nameof(IsMaxAccelerationVisible));
            }
        }

        public bool IsMaxFollowingErrorVisible
        {
            get => _isMaxFollowingErrorVisible;
            private set
            {
                _isMaxFollowingErrorVisible = value;
                OnPropertyChanged(nameof(IsMaxFollowingErrorVisible));
            }
        }

        public bool IsMaxProfileVelocityVisible
        {
            get => _isMaxProfileVelocityVisible;
            private set
            {
                _isMaxProfileVelocityVisible = value;
                OnPropertyChanged(nameof(IsMaxProfileVelocityVisible));
            }
        }

        public bool IsMaxTemperaturePowerStageVisible
        {
            get => _isMaxTemperaturePowerStageVisible;
            private set
            {
                _isMaxTemperaturePowerStageVisible = value;
                OnPropertyChanged(nameof(IsMaxTemperaturePowerStageVisible));
            }
        }

        public bool IsPowerSupplyLimitVisible { get; private set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Runs the three steps in this order: automation id, page label and description from
        /// resources, then creation and setup of the edit view models. No parameter is connected
        /// here.
        /// </summary>
        public LimitsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
            InitControls();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Parameters are connected only in Minimized mode, and before base.Initialize runs. In any
        /// other mode the entry fields stay null and Show hides every entry-based group.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (UiElementInitializeMode.Minimized == mode)
            {
                SetHelpId(
                    48,
                    HelpIdDefinitionsDevice.HelpTargetWizardStartup,
                    HelpIdDefinitionsDevice.HelpSubTargetWizardStartupLimits,
                    0);

                ConnectViewModelsWithParameters();
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Loads current values into each bound view model and reports whether all of them
        /// succeeded. Only the seven edit view models plus the software position limit check box
        /// count toward the result, so one failure among them makes Show return false.
        /// </summary>
        private bool InitModelsData()
        {
            var result = true;
            result &= InitValidModelData(MaxContinuousCurrentViewModel);
            result &= InitValidModelData(MaxOutputCurrentViewModel);
            result &= InitValidModelData(MaxAccelerationViewModel);
            result &= InitValidModelData(MaxProfileVelocityViewModel);
            result &= InitValidModelData(MaxFollowingErrorViewModel);
            result &= InitValidModelData(MinPositionLimitViewModel);
            result &= InitValidModelData(MaxPositionLimitViewModel);
            result &= SoftwarePositionLimitViewModel.InitModelData();

            // The return values of these three calls are discarded. A failure on the temperature
            // or supply voltage limits therefore never changes the result of InitModelsData or
            // Show.
            InitValidModelData(MaxTemperaturePowerStageViewModel);
            InitValidModelData(PowerSupplyUndervoltageLimitViewModel);
            InitValidModelData(PowerSupplyOvervoltageLimitViewModel);
            return result;
        }

        /// <summary>
        /// Returns false without loading anything when the view model reports it is not valid.
        /// Otherwise it returns whatever InitModelData returns.
        /// </summary>
        private bool InitValidModelData(ParameterEditViewModel parameterEditViewModel)
        {
            bool result = false;

            if (parameterEditViewModel.IsValid)
            {
                result = parameterEditViewModel.InitModelData();
            }

            return result;
        }

        private void InitAutomationId()
        {
            AutomationId = "Limit";
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelLimitsKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionLimitsPage];
        }

        /// <summary>
        /// Reading each property here triggers its lazy creation. Labels are turned off on every
        /// edit control because the page exposes its own …Label properties.
        /// </summary>
        private void InitControls()
        {
            MaxContinuousCurrentViewModel.ShowLabel = false;
            // Of all the limits, only the continuous current editor is made read-only.
            // InitReadOnlyMode is called after IsReadOnly is set.
            MaxContinuousCurrentViewModel.IsReadOnly = true;
            MaxContinuousCurrentViewModel.InitReadOnlyMode();
            MaxOutputCurrentViewModel.ShowLabel = false;
            MaxAccelerationViewModel.ShowLabel = false;
            MaxProfileVelocityViewModel.ShowLabel = false;
            MaxFollowingErrorViewModel.ShowLabel = false;
            MinPositionLimitViewModel.ShowLabel = false;
            MaxPositionLimitViewModel.ShowLabel = false;
            MaxTemperaturePowerStageViewModel.ShowLabel = false;
            PowerSupplyUndervoltageLimitViewModel.ShowLabel = false;
            PowerSupplyOvervoltageLimitViewModel.ShowLabel = false;
        }

        /// <summary>
        /// Sets up the check box's main model with a resource label and the drive's
        /// SoftwarePositionLimit index and subindex. ConnectViewModelsWithParameters calls this
        /// before the min and max position entries are added to it through AddModel.
        /// </summary>
        private void InitSoftwarePositionLimit()
        {
            DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;
            SoftwarePositionLimitViewModel.InitMainModel(
                (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelUseSoftwarePositionLimit],
                drive.SoftwarePositionLimit.Index,
                drive.SoftwarePositionLimit.SubIndex);
        }

        /// <summary>
        /// Adds the min position entry to the software position limit check box with the two given
        /// values. If the entry was not found, nothing is added.
        /// </summary>
        private void InitMinPositionLimit()
        {
            if (_minPositionLimitParameterEntry != null)
            {
                SoftwarePositionLimitViewModel.AddModel(
                    _minPositionLimitParameterEntry,
                    0L,
                    -1L);
            }
        }

        /// <summary>
        /// Does the same as InitMinPositionLimit for the max position entry; only the second value
        /// passed differs.
        /// </summary>
        private void InitMaxPositionLimit()
        {
            if (_maxPositionLimitParameterEntry != null)
            {
                SoftwarePositionLimitViewModel.AddModel(
                    _maxPositionLimitParameterEntry,
                    0L,
                    1L);
            }
        }

        /// <summary>
        /// Loads model data first, then recomputes every visibility flag from the entries connected
        /// in Initialize. The returned value reflects only the base class and InitModelsData, not
        /// visibility.
        /// </summary>
        public override bool Show()
        {
            // The non-short-circuit & makes sure InitModelsData still runs when base.Show returns
            // false.
            bool result = base.Show() & InitModelsData();
            IsMaxAccelerationVisible = IsMaxAccelerationParameterVisible();
            IsMaxProfileVelocityVisible = IsMaxProfileVelocityParameterVisible();
            IsMaxFollowingErrorVisible = IsMaxFollowingErrorParameterVisible();
            // The position limit group is shown only when both the min and the max entry exist and
            // are visible. For example, min visible and max not found gives true & false = false.
            // The notification is raised once, after both steps.
            IsPositionLimitVisible = IsMinPositionLimitParameterVisible();
            IsPositionLimitVisible &= IsMaxPositionLimitParameterVisible();
            OnPropertyChanged(nameof(IsPositionLimitVisible));
            IsMaxTemperaturePowerStageVisible = IsMaxTemperaturePowerStageParameterVisible();
            // The same two-step rule applies to the supply voltage group: both the undervoltage
            // and the overvoltage entry must be visible.
            IsPowerSupplyLimitVisible = IsPowerSupplyUndervoltageLimitVisible();
            IsPowerSupplyLimitVisible &= IsPowerSupplyOvervoltageLimitVisible();
            OnPropertyChanged(nameof(IsPowerSupplyLimitVisible));
            return result;
        }

        /// <summary>
        /// Gives each edit view model this page as its parent through InitParent.
        /// </summary>
        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            ParameterEditViewModel parameterEditViewModel = new ParameterEditViewModel();
            parameterEditViewModel.InitParent(this, false);
            return parameterEditViewModel;
        }

        /// <summary>
        /// The active controller type is looked up first, since
        /// IsMaxProfileVelocityParameterVisible depends on it later. InitSoftwarePositionLimit runs
        /// before ConnectMinPositionLimit and ConnectMaxPositionLimit, which add their entries to
        /// the check box it has set up.
        /// </summary>
        private void ConnectViewModelsWithParameters()
        {
            ConnectActiveControllerType();
            ConnectNominalCurrent();
            ConnectOutputCurrentLimit();
            InitSoftwarePositionLimit();
            ConnectMaxAcceleration();
            ConnectMaxProfileVelocity();
            ConnectMaxFollowingError();
            ConnectMinPositionLimit();
            ConnectMaxPositionLimit();
            ConnectMaxTemperaturePowerStage();
            ConnectPowerSupplyUndervoltageLimit();
            ConnectPowerSupplyOvervoltageLimit();
        }

        /// <summary>
        /// Each Connect method follows this pattern. SearchParameter writes the entry field through
        /// out, and the view model is bound only when the search succeeds; otherwise the view model
        /// stays unbound and IsValid decides whether InitModelsData loads it.
        /// </summary>
        private void ConnectOutputCurrentLimit()
        {
            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;

            if (SearchParameter(
                drive.OutputCurrentLimit.Index,
                drive.OutputCurrentLimit.SubIndex,
                out _outputCurrentLimitParameterEntry))
            {
                MaxOutputCurrentViewModel.InitModel(_outputCurrentLimitParameterEntry);
            }
        }

        private void ConnectNominalCurrent()
        {
            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;

            if (SearchParameter(
                drive.NominalCurrent.Index,
                drive.NominalCurrent.SubIndex,
                out _nominalCurrentParameterEntry))
            {
                MaxContinuousCurrentViewModel.InitModel(_nominalCurrentParameterEntry);
                _nominalCurrentParameterEntry.Changed += NominalCurrentParameterEntryOnChanged;
            }
        }

        private void ConnectMaxAcceleration()
        {
            DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;

            if (SearchParameter(
                    drive.MaxAcceleration.Index,
                    drive.MaxAcceleration.SubIndex,
                    out _maxAccelerationParameterEntry))
            {
                MaxAccelerationViewModel.InitModel(_maxAccelerationParameterEntry);
            }
        }

        private void ConnectMaxProfileVelocity()
        {
            DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;

            if (SearchParameter(
                    drive.MaxProfileVelocity.Index,
                    drive.MaxProfileVelocity.SubIndex,
                    out _maxProfileVelocityParameterEntry))
            {
                MaxProfileVelocityViewModel.InitModel(_maxProfileVelocityParameterEntry);
            }
        }

        private void ConnectMaxFollowingError()
        {
            DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;

            if (SearchParameter(
                    drive.MaxFollowingError.Index,
                    drive.MaxFollowingError.SubIndex,
                    out _maxFollowingErrorParameterEntry))
            {
                MaxFollowingErrorViewModel.InitModel(_maxFollowingErrorParameterEntry);
            }
        }

        /// <summary>
        /// Besides binding its own editor, the min position entry is also added to the software
        /// position limit check box. ConnectMaxPositionLimit does the same for the max entry.
        /// </summary>
        private void ConnectMinPositionLimit()
        {
            DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;

            if (SearchParameter(
                    drive.MinPositionLimit.Index,
                    drive.MinPositionLimit.SubIndex,
                    out _minPositionLimitParameterEntry))
            {
                MinPositionLimitViewModel.InitModel(_minPositionLimitParameterEntry);
                InitMinPositionLimit();
            }
        }

        private void ConnectMaxPositionLimit()
        {
            DcsCanOpenDrive drive = AxisInfo.DcsCanOpenDrive;

            if (SearchParameter(drive.MaxPositionLimit.Index, drive.MaxPositionLimit.SubIndex, out _maxPositionLimitParameterEntry))
            {
                MaxPositionLimitViewModel.InitModel(_maxPositionLimitParameterEntry);
                InitMaxPositionLimit();
            }
        }

        private void ConnectMaxTemperaturePowerStage()
        {
            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;

            if (SearchParameter(
                    drive.MaxTemperaturePowerStage.Index,
                    drive.MaxTemperaturePowerStage.SubIndex,
                    out _maxTemperaturePowerStageParameterEntry))
            {
                MaxTemperaturePowerStageViewModel.InitModel(_maxTemperaturePowerStageParameterEntry);
            }
        }

        private void ConnectPowerSupplyUndervoltageLimit()
        {
            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;

            if (SearchParameter(
                    drive.PowerSupplyUndervoltageLimit.Index,
                    drive.PowerSupplyUndervoltageLimit.SubIndex,
                    out _powerSupplyUndervoltageLimitParameterEntry))
            {
                PowerSupplyUndervoltageLimitViewModel.InitModel(_powerSupplyUndervoltageLimitParameterEntry);
            }
        }

        private void ConnectPowerSupplyOvervoltageLimit()
        {
            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;

            if (SearchParameter(
                    drive.PowerSupplyOvervoltageLimit.Index,
                    drive.PowerSupplyOvervoltageLimit.SubIndex,
                    out _powerSupplyOvervoltageLimitParameterEntry))
            {
                PowerSupplyOvervoltageLimitViewModel.InitModel(_powerSupplyOvervoltageLimitParameterEntry);
            }
        }

        /// <summary>
        /// Only this lookup checks the drive and its parameter for null. The entry is kept solely
        /// for GetControllerType, and the search result is not otherwise used.
        /// </summary>
        private void ConnectActiveControllerType()
        {
            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;
            if (drive?.ActiveControllerType != null)
            {
                SearchParameter(
                    drive.ActiveControllerType.Index,
                    drive.ActiveControllerType.SubIndex,
                    out _activeControllerTypeParameter);
            }
        }

        /// <summary>
        /// Each of these entry-visibility helpers returns false when the entry was not found, so a
        /// missing parameter hides its control.
        /// </summary>
        private bool IsMaxAccelerationParameterVisible()
        {
            bool isVisible = false;

            if (_maxAccelerationParameterEntry != null)
            {
                isVisible = _maxAccelerationParameterEntry.IsVisible;
            }

            return isVisible;
        }

        private bool IsMaxFollowingErrorParameterVisible()
        {
            bool isVisible = false;

            if (_maxFollowingErrorParameterEntry != null)
            {
                isVisible = _maxFollowingErrorParameterEntry.IsVisible;
            }

            return isVisible;
        }

        /// <summary>
        /// Depends on the controller type, not on the entry's own visibility. Controller type 0
        /// hides the control, and any other value shows it.
        /// </summary>
        private bool IsMaxProfileVelocityParameterVisible()
        {
            return !IsControllerTypeServo();
        }

        private bool IsMaxPositionLimitParameterVisible()
        {
            bool isVisible = false;

            if (_maxPositionLimitParameterEntry != null)
            {
                isVisible = _maxPositionLimitParameterEntry.IsVisible;
            }

            return isVisible;
        }

        private bool IsMinPositionLimitParameterVisible()
        {
            bool isVisible = false;

            if (_minPositionLimitParameterEntry != null)
            {
                isVisible = _minPositionLimitParameterEntry.IsVisible;
            }

            return isVisible;
        }

        private bool IsMaxTemperaturePowerStageParameterVisible()
        {
            bool isVisible = false;

            if (_maxTemperaturePowerStageParameterEntry != null)
            {
                isVisible = _maxTemperaturePowerStageParameterEntry.IsVisible;
            }

            return isVisible;
        }

        private bool IsPowerSupplyUndervoltageLimitVisible()
        {
            bool isVisible = false;

            if (_powerSupplyUndervoltageLimitParameterEntry != null)
            {
                isVisible = _powerSupplyUndervoltageLimitParameterEntry.IsVisible;
            }

            return isVisible;
        }

        private bool IsPowerSupplyOvervoltageLimitVisible()
        {
            bool isVisible = false;

            if (_powerSupplyOvervoltageLimitParameterEntry != null)
            {
                isVisible = _powerSupplyOvervoltageLimitParameterEntry.IsVisible;
            }

            return isVisible;
        }

        private bool IsControllerTypeServo()
        {
            // Compares against 0. If the controller type entry is missing, GetControllerType
            // returns -1, so the result is false and the profile velocity control stays visible.
            return 0L == GetControllerType();
        }

        private long GetControllerType()
        {
            // -1 is the value returned when the controller type entry is null, because the ?. call
            // then skips GetValue. The unit is read but not used.
            long controllerTypeValue = -1;
            string unit = string.Empty;

            _activeControllerTypeParameter?.GetValue<long>(ref controllerTypeValue, ref unit);
            return controllerTypeValue;
        }

        private void NominalCurrentParameterEntryOnChanged(
                object sender, GenericEventArgs<IParameterModel> genericEventArgs)
        {

        }

        #endregion Methods

        #region Fields

        private ParameterEditViewModel _maxContinuousCurrentViewModel;

        private ParameterEditViewModel _maxOutputCurrentViewModel;

        private ParameterEditViewModel _maxAccelerationViewModel;

        private ParameterEditViewModel _maxProfileVelocityViewModel;

        private ParameterEditViewModel _maxFollowingErrorViewModel;

        private ParameterCheckBoxValuesViewModel _softwarePositionLimitViewModel;

        private ParameterEditViewModel _minPositionLimitViewModel;

        private ParameterEditViewModel _maxPositionLimitViewModel;

        private ParameterEditViewModel _maxTemperaturePowerStageViewModel;

        private ParameterEditViewModel _powerSupplyUndervoltageLimitViewModel;

        private ParameterEditViewModel _powerSupplyOvervoltageLimitViewModel;

        /// <summary>
        /// The entry fields are filled only by SearchParameter in the Connect methods. Until
        /// Initialize runs in Minimized mode, they are null.
        /// </summary>
        private ParameterEntryProxy _nominalCurrentParameterEntry;

        private ParameterEntryProxy _outputCurrentLimitParameterEntry;

        private ParameterEntryProxy _maxAccelerationParameterEntry;

        private ParameterEntryProxy _maxProfileVelocityParameterEntry;

        private ParameterEntryProxy _maxFollowingErrorParameterEntry;

        private ParameterEntryProxy _minPositionLimitParameterEntry;

        private ParameterEntryProxy _maxPositionLimitParameterEntry;

        /// <summary>
        /// Read only by GetControllerType, and it has no view model of its own.
        /// </summary>
        private ParameterEntryProxy _activeControllerTypeParameter;

        private bool _isMaxAccelerationVisible;

        private bool _isMaxFollowingErrorVisible;

        private bool _isMaxProfileVelocityVisible;

        private bool _isMaxTemperaturePowerStageVisible;

        private ParameterEntryProxy _maxTemperaturePowerStageParameterEntry;

        private ParameterEntryProxy _powerSupplyUndervoltageLimitParameterEntry;

        private ParameterEntryProxy _powerSupplyOvervoltageLimitParameterEntry;

        #endregion Fields
    }
}
