using System;
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Controls.Parameters;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.DialogViews.RegulationWizard;
using System.ComponentModel;
using CommonNetLib.Controls.Panels.Classes;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using System.Windows;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.Common;
using CommonNetLib.Themes;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using System.Windows.Controls;


namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration
{
    /// <summary>
    /// View model whose behaviour depends on SystemType, ControllerType and RegulationTuningManager
    /// being assigned before Initialize and Show run, since every proxy call converts these enums
    /// to integer ids.
    /// </summary>
    public class ControllerDesignViewModel : UiElementViewModel
    {
        private ICommand _dimensionManuallyCheckedCommand;
        private bool _isReadOnly;
        private bool _isDesignEnabled;
        private bool _isDimensionManuallyChecked;
        /// <summary>
        /// Starts true so the manual-dimension checkbox is usable until the first state evaluation
        /// runs.
        /// </summary>
        private bool _isDimensionManuallyEnabled = true;
        private bool _showParametersExpanded;
        /// <summary>
        /// Starts true, but becomes false at the first evaluation unless manual dimensioning is
        /// checked.
        /// </summary>
        private bool _areDesignParametersEnabled = true;
        /// <summary>
        /// UniqueId values matched against the parameter lists returned by the manager; parameters
        /// with other ids are ignored.
        /// </summary>
        private const string CurrentTuningPGainParameterId = "PARAM_CURRENT_DESIGN_PGAIN";
        private const string CurrentTuningIGainParameterId = "PARAM_CURRENT_DESIGN_IGAIN";
        private const string CurrentTuningStiffnessParameterId = "PARAM_CURRENT_DESIGN_STIFFNESS";
        private ParameterEditViewModel _currentPGainViewModel;
        private ParameterEditViewModel _currentIGainViewModel;
        /// <summary>
        /// Created when the instance is built, so the constructor's InitStiffnessControl configures
        /// this instance through the StiffnessViewModel getter.
        /// </summary>
        private TuningParameterSliderViewModel _stiffnessViewModel = new TuningParameterSliderViewModel();
        /// <summary>
        /// The three state fields start in their idle values, so until real states arrive from the
        /// manager, UpdateDesignEnableState yields false.
        /// </summary>
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        /// <summary>
        /// InitGainsControl goes through the lazy getters, so both gain editors and their validity
        /// subscriptions exist from construction on.
        /// </summary>
        public ControllerDesignViewModel() : base("ControllerDesignViewModel")
        {
            InitStiffnessControl();
            InitGainsControl();
        }

        /// <summary>
        /// Raised when IsReadOnly actually changes, but only while OnViewModelPropertyChanged is
        /// registered, that is between Initialize and Release in minimized mode.
        /// </summary>
        public event EventHandler ReadOnlyStateChanged;

        public TuningSystemTypes SystemType { get; set; }
        public TuningControllerTypes ControllerType { get; set; }

        public RegulationTuningManagerState TuningManagerState
        {
            get { return _tuningManagerState; }
            // Setters for the three tuning states raise PropertyChanged on every assignment, even
            // when the value is unchanged.
            private set
            {
                _tuningManagerState = value;
                OnPropertyChanged("TuningManagerState");
            }
        }

        public SystemIdentificationState TuningIdentificationState
        {
            get { return _tuningIdentificationState; }
            private set
            {
                _tuningIdentificationState = value;
                OnPropertyChanged("TuningIdentificationState");
            }
        }

        public ControlLoopVerificationState TuningVerificationState 
        { 
            get { return _tuningVerificationState; } 
            private set 
            { 
                _tuningVerificationState = value;
                OnPropertyChanged("TuningVerificationState"); 
            } 
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Only a real change raises PropertyChanged, so ReadOnlyStateChanged does not fire for
            // repeated equal values.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }

        public bool IsDesignEnabled 
        { 
            get { return _isDesignEnabled; } 
            set
            {
                _isDesignEnabled = value;
                OnPropertyChanged("IsDesignEnabled");
            }
        }

        public bool IsDimensionManuallyChecked
        {
            get { return _isDimensionManuallyChecked; }
            // Setting this re-reads all three states from the manager and recomputes the enable
            // flags, so any assignment has that side effect.
            set
            {
                _isDimensionManuallyChecked = value;
                OnPropertyChanged("IsDimensionManuallyChecked");

                InitDesignEnableState();
            }
        }

        public bool IsDimensionManuallyEnabled
        {
            get { return _isDimensionManuallyEnabled; }
            set
            {
                _isDimensionManuallyEnabled = value;
                OnPropertyChanged("IsDimensionManuallyEnabled");
            }
        }

        public bool AreDesignParametersEnabled
        {
            get { return _areDesignParametersEnabled; }
            set
            {
                _areDesignParametersEnabled = value;
                OnPropertyChanged("AreDesignParametersEnabled");
            }
        }

        public bool ShowParametersExpanded
        {
            get { return _showParametersExpanded; }
            set
            {
                _showParametersExpanded = value;
                OnPropertyChanged("ShowParametersExpanded");
            }
        }

        public ParameterEditViewModel PGainViewModel
        {
            // Created on first access together with the subscription that recomputes IsValid
            // whenever this editor's validity changes.
            get { return _currentPGainViewModel ?? (_currentPGainViewModel = CreatePGainViewModel()); }
        }

        public ParameterEditViewModel IGainViewModel
        {
            get { return _currentIGainViewModel ?? (_currentIGainViewModel = CreateIGainViewModel()); }
        }

        public TuningParameterSliderViewModel StiffnessViewModel
        {
            get 
            { 
                // Returns the instance from the field initializer unless the field has been set to
                // null.
                return _stiffnessViewModel ?? (_stiffnessViewModel = 
                                new TuningParameterSliderViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)); 
            }
        }

        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        public ICommand DimensionManuallyCheckedCommand
        {
            get
            {
                // The can-execute lambda always returns true, so the command is never disabled
                // through CanExecute; enabling is left to the bound IsDimensionManuallyEnabled.
                return _dimensionManuallyCheckedCommand ??
                     (_dimensionManuallyCheckedCommand = new DelegateCommand<RoutedEventArgs>(
                          OnDimensionManuallyCheckedCommand, (e) => { return true; }));
            }
        }

        /// <summary>
        /// Turns the IsReadOnly property change into the ReadOnlyStateChanged event for outside
        /// listeners.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsReadOnly")
            {
                OnReadOnlyStateChanged();
            }
        }

        protected virtual void OnReadOnlyStateChanged()
        {
            if (ReadOnlyStateChanged != null)
            {
                ReadOnlyStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IsValid takes part in IsDimensionManuallyEnabled, so every validity change of this view
        /// model refreshes that flag.
        /// </summary>
        protected override void OnIsValidChanged()
        {
            base.OnIsValidChanged();

            UpdateDimensionManuallyState();
        }

        /// <summary>
        /// Handles the checkbox click. A null IsChecked, as with an indeterminate three-state box,
        /// or a hidden page leaves everything unchanged.
        /// </summary>
        private void OnDimensionManuallyCheckedCommand(RoutedEventArgs e)
        {
            CheckBox checkbox = e.Source as CheckBox;
            if (checkbox != null)
            {
                if (checkbox.IsChecked != null && IsVisible)
                {
                    // The property is set before the manager is told, so the local flags are
                    // refreshed even if the manager call fails or no manager is set.
                    IsDimensionManuallyChecked = checkbox.IsChecked.Value;

                    if (RegulationTuningManager != null &&
                        RegulationTuningManager.EnableDesignManualDimension(
                            TuningSystemTypeConverter.ToInt(SystemType),
                            TuningControllerTypeConverter.ToInt(ControllerType),
                            TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller),
                            IsDimensionManuallyChecked))
                    {
                        // The routed event is marked handled only when the manager accepted the
                        // new manual-dimension setting.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The three state handlers share one pattern. They store the new state first, because the
        /// Update and Evaluate methods read the properties rather than the event args.
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            UpdateDesignEnableState();
            UpdateDimensionManuallyState();
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs args)
        {
            TuningIdentificationState = args.State;
            UpdateDesignEnableState();
            UpdateDimensionManuallyState();
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            TuningVerificationState = eventArgs.State;
            UpdateDesignEnableState();
            UpdateDimensionManuallyState();
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Only design events for this page's system and controller ids are considered, and only
        /// the Error state leads to the wizard's generic error message box.
        /// </summary>
        private void OnControlLoopDesignStateChanged(object sender, DesignStateChangedEventArgs args)
        {
            if (args.SystemId == TuningSystemTypeConverter.ToInt(SystemType) &&
                args.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType))
            {
                if (args.State == ControlLoopDesignState.Error)
                {
                    var wizardDialog = RegulationWizardDialogViewModel.GetWizardDialogViewModel(this);
                    wizardDialog.ShowGenericErrorMessageBox();
                }
            }
        }

        /// <summary>
        /// Both gain validity handlers recompute the combined IsValid, so the one that fired
        /// doesn't matter.
        /// </summary>
        private void OnPGainValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnIGainValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        /// <summary>
        /// Work here runs only in minimized mode. The data is loaded after the property-change
        /// handler is registered, so an IsReadOnly change during loading already raises
        /// ReadOnlyStateChanged.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                RegisterEvents();
                InitRegulationTuningParameters();
            }

            return base.Initialize(source, mode);
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                UnregisterEvents();
            }

            return base.Release(source, mode);
        }

        private void RegisterEvents()
        {
            // Removing the handler before adding it keeps a repeated Initialize from attaching it
            // twice, since removing a handler that is not attached has no effect.
            UnregisterEvents();
            PropertyChanged += OnViewModelPropertyChanged;
        }

        private void UnregisterEvents()
        {
            PropertyChanged -= OnViewModelPropertyChanged;
        }

        /// <summary>
        /// Manager events are only received while the page is shown. Hide removes the same four
        /// handlers.
        /// </summary>
        public override bool Show()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.ControlLoopDesignStateChanged += OnControlLoopDesignStateChanged;
            }

            return base.Show();
        }

        /// <summary>
        /// Order matters: the gain models must be loaded before InitDesignReadOnly reads their
        /// IsReadOnly, and InitDimensionManuallyOption already triggers InitDesignEnableState
        /// through the property setter, which the next line runs once more.
        /// </summary>
        private void InitRegulationTuningParameters()
        {
            InitDesignInputParameters();
            InitDesignOutputParameters();
            InitDimensionManuallyOption();
            InitDesignEnableState();
            InitDesignReadOnly();
        }

        /// <summary>
        /// Without a manager the checkbox keeps its previous value.
        /// </summary>
        private void InitDimensionManuallyOption()
        {
            if (RegulationTuningManager != null)
            {
                IsDimensionManuallyChecked = RegulationTuningManager.IsDesignManuallyDimensioned(
                                                    TuningSystemTypeConverter.ToInt(SystemType),
                                                    TuningControllerTypeConverter.ToInt(ControllerType),
                                                    TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller));
            }
        }

        private void InitDesignReadOnly()
        {
            IsReadOnly = PGainViewModel.IsReadOnly || IGainViewModel.IsReadOnly;
        }

        /// <summary>
        /// Pulls the current states from the manager instead of waiting for events, so the flags
        /// are correct right after loading or toggling. Identification is queried by system id
        /// only, verification by system and controller id.
        /// </summary>
        private void InitDesignEnableState()
        {
            if (RegulationTuningManager != null)
            {
                TuningManagerState = RegulationTuningManager.ManagerState;
                TuningIdentificationState = RegulationTuningManager.GetSystemIdentificationState(
                        TuningSystemTypeConverter.ToInt(SystemType));
                TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState(
                        TuningSystemTypeConverter.ToInt(SystemType),
                        TuningControllerTypeConverter.ToInt(ControllerType));

                UpdateDesignEnableState();
                UpdateDimensionManuallyState();
                AreDesignParametersEnabled = EvaluateParameterEnableState();
            }
        }

        private void InitDesignOutputParameters()
        {
            var spec = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null &&
                RegulationTuningManager.GetControllerDesignParameters(TuningSystemTypeConverter.ToInt(SystemType),
                TuningControllerTypeConverter.ToInt(ControllerType),
                TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller),
                TuningParameterDirection.Output, spec))
            {
                foreach (var specParameter in spec)
                {
                    switch (specParameter.UniqueId)
                    {
                        case CurrentTuningPGainParameterId:
                            PGainViewModel.InitModel(specParameter);
                            PGainViewModel.InitModelData();
                            break;
                        case CurrentTuningIGainParameterId:
                            IGainViewModel.InitModel(specParameter);
                            IGainViewModel.InitModelData();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Labels are hidden, presumably because the page supplies its own captions for the gains.
        /// </summary>
        private void InitGainsControl()
        {
            PGainViewModel.ShowLabel = false;
            IGainViewModel.ShowLabel = false;
        }

        /// <summary>
        /// Stiffness is an integer slider from 1 to 5 with no unit. Its end labels come from the
        /// theme resource dictionary, with the soft label at 1 and the hard label at 5.
        /// </summary>
        private void InitStiffnessControl()
        {
            StiffnessViewModel.ShowLabel = false;
            StiffnessViewModel.IntValueMin = 1;
            StiffnessViewModel.IntValueMax = 5;
            StiffnessViewModel.Unit = string.Empty;
            StiffnessViewModel.MinLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSoft];
            StiffnessViewModel.MaxLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelHard];
        }

        private void InitDesignInputParameters()
        {
            var spec = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null)
            {
                // The returned bool is not checked here, so the loop below runs over whatever the
                // call left in the list.
                RegulationTuningManager.GetControllerDesignParameters(
                                            TuningSystemTypeConverter.ToInt(SystemType),
                                            TuningControllerTypeConverter.ToInt(ControllerType),
                                            TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller),
                                            TuningParameterDirection.Input, spec);
                foreach (var specParameter in spec)
                {
                    switch (specParameter.UniqueId)
                    {
                        case CurrentTuningStiffnessParameterId:
                            StiffnessViewModel.InitModel(specParameter);
                            StiffnessViewModel.InitModelData();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Automatic design is allowed only when the manager runs, identification has finished, no
        /// verification is running and manual dimensioning is off. Example: Running, Finished,
        /// verification Stopped and unchecked give true, while checking the box alone turns it
        /// false.
        /// </summary>
        private void UpdateDesignEnableState()
        {
            IsDesignEnabled = TuningManagerState != RegulationTuningManagerState.Stopped &&
                              TuningIdentificationState == SystemIdentificationState.Finished &&
                              TuningVerificationState != ControlLoopVerificationState.Started &&
                              IsDimensionManuallyChecked == false;
        }

        /// <summary>
        /// The manual option stays usable while identification is in any state but Started, so
        /// unlike automatic design it does not need a finished identification, but it does need
        /// valid gains.
        /// </summary>
        private void UpdateDimensionManuallyState()
        {
            IsDimensionManuallyEnabled = TuningManagerState != RegulationTuningManagerState.Stopped &&
                                         TuningIdentificationState != SystemIdentificationState.Started &&
                                         TuningVerificationState != ControlLoopVerificationState.Started && 
                                         IsValid;
        }

        /// <summary>
        /// Mirrors UpdateDesignEnableState for manual mode. With the manager running,
        /// identification Finished, verification Stopped and the box checked, the gain editors are
        /// enabled and IsDesignEnabled is false, so the two modes exclude each other.
        /// </summary>
        private bool EvaluateParameterEnableState()
        {
            return TuningManagerState != RegulationTuningManagerState.Stopped &&
                   TuningIdentificationState != SystemIdentificationState.Started &&
                   TuningVerificationState != ControlLoopVerificationState.Started &&
                   IsDimensionManuallyChecked;
        }

        public override bool Hide()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.ControlLoopDesignStateChanged -= OnControlLoopDesignStateChanged;
            }

            return base.Hide();
        }

        /// <summary>
        /// Each gain editor gets its own validity handler. Both handlers lead to the same
        /// recomputation.
        /// </summary>
        private ParameterEditViewModel CreatePGainViewModel()
        {
            var parameterEditViewModel = new ParameterEditViewModel();
            parameterEditViewModel.IsValidChanged += OnPGainValidityChanged;
            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateIGainViewModel()
        {
            var parameterEditViewModel = new ParameterEditViewModel();
            parameterEditViewModel.IsValidChanged += OnIGainValidityChanged;
            return parameterEditViewModel;
        }

        /// <summary>
        /// IsValid is true only when both gains are valid. If P becomes invalid, IsValid turns
        /// false, and through OnIsValidChanged the manual-dimension option is disabled.
        /// </summary>
        private void AreDesignParametersValid()
        {
            IsValid = PGainViewModel.IsValid && IGainViewModel.IsValid;
        }
    }
}
