/*
 * Backs the velocity controller design page of the regulation wizard. It shows two integer sliders
 * for stiffness and bandwidth, and five gain editors (P, I, speed feedforward, acceleration
 * feedforward, filter cut-off frequency), all filled from a RegulationTuningManagerProxy. A
 * Minimized Initialize pulls input and output design parameters by unique id, then reads the
 * manual-dimension flag and the manager's three states. Show subscribes to four manager events and
 * Hide removes them. Every state change is cached and then recomputes three enable flags. The five
 * editors' validity is combined into IsValid, which in turn gates the manual-dimension checkbox.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.Panels.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.DialogViews.RegulationWizard;
using CommonNetLib.Common;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Three cached states (manager, identification, verification), plus IsDimensionManuallyChecked
    /// and IsValid, are the only inputs to the enable flags. SystemType, ControllerType and
    /// RegulationTuningManager must be assigned before Initialize, because every manager query
    /// converts them to ints. IsDesignEnabled needs manual dimensioning off, while
    /// AreDesignParametersEnabled needs it on, so the two can never both be true.
    /// </summary>
    public class ControllerDesignViewModel : UiElementViewModel
    {
        #region constant declarations

        /// <summary>
        /// Unique ids compared against TuningParameterProxy.UniqueId when parameters are loaded.
        /// Stiffness and bandwidth are matched only among input parameters.
        /// </summary>
        private const string VelocityControllerStiffnessParameterId = "PARAM_VELOCITY_DESIGN_STIFFNESS";
        private const string VelocityControllerBandwidthParameterId = "PARAM_VELOCITY_DESIGN_BANDWIDTH";
        private const string VelocityControllerPGainParameterId = "PARAM_VELOCITY_DESIGN_PGAIN";
        private const string VelocityControllerIGainParameterId = "PARAM_VELOCITY_DESIGN_IGAIN";
        private const string VelocityControllerFeedforwardSpeedGainParameterId = "PARAM_VELOCITY_DESIGN_FEEDFORWARD_SPEED_GAIN";
        private const string VelocityControllerFeedforwardAccelerationGainParameterId = "PARAM_VELOCITY_DESIGN_FEEDFORWARD_ACCELERATION_GAIN";
        private const string VelocityControllerFilterCutOffFrequencyParameterId = "PARAM_VELOCITY_DESIGN_FILTER_CUT_OFF_FREQUENCY";

        #endregion

        #region private fields

        /// <summary>
        /// Backing field for property DimensionManuallyCheckedCommand
        /// </summary>
        private ICommand _dimensionManuallyCheckedCommand;
        /// <summary>
        /// Backing field for property IsDesignEnabled
        /// </summary>
        private bool _isDesignEnabled;
        /// <summary>
        /// Backing field for property IsDimensionManuallyChecked
        /// </summary>
        private bool _isDimensionManuallyChecked;
        /// <summary>
        /// Backing field for property IsDimensionManuallyEnabled
        /// </summary>
        private bool _isDimensionManuallyEnabled = true;
        /// <summary>
        /// Backing field for property AreDesignParametersEnabled
        /// </summary>
        private bool _areDesignParametersEnabled = true;
        /// <summary>
        /// Backing field for property ShowParametersExpanded
        /// </summary>
        private bool _showParametersExpanded;
        /// <summary>
        /// Backing field for property StiffnessVisibility
        /// </summary>
        private bool _stiffnessVisibility;
        /// <summary>
        /// Backing field for property BandwidthVisibility
        /// </summary>
        private bool _bandwidthVisibility;
        /// <summary>
        /// Backing field for property FilterCutOffFrequencyVisibility
        /// </summary>
        private bool _filterCutOffFrequencyVisibility;
        /// <summary>
        /// Backing field for property StiffnessViewModel
        /// </summary>
        private TuningParameterSliderViewModel _stiffnessViewModel = new TuningParameterSliderViewModel();
        /// <summary>
        /// Backing field for property BandwidthViewModel
        /// </summary>
        private TuningParameterSliderViewModel _bandwidthViewModel = new TuningParameterSliderViewModel();
        /// <summary>
        /// Backing field for property PGainViewModel
        /// </summary>
        private ParameterEditViewModel _velocityPGainViewModel;
        /// <summary>
        /// Backing field for property IGainViewModel
        /// </summary>
        private ParameterEditViewModel _velocityIGainViewModel;
        /// <summary>
        /// Backing field for property FeedforwardSpeedGainViewModel
        /// </summary>
        private ParameterEditViewModel _velocityFeedforwardSpeedGainViewModel;
        /// <summary>
        /// Backing field for property FeedforwardAccelerationGainViewModel
        /// </summary>
        private ParameterEditViewModel _velocityFeedforwardAccelerationGainViewModel;
        /// <summary>
        /// Backing field for property FilterCutOffFrequencyViewModel
        /// </summary>
        private ParameterEditViewModel _velocityFilterCutOffFrequencyViewModel;
        /// <summary>
        /// Backing field for property TuningVerificationState
        /// </summary>
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        /// <summary>
        /// Backing field for property TuningManagerState
        /// </summary>
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        /// <summary>
        /// Backing field for property TuningIdentificationState
        /// </summary>
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        #endregion

        #region constructor, destructor

        /// <summary>
        /// Default ctor, initialize ui element
        /// </summary>
        public ControllerDesignViewModel()
            : base("ControllerDesignViewModel")
        {
            // The slider fields are already built by their initializers, so these two calls only
            // configure them. InitGainsControl reads the five editor properties, which creates
            // each editor lazily and attaches its validity handler. As a result, validity tracking
            // is wired from construction on.
            InitStiffnessControl();
            InitBandwidthControl();
            InitGainsControl();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the system type
        /// </summary>
        public TuningSystemTypes SystemType
        {
            // Converted with TuningSystemTypeConverter.ToInt for every manager call and for
            // filtering design-state events. It must hold the intended value before Initialize or
            // Show.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the controller type
        /// </summary>
        public TuningControllerTypes ControllerType
        {
            // Converted with TuningControllerTypeConverter.ToInt and combined with SystemType to
            // address the controller on the manager. It is also compared against
            // DesignStateChangedEventArgs.ControllerId.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets TuningManager State
        /// </summary>
        public RegulationTuningManagerState TuningManagerState
        {
            get
            {
                // Cached copy of the manager state. It is written only by the state-changed
                // handler and by InitDesignEnableState, so the enable formulas read this value
                // rather than querying the manager.
                return _tuningManagerState;
            }
            private set
            {
                // PropertyChanged is raised on every assignment, even when the value is unchanged.
                _tuningManagerState = value;
                OnPropertyChanged("TuningManagerState");
            }
        }

        /// <summary>
        /// Gets or sets TuningIdentificationState
        /// </summary>
        public SystemIdentificationState TuningIdentificationState
        {
            get
            {
                // Starts as Undefined. That already satisfies the "not Started" checks, but fails
                // the "Finished" check that IsDesignEnabled needs.
                return _tuningIdentificationState;
            }
            private set
            {
                _tuningIdentificationState = value;
                OnPropertyChanged("TuningIdentificationState");
            }
        }

        /// <summary>
        /// Gets or sets TuningVerificationState
        /// </summary>
        public ControlLoopVerificationState TuningVerificationState
        {
            get
            {
                // Starts as Stopped, which passes every "not Started" condition until the manager
                // reports otherwise.
                return _tuningVerificationState;
            }
            private set
            {
                _tuningVerificationState = value;
                OnPropertyChanged("TuningVerificationState");
            }
        }

        /// <summary>
        /// Gets or sets the enable state for design
        /// </summary>
        public bool IsDesignEnabled
        {
            get
            {
                // Derived by UpdateDesignEnableState. The public setter is allowed, but the next
                // state change or checkbox toggle overwrites any externally assigned value.
                return _isDesignEnabled;
            }
            set
            {
                _isDesignEnabled = value;
                OnPropertyChanged("IsDesignEnabled");
            }
        }

        /// <summary>
        /// Gets or sets IsDimensionManuallyChecked
        /// </summary>
        public bool IsDimensionManuallyChecked
        {
            get
            {
                return _isDimensionManuallyChecked;
            }
            set
            {
                // The field is stored and announced before the refresh, because the refresh reads
                // this property back.
                _isDimensionManuallyChecked = value;
                OnPropertyChanged("IsDimensionManuallyChecked");
                // Re-reads all three states from the manager and recomputes IsDesignEnabled,
                // IsDimensionManuallyEnabled and AreDesignParametersEnabled. Toggling the option
                // therefore flips the design and parameter enable flags immediately. If
                // RegulationTuningManager is null, nothing is recomputed and the flags keep their
                // old values.
                InitDesignEnableState();
            }
        }

        /// <summary>
        /// Gets or sets the enable state for IsDimensionManualllyCheckBox
        /// </summary>
        public bool IsDimensionManuallyEnabled
        {
            get
            {
                // Starts as true, so the checkbox is usable until the first state refresh
                // evaluates UpdateDimensionManuallyState.
                return _isDimensionManuallyEnabled;
            }
            set
            {
                _isDimensionManuallyEnabled = value;
                OnPropertyChanged("IsDimensionManuallyEnabled");
            }
        }

        /// <summary>
        /// Gets or set the enable state for design parameters
        /// </summary>
        public bool AreDesignParametersEnabled
        {
            get
            {
                // Starts as true. It is replaced by EvaluateParameterEnableState on the first
                // refresh, which yields false unless manual dimensioning is checked.
                return _areDesignParametersEnabled;
            }
            set
            {
                _areDesignParametersEnabled = value;
                OnPropertyChanged("AreDesignParametersEnabled");
            }
        }

        /// <summary>
        /// Gets or sets ShowParametersExpanded
        /// </summary>
        public bool ShowParametersExpanded
        {
            get
            {
                // A plain UI flag for the expander. No method shown here reads or writes it.
                return _showParametersExpanded;
            }
            set
            {
                _showParametersExpanded = value;
                OnPropertyChanged("ShowParametersExpanded");
            }
        }
        /// <summary>
        /// Gets or sets StiffnessVisibility
        /// </summary>
        public bool StiffnessVisibility
        {
            get
            {
                // Set from parameter.IsVisible while loading input parameters. It stays false if
                // the manager supplies no stiffness parameter.
                return _stiffnessVisibility;
            }
            set
            {
                _stiffnessVisibility = value;
                OnPropertyChanged("StiffnessVisibility");
            }
        }

        /// <summary>
        /// Gets or sets BandwidthVisibility
        /// </summary>
        public bool BandwidthVisibility
        {
            get
            {
                // Same rule as stiffness: it stays false when no bandwidth input parameter is
                // returned.
                return _bandwidthVisibility;
            }
            set
            {
                _bandwidthVisibility = value;
                OnPropertyChanged("BandwidthVisibility");
            }
        }

        /// <summary>
        /// Gets or sets FilterCutOffFrequencyVisibility
        /// </summary>
        public bool FilterCutOffFrequencyVisibility
        {
            get
            {
                // Taken from the output parameter's IsVisible flag. It remains false if the output
                // query fails or lacks this id.
                return _filterCutOffFrequencyVisibility;
            }
            set
            {
                _filterCutOffFrequencyVisibility = value;
                OnPropertyChanged("FilterCutOffFrequencyVisibility");
            }
        }

        /// <summary>
        /// Gets the View Model for proportional gain.
        /// </summary>
        public ParameterEditViewModel PGainViewModel
        {
            get
            {
                // Created on first access by CreatePGainViewModel, which subscribes
                // OnPGainValidityChanged. Every later access returns the same instance, so the
                // handler is attached once.
                return _velocityPGainViewModel ?? (_velocityPGainViewModel = CreatePGainViewModel());
            }
        }

        /// <summary>
        /// Gets the View Model for integral gain.
        /// </summary>
        public ParameterEditViewModel IGainViewModel
        {
            get
            {
                return _velocityIGainViewModel ?? (_velocityIGainViewModel = CreateIGainViewModel());
            }
        }

        /// <summary>
        /// Gets the View Model for feed forward gain.
        /// </summary>
        public ParameterEditViewModel FeedforwardSpeedGainViewModel
        {
            get
            {
                // Lazy creation; the speed feedforward editor reports validity changes through
                // OnFeedforwardSpeedGainValidityChanged.
                return _velocityFeedforwardSpeedGainViewModel ?? (_velocityFeedforwardSpeedGainViewModel = CreateFeedforwardSpeedGainViewModel());
            }
        }

        /// <summary>
        /// Gets the View Model for acceleration gain.
        /// </summary>
        public ParameterEditViewModel FeedforwardAccelerationGainViewModel
        {
            get
            {
                // Lazy creation; the acceleration feedforward editor is wired to
                // OnFeedforwardAccelerationGainValidityChanged.
                return _velocityFeedforwardAccelerationGainViewModel ?? (_velocityFeedforwardAccelerationGainViewModel = CreateFeedforwardAccelerationGainViewModel());
            }
        }

        /// <summary>
        /// Gets the View Model for filter cut of frequency.
        /// </summary>
        public ParameterEditViewModel FilterCutOffFrequencyViewModel
        {
            get
            {
                // Lazy creation; the filter editor's validity also counts toward the page's
                // IsValid, even when FilterCutOffFrequencyVisibility is false.
                return _velocityFilterCutOffFrequencyViewModel ?? (_velocityFilterCutOffFrequencyViewModel = CreateFilterCutOffFrequencyViewModel());
            }
        }

        /// <summary>
        /// Gets StiffnessViewModel
        /// </summary>
        public TuningParameterSliderViewModel StiffnessViewModel
        {
            get
            {
                // The backing field is initialized at declaration, so this getter returns that
                // instance, which InitStiffnessControl configures as a 1 to 5 slider.
                return _stiffnessViewModel ?? (_stiffnessViewModel = new TuningParameterSliderViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        /// <summary>
        /// Gets BandwidthViewModel
        /// </summary>
        public TuningParameterSliderViewModel BandwidthViewModel
        {
            get
            {
                // Returns the field created at declaration. InitBandwidthControl gives it a 1 to 5
                // range with low and high labels.
                return _bandwidthViewModel ?? (_bandwidthViewModel = new TuningParameterSliderViewModel(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT));
            }
        }

        /// <summary>
        /// Gets or sets TuningManager
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }
        #endregion

        #region private methods

        /// <summary>
        /// Event handler for regulation tuning manager state changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="eventArgs">event argument</param>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            // The new state is cached first, because both Update methods and
            // EvaluateParameterEnableState read the cached properties rather than the event.
            TuningManagerState = eventArgs.State;

            UpdateDesignEnableState();
            UpdateDimensionManuallyState();

            // The same three-step refresh appears in all three state handlers and in
            // InitDesignEnableState. Any new condition must be added to each formula, not to a
            // single handler.
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Event handler for regulation tuning manager system identification state changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="args">event argument</param>
        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs args)
        {
            // Only the identification state is updated here. The other two cached states keep
            // their last values when the flags are recomputed.
            TuningIdentificationState = args.State;
            
            UpdateDesignEnableState();
            UpdateDimensionManuallyState();

            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Event handler for regulation tuning manager verification state changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="eventArgs">event argument</param>
        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            // The verification state "Started" disables the design, the checkbox and the
            // parameters at once, because all three formulas exclude it.
            TuningVerificationState = eventArgs.State;
            
            UpdateDesignEnableState();
            UpdateDimensionManuallyState();

            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Event handler for regulation tuning manager design state changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="args">event argument</param>
        private void OnControlLoopDesignStateChanged(object sender, DesignStateChangedEventArgs args)
        {
            // Design-state events arrive for any system and controller on the manager. The error
            // box appears only when both ids match this page's converted SystemType and
            // ControllerType and the state is Error; every other state is ignored.
            if (args.SystemId == TuningSystemTypeConverter.ToInt(SystemType) && 
                args.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType) && 
                args.State == ControlLoopDesignState.Error)
            {
                // The wizard dialog view model is looked up from this element, and its generic
                // error message box is shown.
                RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
            }
        }

        /// <summary>
        /// Each of the five editor validity handlers just recomputes the combined IsValid. This
        /// keeps the page invalid while any single gain field holds an invalid value.
        /// </summary>
        private void OnPGainValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnIGainValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnFeedforwardSpeedGainValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnFeedforwardAccelerationGainValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnFilterCutOffFrequencyValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// OnIsValidChanged, update the enable state of the dimension checkbox
        /// </summary>
        protected override void OnIsValidChanged()
        {
            base.OnIsValidChanged();
            UpdateDimensionManuallyState();
        }

        #endregion

        #region ICommand implementtaion

        /// <summary>
        /// Gets the command to switch the manual dimensioning of the design
        /// </summary>
        public ICommand DimensionManuallyCheckedCommand
        {
            get
            {
                // Built once on first access. Its can-execute delegate returns true, so the view
                // always receives an executable command.
                return _dimensionManuallyCheckedCommand ?? 
                       (_dimensionManuallyCheckedCommand = 
                        new DelegateCommand<RoutedEventArgs>(OnDimensionManuallyCheckedCommand, e => true));
            }
        }

        private void OnDimensionManuallyCheckedCommand(RoutedEventArgs e)
        {
            // Only a CheckBox source is handled; any other source, or a non-routed argument,
            // leaves the command without effect.
            var source = e.Source as CheckBox;
            if (source != null)
            {
                // A null IsChecked (the indeterminate state of a three-state box) is skipped. The
                // command also does nothing while the element is not visible.
                if (source.IsChecked != null && IsVisible)
                {
                    // The local flag is set, and the enable flags refreshed, before the manager is
                    // asked. It therefore stays changed even if the manager call returns false or
                    // the manager is null.
                    IsDimensionManuallyChecked = (bool)source.IsChecked;
                    if (RegulationTuningManager != null && RegulationTuningManager.EnableDesignManualDimension(
                            TuningSystemTypeConverter.ToInt(SystemType),
                            TuningControllerTypeConverter.ToInt(ControllerType),
                            TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller), 
                            IsDimensionManuallyChecked))
                    {
                        // The routed event is marked handled only when the manager accepts the new
                        // manual-dimension setting.
                        e.Handled = true;
                    }
                }
            }
        }

        #endregion

        #region UI element implementation
        /// <summary>
        /// Initializes all definition dependant ui controls of the ui element 
        /// with independent data for use without an active control
        /// </summary>
        /// <param name="source">source of this initialize request</param>
        /// <param name="mode">shows, on which mode the ui element will be switched </param>
        /// <returns>true, if operation is successful otherwiese false</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Parameters are loaded only in Minimized mode, and before base.Initialize runs. Other
            // modes go straight to the base implementation.
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitRegulationTuningParameters();
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Activates the Ui-Element
        /// </summary>
        /// <returns>true if the operation was successful</returns>
        public override bool Show()
        {
            // Each Show adds one subscription per event and the matching Hide removes it. Show and
            // Hide must alternate, or handlers run once per extra subscription.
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
        /// initialize the regulation tuning parameters
        /// </summary>
        private void InitRegulationTuningParameters()
        {
            // Order matters: inputs and outputs fill the editors first; then the manual flag is
            // read, whose setter already refreshes the states when a manager is set; the final
            // call refreshes the states and flags again.
            InitDesignInputParameters();
            InitDesignOutputParameters();
            InitDimensionManuallyOption();
            InitDesignEnableState();
        }

        /// <summary>
        /// initialize the dimension manually option
        /// </summary>
        private void InitDimensionManuallyOption()
        {
            if (RegulationTuningManager != null)
            {
                // The manager's stored manual-dimension flag for this system, controller and the
                // Controller design type is assigned through the property. This triggers
                // InitDesignEnableState.
                IsDimensionManuallyChecked = RegulationTuningManager.IsDesignManuallyDimensioned(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType),
                    TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller));
            }

        }

        /// <summary>
        /// initialize the design enable state
        /// </summary>
        private void InitDesignEnableState()
        {
            if (RegulationTuningManager != null)
            {
                // All three states are pulled from the manager instead of waiting for events. This
                // way the flags are correct right after initialization, even before Show
                // subscribes.
                TuningManagerState = RegulationTuningManager.ManagerState;
                // Identification state is per system only, so only SystemType is passed;
                // verification state below is per system and controller.
                TuningIdentificationState = RegulationTuningManager.GetSystemIdentificationState(TuningSystemTypeConverter.ToInt(SystemType));
                TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType));
                UpdateDesignEnableState();
                UpdateDimensionManuallyState();

                AreDesignParametersEnabled = EvaluateParameterEnableState();
            }
        }

        /// <summary>
        /// initialize the viewmodel with output data#
        /// assigns all parameters to associated display data
        /// </summary>
        private void InitDesignOutputParameters()
        {
            // The manager fills the supplied list. Output parameters are processed only when the
            // query returns true; on false the editors keep their previous models.
            var parameters = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null && RegulationTuningManager.GetControllerDesignParameters(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType),
                    TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller),
                    TuningParameterDirection.Output, parameters))
            {
                foreach (TuningParameterProxy parameter in parameters)
                {
                    // Dispatch is by UniqueId. If the same id appears twice, the later parameter
                    // re-initializes the same editor and wins.
                    switch (parameter.UniqueId)
                    {
                        case VelocityControllerPGainParameterId:
                            // InitModel binds the parameter before InitModelData loads its data;
                            // every case below keeps that order.
                            PGainViewModel.InitModel(parameter);
                            PGainViewModel.InitModelData();
                            break;
                        case VelocityControllerIGainParameterId:
                            IGainViewModel.InitModel(parameter);
                            IGainViewModel.InitModelData();
                            break;
                        case VelocityControllerFeedforwardSpeedGainParameterId:
                            FeedforwardSpeedGainViewModel.InitModel(parameter);
                            FeedforwardSpeedGainViewModel.InitModelData();
                            break;
                        case VelocityControllerFeedforwardAccelerationGainParameterId:
                            FeedforwardAccelerationGainViewModel.InitModel(parameter);
                            FeedforwardAccelerationGainViewModel.InitModelData();
                            break;
                        case VelocityControllerFilterCutOffFrequencyParameterId:
                            FilterCutOffFrequencyViewModel.InitModel(parameter);
                            // Visibility is copied between binding and data load; only the filter
                            // cut-off among the outputs carries a visibility flag on this page.
                            FilterCutOffFrequencyVisibility = parameter.IsVisible;
                            FilterCutOffFrequencyViewModel.InitModelData();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// initialize the gains controls
        /// </summary>
        private void InitGainsControl()
        {
            // Reading each property here creates the editor on first access, so this call both
            // hides the labels and wires all five validity handlers.
            PGainViewModel.ShowLabel = false;
            IGainViewModel.ShowLabel = false;
            FeedforwardSpeedGainViewModel.ShowLabel = false;
            FeedforwardAccelerationGainViewModel.ShowLabel = false;
            FilterCutOffFrequencyViewModel.ShowLabel = false;
        }

        /// <summary>
        /// initialize the stiffness control
        /// </summary>
        private void InitStiffnessControl()
        {
            StiffnessViewModel.ShowLabel = false;
            // The stiffness is an integer choice from 1 to 5 with no unit. The ends are labelled
            // with the soft and hard texts from the resource dictionary.
            StiffnessViewModel.IntValueMin = 1;
            StiffnessViewModel.IntValueMax = 5;
            StiffnessViewModel.Unit = String.Empty;
            // The resource entries are cast directly to String, so each key must map to a string
            // resource.
            StiffnessViewModel.MinLabel = (String)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSoft];
            StiffnessViewModel.MaxLabel = (String)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelHard];
        }

        /// <summary>
        /// initialize the bandwidth control
        /// </summary>
        private void InitBandwidthControl()
        {
            BandwidthViewModel.ShowLabel = false;
            // Bandwidth uses the same 1 to 5 integer scale as stiffness, but with low and high end
            // labels.
            BandwidthViewModel.IntValueMin = 1;
            BandwidthViewModel.IntValueMax = 5;
            BandwidthViewModel.Unit = String.Empty;
            BandwidthViewModel.MinLabel = (String)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelLow];
            BandwidthViewModel.MaxLabel = (String)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelHigh];
        }

        /// <summary>
        /// initialize the viewmodel with input data#
        /// assigns all parameters to associated display data
        /// </summary>
        private void InitDesignInputParameters()
        {
            var parameters = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null)
            {
                // Unlike the output query, the boolean result is not checked; the loop runs over
                // whatever the list holds. With an empty list, no slider is initialized and both
                // visibility flags stay false.
                RegulationTuningManager.GetControllerDesignParameters(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType),
                    TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Controller),
                    TuningParameterDirection.Input, parameters);

                foreach (TuningParameterProxy parameter in parameters)
                {
                    switch (parameter.UniqueId)
                    {
                        // The slider is bound first, then its visibility is copied from the
                        // parameter, then its data is loaded.
                        case VelocityControllerStiffnessParameterId:
                            StiffnessViewModel.InitModel(parameter);
                            StiffnessVisibility = parameter.IsVisible;
                            StiffnessViewModel.InitModelData();
                            break;
                        case VelocityControllerBandwidthParameterId:
                            BandwidthViewModel.InitModel(parameter);
                            BandwidthVisibility = parameter.IsVisible;
                            BandwidthViewModel.InitModelData();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// update design enable state
        /// </summary>
        private void UpdateDesignEnableState()
        {
            // Example: manager running, identification Finished, verification Stopped, manual
            // unchecked gives true. Checking manual dimensioning, or identification still at
            // Undefined, gives false.
            IsDesignEnabled =
                (TuningManagerState != RegulationTuningManagerState.Stopped) &&
                TuningIdentificationState == SystemIdentificationState.Finished &&
                TuningVerificationState != ControlLoopVerificationState.Started &&
                (!IsDimensionManuallyChecked);
        }

        /// <summary>
        /// updates the enable state of the dimension checkbox
        /// </summary>
        private void UpdateDimensionManuallyState()
        {
            // Unlike the design flag, identification only has to be not Started, so Undefined or
            // Finished both pass. The checkbox also needs IsValid, so any invalid gain editor
            // disables it.
            IsDimensionManuallyEnabled =
                (TuningManagerState != RegulationTuningManagerState.Stopped) &&
                TuningIdentificationState != SystemIdentificationState.Started &&
                TuningVerificationState != ControlLoopVerificationState.Started &&
                IsValid;
        }

        /// <summary>
        /// evaluates if design parameters will be enabled or disabled
        /// </summary>
        /// <returns>true, if the design parameters are enabled</returns>
        private bool EvaluateParameterEnableState()
        {
            // Example: manager running, identification Undefined, verification Stopped and manual
            // checked gives true. Manual gains can therefore be edited before any identification
            // has finished.
            return
                (TuningManagerState != RegulationTuningManagerState.Stopped) &&
                TuningIdentificationState != SystemIdentificationState.Started &&
                TuningVerificationState != ControlLoopVerificationState.Started &&
                IsDimensionManuallyChecked;
        }

        /// <summary>
        /// Deactivates the Ui-Element
        /// </summary>
        /// <returns>true if the operation was successful</returns>
        public override bool Hide()
        {
            // Removes the four handlers added by Show, from whatever proxy RegulationTuningManager
            // holds at this moment.
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
                RegulationTuningManager.ControlLoopDesignStateChanged -= OnControlLoopDesignStateChanged;
            }
            
            // Unsubscribing happens before base.Hide, so no state event reaches this element after
            // it is hidden.
            return base.Hide();
        }

        /// <summary>
        /// Every Create method builds a fresh editor and subscribes its own validity handler. They
        /// are called only from the lazy property getters, so each editor is subscribed once.
        /// </summary>
        private ParameterEditViewModel CreatePGainViewModel()
        {
            var result =  new ParameterEditViewModel();
            result.IsValidChanged += OnPGainValidityChanged;
            return result;
        }

        private ParameterEditViewModel CreateIGainViewModel()
        {
            var result = new ParameterEditViewModel();
            result.IsValidChanged += OnIGainValidityChanged;
            return result;
        }

        private ParameterEditViewModel CreateFeedforwardSpeedGainViewModel()
        {
            var result = new ParameterEditViewModel();
            result.IsValidChanged += OnFeedforwardSpeedGainValidityChanged;
            return result;
        }

        private ParameterEditViewModel CreateFeedforwardAccelerationGainViewModel()
        {
            var result = new ParameterEditViewModel();
            result.IsValidChanged += OnFeedforwardAccelerationGainValidityChanged;
            return result;
        }

        private ParameterEditViewModel CreateFilterCutOffFrequencyViewModel()
        {
            // The filter editor is wired like the gain editors, and its handler feeds the same
            // combined validity.
            var result = new ParameterEditViewModel();
            result.IsValidChanged += OnFilterCutOffFrequencyValidityChanged;
            return result;
        }

        private void AreDesignParametersValid()
        {
            // IsValid is the logical AND of all five editors; one invalid field makes the whole
            // page invalid. The change then reaches UpdateDimensionManuallyState through
            // OnIsValidChanged.
            IsValid = PGainViewModel.IsValid && IGainViewModel.IsValid && FeedforwardSpeedGainViewModel.IsValid && FeedforwardAccelerationGainViewModel.IsValid && FilterCutOffFrequencyViewModel.IsValid;
        }

        #endregion
    }
}
