/*
 * Backs a regulation-wizard page that runs system identification for one system type through a
 * RegulationTuningManagerProxy. It shows the step-amplitude input and the resistance, inductivity
 * and frequency results in four parameter editors. Initialize in minimized mode fetches the
 * parameter lists for SystemType and binds entries to editors by UniqueId. Show subscribes to the
 * manager's three state events and Hide removes them; each event stores its state and recomputes
 * the enable and running flags. A single button starts identification, or stops it while its state
 * is Started.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DialogViews.RegulationWizard;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration
{
    public class IdentificationViewModel : UiElementViewModel
    {
    #region Constants
        /// <summary>
        /// These ids are compared with TuningParameterProxy.UniqueId. The step amplitude is looked
        /// up only in the Input list; the other three ids are looked up only in the Output list.
        /// </summary>
        private const string CurrentTuningStepAmplitudeParameterId  = "PARAM_ELECTRICAL_IDENTIFICATION_STEP_AMPLITUDE";
        private const string CurrentTuningResistanceParameterId     = "PARAM_ELECTRICAL_IDENTIFICATION_RESISTANCE";
        private const string CurrentTuningInductivityParameterId    = "PARAM_ELECTRICAL_IDENTIFICATION_INDUCTIVITY";
        private const string CurrentTuningFrequencyParameterId      = "PARAM_ELECTRICAL_IDENTIFICATION_TUNING_FREQUENCY";
    #endregion

    #region Fields
        private ICommand _buttonIdentifySystemClickedCommand;

        /// <summary>
        /// These three states are set only by the manager's events. Until the first event arrives,
        /// they keep these initial values.
        /// </summary>
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;

        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;

        /// <summary>
        /// Starts true, so the button is enabled until the first state or validity change runs
        /// UpdateIdentifyEnableState.
        /// </summary>
        private bool _isIdentifyEnabled = true;
        private bool _isTuningRunning;

        private string _identifyButtonText = string.Empty;

        private ParameterEditViewModel _amplitudeStepParameter;

        private ParameterEditViewModel _resistanceParameter;

        private ParameterEditViewModel _inductivityParameter;

        private ParameterEditViewModel _frequencyParameter;
    #endregion

    #region Constructors
        /// <summary>
        /// The constructor reads all four lazy editor properties, so every editor and its
        /// IsValidChanged subscription exists before any other member runs.
        /// </summary>
        public IdentificationViewModel()
            : base("IdentificationViewModel")
        {
            // Starts with the Identify label; OnSystemIdentificationStateChanged swaps it to Stop
            // or Reidentify as the state changes.
            IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
            AmplitudeStepParameter.ShowLabel = false;
            ResistanceParameter.ShowLabel = false;
            InductivityParameter.ShowLabel = false;
            FrequencyParameter.ShowLabel = false;
        }
    #endregion

    #region Public Properties
        /// <summary>
        /// SystemType must be set before Initialize and Show. Its integer form selects the
        /// parameter lists, filters identification events and is passed to start and stop.
        /// ControllerType is used only for start and stop.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }
        public TuningControllerTypes ControllerType { get; set; }
        public ParameterEditViewModel AmplitudeStepParameter
        {
            get
            {
                // Created on first read and cached. The factory also wires the validity handler,
                // so the handler is attached once per editor.
                return _amplitudeStepParameter ??
                       (_amplitudeStepParameter = CreateAmplitudeStepViewModel());
            }
        }
        public ParameterEditViewModel ResistanceParameter
        {
            get
            {
                return _resistanceParameter ??
                       (_resistanceParameter = CreateResistanceViewModel());
            }
        }
        public ParameterEditViewModel InductivityParameter
        {
            get
            {
                return _inductivityParameter ??
                       (_inductivityParameter = CreateInductivityViewModel());
            }
        }
        public ParameterEditViewModel FrequencyParameter
        {
            get
            {
                return _frequencyParameter ??
                       (_frequencyParameter = CreateFrequencyViewModel());
            }
        }
        public string IdentifyButtonText
        {
            get { return _identifyButtonText; }
            set
            {
                _identifyButtonText = value;
                OnPropertyChanged("IdentifyButtonText");
            }
        }
        public RegulationTuningManagerState TuningManagerState
        {
            get { return _tuningManagerState; }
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
        public bool IsIdentifyEnabled
        {
            get { return _isIdentifyEnabled; }
            private set
            {
                _isIdentifyEnabled = value;
                OnPropertyChanged("IsIdentifyEnabled");
            }
        }
        public bool IsTuningRunning
        {
            get { return _isTuningRunning; }
            private set
            {
                _isTuningRunning = value;
                OnPropertyChanged("IsTuningRunning");
            }
        }
        /// <summary>
        /// When this is null, Initialize binds no parameters, Show and Hide subscribe nothing, and
        /// the button does nothing.
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }
    #endregion

    #region Commands
        public ICommand ButtonClickedIdentifySystem
        {
            get
            {
                // CanExecute always returns true. Whether the button is enabled is carried
                // separately by IsIdentifyEnabled.
                return _buttonIdentifySystemClickedCommand ??
                       (_buttonIdentifySystemClickedCommand = new DelegateCommand(OnButtonIdentifySystemClicked,
                                                                                  () => { return true; }));
            }
        }
    #endregion

    #region Events Handler

        /// <summary>
        /// Each state handler stores its new state before calling the two update methods, which
        /// read all three states. For this reason the assignment has to come first.
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
        }

        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs args)
        {
            // The state, the flags, the button text and the error box react only to events for
            // this page's SystemType.
            if (args.SystemId != TuningSystemTypeConverter.ToInt(SystemType)) return;
            TuningIdentificationState = args.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
            switch (TuningIdentificationState)
            {
                case SystemIdentificationState.Started:
                    IdentifyButtonText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStop];
                    break;
                case SystemIdentificationState.Finished:
                    IdentifyButtonText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelReidentify];
                    break;
                case SystemIdentificationState.Stopped:
                    IdentifyButtonText = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
                    break;
                case SystemIdentificationState.Error:
                    IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelReidentify];
                    // The error box is shown on the wizard dialog view model that
                    // GetWizardDialogViewModel finds for this page, after the button text has
                    // changed to Reidentify.
                    RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
                    break;
            }
        }

        private void OnRegulationTuningManagerVerificationStateChanged(object sender,
                                                                       VerificationStateChangedEventArgs
                                                                           eventArgs)
        {
            // This event has no system filter, so a verification started for any system changes
            // the enable and running flags here.
            TuningVerificationState = eventArgs.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
        }

        /// <summary>
        /// Each of the four validity handlers recomputes IsValid over all editors, not just the
        /// sender. For example, if the amplitude becomes valid while resistance is invalid, IsValid
        /// stays false and Identify stays disabled.
        /// </summary>
        private void OnAmplitudeStepValidityChanged(object sender, EventArgs e)
        {
            // IsValid holds only while every editor is valid.
            IsValid = AreParametersValid();
            UpdateIdentifyEnableState();
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first invalid editor. Reading the properties cannot
        /// create editors at this point, because the constructor has already created all four.
        /// </summary>
        private bool AreParametersValid()
        {
            return AmplitudeStepParameter.IsValid && ResistanceParameter.IsValid &&
                   InductivityParameter.IsValid && FrequencyParameter.IsValid;
        }

        private void OnResistanceValidityChanged(object sender, EventArgs e)
        {
            IsValid = AreParametersValid();
            UpdateIdentifyEnableState();
        }

        private void OnInductivityValidityChanged(object sender, EventArgs e)
        {
            IsValid = AreParametersValid();
            UpdateIdentifyEnableState();
        }

        private void OnFrequencyValidityChanged(object sender, EventArgs e)
        {
            IsValid = AreParametersValid();
            UpdateIdentifyEnableState();
        }
    #endregion
    
    #region Button Handler
        /// <summary>
        /// Only the Started state leads to a stop. Undefined, Stopped, Finished and Error all start
        /// a new identification. State changes then come back through
        /// OnSystemIdentificationStateChanged rather than being set here.
        /// </summary>
        private void OnButtonIdentifySystemClicked()
        {
            if (RegulationTuningManager != null)
            {
                if (TuningIdentificationState == SystemIdentificationState.Started)
                {
                    RegulationTuningManager.StopSystemIdentification(TuningSystemTypeConverter.ToInt(SystemType),
                                                                     TuningControllerTypeConverter.ToInt(ControllerType));
                }
                else
                {
                    RegulationTuningManager.StartSystemIdentification(TuningSystemTypeConverter.ToInt(SystemType),
                                                                      TuningControllerTypeConverter.ToInt(ControllerType));
                }
            }
        }

    #endregion

    #region UiElement Members
        /// <summary>
        /// Parameter binding runs only in Minimized mode, and it runs before the base
        /// initialization. RegulationTuningManager and SystemType must already be assigned at this
        /// point.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitRegulationTuningParameters();
            }
            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Show and Hide must be called in pairs. C# events keep duplicate delegates, so a second
        /// Show without a Hide would make every handler run twice.
        /// </summary>
        public override bool Show()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
            }
            return base.Show();
        }

        public override bool Hide()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
            }
            return base.Hide();
        }
    #endregion

    #region RegulationTuningParameters
    
        private void InitRegulationTuningParameters()
        {
            InitIdentificationInputParameters();
            InitIdentificationOutputParameters();
        }

        /// <summary>
        /// Output parameters whose ids match none of the three constants are ignored. If an id
        /// appears twice, the later proxy wins, because InitModel and InitModelData run again on
        /// the same editor.
        /// </summary>
        private void InitIdentificationOutputParameters()
        {
            var parameters = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null)
            {
                // The manager fills the caller's list. If it adds nothing, the editors remain
                // unbound.
                RegulationTuningManager.GetSystemIdentificationParameters(TuningSystemTypeConverter.ToInt(SystemType),
                                                                          TuningParameterDirection.Output, parameters);
                foreach (var parameter in parameters)
                {
                    switch (parameter.UniqueId)
                    {
                        case CurrentTuningResistanceParameterId:
                            // Each editor gets InitModel with the proxy first, then InitModelData.
                            // Every branch here and in the input method keeps this order.
                            ResistanceParameter.InitModel(parameter);
                            ResistanceParameter.InitModelData();
                            break;
                        case CurrentTuningInductivityParameterId:
                            InductivityParameter.InitModel(parameter);
                            InductivityParameter.InitModelData();
                            break;
                        case CurrentTuningFrequencyParameterId:
                            FrequencyParameter.InitModel(parameter);
                            FrequencyParameter.InitModelData();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the step-amplitude entry of the Input list is used; any other input parameter is
        /// skipped.
        /// </summary>
        private void InitIdentificationInputParameters()
        {
            var parameters = new List<TuningParameterProxy>();
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.GetSystemIdentificationParameters(TuningSystemTypeConverter.ToInt(SystemType),
                                                                          TuningParameterDirection.Input, parameters);
                foreach (var parameter in parameters)
                {
                    var id = parameter.UniqueId;
                    if (id == CurrentTuningStepAmplitudeParameterId)
                    {
                        AmplitudeStepParameter.InitModel(parameter);
                        AmplitudeStepParameter.InitModelData();
                    }
                }
            }
        }

        /// <summary>
        /// Identify is enabled when the manager state is anything but its default value, or while
        /// identification is running so the same button can stop it. It is never enabled during a
        /// control-loop verification, and only when IsValid holds. IsValid holds only while all
        /// four parameters are valid.
        /// </summary>
        private void UpdateIdentifyEnableState()
        {
            // For example, with the manager state at its default, identification Started,
            // verification Stopped and IsValid true, the result is (false || true) && true &&
            // true, which is true. If identification instead reports Finished, the first group is
            // false and the button is disabled.
            IsIdentifyEnabled = ((TuningManagerState != default(RegulationTuningManagerState)) ||
                                (TuningIdentificationState == SystemIdentificationState.Started))
                                && (TuningVerificationState != ControlLoopVerificationState.Started)
                                && IsValid;
        }

        /// <summary>
        /// The result is true whenever the manager state equals its enum default, whatever the
        /// other two states are. Otherwise it is true only while identification or verification
        /// reports Started.
        /// </summary>
        private void UpdateTuningRunningState()
        {
            IsTuningRunning = (TuningManagerState == default(RegulationTuningManagerState)) ||
                              (TuningIdentificationState == SystemIdentificationState.Started) ||
                              (TuningVerificationState == ControlLoopVerificationState.Started);
        }

        /// <summary>
        /// Each factory subscribes a different handler, but all four handlers do the same
        /// recomputation.
        /// </summary>
        private ParameterEditViewModel CreateAmplitudeStepViewModel()
        {
            var parameter = new ParameterEditViewModel();
            parameter.IsValidChanged += OnAmplitudeStepValidityChanged;
            return parameter;
        }

        private ParameterEditViewModel CreateResistanceViewModel()
        {
            var parameter = new ParameterEditViewModel();
            parameter.IsValidChanged += OnResistanceValidityChanged;
            return parameter;
        }

        private ParameterEditViewModel CreateInductivityViewModel()
        {
            var parameter = new ParameterEditViewModel();
            parameter.IsValidChanged += OnInductivityValidityChanged;
            return parameter;
        }

        private ParameterEditViewModel CreateFrequencyViewModel()
        {
            var parameter = new ParameterEditViewModel();
            parameter.IsValidChanged += OnFrequencyValidityChanged;
            return parameter;
        }

    #endregion
    }
}
