/*
 * Backs a wizard panel that loads ten back-EMF observer design parameters from a
 * RegulationTuningManagerProxy, lets the user switch between automatic design and manual
 * dimensioning, and keeps three enable flags in step with the tuning manager's states. Initialize
 * in minimized mode loads the output parameters into ten ParameterEditViewModel instances, reads
 * the manual-dimension flag and takes a snapshot of the manager, identification and verification
 * states. Show subscribes to four manager events and Hide removes them; each state event stores
 * the new state and recomputes IsDesignEnabled, IsDimensionManuallyEnabled and
 * AreDesignParametersEnabled. Validity changes from any parameter editor are combined into the
 * inherited IsValid, which gates the manual-dimension option. SystemType, ControllerType,
 * ControllerDesignType and RegulationTuningManager are read during Initialize, so callers set them
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DialogViews.RegulationWizard;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    /// <summary>
    /// ViewModel of the controller design configuration UI element.
    /// </summary>
    public class ControllerDesignViewModel : UiElementViewModel
    {
        //
        // Tuning parameters
        //
        private const string BackEmfObserverTuningMotorModelTransitionA = "PARAM_BACK_EMF_OBSERVER_DESIGN_MOTOR_MODEL_TRANSITION_A";
        /// <summary>
        /// These ids are compared with TuningParameterProxy.UniqueId in InitDesignOutputParameters
        /// to route each parameter to its editor; an id returned by the manager that matches none
        /// of them is ignored, and a renamed id would leave its editor without a model.
        /// </summary>
        private const string BackEmfObserverTuningMotorModelTransitionB = "PARAM_BACK_EMF_OBSERVER_DESIGN_MOTOR_MODEL_TRANSITION_B";
        private const string BackEmfObserverTuningKalmanCurrentGain1 = "PARAM_BACK_EMF_OBSERVER_DESIGN_KALMAN_CURRENT_GAIN_1";
        private const string BackEmfObserverTuningKalmanBackEmfGain1 = "PARAM_BACK_EMF_OBSERVER_DESIGN_KALMAN_BACK_EMF_GAIN_1";
        private const string BackEmfObserverTuningKalmanCurrentGain2 = "PARAM_BACK_EMF_OBSERVER_DESIGN_KALMAN_CURRENT_GAIN_2";
        private const string BackEmfObserverTuningKalmanBackEmfGain2 = "PARAM_BACK_EMF_OBSERVER_DESIGN_KALMAN_BACK_EMF_GAIN_2";
        private const string BackEmfObserverTuningMagnitudeOffsetCurrentFactor1 = "PARAM_BACK_EMF_OBSERVER_DESIGN_BACK_EMF_MAGNITUDE_OFFSET_CURRENT_FACTOR_1";
        private const string BackEmfObserverTuningMagnitudeOffsetCurrentFactor2 = "PARAM_BACK_EMF_OBSERVER_DESIGN_BACK_EMF_MAGNITUDE_OFFSET_CURRENT_FACTOR_2";
        private const string BackEmfObserverTuningMagnitudeOffsetThreshold = "PARAM_BACK_EMF_OBSERVER_DESIGN_BACK_EMF_MAGNITUDE_OFFSET_CURRENT_THRESHOLD";
        private const string BackEmfObserverTuningSwitchHysteresisLowerThreshold = "PARAM_BACK_EMF_OBSERVER_SWITCH_HYSTERESIS_LOWER_THRESHOLD";

        /// <summary>
        /// Built on first access of DimensionManuallyCheckedCommand and reused afterwards, so the
        /// view always binds to the same command instance.
        /// </summary>
        private ICommand _dimensionManuallyCheckedCommand;
        /// <summary>
        /// Loaded once in the constructor by InitResources and read by every label getter; the
        /// getters return null while it is unset or lacks a key.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        private bool _isDesignEnabled;
        private bool _isDimensionManuallyChecked;
        private bool _showParametersExpanded;

        //
        // Back-EMF estimator tuning model parameters
        //
        private ParameterEditViewModel _motorModelTransitionAViewModel;
        /// <summary>
        /// Each editor field starts null and is filled by its property getter on first access;
        /// InitParameterControls touches every getter in the constructor, so all ten exist from
        /// then on.
        /// </summary>
        private ParameterEditViewModel _motorModelTransitionBViewModel;
        private ParameterEditViewModel _kalmanCurrentGain1ViewModel;
        private ParameterEditViewModel _kalmanBackEmfGain1ViewModel;
        private ParameterEditViewModel _kalmanCurrentGain2ViewModel;
        private ParameterEditViewModel _kalmanBackEmfGain2ViewModel;
        private ParameterEditViewModel _magnitudeOffsetCurrentFactor1ViewModel;
        private ParameterEditViewModel _magnitudeOffsetCurrentFactor2ViewModel;
        private ParameterEditViewModel _magnitudeOffsetCurrentThresholdViewModel;
        private ParameterEditViewModel _switchHysteresisLowerThresholdViewModel;

        /// <summary>
        /// Both flags start true and keep that value until the first evaluation in
        /// InitDesignEnableState or a state event overwrites them.
        /// </summary>
        private bool _isDimensionManuallyEnabled = true;
        private bool _areDesignParametersEnabled = true;

        /// <summary>
        /// Starting values for the three tracked states; with the manager state at Stopped, all
        /// three computed flags evaluate to false until real states arrive from the manager.
        /// </summary>
        private ControlLoopVerificationState _tuningVerificationState =
            ControlLoopVerificationState.Stopped;

        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;

        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ControllerDesignViewModel()
            : base("ControllerDesignViewModel")
        {
            // Resources load first so the label getters have a dictionary; InitParameterControls
            // then forces creation of all ten editors, which also hooks their IsValidChanged
            // handlers before any model is assigned.
            InitResources();
            InitParameterControls();
        }

        #region Properties

        /// <summary>
        /// System type to control.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }

        /// <summary>
        /// Controller type to design.
        /// </summary>
        public TuningControllerTypes ControllerType { get; set; }

        /// <summary>
        /// Controller design type to design.
        /// </summary>
        public TuningControllerDesignTypes ControllerDesignType { get; set; }

        /// <summary>
        /// <see cref="RegulationTuningManagerState"/> of the tuning manager.
        /// </summary>
        public RegulationTuningManagerState TuningManagerState
        {
            get { return _tuningManagerState; }
            private set
            {
                // PropertyChanged is raised on every assignment, even when the value is unchanged;
                // the other setters in this class behave the same way.
                _tuningManagerState = value;
                OnPropertyChanged("TuningManagerState");
            }
        }

        /// <summary>
        /// <see cref="SystemIdentificationState"/> of the tuning manager.
        /// </summary>
        public SystemIdentificationState TuningIdentificationState
        {
            get { return _tuningIdentificationState; }
            private set
            {
                _tuningIdentificationState = value;
                OnPropertyChanged("TuningIdentificationState");
            }
        }

        /// <summary>
        /// <see cref="ControlLoopVerificationState"/> of the tuning manager.
        /// </summary>
        public ControlLoopVerificationState TuningVerificationState
        {
            get { return _tuningVerificationState; }
            private set
            {
                _tuningVerificationState = value;
                OnPropertyChanged("TuningVerificationState");
            }
        }

        /// <summary>
        /// True: <see cref="IsDesignEnabled"/> button is enabled; False: otherwise
        /// </summary>
        public bool IsDesignEnabled
        {
            get { return _isDesignEnabled; }
            set
            {
                // Only stores and notifies; the value itself comes from UpdateDesignEnableState.
                _isDesignEnabled = value;
                OnPropertyChanged("IsDesignEnabled");
            }
        }

        /// <summary>
        /// True: Dimensioning manually option is checked; False: otherwise.
        /// </summary>
        public bool IsDimensionManuallyChecked
        {
            get { return _isDimensionManuallyChecked; }
            set
            {
                // Stored before re-evaluation because UpdateDesignEnableState and
                // EvaluateParameterEnableState both read this flag.
                _isDimensionManuallyChecked = value;
                OnPropertyChanged("IsDimensionManuallyChecked");

                // Re-reads all three states from the manager and recomputes every enable flag, so
                // toggling the option immediately flips the design button and the parameter
                // editors in opposite directions; without a manager nothing is recomputed.
                InitDesignEnableState();
            }
        }

        /// <summary>
        /// True: <see cref="IsDimensionManuallyEnabled"/> option is enabled; False: otherwise
        /// </summary>
        public bool IsDimensionManuallyEnabled
        {
            get { return _isDimensionManuallyEnabled; }
            set
            {
                // Only stores and notifies; the value comes from UpdateDimensionManuallyState.
                _isDimensionManuallyEnabled = value;
                OnPropertyChanged("IsDimensionManuallyEnabled");
            }
        }

        /// <summary>
        /// True: <see cref="AreDesignParametersEnabled"/> are enabled; False: otherwise.
        /// </summary>
        public bool AreDesignParametersEnabled
        {
            get { return _areDesignParametersEnabled; }
            set
            {
                // Only stores and notifies; the value comes from EvaluateParameterEnableState.
                _areDesignParametersEnabled = value;
                OnPropertyChanged("AreDesignParametersEnabled");
            }
        }

        /// <summary>
        /// Motor model transition A
        /// </summary>
        public ParameterEditViewModel MotorModelTransitionAViewModel
        {
            // Creates the editor on first read and attaches
            // OnMotorModelTransitionAValidityChanged; every later read returns the same instance,
            // so the handler is attached once. The nine getters below follow the same pattern with
            // their own handlers.
            get { return _motorModelTransitionAViewModel ?? (_motorModelTransitionAViewModel = CreateMotorModelTransitionAViewModel()); }
        }

        /// <summary>
        /// Motor model transition B
        /// </summary>
        public ParameterEditViewModel MotorModelTransitionBViewModel
        {
            // Same lazy pattern, hooked to OnMotorModelTransitionBValidityChanged.
            get { return _motorModelTransitionBViewModel ?? (_motorModelTransitionBViewModel = CreateMotorModelTransitionBViewModel()); }
        }

        /// <summary>
        /// Kalman current gain 1
        /// </summary>
        public ParameterEditViewModel KalmanCurrentGain1ViewModel
        {
            // Same lazy pattern, hooked to OnKalmanCurrentGain1ValidityChanged.
            get { return _kalmanCurrentGain1ViewModel ?? (_kalmanCurrentGain1ViewModel = CreateKalmanCurrentGain1ViewModel()); }
        }

        /// <summary>
        /// Kalman back-EMF gain 1
        /// </summary>
        public ParameterEditViewModel KalmanBackEmfGain1ViewModel
        {
            // Same lazy pattern, hooked to OnKalmanBackEmfGain1ValidityChanged.
            get { return _kalmanBackEmfGain1ViewModel ?? (_kalmanBackEmfGain1ViewModel = CreateKalmanBackEmfGain1ViewModel()); }
        }

        /// <summary>
        /// Kalman current gain 2
        /// </summary>
        public ParameterEditViewModel KalmanCurrentGain2ViewModel
        {
            // Same lazy pattern, hooked to OnKalmanCurrentGain2ValidityChanged.
            get { return _kalmanCurrentGain2ViewModel ?? (_kalmanCurrentGain2ViewModel = CreateKalmanCurrentGain2ViewModel()); }
        }

        /// <summary>
        /// Kalman back-EMF gain 2
        /// </summary>
        public ParameterEditViewModel KalmanBackEmfGain2ViewModel
        {
            // Same lazy pattern, hooked to OnKalmanBackEmfGain2ValidityChanged.
            get { return _kalmanBackEmfGain2ViewModel ?? (_kalmanBackEmfGain2ViewModel = CreateKalmanBackEmfGain2ViewModel()); }
        }

        /// <summary>
        /// Magnitude offset current factor 1
        /// </summary>
        public ParameterEditViewModel MagnitudeOffsetCurrentFactor1ViewModel
        {
            // Same lazy pattern, hooked to OnMagnitudeOffsetCurrentFactor1ValidityChanged.
            get { return _magnitudeOffsetCurrentFactor1ViewModel ?? (_magnitudeOffsetCurrentFactor1ViewModel = CreateMagnitudeOffsetCurrentFactor1ViewModel()); }
        }

        /// <summary>
        /// Magnitude offset current factor 2
        /// </summary>
        public ParameterEditViewModel MagnitudeOffsetCurrentFactor2ViewModel
        {
            // Same lazy pattern, hooked to OnMagnitudeOffsetCurrentFactor2ValidityChanged.
            get { return _magnitudeOffsetCurrentFactor2ViewModel ?? (_magnitudeOffsetCurrentFactor2ViewModel = CreateMagnitudeOffsetCurrentFactor2ViewModel()); }
        }

        /// <summary>
        /// Magnitude offset current threshold
        /// </summary>
        public ParameterEditViewModel MagnitudeOffsetCurrentThresholdViewModel
        {
            // Same lazy pattern, hooked to OnMagnitudeOffsetCurrentThresholdValidityChanged.
            get { return _magnitudeOffsetCurrentThresholdViewModel ?? (_magnitudeOffsetCurrentThresholdViewModel = CreateMagnitudeOffsetCurrentThresholdViewModel()); }
        }

        /// <summary>
        /// Switch hysteresis lower threshold
        /// </summary>
        public ParameterEditViewModel SwitchHysteresisLowerThresholdViewModel
        {
            // Same lazy pattern, hooked to OnSwitchHysteresisLowerThresholdValidityChanged.
            get { return _switchHysteresisLowerThresholdViewModel ?? (_switchHysteresisLowerThresholdViewModel = CreateSwitchHysteresisLowerThresholdViewModel()); }
        }

        /// <summary>
        /// <see cref="RegulationTuningManagerProxy"/>
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        /// <summary>
        /// True: Parameters are being shown; False: otherwise.
        /// </summary>
        public bool ShowParametersExpanded
        {
            get { return _showParametersExpanded; }
            set
            {
                // Plain view flag; no other member here reads or sets it.
                _showParametersExpanded = value;
                OnPropertyChanged("ShowParametersExpanded");
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Dimension manually checked command.
        /// </summary>
        public ICommand DimensionManuallyCheckedCommand
        {
            get
            {
                // The can-execute delegate always returns true, so the command never disables
                // itself; enabling is left to the IsDimensionManuallyEnabled binding.
                return _dimensionManuallyCheckedCommand ?? (
                    _dimensionManuallyCheckedCommand = new DelegateCommand<RoutedEventArgs>(
                        OnDimensionManuallyCheckedCommand,
                        e => true));
            }
        }

        /// <summary>
        /// Handles the button event of dimensioning manually.
        /// </summary>
        private void OnDimensionManuallyCheckedCommand(RoutedEventArgs e)
        {
            // The command receives the routed event arguments, and only a CheckBox source is
            // handled; any other source is ignored.
            var checkBox = e.Source as CheckBox;

            if (checkBox != null)
            {
                // IsChecked is null for the indeterminate state of a three-state check box, which
                // is ignored, as are clicks while the element is not visible.
                if ((checkBox.IsChecked != null) && IsVisible)
                {
                    // The local flag is set before the manager is told, and its setter already
                    // recomputes the enable flags; it stays set even when the manager is null or
                    // rejects the change.
                    IsDimensionManuallyChecked = (bool) checkBox.IsChecked;

                    if (RegulationTuningManager != null)
                    {
                        // The three selection enums are converted to the integer ids the proxy
                        // expects, together with the new checked value.
                        if (RegulationTuningManager.EnableDesignManualDimension(
                                TuningSystemTypeConverter.ToInt(SystemType),
                                TuningControllerTypeConverter.ToInt(ControllerType),
                                TuningControllerDesignTypeConverter.ToInt(ControllerDesignType),
                                IsDimensionManuallyChecked))
                        {
                            // The event is marked handled only when the manager accepts the
                            // change, so a false result lets the routed event keep bubbling.
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        #endregion Commands

        #region Event handlers

        /// <summary>
        /// Gets called when the <see cref="RegulationTuningManagerState"/> has changed.
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            // Each of the three state handlers stores the new state through its notifying setter
            // first, because the following evaluations read the properties rather than the event
            // arguments.
            TuningManagerState = eventArgs.State;

            // Order matters only in that all three evaluations see the state just stored; they do
            // not depend on one another.
            UpdateDesignEnableState();
            UpdateDimensionManuallyState();
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Gets called when the <see cref="SystemIdentificationState"/> has changed.
        /// </summary>
        private void OnSystemIdentificationStateChanged(
            object sender, IdentificationStateChangedEventArgs args)
        {
            // Identification events carry no system id here, so every identification change is
            // accepted regardless of SystemType.
            TuningIdentificationState = args.State;

            UpdateDesignEnableState();
            UpdateDimensionManuallyState();
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Gets called when the control loop verification state has changed.
        /// </summary>
        private void OnRegulationTuningManagerVerificationStateChanged(
            object sender, VerificationStateChangedEventArgs eventArgs)
        {
            // Verification events are likewise accepted without comparing system or controller
            // ids.
            TuningVerificationState = eventArgs.State;

            UpdateDesignEnableState();
            UpdateDimensionManuallyState();
            AreDesignParametersEnabled = EvaluateParameterEnableState();
        }

        /// <summary>
        /// Gets called when the control loop design state has changed.
        /// </summary>
        private void OnControlLoopDesignStateChanged(object sender, DesignStateChangedEventArgs args)
        {
            // Only events for this panel's system and controller are considered;
            // ControllerDesignType is not compared, so an error from another design type of the
            // same controller also triggers the message.
            if ((args.SystemId == TuningSystemTypeConverter.ToInt(SystemType))
                && (args.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType)))
            {
                // Only the Error state is acted on; every other design state is ignored here.
                if (args.State == ControlLoopDesignState.Error)
                {
                    // The enclosing wizard dialog's view model is looked up from this element and
                    // shows its generic error box.
                    RegulationWizardDialogViewModel viewModel =
                        RegulationWizardDialogViewModel.GetWizardDialogViewModel(this);

                    viewModel.ShowGenericErrorMessageBox();
                }
            }
        }

        private void OnMotorModelTransitionAValidityChanged(object sender, EventArgs e)
        {
            // Every editor's validity handler calls the same aggregate check, so one change
            // re-reads all ten editors.
            AreDesignParametersValid();
        }

        private void OnMotorModelTransitionBValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnKalmanCurrentGain1ValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnKalmanBackEmfGain1ValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnKalmanCurrentGain2ValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnKalmanBackEmfGain2ValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnMagnitudeOffsetCurrentFactor1ValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnMagnitudeOffsetCurrentFactor2ValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnMagnitudeOffsetCurrentThresholdValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        private void OnSwitchHysteresisLowerThresholdValidityChanged(object sender, EventArgs e)
        {
            AreDesignParametersValid();
        }

        #endregion Event handlers

        #region Public methods

        /// <summary>
        /// Initializes the UI element.
        /// </summary>
        /// <param name="source">Data provided by the source.
        ///                      Not used in this UI element.</param>
        /// <param name="mode">Mode the UI element is being initialized.</param>
        /// <returns>True: Initialization is successful; False: otherwise</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Parameters are loaded only in Minimized mode; other modes go straight to the base
            // initialization. Because the manager and the three selection enums are read here,
            // they must be assigned beforehand.
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitRegulationTuningParameters(); // Needed at the beggining of the wizard
            }

            // The base result is returned unchanged, whether or not parameters were loaded.
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Shows the UI element.
        /// </summary>
        /// <returns>True: Showing the UI element is successful; False: otherwise.</returns>
        public override bool Show()
        {
            // Subscriptions are made on each Show and removed on each Hide; Hide detaches from
            // whatever RegulationTuningManager holds at that moment, so the pairing holds only
            // while the property keeps the same proxy.
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged +=
                    OnRegulationTuningManagerStateChanged;

                RegulationTuningManager.SystemIdentificationStateChanged +=
                    OnSystemIdentificationStateChanged;

                RegulationTuningManager.ControlLoopVerificationStateChanged +=
                    OnRegulationTuningManagerVerificationStateChanged;

                RegulationTuningManager.ControlLoopDesignStateChanged +=
                    OnControlLoopDesignStateChanged;
            }

            // Subscribing happens before the base Show so state events are caught while the
            // element is becoming visible.
            return base.Show();
        }

        #endregion Public Methods

        #region Private methods


        /// <summary>
        /// Initialize Controller and Observer design parameters
        /// </summary>
        private void InitRegulationTuningParameters()
        {
            // Input parameters are requested first, then the output parameters are loaded into the
            // editors, then the manual-dimension flag is read, and finally the enable state is
            // evaluated.
            InitDesignInputParameters();
            InitDesignOutputParameters();
            InitDimensionManuallyOption();

            // When a manager is present, the IsDimensionManuallyChecked setter in the previous
            // step has already run this once; the second run repeats the same reads and
            // evaluations.
            InitDesignEnableState();
        }

        /// <summary>
        /// Initialize the Dimension Manually option for the observer and controller
        /// </summary>
        private void InitDimensionManuallyOption()
        {
            if (RegulationTuningManager != null)
            {
                // The manager's stored manual-dimension flag for this system, controller and
                // design type is applied through the setter, which also recomputes the enable
                // flags.
                IsDimensionManuallyChecked = RegulationTuningManager.IsDesignManuallyDimensioned(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType),
                    TuningControllerDesignTypeConverter.ToInt(ControllerDesignType));
            }
        }

        /// <summary>
        /// Initializes the <see cref="IsDesignEnabled"/> and
        /// <see cref="TuningManagerState"/> and <see cref="TuningIdentificationState"/>
        /// and <see cref="TuningVerificationState"/> and <see cref="AreDesignParametersEnabled"/>
        /// </summary>
        private void InitDesignEnableState()
        {
            if (RegulationTuningManager != null)
            {
                // The current manager, identification and verification states are fetched so that
                // the flags reflect the present situation, not the initial defaults.
                TuningManagerState = RegulationTuningManager.ManagerState;

                // Identification state is per system only, while verification state is per system
                // and controller.
                TuningIdentificationState = RegulationTuningManager.GetSystemIdentificationState(
                    TuningSystemTypeConverter.ToInt(SystemType));

                TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType));

                // All three states are stored before evaluating, because the update methods read
                // the properties.
                UpdateDesignEnableState();
                UpdateDimensionManuallyState();

                // Unlike the other two flags, this value is returned by the evaluation and
                // assigned here.
                AreDesignParametersEnabled = EvaluateParameterEnableState();
            }
        }

        /// <summary>
        /// Initialize the controller design output parameters.
        /// </summary>
        private void InitDesignOutputParameters()
        {
            // The proxy fills this list; when it returns false or no manager is set, no editor
            // receives a model and each keeps whatever it had before.
            var outputParameters = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null && RegulationTuningManager.GetControllerDesignParameters(
                TuningSystemTypeConverter.ToInt(SystemType),
                TuningControllerTypeConverter.ToInt(ControllerType),
                TuningControllerDesignTypeConverter.ToInt(ControllerDesignType),
                TuningParameterDirection.Output,
                outputParameters))
            {
                foreach (TuningParameterProxy parameter in outputParameters)
                {
                    // Each returned parameter is routed by its unique id; if an id appears twice,
                    // the later entry re-initializes the same editor.
                    switch (parameter.UniqueId)
                    {
                        case BackEmfObserverTuningMotorModelTransitionA:
                            // InitModel attaches the parameter proxy and InitModelData then loads
                            // its values, so the two calls stay in this order for every case.
                            MotorModelTransitionAViewModel.InitModel(parameter);
                            MotorModelTransitionAViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningMotorModelTransitionB:
                            MotorModelTransitionBViewModel.InitModel(parameter);
                            MotorModelTransitionBViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningKalmanCurrentGain1:
                            KalmanCurrentGain1ViewModel.InitModel(parameter);
                            KalmanCurrentGain1ViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningKalmanBackEmfGain1:
                            KalmanBackEmfGain1ViewModel.InitModel(parameter);
                            KalmanBackEmfGain1ViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningKalmanCurrentGain2:
                            KalmanCurrentGain2ViewModel.InitModel(parameter);
                            KalmanCurrentGain2ViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningKalmanBackEmfGain2:
                            KalmanBackEmfGain2ViewModel.InitModel(parameter);
                            KalmanBackEmfGain2ViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningMagnitudeOffsetCurrentFactor1:
                            MagnitudeOffsetCurrentFactor1ViewModel.InitModel(parameter);
                            MagnitudeOffsetCurrentFactor1ViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningMagnitudeOffsetCurrentFactor2:
                            MagnitudeOffsetCurrentFactor2ViewModel.InitModel(parameter);
                            MagnitudeOffsetCurrentFactor2ViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningMagnitudeOffsetThreshold:
                            MagnitudeOffsetCurrentThresholdViewModel.InitModel(parameter);
                            MagnitudeOffsetCurrentThresholdViewModel.InitModelData();
                            break;

                        case BackEmfObserverTuningSwitchHysteresisLowerThreshold:
                            SwitchHysteresisLowerThresholdViewModel.InitModel(parameter);
                            SwitchHysteresisLowerThresholdViewModel.InitModelData();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Initialize parameter controls.
        /// </summary>
        private void InitParameterControls()
        {
            // Reading each property creates its editor on first access, so this loop over the ten
            // editors also sets up all validity subscriptions; labels are hidden because the view
            // shows them from the separate label properties.
            MotorModelTransitionAViewModel.ShowLabel = false;
            MotorModelTransitionBViewModel.ShowLabel = false;
            KalmanCurrentGain1ViewModel.ShowLabel = false;
            KalmanBackEmfGain1ViewModel.ShowLabel = false;
            KalmanCurrentGain2ViewModel.ShowLabel = false;
            KalmanBackEmfGain2ViewModel.ShowLabel = false;
            MagnitudeOffsetCurrentFactor1ViewModel.ShowLabel = false;
            MagnitudeOffsetCurrentFactor2ViewModel.ShowLabel = false;
            MagnitudeOffsetCurrentThresholdViewModel.ShowLabel = false;
            SwitchHysteresisLowerThresholdViewModel.ShowLabel = false;
        }

        private void InitResources()
        {
            // The source is a relative pack-style URI built from the running assembly's short
            // name, in the form "/name;component/Themes/Generic.xaml", so the dictionary comes
            // from the assembly that contains this class.
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(
                    String.Format("/{0};component/Themes/Generic.xaml",
                    Assembly.GetExecutingAssembly().GetName().Name),
                    UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// Initialize the controller design input parameters.
        /// </summary>
        private void InitDesignInputParameters()
        {
            // The same three selection ids are converted as for the output parameters, with the
            // direction set to Input.
            var inputParameters = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null)
                RegulationTuningManager.GetControllerDesignParameters(
                    TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType),
                    TuningControllerDesignTypeConverter.ToInt(ControllerDesignType),
                    TuningParameterDirection.Input,
                    inputParameters);
        }

        /// <summary>
        /// Evaluates the enable status of the <see cref="IsDesignEnabled"/> button.
        /// </summary>
        private void UpdateDesignEnableState()
        {
            // The design button needs a running manager, finished identification, no verification
            // in progress and manual dimensioning off. Example: manager Started, identification
            // Finished, verification Stopped and the manual option unchecked gives true; checking
            // the manual option alone turns it false.
            IsDesignEnabled = (TuningManagerState != RegulationTuningManagerState.Stopped) &&
                (TuningIdentificationState == SystemIdentificationState.Finished) &&
                (TuningVerificationState != ControlLoopVerificationState.Started) &&
                (!IsDimensionManuallyChecked);
        }

        /// <summary>
        /// Evaluates the enable status of the <see cref="IsDimensionManuallyEnabled"/> option
        /// </summary>
        private void UpdateDimensionManuallyState()
        {
            // Identification only has to be not Started here, while the design button needs
            // Finished. IsValid is the inherited flag set by AreDesignParametersValid; a validity
            // change alone does not call this method, so a new IsValid takes effect on the next
            // state event or InitDesignEnableState.
            IsDimensionManuallyEnabled = (TuningManagerState != RegulationTuningManagerState.Stopped) &&
                (TuningIdentificationState != SystemIdentificationState.Started) &&
                (TuningVerificationState != ControlLoopVerificationState.Started) && IsValid;
        }

        /// <summary>
        /// Evaluates the enable status of the <see cref="AreDesignParametersEnabled"/> option
        /// </summary>
        private bool EvaluateParameterEnableState()
        {
            // The same state conditions as the manual-dimension option, but gated on the option
            // being checked, so the editors and the design button are never enabled together.
            // Example: manager running, identification Undefined, verification Stopped and the
            // option checked gives true.
            return (TuningManagerState != RegulationTuningManagerState.Stopped) &&
                (TuningIdentificationState != SystemIdentificationState.Started) &&
                (TuningVerificationState != ControlLoopVerificationState.Started) && IsDimensionManuallyChecked;
        }

        /// <summary>
        /// Hides the UI element.
        /// </summary>
        /// <returns>True: Hiding the UI element is successful; False: otherwise.</returns>
        public override bool Hide()
        {
            if (RegulationTuningManager != null)
            {
                // Each removal matches one subscription made in Show.
                RegulationTuningManager.StateChanged -=
                    OnRegulationTuningManagerStateChanged;

                RegulationTuningManager.SystemIdentificationStateChanged -=
                    OnSystemIdentificationStateChanged;
                
                RegulationTuningManager.ControlLoopVerificationStateChanged -=
                    OnRegulationTuningManagerVerificationStateChanged;

                RegulationTuningManager.ControlLoopDesignStateChanged -=
                    OnControlLoopDesignStateChanged;
            }

            // Unsubscribing happens before the base Hide so no state event updates the element
            // while it is hidden.
            return base.Hide();
        }

        #endregion Private methods

        #region View Models

        private ParameterEditViewModel CreateMotorModelTransitionAViewModel()
        {
            // Each factory creates an empty editor and attaches its own validity handler; the
            // model is assigned later by InitDesignOutputParameters. The remaining factories
            // differ only in the handler they attach.
            var parameterEditViewModel =
                new ParameterEditViewModel();

            // The handler is attached before any model is set, so validity changes raised while
            // the model is being initialized are already counted.
            parameterEditViewModel.IsValidChanged +=
                OnMotorModelTransitionAValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateMotorModelTransitionBViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnMotorModelTransitionBValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateKalmanCurrentGain1ViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnKalmanCurrentGain1ValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateKalmanBackEmfGain1ViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnKalmanBackEmfGain1ValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateKalmanCurrentGain2ViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnKalmanCurrentGain2ValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateKalmanBackEmfGain2ViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnKalmanBackEmfGain2ValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateMagnitudeOffsetCurrentFactor1ViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnMagnitudeOffsetCurrentFactor1ValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateMagnitudeOffsetCurrentFactor2ViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnMagnitudeOffsetCurrentFactor2ValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateMagnitudeOffsetCurrentThresholdViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnMagnitudeOffsetCurrentThresholdValidityChanged;

            return parameterEditViewModel;
        }

        private ParameterEditViewModel CreateSwitchHysteresisLowerThresholdViewModel()
        {
            var parameterEditViewModel =
                new ParameterEditViewModel();

            parameterEditViewModel.IsValidChanged +=
                OnSwitchHysteresisLowerThresholdValidityChanged;

            return parameterEditViewModel;
        }

        #endregion View Models

        /// <summary>
        /// Evaulate and update IsValid property of ControllerDesignViewModel's ViewModels.
        /// </summary>
        private void AreDesignParametersValid()
        {
            // IsValid is true only when all ten editors report valid, and the && chain stops at
            // the first invalid one. Reading the properties would create any editor still missing,
            // but the constructor has already created them all.
            IsValid = MotorModelTransitionAViewModel.IsValid
                       && MotorModelTransitionBViewModel.IsValid
                       && KalmanCurrentGain1ViewModel.IsValid
                       && KalmanBackEmfGain1ViewModel.IsValid
                       && KalmanCurrentGain2ViewModel.IsValid
                       && KalmanBackEmfGain2ViewModel.IsValid
                       && MagnitudeOffsetCurrentFactor1ViewModel.IsValid
                       && MagnitudeOffsetCurrentFactor2ViewModel.IsValid
                       && MagnitudeOffsetCurrentThresholdViewModel.IsValid
                       && SwitchHysteresisLowerThresholdViewModel.IsValid;
        }

        #region Labels

        public String MotorModelTransitionALabel
        {
            get
            {
                String label = null;
                // Returns null when the dictionary is missing or lacks the key; a non-string
                // resource under the key would make the cast throw. The other label getters work
                // the same way with their own keys.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterMotorModelTransitionA))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterMotorModelTransitionA];
                }

                return label;
            }
        }

        public String MotorModelTransitionBLabel
        {
            get
            {
                String label = null;
                // Same lookup for the transition B key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterMotorModelTransitionB))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterMotorModelTransitionB];
                }

                return label;
            }
        }

        public String KalmanCurrentGain1Label
        {
            get
            {
                String label = null;
                // Same lookup for the Kalman current gain 1 key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterKalmanCurrentGain1))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterKalmanCurrentGain1];
                }

                return label;
            }
        }

        public String KalmanBackEmfGain1Label
        {
            get
            {
                String label = null;
                // Same lookup for the Kalman back-EMF gain 1 key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterKalmanBackEmfGain1))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterKalmanBackEmfGain1];
                }

                return label;
            }
        }

        public String KalmanCurrentGain2Label
        {
            get
            {
                String label = null;
                // Same lookup for the Kalman current gain 2 key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterKalmanCurrentGain2))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterKalmanCurrentGain2];
                }

                return label;
            }
        }

        public String KalmanBackEmfGain2Label
        {
            get
            {
                String label = null;
                // Same lookup for the Kalman back-EMF gain 2 key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterKalmanBackEmfGain2))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterKalmanBackEmfGain2];
                }

                return label;
            }
        }

        public String MagnitudeOffsetCurrentFactor1Label
        {
            get
            {
                String label = null;
                // Same lookup for the magnitude offset current factor 1 key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterMagnitudeOffsetCurrentFactor1))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterMagnitudeOffsetCurrentFactor1];
                }

                return label;
            }
        }

        public String MagnitudeOffsetCurrentFactor2Label
        {
            get
            {
                String label = null;
                // Same lookup for the magnitude offset current factor 2 key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterMagnitudeOffsetCurrentFactor2))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterMagnitudeOffsetCurrentFactor2];
                }

                return label;
            }
        }

        public String MagnitudeOffsetCurrentThresholdLabel
        {
            get
            {
                String label = null;
                // Same lookup for the magnitude offset current threshold key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterMagnitudeOffsetCurrentThreshold))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterMagnitudeOffsetCurrentThreshold];
                }

                return label;
            }
        }

        /// <summary>
        /// The property name carries an Observer prefix that the matching editor property
        /// SwitchHysteresisLowerThresholdViewModel lacks, so bindings must use this exact name.
        /// </summary>
        public String ObserverSwitchHysteresisLowerThresholdLabel
        {
            get
            {
                String label = null;
                // Same lookup for the switch hysteresis lower threshold key.
                if (_resourceDictionary != null && _resourceDictionary.Contains(ResourceKeys.ParameterObserverSwitchHysteresisLowerThreshold))
                {
                    label = (String)_resourceDictionary[ResourceKeys.ParameterObserverSwitchHysteresisLowerThreshold];
                }

                return label;
            }
        }

        #endregion Labels
    }
}
