/*
 * Wizard page view model for choosing a velocity-controller verification test signal type and
 * editing that signal's parameters, with the data held by a regulation tuning manager proxy.
 * Initialize loads the signal type labels and the current selection for the SystemType and
 * ControllerType pair, then loads the matching parameters into a parameter group whose validity
 * drives IsValid. Show subscribes to the manager's state events and Hide unsubscribes; the three
 * reported states combine into IsTuningRunning. GetFixMinMaxScaling derives a chart range from the
 * target velocity and offset parameters, widened by 20 percent on each side. SystemType,
 * ControllerType and RegulationTuningManager must be set before Initialize, because every manager
 * call uses them.
 */
namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    using CommonNetLib.Controls.Panels.Classes;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
    using CommonNetLib.DialogViews.RegulationWizard;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.RegulationTuningManager;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
    using CommonNetLib.MvvmFramework.Commands;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class TestSignalViewModel : UiElementViewModel
    {
        #region Constants

        /// <summary>
        /// Unique ids looked up in the current signal's parameter list by GetAmplitudePeakRange and
        /// GetAmplitudePeakUnit; if a signal type's parameters lack either id, scaling returns
        /// false.
        /// </summary>
        private const string TargetVelocityParameterId = "PARAM_VELOCITY_TESTSIGNAL_VELOCITY";
        private const string TargetVelocityOffsetParameterId = "PARAM_VELOCITY_TESTSIGNAL_VELOCITY_OFFSET";

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Created on the first read of SignalTypeSelectionChangedCommand and reused after that.
        /// </summary>
        private ICommand _signalTypeSelectionChangedCommand;
        private TuningParameterGroupViewModel _testSignalParametersModel;
        private bool _isTuningRunning;
        /// <summary>
        /// Label sent to the manager whenever verification parameters are loaded or searched; it
        /// stays empty until Initialize or a selection sets it.
        /// </summary>
        private string _selectedTestSignalType = string.Empty;
        /// <summary>
        /// These three fields hold the last states reported by the manager's events, and together
        /// they decide IsTuningRunning.
        /// </summary>
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;

        #endregion Private Fields

        public TestSignalViewModel()
            : base("TestSignalViewModel")
        {
        }

        #region Public Commands

        public ICommand SignalTypeSelectionChangedCommand
        {
            get
            {
                // The command can always execute; OnSignalTypeSelectionChanged itself ignores null
                // arguments and empty selections.
                return _signalTypeSelectionChangedCommand ?? (_signalTypeSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>
                    (OnSignalTypeSelectionChanged, e => { return true; }));
            }
        }

        #endregion Public Commands

        #region Public Properties

        /// <summary>
        /// Both values are converted to ints for every manager call, so they must be assigned
        /// before Initialize or Show.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }
        public TuningControllerTypes ControllerType { get; set; }

        public string SelectedTestSignalType 
        {
            get { return (_selectedTestSignalType); }
            set 
            {
                // Raises PropertyChanged on every assignment, even when the label is unchanged.
                _selectedTestSignalType = value;
                OnPropertyChanged("SelectedTestSignalType");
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

        /// <summary>
        /// Set only by UpdateTuningRunningState after one of the state events arrives.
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

        public AxisProxy Axis { get; set; }

        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        public ParameterViewConnectionManagerProxy ConnectionManager { get; set; }

        /// <summary>
        /// Replaced only when the manager returns the label list; otherwise it keeps its previous
        /// value, which may be null.
        /// </summary>
        public List<string> TestSignalTypes { get; set; }

        public TuningParameterGroupViewModel TestSignalParameters
        {
            // The group is built on first access, and building it also hooks its validity event,
            // so the page's IsValid follows the group from then on.
            get { return _testSignalParametersModel ?? (_testSignalParametersModel = CreateTestSignalParameters()); }
        }

        #endregion Public Properties

        #region General Event Handler

        private void OnTestSignalValidityChanged(object sender, EventArgs e)
        {
            IsValid = TestSignalParameters.IsValid;
        }

        protected virtual void OnSignalTypeSelectionChanged(SelectionChangedEventArgs e)
        {
            // Only the first newly added item is used; a deselection that adds nothing is ignored.
            if(e != null && e.AddedItems.Count > 0)
            {
                string selectedType = e.AddedItems[0].ToString();

                if (RegulationTuningManager != null)
                {
                    // The manager decides whether the new label is accepted; if it refuses,
                    // SelectedTestSignalType keeps the old label.
                    if (RegulationTuningManager.SelectControllerVerificationSignalTypeLabel(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), selectedType))
                    {
                        SelectedTestSignalType = selectedType;
                    }

                    // Parameters are reloaded whether or not the selection was accepted, so the
                    // list always matches whichever label is current.
                    InitVerificationParameters();
                }
            }
        }

        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            TuningManagerState = eventArgs.State;
            UpdateTuningRunningState();
        }

        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs eventArgs)
        {
            TuningIdentificationState = eventArgs.State;
            UpdateTuningRunningState();
        }

        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs args)
        {
            TuningVerificationState = args.State;
            UpdateTuningRunningState();

            // State properties are updated for every event, but the error box appears only for an
            // Error that belongs to this page's system and controller pair.
            if (args.SystemId == TuningSystemTypeConverter.ToInt(SystemType) && args.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType) &&
                args.State == ControlLoopVerificationState.Error)
            {
                var wizardDialogViewModel = RegulationWizardDialogViewModel.GetWizardDialogViewModel(this);
                wizardDialogViewModel.ShowGenericErrorMessageBox();
            }
        }
        #endregion

        #region Create Models

        private TuningParameterGroupViewModel CreateTestSignalParameters()
        {
            // The label is shown next to each parameter with a fixed minimum width, and the
            // validity handler is attached once, when the group is created.
            TuningParameterGroupViewModel testSignalParameters = new TuningParameterGroupViewModel { ShowLabel = true, LabelMinWidth = 124 };
            testSignalParameters.IsValidChanged += OnTestSignalValidityChanged;
            return testSignalParameters;
        }
        #endregion

        #region Call from Controller

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Signal types and parameters are loaded before base initialization; if loading fails,
            // including when no manager is set, base Initialize is skipped and false is returned.
            bool status = InitSignalTypeControl();
            if (status)
            {
                status = base.Initialize(source, mode);
            }

            return status;
        }

        public override bool Show()
        {
            // RegisterEvents removes the handlers first, so repeated Show calls do not subscribe
            // twice.
            RegisterEvents();
            return base.Show();
        }

        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        /// <summary>
        /// Provides Min, Max vales and Unit for Scaling
        /// </summary>
        /// <param name="minValue">The minimum value to be set for scaling</param>
        /// <param name="maxValue">The maximum value to be set for scaling</param>
        /// <param name="scalingUnit">The unit to be set for scaling</param>
        /// <returns></returns>
        public bool GetFixMinMaxScaling(ref double minValue, ref double maxValue, ref string scalingUnit)
        {
            // The unit is read only after the range succeeds. If the range fails, none of the ref
            // arguments change; if only the unit fails, minValue and maxValue are already
            // overwritten.
            bool success = GetAmplitudePeakRange(ref minValue, ref maxValue);
            
            if (success)
            {
                success = GetAmplitudePeakUnit(ref scalingUnit);
            }

            return success;
        }

        #endregion Call from Controller

        #region Tunig Functions
        private bool InitSignalTypeControl()
        {
            bool status = false;

            if (RegulationTuningManager != null)
            {
                // Filled by the manager; it becomes TestSignalTypes only when the call reports
                // success.
                List<string> verificationSignalTypes = new List<string>();

                if (RegulationTuningManager.GetControllerVerificationSignalTypeLabels(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), verificationSignalTypes))
                {
                    TestSignalTypes = verificationSignalTypes;
                }

                string verificationSignalType = string.Empty;
                if(RegulationTuningManager.GetSelectedControllerVerificationSignalTypeLabel(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), ref verificationSignalType))
                {
                    SelectedTestSignalType = verificationSignalType;
                }

                // The result depends only on loading the parameters; failing to read the labels or
                // the selection does not make initialization fail.
                status = InitVerificationParameters();
            }

            return status;
        }

        private bool InitVerificationParameters()
        {
            bool status = false;
            var verificationParameters = new List<TuningParameterProxy>();

            // The group is rebuilt only when the manager returns the list, otherwise the old
            // models stay. Models are removed, created and filled with data in that order before
            // the change is announced.
            if (RegulationTuningManager.GetControllerVerificationParameters(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), SelectedTestSignalType, verificationParameters))
            {
                TestSignalParameters.RemoveAllModels();
                TestSignalParameters.InitModels(verificationParameters);
                TestSignalParameters.InitModelData();
                OnPropertyChanged("TestSignalParameters");

                status = true;
            }

            return status;
        }

        private void UpdateTuningRunningState()
        {
            // An Undefined manager state also counts as running, just like a started
            // identification or verification.
            IsTuningRunning = TuningManagerState == RegulationTuningManagerState.Undefined ||
                              TuningIdentificationState == SystemIdentificationState.Started ||
                              TuningVerificationState == ControlLoopVerificationState.Started;
        }

        private TuningParameterProxy FindTestSignalParameterByUniqueId(string uniqueId)
        {
            TuningParameterProxy targetParameter = null;
            List<TuningParameterProxy> verificationParameters = new List<TuningParameterProxy>();

            // Queries the manager again on each call rather than reading the group's models, and
            // returns the first parameter whose UniqueId matches, or null if there is no match or
            // the query fails. The manager must not be null here.
            if(RegulationTuningManager.GetControllerVerificationParameters(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), SelectedTestSignalType, verificationParameters))
            {
                foreach (TuningParameterProxy parameter in verificationParameters)
                {
                    if (parameter.UniqueId == uniqueId)
                    {
                        targetParameter = parameter;
                        break;
                    }
                }
            }

            return targetParameter;
        }

        private void AddScaleMargin(ref double minValue, ref double maxValue)
        {
            // Abs makes the margin independent of argument order. Example: min -10 and max 50 give
            // a delta of 60 and a margin of 12, so the range becomes -22 to 62.
            double deltaMinMax = Math.Abs(maxValue - minValue);

            minValue = minValue - (20 * deltaMinMax / 100);
            maxValue = maxValue + (20 * deltaMinMax / 100);
        }

        /// <summary>
        /// Provides amplitude peak range
        /// </summary>
        /// <param name="minValue">The minimum value will be filled  amplitude peak range</param>
        /// <param name="maxValue">The maximum value will be filled amplitude peak range</param>
        /// <returns>True, if the minimum and maximum amplitude value are successfully initialized. False otherwise.</returns>
        private bool GetAmplitudePeakRange(ref double minValue, ref double maxValue)
        {
            bool status = false;

            TuningParameterProxy targetVelocity = FindTestSignalParameterByUniqueId(TargetVelocityParameterId);
            TuningParameterProxy targetVelocityOffset = FindTestSignalParameterByUniqueId(TargetVelocityOffsetParameterId);
            double velocityValue = 0;
            double velocityOffsetValue = 0;
            string amplitudePeakUnit = string.Empty;

            // The offset is not read if the velocity lookup or read fails. Both reads write into
            // the same unit variable, and that unit is not used in this method.
            if (targetVelocity != null && targetVelocityOffset != null && targetVelocity.GetValue<double>(ref velocityValue, ref amplitudePeakUnit) && targetVelocityOffset.GetValue<double>(ref velocityOffsetValue, ref amplitudePeakUnit))
            {
                // The peak is centred on the offset, and the sign of the velocity is ignored.
                // Example: velocity -100 and offset 20 give -80 to 120, which the margin widens to
                // -120 to 160.
                minValue = velocityOffsetValue - Math.Abs(velocityValue);
                maxValue = velocityOffsetValue + Math.Abs(velocityValue);

                AddScaleMargin(ref minValue, ref maxValue);

                status = true;
            }

            return status;
        }

        /// <summary>
        /// Provides amplitude peak unit
        /// </summary>
        /// <param name="scalingUnit">The scaling unit will be filled with amplitude peak unit</param>
        /// <returns>True, if the scaling unit is successfully initialized. False otherwise.</returns>
        private bool GetAmplitudePeakUnit(ref string scalingUnit)
        {
            bool status = false;

            TuningParameterProxy targetVelocity = FindTestSignalParameterByUniqueId(TargetVelocityParameterId);
            
            double velocityValue = 0;
            string amplitudePeakUnit = string.Empty;

            if (targetVelocity != null && targetVelocity.GetValue<double>(ref velocityValue, ref amplitudePeakUnit))
            {
                // The unit comes from the target velocity parameter alone; the offset's unit is
                // not checked.
                scalingUnit = amplitudePeakUnit;
                
                status = true;
            }

            return status;
        }
        #endregion

        #region Eventing

        private void RegisterEvents()
        {
            // Clears any existing subscription first, so each handler is attached at most once per
            // proxy.
            UnregisterEvents();

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged += OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
            }
        }

        private void UnregisterEvents()
        {
            // Detaches from whichever proxy RegulationTuningManager holds at the time of the call.
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
                RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
                RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
            }
        }

        #endregion
    }
}
