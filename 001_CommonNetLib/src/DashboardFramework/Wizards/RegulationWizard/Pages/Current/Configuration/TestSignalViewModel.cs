/*
 * Manages the current controller's test signal pane. It lists the verification signal types the
 * proxy offers for the selected system and controller, lets the user pick one, and reloads that
 * type's parameters into an editable group. Initialize loads the type list, the selected type and
 * the parameters, and it fails unless the parameters can be read. Show and Hide attach and detach
 * the proxy state handlers; these keep IsTuningRunning current and open the wizard's error box
 * when verification of this system and controller fails. GetFixMinMaxScaling derives a display
 * range and a unit from the current amplitude peak and offset parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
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
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration
{
    /// <summary>
    /// Current controller test signal pane.
    /// </summary>
    public class TestSignalViewModel : UiElementViewModel
    {
        #region Private fields

        // Test signal parameter unique ids.
        private const string AmplitudePeakParameterName = "PARAM_CURRENT_TESTSIGNAL_AMPLITUDE_PEAK";
        /// <summary>
        /// Unique ids looked up by FindTestSignalParameterByUniqueId when computing the scaling
        /// range and unit. Both parameters must exist for the selected signal type, or range
        /// computation fails.
        /// </summary>
        private const string OffsetParameterName        = "PARAM_CURRENT_TESTSIGNAL_OFFSET";

        // Signal type selection changed command.
        private ICommand _signalTypeSelectionChangedCommand;

        // Test signal parameters model.
        private TuningParameterGroupViewModel _testSignalParametersModel;

        // Currently selected type of test signal.
        private string _selectedTestSignalType = string.Empty;

        // Tuning running status flag.
        private bool _isTuningRunning;

        // Regulation tuning states.
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
        /// <summary>
        /// All three states start idle, so IsTuningRunning starts false until a state event
        /// arrives.
        /// </summary>
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;

        #endregion
        #region Public properties

        /// <summary>
        /// Signal type selection changed command.
        /// </summary>
        public ICommand SignalTypeSelectionChangedCommand
        {
            // The command receives the list's selection event args and can always execute.
            get { return _signalTypeSelectionChangedCommand ?? (_signalTypeSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnSignalTypeSelectionChanged, e => true)); }
        }

        /// <summary>
        /// Current selected tuning system.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }

        /// <summary>
        /// Current selected controller to control this system.
        /// </summary>
        public TuningControllerTypes ControllerType { get; set; }

        /// <summary>
        /// Selected signal type.
        /// </summary>
        public string SelectedTestSignalType
        {
            get { return _selectedTestSignalType; }
            set
            {
                _selectedTestSignalType = value;
                OnPropertyChanged("SelectedTestSignalType");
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
        /// Regulation tuning manager access interface.
        /// The caller is responsible for lifetime management of the object.
        /// </summary>
        public RegulationTuningManagerProxy RegulationTuningManager { get; set; }

        /// <summary>
        /// Control loop verification test signal types.
        /// </summary>
        public List<string> TestSignalTypes { get; set; }

        /// <summary>
        /// Signal parameters model.
        /// </summary>
        public TuningParameterGroupViewModel TestSignalParameters
        {
            // Created on first read and reused afterwards, so every reload refills the same group
            // instance.
            get { return _testSignalParametersModel ?? (_testSignalParametersModel = CreateTestSignalParameters()); }
        }

        #endregion
        #region Event handlers

        private void OnTestSignalValidityChanged(object sender, EventArgs e)
        {
            // The pane's validity comes from the parameter group alone.
            IsValid = TestSignalParameters.IsValid;
        }

        protected virtual void OnSignalTypeSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores null args and selections that add no item. Only the first added item is
            // used, and it is read through ToString.
            if (e != null && e.AddedItems.Count > 0)
            {
                string newSignalType = e.AddedItems[0].ToString();

                if (RegulationTuningManager != null)
                {
                    // The proxy decides whether the new type is accepted. SelectedTestSignalType
                    // changes only if the proxy accepts it.
                    if (RegulationTuningManager.SelectControllerVerificationSignalTypeLabel(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), newSignalType))
                    {
                        SelectedTestSignalType = newSignalType;
                    }
                    // Parameters are reloaded even when the proxy rejected the type, so the group
                    // is rebuilt for whichever type remains selected.
                    InitVerificationParameters();
                }
            }
        }

        private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
        {
            // Manager events are not filtered by system or controller; every one updates the
            // running flag.
            TuningManagerState = eventArgs.State;
            UpdateTuningRunningState();
        }

        private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs eventArgs)
        {
            // Identification events are likewise applied regardless of system, unlike the
            // identification pane, which filters by system id.
            TuningIdentificationState = eventArgs.State;
            UpdateTuningRunningState();
        }

        private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
        {
            // The state is stored from every verification event. Only the error box is limited to
            // the selected system and controller pair.
            TuningVerificationState = eventArgs.State;
            UpdateTuningRunningState();

            // Show error message.
            if (eventArgs.SystemId == TuningSystemTypeConverter.ToInt(SystemType) &&
                eventArgs.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType) &&
                eventArgs.State == ControlLoopVerificationState.Error)
            {
                RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
            }
        }

        #endregion
        #region Model Init

        /// <summary>
        /// Create and init Test Signal parameters.
        /// </summary>
        private TuningParameterGroupViewModel CreateTestSignalParameters()
        {
            // The group's validity event is subscribed once, at creation, and drives
            // OnTestSignalValidityChanged.
            var model = new TuningParameterGroupViewModel { ShowLabel = true, LabelMinWidth = 124 };
            model.IsValidChanged += OnTestSignalValidityChanged;
            return model;
        }

        #endregion
        #region Base class overrides

        public TestSignalViewModel() : base("TestSignalViewModel") { }

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Signal types and parameters load first. If the proxy is missing or the parameters
            // cannot be read, base initialization is skipped and false is returned.
            var result = InitSignalTypeControl();
            if (result)
            {
                result = base.Initialize(source, mode);
            }
            return result;
        }

        /// <summary>
        /// Register to state events.
        /// </summary>
        public override bool Show()
        {
            // RegisterEvents detaches first, so repeated Show calls do not attach the handlers
            // twice.
            RegisterEvents();
            return base.Show();
        }

        /// <summary>
        /// Unregister from state events.
        /// </summary>
        public override bool Hide()
        {
            // Detaches from whatever proxy is set now. If the proxy was replaced after Show, the
            // earlier subscriptions remain.
            UnregisterEvents();
            return base.Hide();
        }

        #endregion
        #region Other methods

        /// <summary>
        /// Get amplitude peak parameter range.
        /// </summary>
        public bool GetFixMinMaxScaling(ref double minValue, ref double maxValue, ref string scalingUnit)
        {
            // Both the range and the unit must be found. If the unit lookup fails after the range
            // succeeded, minValue and maxValue are already overwritten although false is returned.
            var result = GetAmplitudePeakRange(ref minValue, ref maxValue);
            if (result)
            {
                result = GetAmplitudePeakUnit(ref scalingUnit);
            }
            return result;
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Initialize signal type control.
        /// </summary>
        private bool InitSignalTypeControl()
        {
            var result = false;
            // Without a proxy nothing is loaded and initialization reports failure.
            if (RegulationTuningManager != null)
            {
                var testSignalTypes = new List<string>();
                if (RegulationTuningManager.GetControllerVerificationSignalTypeLabels(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), testSignalTypes))
                {
                    // The type list is replaced only when the proxy returns one. Otherwise
                    // TestSignalTypes keeps its previous value, which is null before the first
                    // success.
                    TestSignalTypes = testSignalTypes;
                }

                var selectedTestSignalType = string.Empty;
                var getSelectedSignalType =
                    RegulationTuningManager.GetSelectedControllerVerificationSignalTypeLabel(
                                                TuningSystemTypeConverter.ToInt(SystemType),
                                                TuningControllerTypeConverter.ToInt(ControllerType),
                                                ref selectedTestSignalType);

                // If the proxy returns no selection, the previous value, which starts empty, is
                // kept and used to load the parameters.
                if (getSelectedSignalType)
                {
                    SelectedTestSignalType = selectedTestSignalType;
                }

                // Only the parameter load decides the result. Failures of the two lookups above do
                // not fail initialization.
                result = InitVerificationParameters();
            }
            return result;
        }

        /// <summary>
        /// Get test signal parameters.
        /// </summary>
        private bool InitVerificationParameters()
        {
            var result = false;
            
            var verificationParameters = new List<TuningParameterProxy>();
            // Expects a proxy: both callers reach this only inside a RegulationTuningManager null
            // check.
            var getVerificationParameters = RegulationTuningManager.GetControllerVerificationParameters(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), SelectedTestSignalType, verificationParameters);

            if (getVerificationParameters)
            {
                // Old models are removed before the new list is loaded, so no parameters of the
                // previous signal type remain. On a failed read the group is left unchanged.
                TestSignalParameters.RemoveAllModels();
                TestSignalParameters.InitModels(verificationParameters);
                TestSignalParameters.InitModelData();
                // The group instance stays the same, so the change is announced explicitly for the
                // property.
                OnPropertyChanged("TestSignalParameters");

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Update tuning running state.
        /// </summary>
        private void UpdateTuningRunningState()
        {
            IsTuningRunning = TuningManagerState == RegulationTuningManagerState.Started ||
                              TuningIdentificationState == SystemIdentificationState.Started ||
                              TuningVerificationState == ControlLoopVerificationState.Started;
        }

        /// <summary>
        /// Find test signal parameter by unique id.
        /// </summary>
        private TuningParameterProxy FindTestSignalParameterByUniqueId(string uniqueId)
        {
            TuningParameterProxy result = null;

            var testSignalParameter = new List<TuningParameterProxy>();
            // Reads the parameters from the proxy again on every call instead of from the group,
            // so values reflect the proxy's current state. Returns null if the read fails or no id
            // matches; the first match wins.
            var getTestSignalParameter = RegulationTuningManager.GetControllerVerificationParameters(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType), SelectedTestSignalType, testSignalParameter);

            if (getTestSignalParameter)
            {
                foreach (var tuningParameterProxy in testSignalParameter)
                {
                    if (tuningParameterProxy.UniqueId == uniqueId)
                    {
                        result = tuningParameterProxy;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get scaling amplitude range.
        /// </summary>
        private bool GetAmplitudePeakRange(ref double minValue, ref double maxValue)
        {
            var result     = false;
            // Margin applied only in the positive-only branch, as a percentage of the larger
            // magnitude.
            const double marginPercent = 30;

            var peakParameter   = FindTestSignalParameterByUniqueId(AmplitudePeakParameterName);
            var offsetParameter = FindTestSignalParameterByUniqueId(OffsetParameterName);

            double peakPosition = 0;
            double peakOffset   = 0;

            string unit = string.Empty;
            if (peakParameter   != null && offsetParameter != null &&
                peakParameter.GetValue(ref peakPosition, ref unit) &&
                offsetParameter.GetValue(ref peakOffset, ref unit))
            {
                // Upper magnitude of the signal, the absolute value of peak plus offset.
                var max = Math.Abs(peakPosition + peakOffset);

                // Example for positive-only ranges: peak 2 and offset 1 give max 3 and min 0, so
                // res is 3, maxValue is 3 + 30 * 3 / 100 = 3.9 and minValue is -0.9. The margin
                // appears on both sides.
                if (CheckPositiveValuesOnly(peakParameter) && CheckPositiveValuesOnly(offsetParameter))
                {
                    var min = 0.0;
                    var res = Math.Abs(max) > Math.Abs(min) ? Math.Abs(max) : Math.Abs(min);

                    maxValue = res + marginPercent * res / 100;
                    minValue = -1 * res * marginPercent / 100;

                    result = true;
                }
                else
                {
                    // Otherwise the lower extreme is offset minus peak, and the range is symmetric
                    // at twice the larger magnitude, without the margin. Example: peak 2 and
                    // offset 1 give max 3 and min -1, so res is 3, maxValue is 6 and minValue is
                    // -6.
                    var min = -1 * peakPosition + peakOffset;
                    var res = Math.Abs(max) > Math.Abs(min) ? Math.Abs(max) : Math.Abs(min);

                    maxValue = res + res;
                    minValue = -1 * maxValue;

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Indicator to check if parameter has only positive values.
        /// </summary>
        /// <param name="tuningParameter">TuningParameterProxy.</param>
        /// <returns>True if the parameter has only positive values.</returns>
        private bool CheckPositiveValuesOnly(TuningParameterProxy tuningParameter)
        {
            var r = false;

            if (tuningParameter != null)
            {
                double max = 0;
                double min = 0;
                if (tuningParameter.GetRange(ref min, ref max))
                {
                    // A range counts as positive-only when its minimum is within 0.1 of zero and
                    // its maximum's magnitude exceeds 0.1. For example, 0..10 qualifies, while
                    // -5..5 and 0..0.05 do not. A null parameter or a failed range read also
                    // counts as not positive-only.
                    if (Math.Abs(min) < 0.1 && Math.Abs(max) > 0.1)
                    {
                        r = true;
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Get scaling amplitude unit.
        /// </summary>
        private bool GetAmplitudePeakUnit(ref string scalingUnit)
        {
            var result = false;
            var peakParameter = FindTestSignalParameterByUniqueId(AmplitudePeakParameterName);
            double peakValue = 0;
            string unit = string.Empty;

            // The unit comes from reading the peak parameter's current value; the value itself is
            // discarded.
            if (peakParameter != null && peakParameter.GetValue(ref peakValue,ref unit))
            {
                scalingUnit = unit;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Register to event source.
        /// </summary>
        private void RegisterEvents()
        {
            // Detaching first keeps each handler attached at most once, even if Show runs again
            // without Hide.
            UnregisterEvents();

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
        private void UnregisterEvents()
        {
            // Removal takes effect only on the proxy instance the handlers were added to.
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
