using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.Controls.Panels.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DialogViews.RegulationWizard;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    /// <summary>
    /// Klasse, die die Ansicht des Konfigurationsfensters für die einzustellenden Parameter für ein Testsignal eines Identifikationslaufs darstellt.
    /// Für die Variabilität der einzustellenden Parameter bei verschiedenen Identifikationsläufen, wird ein dynamisches Laden und Anzeigen der Parameter verwendet.
    /// Dies soll verhindern, dass inaktive Parameter angezeigt werden müssen oder nur begrenzt angepasst werden.
    /// </summary>
    public class TestSignalViewModel : UiElementViewModel
    {
        /// <summary>
        /// Only sets the default expansion of the detail section; the view binds it, and nothing in
        /// this class changes it after construction.
        /// </summary>
        private bool _showDetailParametersExpanded = false;
        private ICommand _signalTypeSelectionChangedCommand = null;
        /// <summary>
        /// These ids route a proxy into the detail group in InitControllerVerificationParameters;
        /// any id not listed here lands in the main group.
        /// </summary>
        private const String MaximumSynchronousVelocityParameterName = "PARAM_BACK_EMF_TESTSIGNAL_MAXIMUM_SYNCHRONOUS_VELOCITY";
        private const String StartVelocityParameterName = "PARAM_BACK_EMF_TESTSIGNAL_START_VELOCITY";
        private const String TransitionSyncStartupThresholdParameterName = "PARAM_BACK_EMF_TESTSIGNAL_SYNC_STARTUP_THRESHOLD";
        /// <summary>
        /// Start and target velocity bound each other's range, so both must stay in the main group,
        /// which is the one GetParameterProxy and UpdateRange search.
        /// </summary>
        private const String TargetVelocityParameterName = "PARAM_BACK_EMF_TESTSIGNAL_TARGET_VELOCITY";
        private const String VelocityPgainParameterName = "PARAM_BACK_EMF_TESTSIGNAL_VELOCITY_P_GAIN";
        private const String VelocityIgainParameterName = "PARAM_BACK_EMF_TESTSIGNAL_VELOCITY_I_GAIN";
        private const String StartupAlignmentCurrentRatioName = "PARAM_BACK_EMF_TESTSIGNAL_STARTUP_ALIGNMENT_CURRENT_RATIO";
        private const String SynchronousAccelerationCurrentRatio = "PARAM_BACK_EMF_TESTSIGNAL_SYNCHRONOUS_ACCELERATION_CURRENT_RATIO";
        private String _selectedTestSignalType = String.Empty;
        private TuningParameterGroupViewModel _testSignalParametersModel = null;
        private TuningParameterGroupViewModel _testSignalDetailParametersModel = null;
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
        /// <summary>
        /// Both proxy lists are cleared on each successful reload before the fetched proxies are
        /// added.
        /// </summary>
        private List<TuningParameterProxy> _tuningParameterProxies;
        private List<TuningParameterProxy> _tuningDetailsParameterProxies;
        private bool _isTuningRunning = false;
        #region ViewModel Properties

        /// <summary>
        /// Property for handling the selection changed event of a testsignal type inside of a combo box.
        /// </summary>
        public ICommand SignalTypeSelectionChangedCommand
        {
            get
            {
                if (_signalTypeSelectionChangedCommand == null)
                {
                    // The command can always execute; a selection event with no added items is
                    // ignored in the handler.
                    _signalTypeSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSignalTypeSelectionChanged, param => true);
                }

                return _signalTypeSelectionChangedCommand;
            }
        }

        /// <summary>
        /// SystemType of the current controller type.
        /// </summary>
        public TuningSystemTypes SystemType
        {
            set;
            get;
        }

        /// <summary>
        /// Current controller type.
        /// </summary>
        public TuningControllerTypes ControllerType
        {
            set;
            get;
        }

        /// <summary>
        /// Selected testsignal type.
        /// </summary>
        public String SelectedTestSignalType
        {
            get
            {
                return _selectedTestSignalType;
            }
            set
            {
                _selectedTestSignalType = value;
                OnPropertyChanged("SelectedTestSignalType");
            }
        }

        /// <summary>
        /// Property of the current state of the regulation tunning manager.
        /// </summary>
        public RegulationTuningManagerState TuningManagerState
        {
            get
            {
                return _tuningManagerState;
            }

            private set
            {
                _tuningManagerState = value;
                OnPropertyChanged("TuningManagerState");
            }
        }

        /// <summary>
        /// Property of the current state of the system identification.
        /// </summary>
        public SystemIdentificationState TuningIdentificationState
        {
            get
            {
                return _tuningIdentificationState;
            }

            private set
            {
                _tuningIdentificationState = value;
                OnPropertyChanged("TuningIdentificationState");
            }
        }

        /// <summary>
        /// Property of the current state of the control loop verification.
        /// </summary>
        public ControlLoopVerificationState TuningVerificationState
        {
            get
            {
                return _tuningVerificationState;
            }

            private set
            {
                _tuningVerificationState = value;
                OnPropertyChanged("TuningVerificationState");
            }
        }

        /// <summary>
        /// Property if the regulation wizard processes a identification or a verification (identification with testsignal) run.
        /// </summary>
        public bool IsTuningRunning
        {
            get
            {
                return _isTuningRunning;
            }

            private set
            {
                _isTuningRunning = value;
                OnPropertyChanged("IsTuningRunning");
            }
        }

        /// <summary>
        /// Proxy for handling regulation wizard commands and gathering informations.
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager
        {
            get;
            set;
        }

        /// <summary>
        /// List of possible testsignal types for the selected controller type.
        /// </summary>
        public List<String> TestSignalTypes
        {
            get;
            set;
        }

        /// <summary>
        /// Viewmodels of the parameter controls for displaying and editing the current testsignal parameters.
        /// </summary>
        public TuningParameterGroupViewModel TestSignalParameters
        {
            get
            {
                // Created lazily so the IsValidChanged subscription is attached exactly once, on
                // first access from the view or from an init step.
                return _testSignalParametersModel ?? (_testSignalParametersModel = CreateTestSignalParameters());
            }
        }

        /// <summary>
        /// Viewmodels of the parameter controls for displaying and editing the current testsignal detail parameters (max synchronous velocity, sync startup velocity threshold, ...).
        /// </summary>
        public TuningParameterGroupViewModel TestSignalDetailParameters
        {
            get
            {
                return _testSignalDetailParametersModel ?? (_testSignalDetailParametersModel = CreateDetailTestSignalParameters());
            }
        }

        /// <summary>
        /// Property for getting if the detail parameter section shall be displayed expanded by default. 
        /// </summary>
        public bool ShowDetailParametersExpanded
        {
            get
            {
                return _showDetailParametersExpanded;
            }

            set
            {
                _showDetailParametersExpanded = value;
                OnPropertyChanged("ShowDetailParametersExpanded");
            }
        }

        /// <summary>
        /// List of all testsignal parameter proxies.
        /// </summary>
        private List<TuningParameterProxy> TuningParameterProxies
        {
            get
            {
                return _tuningParameterProxies ?? (_tuningParameterProxies = new List<TuningParameterProxy>());
            }
        }

        /// <summary>
        /// List of all testsignal detail parameter proxies (max synchronous velocity, sync startup velocity threshold, ...).
        /// </summary>
        private List<TuningParameterProxy> TuningDetailsParameterProxies
        {
            get
            {
                return _tuningDetailsParameterProxies ?? (_tuningDetailsParameterProxies = new List<TuningParameterProxy>());
            }
        }
        #endregion ViewModel Properties

        #region Command Handling

        /// <summary>
        /// Method for handling the selection changed event of a testsignal type inside of a combo box.
        /// <param name="e">Arguments of selection changed event. For getting selected item.</param>
        /// </summary>
        protected virtual void OnSignalTypeSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e != null && e.AddedItems.Count > 0)
            {
                // Holds the newly selected label; it is committed only if the tuning manager
                // accepts it.
                String previousSelected = e.AddedItems[0].ToString();
                if (RegulationTuningManager != null)
                {
                    // If the manager rejects the label, SelectedTestSignalType keeps its old
                    // value, and the parameters are reloaded for that old type.
                    if (RegulationTuningManager.SelectControllerVerificationSignalTypeLabel(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), previousSelected) == true)
                    {
                        SelectedTestSignalType = previousSelected;
                    }

                    // Runs whether or not the selection was accepted, so the view always reflects
                    // the manager's current parameter set.
                    StartVelocityChanged(false);
                    TargetVelocityChanged(false);
                    InitVerificationParameters();
                    StartVelocityChanged(true);
                    TargetVelocityChanged(true);
                }
            }
        }
        #endregion Command Handling

        #region Event Handling

        /// <summary>
        /// Method for handling the state changed event of the regulation tuning manager.
        /// <param name="sender">Informations about the event sender.</param>
        /// <param name="eventArgs">State changed parameter. New state.</param>
        /// </summary>
        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            // Any of the three states reporting Started marks tuning as running, so every state
            // handler recomputes the flag from all three.
            UpdateTuningRunningState();
        }

        /// <summary>
        /// Method for handling the state changed event of the system identification task.
        /// <param name="sender">Informations about the event sender.</param>
        /// <param name="eventArgs">Identification state changed parameter. New state.</param>
        /// </summary>
        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs eventArgs)
        {
            TuningIdentificationState = eventArgs.State;
            UpdateTuningRunningState();
        }

        /// <summary>
        /// Method for handling the state changed event of the control loop verification task.
        /// <param name="sender">Informations about the event sender.</param>
        /// <param name="eventArgs">Verification state changed parameter. New state.</param>
        /// </summary>
        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            TuningVerificationState = eventArgs.State;
            UpdateTuningRunningState();

            // The event is raised for every system and controller; only an error for this page's
            // own pair shows the message box.
            if (eventArgs.SystemId == TuningSystemTypeConverter.ToInt(SystemType) && eventArgs.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType) &&
                eventArgs.State == ControlLoopVerificationState.Error)
            {
                RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
            }
        }

        /// <summary>
        /// Method for handling the changed event of the target velocity parameter.
        /// Updates the range of the start velocity parameter automatically.
        /// <param name="sender">Informations about the event sender.</param>
        /// <param name="args">Parameter change event arguments.</param>
        /// </summary>
        private void OnTargetVelocityParameterChanged(object sender, GenericEventArgs<CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
        {
            if (args != null)
            {
                // Changing the target velocity can change the allowed range of the start velocity,
                // so that range is recalculated.
                UpdateRange(StartVelocityParameterName);
            }
        }

        /// <summary>
        /// Method for handling the changed event of the start velocity parameter.
        /// Updates the range of the target velocity parameter automatically.
        /// <param name="sender">Informations about the event sender.</param>
        /// <param name="args">Parameter change event arguments.</param>
        /// </summary>
        private void OnStartVelocityParameterChanged(object sender, GenericEventArgs<CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
        {
            if (args != null)
            {
                // Mirror of the target velocity handler: a new start velocity changes the range
                // allowed for the target velocity.
                UpdateRange(TargetVelocityParameterName);
            }
        }

        /// <summary>
        /// Method evaluates if the current parameters are valid if any parameter outside the AllowedValueRange.
        /// <param name="sender">Informations about the event sender.</param>
        /// <param name="e">Event argument.</param>
        /// </summary>
        private void OnTestSignalValidityChanged(object sender, EventArgs e)
        {
            // The page is valid only when both groups are valid; either group's change
            // re-evaluates the combined result.
            IsValid = TestSignalParameters.IsValid && TestSignalDetailParameters.IsValid;
        }
        #endregion Event Handling

        /// <summary>
        /// Constructor of testsignal view model. ViewModel for displaying and editing the current testsignal parameters.
        /// </summary>
        public TestSignalViewModel()
            : base("TestSignalViewModel")
        {
        }

        private TuningParameterGroupViewModel CreateTestSignalParameters()
        {
            TuningParameterGroupViewModel parameterList = new TuningParameterGroupViewModel() { ShowLabel = true, LabelMinWidth = 124 };
            parameterList.IsValidChanged += OnTestSignalValidityChanged;
            return parameterList;
        }

        private TuningParameterGroupViewModel CreateDetailTestSignalParameters()
        {
            TuningParameterGroupViewModel parameterList = new TuningParameterGroupViewModel() { ShowLabel = true, LabelMinWidth = 124 };
            parameterList.IsValidChanged += OnTestSignalValidityChanged;
            return parameterList;
        }

        /// <summary>
        /// Signal types and parameters are loaded before the base initialization; if loading fails,
        /// the base is not initialized and false is returned.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = InitSignalTypeControl();
            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        public override bool Show()
        {
            // Events are attached only while the page is visible, and detached again in Hide, so a
            // hidden page ignores manager state changes.
            RegisterEvents();
            return base.Show();
        }

        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        /// <summary>
        /// Method for initializing the signal types inside of the signal type control.
        /// </summary>
        /// <returns>Returns true in case of success. False otherwise.</returns>
        private bool InitSignalTypeControl()
        {
            // Stays false when no tuning manager is set, which makes Initialize fail.
            bool success = false;
            if (RegulationTuningManager != null)
            {
                List<String> signalTypeList = new List<string>();
                // On failure TestSignalTypes is left unchanged, which may be null if it was never
                // set.
                if (RegulationTuningManager.GetControllerVerificationSignalTypeLabels(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), signalTypeList))
                {
                    TestSignalTypes = signalTypeList;
                }

                String selectedSignalType = String.Empty;
                // On failure the previous selection is kept; with no prior selection it stays the
                // empty string and the parameters are requested for it.
                if (RegulationTuningManager.GetSelectedControllerVerificationSignalTypeLabel(TuningSystemTypeConverter.ToInt(
                    SystemType), TuningControllerTypeConverter.ToInt(ControllerType), ref selectedSignalType))
                {
                    SelectedTestSignalType = selectedSignalType;
                }

                success = InitVerificationParameters();
            }

            return success;
        }

        /// <summary>
        /// Attaches or detaches the range handler on the target velocity proxy; does nothing if the
        /// current signal type has no such parameter.
        /// </summary>
        private void TargetVelocityChanged(bool register)
        {
            TuningParameterProxy targetVelocity = GetTargetVelocity();
            if (targetVelocity != null)
            {
                if (register)
                {
                    targetVelocity.Changed += OnTargetVelocityParameterChanged;
                }
                else
                {
                    targetVelocity.Changed -= OnTargetVelocityParameterChanged;
                }
            }
        }

        private TuningParameterProxy GetTargetVelocity()
        {
            return GetParameterProxy(TargetVelocityParameterName);
        }

        private void StartVelocityChanged(bool register)
        {
            TuningParameterProxy startVelocity = GetStartVelocity();
            if (startVelocity != null)
            {
                if (register)
                {
                    startVelocity.Changed += OnStartVelocityParameterChanged;
                }
                else
                {
                    startVelocity.Changed -= OnStartVelocityParameterChanged;
                }
            }
        }

        private TuningParameterProxy GetStartVelocity()
        {
            return GetParameterProxy(StartVelocityParameterName);
        }

        /// <summary>
        /// Searches only the main parameter list and returns the first proxy with a matching id, or
        /// null if there is none.
        /// </summary>
        private TuningParameterProxy GetParameterProxy(String uniqueId)
        {
            TuningParameterProxy target = null;
            foreach (TuningParameterProxy proxy in TuningParameterProxies)
            {
                if (proxy.UniqueId == uniqueId)
                {
                    target = proxy;
                    break;
                }
            }

            return target;
        }

        /// <summary>
        /// A missing model is skipped, so signal types without velocity limits need no special
        /// handling.
        /// </summary>
        private void UpdateRange(String uniqueId)
        {
            var model = TestSignalParameters.GetParameterModel(uniqueId);
            if(model != null)
            {
                model.UpdateIntRange();
            }
        }

        /// <summary>
        /// Method for initializing the verfication parameters view.
        /// </summary>
        /// <returns>True in case of success. False otherwise.</returns>
        private bool InitVerificationParameters()
        {
            // The view models are rebuilt only when the manager returns parameters; on failure the
            // previous display stays.
            bool success = false;
            if (InitControllerVerificationParameters())
            {
                InitTestSignalParameters();
                InitTestSignalDetailParameters();
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Method for initializing the list with controller verification parameter proxies.
        /// <returns>True in case of success. False otherwise.</returns>
        /// </summary>
        private bool InitControllerVerificationParameters()
        {
            // The manager fills this list; it is split afterwards so the detail parameters show in
            // their own collapsible group.
            List<TuningParameterProxy> controllerTestSignalParameters = new List<TuningParameterProxy>();

            bool success = false;
            // RegulationTuningManager is not null-checked here; every caller in this class checks
            // it first.
            if (RegulationTuningManager.GetControllerVerificationParameters(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), SelectedTestSignalType, controllerTestSignalParameters))
            {
                TuningParameterProxies.Clear();
                TuningDetailsParameterProxies.Clear();
                foreach (TuningParameterProxy parameterProxy in controllerTestSignalParameters)
                {
                    switch (parameterProxy.UniqueId)
                    {
                        case MaximumSynchronousVelocityParameterName:
                        case TransitionSyncStartupThresholdParameterName:
                        case StartupAlignmentCurrentRatioName:
                        case SynchronousAccelerationCurrentRatio:
                        case VelocityPgainParameterName:
                        case VelocityIgainParameterName:
                            TuningDetailsParameterProxies.Add(parameterProxy);
                            break;
                        default:
                            TuningParameterProxies.Add(parameterProxy);
                            break;
                    }
                }
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Method for initializing the testsignal parameter view models.
        /// </summary>
        private void InitTestSignalParameters()
        {
            // Old models are removed before the new proxies are loaded, then the model data is
            // read, in that order.
            TestSignalParameters.RemoveAllModels();
            TestSignalParameters.InitModels(TuningParameterProxies);
            TestSignalParameters.InitModelData();
            // Raised explicitly because the property returns the same instance, whose content has
            // changed.
            OnPropertyChanged("TestSignalParameters");
        }

        /// <summary>
        /// Method for initializing the testsignal detail parameter view models.
        /// </summary>
        private void InitTestSignalDetailParameters()
        {
            TestSignalDetailParameters.RemoveAllModels();
            TestSignalDetailParameters.InitModels(TuningDetailsParameterProxies);
            TestSignalDetailParameters.InitModelData();
            OnPropertyChanged("TestSignalDetailParameters");
        }

        private void RegisterEvents()
        {
            // Detaching first keeps repeated Show calls from attaching each handler twice.
            UnregisterEvents();
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
                // Velocity handlers are attached to the proxies that exist when the page is shown;
                // a signal type change while visible moves them to the newly loaded proxies.
                StartVelocityChanged(true);
                TargetVelocityChanged(true);
            }
        }

        private void UnregisterEvents()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
                StartVelocityChanged(false);
                TargetVelocityChanged(false);
            }
        }

        private void UpdateTuningRunningState()
        {
            // Example: manager Stopped, identification Undefined, verification Started gives true.
            IsTuningRunning = TuningManagerState == RegulationTuningManagerState.Started || TuningIdentificationState == SystemIdentificationState.Started || TuningVerificationState == ControlLoopVerificationState.Started;
        }
    }
}
