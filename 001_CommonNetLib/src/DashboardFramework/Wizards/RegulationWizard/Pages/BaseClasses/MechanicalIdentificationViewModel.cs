/*
 * Runs a wizard pane that starts and stops system identification on a regulation tuning manager
 * proxy and shows its progress through the button text and two flags. The caller sets SystemType,
 * ControllerType and RegulationTuningManager. Show subscribes to the proxy's three state events
 * and Hide unsubscribes them, so the pane tracks state only while it is shown. Each state event
 * stores its new state and then recomputes IsIdentifyEnabled and IsTuningRunning from the three
 * stored states plus IsValid. The amplitude step editor is created lazily and passes its validity
 * into IsValid. Derived panes supply their input parameters through
 * InitIdentificationInputParameters, which runs only on Minimized initialization.
 */
using System;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DialogViews.RegulationWizard;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses
{
    /// <summary>
    /// Input parameters for mechanical identification pane.
    /// </summary>
    public abstract class MechanicalIdentificationViewModel : UiElementViewModel
    {
        #region Private fields

        // Identify system button command.
        private ICommand _buttonIdentifySystemClickedCommand;

        // Is identification enabled.
        private bool _isIdentifyEnabled = true;

        // Identify button text.
        private string _identifyButtonText = string.Empty;

        // Tuning running status flag.
        private bool _isTuningRunning;

        // Amplitude step for ON/OFF identification.
        private ParameterEditViewModel _amplitudeStepParameter;

        // Regulation tuning states.
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        /// <summary>
        /// Together with the verification state above, these are the only inputs besides IsValid to
        /// UpdateIdentifyEnableState and UpdateTuningRunningState. They change only through the
        /// proxy's state events while the pane is shown.
        /// </summary>
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        /// <summary>
        /// Starts as Undefined rather than Started, so the first click on the button starts
        /// identification instead of stopping it.
        /// </summary>
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        #endregion
        #region Constructor

        public MechanicalIdentificationViewModel() : base("MechanicalIdentificationViewModel")
        {
            IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
            // Reading AmplitudeStepParameter here creates the editor through
            // CreateAmplitudeStepViewModel, so its validity handler is attached from construction
            // on. The editor's own label is hidden.
            AmplitudeStepParameter.ShowLabel = false;
        }

        /// <summary>
        /// Does the same setup as the parameterless constructor but passes the caller's unique id
        /// to the base class.
        /// </summary>
        public MechanicalIdentificationViewModel(string uniqueId) : base(uniqueId)
        {
            IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
            AmplitudeStepParameter.ShowLabel = false;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Current selected tuning system.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }

        /// <summary>
        /// Current selected controller to control this system.
        /// </summary>
        public TuningControllerTypes ControllerType { get; set; }

        /// <summary>
        /// Amplitude step for ON/OFF identification.
        /// </summary>
        public ParameterEditViewModel AmplitudeStepParameter
        {
            // Created on first read and reused afterwards. The cached instance keeps the
            // IsValidChanged subscription that was made when it was created.
            get { return _amplitudeStepParameter ?? (_amplitudeStepParameter = CreateAmplitudeStepViewModel()); }
        }

        /// <summary>
        /// Identify button text.
        /// </summary>
        public string IdentifyButtonText
        {
            get { return _identifyButtonText; }
            set
            {
                _identifyButtonText = value;
                OnPropertyChanged("IdentifyButtonText");
            }
        }

        /// <summary>
        /// Is identification action enabled.
        /// </summary>
        public bool IsIdentifyEnabled
        {
            get { return _isIdentifyEnabled; }
            private set
            {
                _isIdentifyEnabled = value;
                OnPropertyChanged("IsIdentifyEnabled");
            }
        }

        /// <summary>
        /// Tuning running status flag.
        /// </summary>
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
        /// System identification state.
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
        /// Regulation tuning manager access interface.
        /// The caller is responsible for lifetime management of the object.
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        /// <summary>
        /// Control loop verification state.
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
        /// RegulationTuningManager state.
        /// </summary>
        public RegulationTuningManagerState TuningManagerState
        {
            get { return _tuningManagerState; }
            private set
            {
                _tuningManagerState = value;
                OnPropertyChanged("TuningManagerState");
            }
        }

        /// <summary>
        /// Control loop action system Identify Button click command.
        /// </summary>
        public ICommand ButtonClickedIdentifySystem
        {
            // The can-execute delegate always returns true, so whether identification may run is
            // left to the IsIdentifyEnabled property rather than to the command.
            get { return _buttonIdentifySystemClickedCommand ?? (_buttonIdentifySystemClickedCommand = new DelegateCommand(OnButtonIdentifySystemClicked, () => true)); }
        }

        #endregion
        #region Event handlers

        /// <summary>
        /// System identification state changed.
        /// </summary>
        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs args)
        {
            // Events for other systems are ignored: only the integer id of the selected SystemType
            // is compared. The controller id is not checked, so any controller's identification on
            // this system updates the pane.
            if (args.SystemId == TuningSystemTypeConverter.ToInt(SystemType))
            {
                TuningIdentificationState = args.State;
                // The state must be stored before these two calls because both of them read
                // TuningIdentificationState.
                UpdateIdentifyEnableState();
                UpdateTuningRunningState();

                // Maps the state to the button label. Started offers Stop, Finished and Error
                // offer Reidentify, and Stopped returns to Identify. Any other state, such as
                // Undefined, leaves the text unchanged.
                switch (TuningIdentificationState)
                {
                    case SystemIdentificationState.Started:
                        IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStop];
                        break;
                    case SystemIdentificationState.Finished:
                        IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelReidentify];
                        break;
                    case SystemIdentificationState.Stopped:
                        IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
                        break;
                    case SystemIdentificationState.Error:
                        IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelReidentify];
                        // An Error state also opens the wizard's generic error box, found through
                        // this pane.
                        RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
                        break;
                }
            }
        }

        /// <summary>
        /// RegulationTuningManager state changed.
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            // Manager state events carry no system filter here, so every event updates this pane's
            // state and flags.
            TuningManagerState = eventArgs.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
        }

        /// <summary>
        /// Control loop verification state changed.
        /// </summary>
        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            // Verification events are not filtered by system either. A running verification
            // disables identification through UpdateIdentifyEnableState.
            TuningVerificationState = eventArgs.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
        }

        private void OnAmplitudeStepValidityChanged(object sender, EventArgs e)
        {
            // The pane's validity comes from the amplitude step editor alone. An invalid value
            // therefore also disables the Identify button.
            IsValid = AmplitudeStepParameter.IsValid;
            UpdateIdentifyEnableState();
        }

        #endregion
        #region Model Init

        /// <summary>
        /// Implemented by derived panes to set up their identification inputs. It is called only
        /// when Initialize runs in Minimized mode.
        /// </summary>
        protected abstract void InitIdentificationInputParameters();

        private void InitRegulationTuningParameters()
        {
            InitIdentificationInputParameters();
        }

        private void UpdateIdentifyEnableState()
        {
            // Enabled when the manager is not running, or the running task is this identification
            // so that it can be stopped, provided no verification runs and the input is valid.
            // Example: with the manager Started, identification Started, verification Stopped and
            // valid input, the result is true and Stop stays clickable. With the manager Started
            // and identification Finished, the result is false.
            IsIdentifyEnabled = (TuningManagerState != RegulationTuningManagerState.Started || TuningIdentificationState == SystemIdentificationState.Started) &&
                                TuningVerificationState != ControlLoopVerificationState.Started && IsValid;
        }

        /// <summary>
        /// Update tuning running state.
        /// </summary>
        private void UpdateTuningRunningState()
        {
            // True as soon as any one of the three activities reports Started.
            IsTuningRunning = TuningManagerState == RegulationTuningManagerState.Started ||
                              TuningIdentificationState == SystemIdentificationState.Started ||
                              TuningVerificationState == ControlLoopVerificationState.Started;
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Control loop tuning action calback.
        /// Start/stop system identification.
        /// </summary>
        private void OnButtonIdentifySystemClicked()
        {
            // Without a proxy the click does nothing.
            if (RegulationTuningManager != null)
            {
                // The button toggles. A running identification is stopped, and any other state,
                // including Finished and Error, starts a new one. The button text is not changed
                // here; it changes only when the resulting state event arrives.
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

        /// <summary>
        /// Register to event source.
        /// </summary>
        private void RegisterForIdentificationStateEvents()
        {
            // If no proxy is set when Show runs, nothing is subscribed and the stored states keep
            // their last values.
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
            }
        }

        /// <summary>
        /// Unregister from event source.
        /// </summary>
        private void UnregisterFromIdentificationStateEvents()
        {
            // Removes the same three handlers that Show added. The removal only takes effect if
            // RegulationTuningManager is still the instance that was present at Show time.
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
            }
        }

        #endregion
        #region Base class overrides

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Derived input parameters are set up only in Minimized mode, and before base
            // initialization runs.
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitRegulationTuningParameters();
            }
            var result = base.Initialize(source, mode);
            
            return result;
        }

        public override bool Show()
        {
            // Each Show adds the handlers once more, so Show and Hide are expected to alternate.
            RegisterForIdentificationStateEvents();

            return base.Show();
        }

        public override bool Hide()
        {
            UnregisterFromIdentificationStateEvents();

            return base.Hide();
        }

        #endregion
        #region Factory methods

        /// <summary>
        /// Create amplitude step parameter edit control.
        /// </summary>
        private ParameterEditViewModel CreateAmplitudeStepViewModel()
        {
            var model = new ParameterEditViewModel();
            // The validity subscription is made once, when the editor is created, and is never
            // removed.
            model.IsValidChanged += OnAmplitudeStepValidityChanged;
            return model;
        }

        #endregion
    }
}
