/*
 * Drives a system-identification page: a start/stop button and an editor for a switch-threshold
 * parameter, kept in step with a RegulationTuningManagerProxy. Initialize in Minimized mode loads
 * the manager's input parameters into the editor. Show subscribes to the manager's three state
 * events, and Hide, or Release in Minimized mode, unsubscribes from them. Each event handler
 * stores the reported state and then recomputes IsIdentifyEnabled and IsTuningRunning.
 * Identification events, filtered by SystemType, also change the button label. SystemType,
 * ControllerType and RegulationTuningManager are read during Initialize, Show and clicks, so they
 * need to be set before those calls.
 */
using CommonNetLib.Common;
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
using System.Collections.Generic;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    public class IdentificationViewModel : UiElementViewModel
    {
        /// <summary>
        /// Only the tuning parameter whose UniqueId equals this value is bound to
        /// SwitchThresholdParameter; all other input parameters are ignored.
        /// </summary>
        private const string CurrentTuningSwitchThresholdParameterId = "PARAM_ELECTRICAL_IDENTIFICATION_SWITCH_THRESHOLD";

        private ICommand _buttonIdentifySystemClickedCommand;

        private bool _isTuningRunning;

        private ParameterEditViewModel _switchThresholdParameter;

        /// <summary>
        /// These initial states would make UpdateIdentifyEnableState yield false, but
        /// _isIdentifyEnabled starts as true and keeps that value until the first state or validity
        /// event triggers a recalculation.
        /// </summary>
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;

        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;

        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;

        private bool _isIdentifyEnabled = true;

        private string _identifyButtonText = string.Empty;

        public IdentificationViewModel() : base("IdentificationViewModel")
        {
            // Localization for Identify Button
            IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
            // Reading SwitchThresholdParameter here creates the editor and hooks its validity
            // event during construction, before any Initialize call.
            SwitchThresholdParameter.ShowLabel = false;
        }

        /// <summary>
        /// Converted to an int for every manager call, and also used to drop identification events
        /// that belong to another system.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }
        public TuningControllerTypes ControllerType { get; set; }

        // Properties
        public ParameterEditViewModel SwitchThresholdParameter
        {
            // The editor is created on first access and then cached, so its IsValidChanged handler
            // is attached only once.
            get { return _switchThresholdParameter ?? (_switchThresholdParameter = CreateSwitchThresholdViewModel()); }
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

        public ControlLoopVerificationState TuningVerificationState
        {
            get { return _tuningVerificationState; }
            private set
            {
                _tuningVerificationState = value;
                OnPropertyChanged("TuningVerificationState");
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

        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        // Commands
        public ICommand ButtonClickedIdentifySystem
        {
            get
            {
                // CanExecute is always true, so the view has to bind IsIdentifyEnabled to disable
                // the button; the command itself never refuses a click.
                return _buttonIdentifySystemClickedCommand
                       ?? (_buttonIdentifySystemClickedCommand =
                           new DelegateCommand(OnButtonIdentifySystemClicked, () => true));
            }
        }

        // Handler
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            // Calls the two Update methods after storing the state because both read all three
            // state properties.
            TuningManagerState = eventArgs.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
        }

        private void OnRegulationTuningManagerVerificationStateChanged(object sender,
            VerificationStateChangedEventArgs eventArgs)
        {
            TuningVerificationState = eventArgs.State;
            UpdateIdentifyEnableState();
            UpdateTuningRunningState();
        }

        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs args)
        {
            // the signal is sent once for position and velocity ==> check SystemId
            if (args.SystemId == TuningSystemTypeConverter.ToInt(SystemType))
            {
                // Events whose SystemId does not match leave the state and the label unchanged.
                TuningIdentificationState = args.State;
                UpdateIdentifyEnableState();
                UpdateTuningRunningState();

                // Undefined has no case, so the label keeps its previous text for it.
                switch (TuningIdentificationState)
                {
                    case SystemIdentificationState.Started:
                        IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStop];
                        break;
                    case SystemIdentificationState.Error:
                        IdentifyButtonText =
                            (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelReidentify];
                        // An error also opens the wizard's generic error dialog, in addition to
                        // offering re-identification.
                        RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
                        break;
                    case SystemIdentificationState.Finished:
                        IdentifyButtonText =
                            (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelReidentify];
                        break;
                    case SystemIdentificationState.Stopped:
                        IdentifyButtonText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelIdentify];
                        break;
                }
            }
        }

        private void OnSwitchThresholdValidityChanged(object sender, System.EventArgs e)
        {
            // This view model's IsValid mirrors the editor's validity and feeds directly into the
            // enable calculation.
            IsValid = SwitchThresholdParameter.IsValid;
            UpdateIdentifyEnableState();
        }

        private void OnButtonIdentifySystemClicked()
        {
            // With no manager set, a click does nothing. The click toggles: only Started sends a
            // stop request, and any other state (Undefined, Stopped, Finished, Error) sends a new
            // start. The manager's event later updates the state and the label.
            if (RegulationTuningManager != null)
            {
                // Stop System identification
                if (TuningIdentificationState == SystemIdentificationState.Started)
                {
                    RegulationTuningManager.StopSystemIdentification(TuningSystemTypeConverter.ToInt(SystemType),
                        TuningControllerTypeConverter.ToInt(ControllerType));
                }
                // Start System identification
                else
                {
                    RegulationTuningManager.StartSystemIdentification(
                        TuningSystemTypeConverter.ToInt(SystemType),
                        TuningControllerTypeConverter.ToInt(ControllerType));
                }
            }
        }

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Parameters are loaded only in Minimized mode. Other modes go straight to the base
            // class.
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitRegulationTuningParameters();
            }

            return base.Initialize(source, mode);
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Unsubscribes only in Minimized mode, which matches the mode in which Initialize
            // loads parameters.
            if (mode == UiElementInitializeMode.Minimized)
            {
                UnregisterEvents();
            }

            return base.Release(source, mode);
        }

        /// <summary>
        /// Show can run several times, so unsubscribing first keeps exactly one copy of each
        /// handler attached.
        /// </summary>
        private void RegisterEvents()
        {
            // prevent duplicate registration
            UnregisterEvents();

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged +=
                    OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged +=
                    OnRegulationTuningManagerVerificationStateChanged;
            }
        }

        private void UnregisterEvents()
        {
            // Called from Hide, from Release and at the start of RegisterEvents. It removes the
            // same three handlers that RegisterEvents adds.
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -=
                    OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -=
                    OnRegulationTuningManagerVerificationStateChanged;
            }
        }

        public override bool Show()
        {
            // No current states are requested on show, so the state properties keep their last
            // values until the manager raises its next event.
            RegisterEvents();
            return base.Show();
        }

        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        private void InitRegulationTuningParameters()
        {
            InitIdentificationInputParameters();
            InitIdentificationOutputParameters();
        }

        private void InitIdentificationOutputParameters()
        {
        }

        private void InitIdentificationInputParameters()
        {
            // The manager fills this list in place. It stays empty when no manager is set.
            var currentTuningparameters = new List<TuningParameterProxy>();

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.GetSystemIdentificationParameters(
                    TuningSystemTypeConverter.ToInt(SystemType), TuningParameterDirection.Input,
                    currentTuningparameters);

                // If the threshold id does not appear, the editor stays unbound. If it appears
                // twice, the last match is the one that remains bound.
                foreach (TuningParameterProxy TuningParameter in currentTuningparameters)
                {
                    string uniqueId = TuningParameter.UniqueId;
                    switch (uniqueId)
                    {
                        case CurrentTuningSwitchThresholdParameterId:
                            // InitModel attaches the proxy before InitModelData loads its data, so
                            // the calls keep this order.
                            SwitchThresholdParameter.InitModel(TuningParameter);
                            SwitchThresholdParameter.InitModelData();
                            break;
                    }
                }
            }
        }

        private void UpdateIdentifyEnableState()
        {
            // Example: manager Stopped, identification Started, verification Stopped, data valid
            // gives true, so a running identification can still be stopped. Manager not Stopped
            // with verification Started gives false, whatever the other states are. Invalid
            // threshold data always gives false.
            IsIdentifyEnabled = ( // Regulation tuning manager is not stopped
                                    (TuningManagerState != RegulationTuningManagerState.Stopped) ||
                                    // or the system identification is started
                                    (TuningIdentificationState == SystemIdentificationState.Started))
                                &&
                                // and not control loop verification
                                (TuningVerificationState != ControlLoopVerificationState.Started) &&
                                // and the data is valid
                                IsValid;
        }

        private void UpdateTuningRunningState()
        {
            // Example: a Stopped manager gives true in every case. A manager that is not Stopped
            // gives true only while identification or verification is Started, and false when both
            // are idle.
            IsTuningRunning = (TuningManagerState == RegulationTuningManagerState.Stopped) ||
                              // Section Tuning is visible for system identification if manager is running
                              (TuningIdentificationState == SystemIdentificationState.Started) ||
                              // Section Tuning is visible for control loop verification if manager is running
                              (TuningVerificationState == ControlLoopVerificationState.Started);
        }

        private ParameterEditViewModel CreateSwitchThresholdViewModel()
        {
            // ShowLabel is set in the constructor rather than here. The handler attached below
            // reacts to every later validity change of the editor.
            var newVM = new ParameterEditViewModel();
            newVM.IsValidChanged += OnSwitchThresholdValidityChanged;

            return newVM;
        }
    }
}
