/*
 * Represents one digital input on the startup wizard's inputs page and exposes the functionality
 * and polarity choices a row binds to. Functionality view models are cached per label.
 * CreateViewModels creates the cache and seeds it with the touch-probe entry from the
 * functionality parameter's enum range, and FindFunctionalityViewModel adds plain entries on first
 * use, so CreateViewModels must run before any property that looks a view model up. The offered
 * functionalities are filtered against the other inputs on the parent page and kept in the proxy's
 * order. Validity combines the chosen functionality's own state with a rule that an activated
 * sensor allows only the none functionality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.SubViews;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Classes
{
    public class DigitalInputSelectionItem : UiElementViewModel
    {
        #region Members

        /// <summary>
        /// Most getters guard against null here, but Functionalities, Polarities,
        /// TouchProbeFunctionalityViewModel and DigitalInputViewModel expect it to be set.
        /// </summary>
        private readonly DigitalInputProxy _digitalInput;
        /// <summary>
        /// Supplies the numeric values and unique ids of functionality types; when null, no
        /// filtering against other inputs happens and every functionality passes the sensor rule.
        /// </summary>
        private readonly IOMappingDefinition _mappingDefinition;
        /// <summary>
        /// When true, only the none functionality passes validation.
        /// </summary>
        private bool _sensorState;

        private ICommand _functionalitySelectionChanged;
        private ICommand _polaritySelectionChanged;

        /// <summary>
        /// Handed out by Functionalities; it is cleared and refilled on every read, so all callers
        /// share one instance.
        /// </summary>
        private List<DigitalInputViewModel> _digitalInputViewModels;
        /// <summary>
        /// Cache keyed by functionality label; lookups use it without a null check.
        /// </summary>
        private Dictionary<string, DigitalInputViewModel> _digitalInputViewModelItems;
        /// <summary>
        /// The single touch-probe view model; every enum entry that maps to TouchProbe reuses it.
        /// </summary>
        private TouchProbeFunctionalityViewModel _touchProbeFunctionalityViewModel;

        private ParameterDictionaryProxy _parameterDictionary;

        #endregion Members

        #region Construction

        public DigitalInputSelectionItem(ParameterDictionaryProxy parameterDictionary, DigitalInputProxy digitalInput, IOMappingDefinition mappingDefinition, bool sensorState)
            : base("DigitalInputSelectionItem")
        {
            _parameterDictionary = parameterDictionary;
            _digitalInput = digitalInput;
            _mappingDefinition = mappingDefinition;
            _sensorState = sensorState;
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Copied into the touch-probe view model when it is created, so it has to be set before
        /// CreateViewModels.
        /// </summary>
        public AxisProxy Axis { get; set; }

        public DigitalInputProxy DigitalInput
        {
            get { return _digitalInput; }
        }

        public bool IsSensorActivated
        {
            get { return _sensorState; }
            set
            {
                _sensorState = value;
                OnPropertyChanged("IsSensorActivated");
            }
        }

        public string Id
        {
            get
            {
                string id = string.Empty;

                if (_digitalInput != null)
                {
                    id = _digitalInput.Id;
                }

                return id;
            }
        }

        public string IdLabel
        {
            get
            {
                string label = string.Empty;

                if (_digitalInput != null)
                {
                    label = _digitalInput.Label;
                }

                return label;
            }
        }
        
        /// <summary>
        /// Returns the cached view model for the label stored on the proxy, creating a plain one on
        /// first request; because of the cache the same label yields the same object.
        /// </summary>
        public DigitalInputViewModel Functionality
        {
            get
            {
                DigitalInputViewModel functionality = null;

                if (DigitalInput != null)
                {
                    functionality = FindFunctionalityViewModel(DigitalInput.Functionality);
                }

                return functionality;
            }
            set
            {
                // A null selection is ignored, an empty label is stored as an empty string, and
                // the parent page recomputes validity before the change is announced.
                if (DigitalInput != null && value != null)
                {
                    DigitalInput.Functionality = string.IsNullOrEmpty(value.Label) ? string.Empty : value.Label;
                    UpdateValidity();
                    OnPropertyChanged("Functionality");
                }
            }
        }

        /// <summary>
        /// Reads the current enum value of the functionality parameter; 0 is returned when there is
        /// no input, no parameter or the read fails.
        /// </summary>
        public long FunctionalityValue
        {
            get
            {
                long functionalityValue = 0;

                if (_digitalInput != null)
                {
                    string error = string.Empty;
                    long value = 0;
                    if (_digitalInput.FunctionalitySelectionParameter != null && _digitalInput.FunctionalitySelectionParameter.GetValue(ref value, ref error))
                    {
                        functionalityValue = value;
                    }
                }

                return functionalityValue;
            }
        }

        /// <summary>
        /// Each read filters the proxy's list against the other inputs and rebuilds the view-model
        /// list, so a binding gets fresh options whenever it re-reads this property.
        /// </summary>
        public List<DigitalInputViewModel> Functionalities
        {
            get
            {
                List<string> functionalities = FilterUsedDigitalInputs(DigitalInput.Functionalities);
                UpdateDigitalInputViewModel(functionalities);
                return _digitalInputViewModels;
            }
        }

        public string Polarity
        {
            get
            {
                string polarity = string.Empty;

                if (_digitalInput != null)
                {
                    polarity = _digitalInput.Polarity;
                }

                return polarity;
            }
            set
            {
                string selectedItem = value;

                // Null, empty or unchanged values are ignored, so no change notification fires for
                // them.
                if (_digitalInput != null && !string.IsNullOrEmpty(selectedItem) && _digitalInput.Polarity != selectedItem)
                {
                    _digitalInput.Polarity = selectedItem;
                    OnPropertyChanged("Polarity");
                }
            }
        }

        public List<string> Polarities
        {
            get { return _digitalInput.Polarities; }
        }

        /// <summary>
        /// Only the touch-probe value is recognised; any other value, including the 0 returned on a
        /// failed read, maps to None.
        /// </summary>
        public DigitalInputPredefinedFunctionality PredefinedFunctionality
        {
            get
            {

                DigitalInputPredefinedFunctionality predefinedFunctionality;

                long currentFunctionalityValue = FunctionalityValue;

                switch (currentFunctionalityValue)
                {
                    case (long)DigitalInputPredefinedFunctionality.TouchProbe:
                        {
                            predefinedFunctionality = DigitalInputPredefinedFunctionality.TouchProbe;
                            break;
                        }
                    default:
                        {
                            predefinedFunctionality = DigitalInputPredefinedFunctionality.None;
                            break;
                        }
                }

                return predefinedFunctionality;
            }
        }

        public TouchProbeFunctionalityViewModel TouchProbeFunctionalityViewModel
        {
            // The result is cast, so this getter is only meant for an input whose current
            // functionality is the touch-probe one.
            get { return (TouchProbeFunctionalityViewModel)FindFunctionalityViewModel(DigitalInput.Functionality); }
            set
            {
                _touchProbeFunctionalityViewModel = value;
                OnPropertyChanged("TouchProbeFunctionalityViewModel");
            }
        }
        
        public DigitalInputViewModel DigitalInputViewModel
        {
            get { return FindFunctionalityViewModel(DigitalInput.Functionality); }
        }
        
        public ICommand FunctionalitySelectionChanged
        {
            // Created once on first access and always executable, like the polarity command below.
            get { return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged, (e) => true)); }
        }
      
        public ICommand PolaritySelectionChanged
        {
            get { return _polaritySelectionChanged ?? (_polaritySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnPolaritySelectionChanged, (e) => true)); }
        }

        #endregion Properties

        #region Event Handlers

        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            // The new choice is the Selector's SelectedValue; a null event, a source that is not a
            // Selector or a value that is not a view model leaves everything unchanged.
            DigitalInputViewModel newFunctionality = (e?.Source as Selector)?.SelectedValue as DigitalInputViewModel;

            // Reference comparison works because both sides come from the per-label cache;
            // re-selecting the current entry does nothing.
            if(newFunctionality != null && ReferenceEquals(Functionality, newFunctionality) == false)
            {
                // An invalid outgoing functionality has its model value restored before it is
                // replaced.
                if (!Functionality.IsValid)
                {
                    Functionality.RestoreModelValue(true);
                }
                Functionality = newFunctionality;

                // After the switch the new functionality and this item each get their validity
                // written back, so both re-apply their state for the new selection.
                Functionality.IsValid = Functionality.IsValid;
                IsValid = IsValid;
            }
        }

        private void OnPolaritySelectionChanged(RoutedEventArgs e)
        {
            if (e != null)
            {
                Selector selector = e.Source as Selector;
                if (selector != null)
                {
                    Polarity = selector.SelectedValue as string;
                }
            }
        }

        #endregion Event Handlers

        #region Methods

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Nullable & keeps false as false and turns true & null into null; the final check
            // maps null to false, so any null view model fails the result. A missing or empty
            // cache returns true.
            bool? result = true;

            if (_digitalInputViewModelItems != null)
            {
                foreach (KeyValuePair<string, DigitalInputViewModel> keyValuePair in _digitalInputViewModelItems)
                {
                    result = result &
                             keyValuePair.Value?.Initialize(source, mode);
                }
            }

            return result == true;
        }

        public override bool Show()
        {
            // Validity of the offered view models is refreshed before the base class shows the
            // item.
            ActualizeFunctionalityValidity();
            return base.Show();
        }

        #endregion Methods

        #region ViewModel Factory

        public void CreateViewModels()
        {
            // Existing entries are kept across repeated calls.
            if (_digitalInputViewModelItems == null)
            {
                _digitalInputViewModelItems = new Dictionary<string, DigitalInputViewModel>();
            }

            List<string> entries = new List<string>();
            List<long> values = new List<long>();

            if (_digitalInput != null)
            {
                IParameterModel functionalitySelectionParameter = _digitalInput.FunctionalitySelectionParameter;

                if (functionalitySelectionParameter != null)
                {
                    // Labels and values come from the same enum range and are paired by index;
                    // nothing is created when the two lists differ in length.
                    functionalitySelectionParameter.GetEnumRange(ref entries);
                    functionalitySelectionParameter.GetEnumRange(ref values);

                    if (entries.Count == values.Count)
                    {
                        for (int index = 0; index < entries.Count; index++)
                        {
                            string entry = entries[index];
                            long value = values[index];

                            DigitalInputViewModel digitalInputViewModel = null;
                            // Only touch-probe entries get a view model up front; all other labels
                            // are created lazily by FindFunctionalityViewModel.
                            DigitalInputPredefinedFunctionality predefinedFunctionality = ConvertFunctionalityValueToPredefinedFunctionality(value);

                            if (predefinedFunctionality == DigitalInputPredefinedFunctionality.TouchProbe)
                            {
                                digitalInputViewModel = CreateTouchProbeFunctionalityViewModel(entry);
                            }

                            // A duplicate label keeps its first entry.
                            if (!_digitalInputViewModelItems.ContainsKey(entry) && digitalInputViewModel != null)
                            {
                                _digitalInputViewModelItems.Add(entry, digitalInputViewModel);
                            }
                        }
                    }
                }
            }
        }

        private DigitalInputViewModel CreateTouchProbeFunctionalityViewModel(string label)
        {
            // Built once; later calls return the cached instance even for a different label, which
            // keeps its first header.
            if (_touchProbeFunctionalityViewModel == null)
            {
                TouchProbeFunctionalityViewModel touchProbeViewModel = CreateTouchProbeFunctionalityViewModel(label, true);

                if (touchProbeViewModel != null)
                {
                    touchProbeViewModel.Axis = Axis;
                    touchProbeViewModel.ParameterDictionary = _parameterDictionary;

                    // The touch-probe view model validates labels with this item's sensor rule.
                    touchProbeViewModel.CheckValidity = CheckValidStateForFunctionality;
                    touchProbeViewModel.InitParent(this, false);

                    touchProbeViewModel.HeaderLabel = BuildHeaderLabelString(label);

                    _touchProbeFunctionalityViewModel = touchProbeViewModel;
                }
            }
            return _touchProbeFunctionalityViewModel;
        }

        /// <summary>
        /// Overridable factory for the touch-probe view model.
        /// </summary>
        protected virtual TouchProbeFunctionalityViewModel CreateTouchProbeFunctionalityViewModel(string label, bool isValid)
        {
            return new TouchProbeFunctionalityViewModel(label, isValid);
        }

        /// <summary>
        /// Overridable factory for plain functionality view models, used by
        /// FindFunctionalityViewModel.
        /// </summary>
        protected virtual DigitalInputViewModel CreateDigitalInputViewModel(string functionality, bool isValid)
        {
            return new DigitalInputViewModel(functionality, isValid);
        }

        #endregion ViewModel Factory

        #region Helper Methods

        /// <summary>
        /// Valid only when the chosen functionality is valid (or there is none) and the sensor rule
        /// holds; the result is also stored through SetInternalIsValid.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            bool result = true;

            if (Functionality != null)
                result = Functionality.IsValid;

            result &= CheckValidState();

            SetInternalIsValid(result);
            return result;
        }

        /// <summary>
        /// Reverse lookup from an enum value to its label; returns false with an empty label when
        /// the parameter is missing, a range read fails, the lists differ in length or the value is
        /// not found.
        /// </summary>
        private bool GetFunctionality(long functionalityValue, out string functionality)
        {
            bool result = false;
            functionality = string.Empty;

            if (_digitalInput != null)
            {
                List<long> values = new List<long>();
                List<string> entries = new List<string>();

                if (_digitalInput.FunctionalitySelectionParameter != null &&
                    _digitalInput.FunctionalitySelectionParameter.GetEnumRange(ref values) &&
                    _digitalInput.FunctionalitySelectionParameter != null &&
                    _digitalInput.FunctionalitySelectionParameter.GetEnumRange(ref entries) &&
                    entries.Count == values.Count)
                {
                    for (int index = 0; index < values.Count; index++)
                    {
                        if (values[index] == functionalityValue)
                        {
                            functionality = entries[index];
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Joins input label and functionality with a dash, e.g. label DI1 and functionality Touch
        /// probe give "DI1 - Touch probe"; a blank input label yields only the functionality, and
        /// an empty functionality yields only the input label.
        /// </summary>
        private string BuildHeaderLabelString(string functionality)
        {
            StringBuilder functionalityLabel = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(DigitalInput?.Label))
            {
                functionalityLabel.Append(DigitalInput.Label);

                if (!string.IsNullOrEmpty(functionality))
                {
                    functionalityLabel.Append(" - ");
                }
            }
            functionalityLabel.Append(functionality);

            return functionalityLabel.ToString();
        }

        private List<string> FilterUsedDigitalInputs(List<string> functionalities)
        {
            // Removals act on the list passed in, not on a copy.
            List<string> resultList = functionalities;
            DigitalInputsPageViewModel inputsViewModel = Parent as DigitalInputsPageViewModel;

            if (inputsViewModel != null && _mappingDefinition != null)
            {
                foreach (DigitalInputSelectionItem input in inputsViewModel.Inputs)
                {
                    // Another input's functionality is removed unless it is the none value, so any
                    // number of inputs can stay at none while a taken functionality is no longer
                    // offered here.
                    long noneFunctionalityValue = _mappingDefinition.GetTypeValue(IOFunctionalityType.NoneFunctionality);
                    if (!input.Equals(this) && input.FunctionalityValue != noneFunctionalityValue && resultList != null)
                    {
                        resultList.Remove(input.Functionality.Label);
                    }

                    // This pass runs on every loop iteration; removing a label that is already
                    // gone does nothing, so the repeats leave the list unchanged.
                    MutualFunctionalityExclusion(resultList, inputsViewModel);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Treats each limit switch and its without-errors variant as one slot, the negative pair
        /// first and then the positive pair.
        /// </summary>
        private void MutualFunctionalityExclusion(List<string> functionalities, DigitalInputsPageViewModel digitalInputsViewModel)
        {
            if (_mappingDefinition != null)
            {
                long negativeHwLimitSwitchFunctionalityValue = _mappingDefinition.GetTypeValue(IOFunctionalityType.NegativeLimitSwitch);
                long negativeHwLimitSwitchWithoutErrorsFunctionalityValue = _mappingDefinition.GetTypeValue(IOFunctionalityType.NegativeLimitSwitchWithoutErrors);

                MutualFunctionalityExclusion(functionalities, digitalInputsViewModel, negativeHwLimitSwitchFunctionalityValue, negativeHwLimitSwitchWithoutErrorsFunctionalityValue);

                long positiveHwLimitSwitchFunctionalityValue = _mappingDefinition.GetTypeValue(IOFunctionalityType.PositiveLimitSwitch);
                long positiveHwLimitSwitchWithoutErrorsFunctionalityValue = _mappingDefinition.GetTypeValue(IOFunctionalityType.PositiveLimitSwitchWithoutErrors);

                MutualFunctionalityExclusion(functionalities, digitalInputsViewModel, positiveHwLimitSwitchFunctionalityValue, positiveHwLimitSwitchWithoutErrorsFunctionalityValue);
            }
        }

        private void MutualFunctionalityExclusion(List<string> functionalities, DigitalInputsPageViewModel digitalInputsViewModel, long firstFunctionality, long secondFunctionality)
        {
            foreach (DigitalInputSelectionItem input in digitalInputsViewModel.Inputs)
            {
                // If any other input holds either value of the pair, both labels are removed, e.g.
                // another input on NegativeLimitSwitch hides NegativeLimitSwitchWithoutErrors here
                // as well.
                if (!input.Equals(this) && (input.FunctionalityValue == firstFunctionality || input.FunctionalityValue == secondFunctionality))
                {
                    if (functionalities != null)
                    {
                        string functionality;
                        if (GetFunctionality(firstFunctionality, out functionality))
                            functionalities.Remove(functionality);

                        if (GetFunctionality(secondFunctionality, out functionality))
                            functionalities.Remove(functionality);
                    }
                }
            }
        }

        private bool CheckValidState()
        {
            bool result = false;

            // Without a digital input the item is invalid.
            if (DigitalInput != null)
            {
                result = CheckValidStateForFunctionality(DigitalInput.Functionality);
            }

            return result;
        }

        private bool CheckValidStateForFunctionality(string functionality)
        {
            bool result = true;

            if (_mappingDefinition != null)
            {
                // The functionality string is compared with the none type's unique id; with an
                // active sensor any other value fails.
                string noneFunction = _mappingDefinition.GetTypeUniqueId(IOFunctionalityType.NoneFunctionality);
                if (IsSensorActivated && functionality != noneFunction)
                {
                    result = false;
                }      
            }

            return result;
        }

        private void UpdateValidity()
        {
            // Lets the parent page recompute its validity; an item whose parent is not a
            // DigitalInputsPageViewModel skips this.
            DigitalInputsPageViewModel parent = Parent as DigitalInputsPageViewModel;

            if (parent != null)
            {
                parent.UpdateValidity();
            }
        }

        /// <summary>
        /// The result follows the proxy's functionality order, not the filtered list's order; a
        /// label present twice in the filtered list is added twice.
        /// </summary>
        private void UpdateDigitalInputViewModel(List<string> functionalities)
        {
            if (_digitalInputViewModels == null)
            {
                _digitalInputViewModels = new List<DigitalInputViewModel>();
            }
            _digitalInputViewModels.Clear();

            // keep the right order
            foreach (string item in DigitalInput.Functionalities)
            {
                foreach (string functionality in functionalities)
                {
                    if (functionality == item)
                    {
                        _digitalInputViewModels.Add(FindFunctionalityViewModel(item));
                    }
                }
            }
        }
        
        private void ActualizeFunctionalityValidity()
        {
            // Reading Functionalities rebuilds the filtered list; each listed view model
            // re-applies its validity before every cached view model, listed or not, is shown.
            if (Functionalities != null)
            {
                foreach (DigitalInputViewModel functionality in Functionalities)
                {
                    functionality.IsValid = functionality.IsValid;
                }
            }

            if (_digitalInputViewModelItems != null)
            {
                foreach (KeyValuePair<string, DigitalInputViewModel> keyValuePair in _digitalInputViewModelItems)
                {
                    keyValuePair.Value?.Show();
                }
            }
        }

        private DigitalInputViewModel FindFunctionalityViewModel(string functionality)
        {
            DigitalInputViewModel result;

            bool isFunctionalityValid = CheckValidStateForFunctionality(functionality);

            // Check and insert share one lock so two callers cannot add the same label twice;
            // validity is computed before the lock is taken.
            lock (this)
            {
                if (!_digitalInputViewModelItems.ContainsKey(functionality))
                {
                    result = CreateDigitalInputViewModel(functionality, isFunctionalityValid);
                    if (result != null)
                    {
                        result.CheckValidity = CheckValidStateForFunctionality;
                        result.HeaderLabel = BuildHeaderLabelString(functionality);
                        result.InitParent(this, false);
                        _digitalInputViewModelItems.Add(functionality, result);
                        // Validity is set after the view model is parented and cached.
                        result.IsValid = isFunctionalityValid;
                    }
                }
                else
                {
                    result = _digitalInputViewModelItems[functionality];
                    // A cached view model has its validity refreshed on every lookup, since the
                    // sensor state may have changed.
                    result.IsValid = isFunctionalityValid;
                }
            }
          
            return result;
        }

        private DigitalInputPredefinedFunctionality ConvertFunctionalityValueToPredefinedFunctionality(long functionalityValue)
        {
            // The long is narrowed to int without a check before the enum cast, so only its low 32
            // bits count.
            return (DigitalInputPredefinedFunctionality)(int)functionalityValue;
        }

        #endregion Helper Methods
    }
}
