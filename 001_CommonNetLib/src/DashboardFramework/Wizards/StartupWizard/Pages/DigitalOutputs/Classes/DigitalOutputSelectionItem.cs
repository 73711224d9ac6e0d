/*
 * Holds the wizard-page state for one digital output: it wraps a DigitalOutputProxy and builds one
 * functionality sub-view model for each label of the proxy's functionality selection parameter.
 * CreateViewModels has to run before Initialize, because initialization only reaches sub-view
 * models that already exist. The Functionalities getter drops labels that sibling outputs on the
 * parent DigitalOutputsPageViewModel have already taken, then rebuilds the visible list. The
 * selection commands write the chosen label or polarity back to the proxy and switch
 * ActiveViewModel, which hides the old sub-view and shows the new one. Validity combines the
 * active sub-view's IsValid with a sensor rule: while IsSensorActivated is set, only the none
 * functionality counts as valid.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.SubViews;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.Axis;
using System;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Classes
{
    public class DigitalOutputSelectionItem : CommonNetLib.DashboardFramework.BaseClasses.UiElement.UiElementViewModel
    {
        #region types
        /// <summary>
        /// Coarse category derived from the raw selection value by PredefinedFunctionality. Both
        /// brake values fold into HoldingBrake.
        /// </summary>
        public enum EPredefinedFunctionality
        {
            None,
            HoldingBrake,
        }
        #endregion

        #region properties
        /// <summary>
        /// ParameterDictionary and Axis are handed to the brake view models only at the moment they
        /// are created, so both must be set before CreateViewModels runs.
        /// </summary>
        public ParameterDictionaryProxy ParameterDictionary { get; set; }
        public AxisProxy Axis { get; set; }
        public DigitalOutputProxy DigitalOutput
        {
            get { return _digitalOutput; }
        }

        /// <summary>
        /// The setter raises a change notification but does not revalidate.
        /// CheckValidStateForFunctionality reads the new value on the next validation pass.
        /// </summary>
        public bool IsSensorActivated
        {
            get { return _sensorState; }
            set
            {
                _sensorState = value;
                OnPropertyChanged("IsSensorActivated");
            }
        }

        /// <summary>
        /// Id and IdLabel return an empty string, not null, when there is no proxy.
        /// </summary>
        public string Id
        {
            get
            {
                string id = string.Empty;
                if (DigitalOutput != null)
                {
                    id = DigitalOutput.Id;
                }

                return id;
            }
        }

        public string IdLabel
        {
            get
            {
                string label = string.Empty;
                if (DigitalOutput != null)
                {
                    label = DigitalOutput.Label;
                }

                return label;
            }
        }

        /// <summary>
        /// The getter maps the proxy's current functionality label to its sub-view model. It
        /// returns null before CreateViewModels has run or when the label has no entry.
        /// </summary>
        public DigitalOutputViewModel Functionality
        {
            get
            {
                DigitalOutputViewModel viewModel = null;
                if (DigitalOutput != null)
                {
                    viewModel = FindFunctionalityViewModel(DigitalOutput.Functionality);
                }

                return viewModel;
            }
            set
            {
                // A null value is ignored, and a null label is stored as an empty string. A change
                // is raised only when the stored label actually differs.
                if (DigitalOutput != null && value != null)
                {
                    string label = string.IsNullOrEmpty(value.Label) ? string.Empty : value.Label;
                    if (DigitalOutput.Functionality != label)
                    {
                        DigitalOutput.Functionality = label;
                        OnPropertyChanged("Functionality");
                    }
                }
            }
        }

        /// <summary>
        /// The raw numeric value of the selection parameter. It stays 0 when there is no proxy or
        /// parameter, or when GetValue returns false.
        /// </summary>
        public long FunctionalityValue
        {
            get
            {
                long value = 0;
                if (DigitalOutput != null)
                {
                    string stateText = string.Empty;
                    long tempValue = 0;
                    if (DigitalOutput.FunctionalitySelectionParameter != null &&
                        DigitalOutput.FunctionalitySelectionParameter.GetValue(ref tempValue, ref stateText))
                    {
                        value = tempValue;
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Every read refilters the labels and refills the same list instance, so each binding
        /// refresh reflects what the sibling outputs currently use.
        /// </summary>
        public List<DigitalOutputViewModel> Functionalities
        {
            get
            {
                List<string> functionalities = FilterUsedDigitalOutputs(DigitalOutput.Functionalities);
                UpdateDigitalOutputViewModel(functionalities);

                return _digitalOutputViewModels;
            }
        }

        public string Polarity
        {
            get
            {
                string polarity = string.Empty;
                if (DigitalOutput != null)
                {
                    polarity = DigitalOutput.Polarity;
                }

                return polarity;
            }
            // Null or empty values are ignored, so a selector with no string selection leaves the
            // polarity unchanged.
            set
            {
                string tmp = value;
                if (DigitalOutput != null && !string.IsNullOrEmpty(tmp) && DigitalOutput.Polarity != tmp)
                {
                    DigitalOutput.Polarity = tmp;
                    OnPropertyChanged("Polarity");
                }
            }
        }

        public List<string> Polarities
        {
            get { return DigitalOutput.Polarities; }
        }

        /// <summary>
        /// Example: a raw value of 26 or 24 gives HoldingBrake. Any other value, including the 0
        /// returned when nothing can be read, gives None.
        /// </summary>
        public EPredefinedFunctionality PredefinedFunctionality
        {
            get
            {
                EPredefinedFunctionality predefinedFunctionality;
                long functionalityValue = FunctionalityValue;

                switch (functionalityValue)
                {
                    case HoldingBrakeFunctionalityPredefinedValue:
                    case InternalHoldingBrakeFunctionalityPredefinedValue:
                        predefinedFunctionality = EPredefinedFunctionality.HoldingBrake;
                        break;
                    default:
                        predefinedFunctionality = EPredefinedFunctionality.None;
                        break;
                }

                return predefinedFunctionality;
            }
        }

        /// <summary>
        /// Reference comparison makes assigning the current instance again a no-op. The old view is
        /// hidden before the new one is shown.
        /// </summary>
        public DigitalOutputViewModel ActiveViewModel
        {
            get { return _activeViewModel; }
            set
            {
                if (!ReferenceEquals(value, _activeViewModel))
                {
                    if (_activeViewModel != null)
                    {
                        _activeViewModel.Hide();
                    }
                    if (value != null)
                    {
                        value.Show();
                    }
                    _activeViewModel = value;
                    OnPropertyChanged("ActiveViewModel");
                }
            }
        }

        /// <summary>
        /// Reading this property has a side effect: it makes the returned instance active. If the
        /// current functionality is not a HoldingBrakeFunctionalityViewModel, the standard brake
        /// instance is used. The internal brake instance passes the type test, so it can be
        /// returned too.
        /// </summary>
        public HoldingBrakeFunctionalityViewModel HoldingBrakeFunctionalityViewModel
        {
            get
            {
                HoldingBrakeFunctionalityViewModel viewModel = Functionality as HoldingBrakeFunctionalityViewModel ?? _holdingBrakeFunctionalityViewModel;
                ActiveViewModel = viewModel;

                return viewModel;
            }
        }

        /// <summary>
        /// Like the brake getter, reading this property activates the none sub-view.
        /// </summary>
        public DigitalOutputViewModel NoneFunctionalityViewModel
        {
            get
            {
                ActiveViewModel = _noneFunctionalityViewModel;

                return _noneFunctionalityViewModel;
            }
        }

        /// <summary>
        /// Both commands are created lazily on first read and cached. Their can-execute predicate
        /// always returns true.
        /// </summary>
        public ICommand FunctionalitySelectionChanged
        {
            get { return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged, e => { return true; })); }
        }

        public ICommand PolaritySelectionChanged
        {
            get { return _polaritySelectionChanged ?? (_polaritySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnPolaritySelectionChanged, e => { return true; })); }
        }
        #endregion

        #region methods
        /// <summary>
        /// No sub-view models are created here. CreateViewModels must be called separately.
        /// </summary>
        public DigitalOutputSelectionItem(DigitalOutputProxy digitalOutput, IOMappingDefinition mappingDefinition, bool sensorState)
            : base("DigitalOutputSelectionItem")
        {
            _digitalOutput = digitalOutput;
            _mappingDefinition = mappingDefinition;
            _sensorState = sensorState;
        }

        /// <summary>
        /// The sub-view models are initialized first, and the base initialization runs only if that
        /// step reports success.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool hasInitialized = InitializeDigitalOutputModels(source, mode);
            if (hasInitialized)
            {
                hasInitialized = base.Initialize(source, mode);
            }

            return hasInitialized;
        }

        private bool InitializeDigitalOutputModels(object source, UiElementInitializeMode mode)
        {
            // Only the holding-brake, internal holding-brake and none view models are initialized
            // here. The result is that of the last one present, and it is false when none of them
            // has been created.
            bool hasInitialized = false;

            if (_holdingBrakeFunctionalityViewModel != null)
            {
                hasInitialized = _holdingBrakeFunctionalityViewModel.Initialize(source, mode);
            }

            if (_internalHoldingBrakeFunctionalityViewModel != null)
            {
                hasInitialized = _internalHoldingBrakeFunctionalityViewModel.Initialize(source, mode);
            }

            if (_noneFunctionalityViewModel != null)
            {
                hasInitialized = _noneFunctionalityViewModel.Initialize(source, mode);
            }

            return hasInitialized;
        }

        /// <summary>
        /// Every dictionary entry is released even after one fails, because &amp;= does not
        /// short-circuit. The base release runs only if all of them succeeded. The dictionary is
        /// created only by CreateViewModels, so that call must have happened first.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            bool hasReleased = true;

            foreach (DigitalOutputViewModel viewModel in _digitalOutputViewModelItems.Values)
            {
                hasReleased &= viewModel.Release(source, mode);
            }

            if (hasReleased)
            {
                hasReleased = base.Release(source, mode);
            }

            return hasReleased;
        }

        /// <summary>
        /// After reshowing the active sub-view, the method refreshes validity. That goes through
        /// Functionalities, which also rebuilds the filtered list.
        /// </summary>
        public override bool Show()
        {
            if (ActiveViewModel != null)
            {
                ActiveViewModel.Show();
            }
            ActualizeFunctionalityValidity();

            return base.Show();
        }

        public override bool Hide()
        {
            if (ActiveViewModel != null)
            {
                ActiveViewModel.Hide();
            }

            return base.Hide();
        }

        /// <summary>
        /// Updates the visible ViewModels from the list of available ViewModels of this DigitalOutputItem
        /// </summary>
        private void UpdateDigitalOutputViewModel(List<string> functionalities)
        {
            if (_digitalOutputViewModels == null)
            {
                _digitalOutputViewModels = new List<DigitalOutputViewModel>();
            }

            if (_digitalOutputViewModels != null)
            {
                _digitalOutputViewModels.Clear();

                // The outer loop keeps the proxy's own label order, and the inner loop keeps only
                // labels that survived filtering. Example: labels [None, Brake, GP A] with GP A
                // used elsewhere give a filtered set [None, Brake], so the list becomes [None,
                // Brake].
                foreach (string functionality in DigitalOutput.Functionalities) //do not use filtered functionalities here
                {
                    // ReSharper disable LoopCanBeConvertedToQuery
                    foreach (string filteredFunctionality in functionalities)
                    {
                        if (filteredFunctionality == functionality)
                        {
                            DigitalOutputViewModel currentModel = FindFunctionalityViewModel(functionality);
                            // Labels without a created sub-view model (no matching predefined
                            // case) are silently left out of the list.
                            if (currentModel != null)
                            {
                                currentModel.IsValid = true;
                                _digitalOutputViewModels.Add(currentModel);
                            }
                        }
                    }
                    // ReSharper restore LoopCanBeConvertedToQuery
                }
            }
        }

        /// <summary>
        /// Assigns each listed model's IsValid to itself, sending the current value back through
        /// the property setter.
        /// </summary>
        private void ActualizeFunctionalityValidity()
        {
            foreach (DigitalOutputViewModel viewModel in Functionalities)
            {
                viewModel.IsValid = viewModel.IsValid;
            }
        }

        /// <summary>
        /// This method filters the functionality labels using the mapping definition. The none functionality cannot be removed any time. 
        /// If the mapping definition says that a digital output functionality should be unique in the IO mapping, then the method:
        /// FilterUsedDigitalOutputs removes the functionalities labels from the list if another digital output has already set that functionality.
        /// </summary>
        private List<string> FilterUsedDigitalOutputs(List<string> functionalities)
        {
            // The argument is not copied, so the Remove calls below change the list that was
            // passed in.
            List<string> functionalityLabels = functionalities;
            // Without a DigitalOutputsPageViewModel parent or a mapping definition, the labels are
            // returned unfiltered.
            DigitalOutputsPageViewModel viewModel = Parent as DigitalOutputsPageViewModel;
            if (viewModel != null)
            {
                if (_mappingDefinition != null)
                {
                    foreach (DigitalOutputSelectionItem item in viewModel.Outputs)
                    {
                        long noneFunctionality = _mappingDefinition.GetTypeValue(IOFunctionalityType.NoneFunctionality);
                        // This item and siblings whose raw value equals the none value are
                        // skipped. Every other sibling removes its current label. Example: a
                        // sibling set to a brake label removes that label from this item's
                        // choices.
                        if (!item.Equals(this) && item.FunctionalityValue != noneFunctionality)
                        {
                            if (functionalityLabels != null && item.Functionality != null) functionalityLabels.Remove(item.Functionality.Label);
                        }
                    }
                }
            }

            return functionalityLabels;
        }

        /// <summary>
        /// Labels and values come from two GetEnumRange overloads and are paired by index. For each
        /// label, the first view model created is kept in the dictionary.
        /// </summary>
        public void CreateViewModels()
        {
            if (_digitalOutputViewModelItems == null)
            {
                _digitalOutputViewModelItems = new Dictionary<string, DigitalOutputViewModel>();
            }

            List<string> labels = new List<string>();
            List<long> values = new List<long>();
            if (_digitalOutput != null)
            {
                IParameterModel parameter = _digitalOutput.FunctionalitySelectionParameter;
                if (parameter != null)
                {
                    parameter.GetEnumRange(ref labels);
                    parameter.GetEnumRange(ref values);
                    // If the two ranges differ in length, nothing is created and the dictionary
                    // stays empty.
                    if (labels.Count == values.Count)
                    {
                        for (int i = 0; i < labels.Count; ++i)
                        {
                            string label = labels[i];
                            long value = values[i];
                            DigitalOutputViewModel viewModel = null;
                            // A value that matches none of the listed cases leaves viewModel null,
                            // so that label gets no entry.
                            switch (ConvertFunctionalityValueToPredefinedFunctionality(value))
                            {
                                case DigitalOutputPredefinedFunctionality.SetBrakeGpio: viewModel = CreateSetBrakeGpioFunctionalityViewModel(label); break;
                                case DigitalOutputPredefinedFunctionality.GeneralPurposeA: viewModel = CreateGeneralPurposeAFunctionalityViewModel(label); break;
                                case DigitalOutputPredefinedFunctionality.GeneralPurposeB: viewModel = CreateGeneralPurposeBFunctionalityViewModel(label); break;
                                case DigitalOutputPredefinedFunctionality.GeneralPurposeC: viewModel = CreateGeneralPurposeCFunctionalityViewModel(label); break;
                                case DigitalOutputPredefinedFunctionality.HoldingBrake: viewModel = CreateHoldingBrakeFunctionalityViewModel(label); break;
                                // The internal brake variant gets its own
                                // HoldingBrakeFunctionalityViewModel instance, so each brake
                                // label maps to a view model carrying that label.
                                case DigitalOutputPredefinedFunctionality.InternalHoldingBrake: viewModel = CreateInternalHoldingBrakeFunctionalityViewModel(label); break;
                                case DigitalOutputPredefinedFunctionality.ReadyFault: viewModel = CreateReadyFaultFunctionalityViewModel(label); break;
                                case DigitalOutputPredefinedFunctionality.None: viewModel = CreateNoneFunctionalityViewModel(label); break;
                            }

                            if (!_digitalOutputViewModelItems.ContainsKey(label) && viewModel != null)
                            {
                                _digitalOutputViewModelItems.Add(label, viewModel);
                            }
                        }
                    }
                }
            }
        }

        private DigitalOutputViewModel CreateSetBrakeGpioFunctionalityViewModel(string label)
        {
            return CreateDigitalOutputFunctionalityViewModel(label);
        }

        private DigitalOutputViewModel CreateGeneralPurposeAFunctionalityViewModel(string label)
        {
            return CreateDigitalOutputFunctionalityViewModel(label);
        }

        private DigitalOutputViewModel CreateGeneralPurposeBFunctionalityViewModel(string label)
        {
            return CreateDigitalOutputFunctionalityViewModel(label);
        }

        private DigitalOutputViewModel CreateGeneralPurposeCFunctionalityViewModel(string label)
        {
            return CreateDigitalOutputFunctionalityViewModel(label);
        }


        /// <summary>
        /// The brake instance is created once. Later calls return it regardless of the label
        /// passed. Dictionary, axis, parent and validity callback are copied in at creation.
        /// </summary>
        private DigitalOutputViewModel CreateHoldingBrakeFunctionalityViewModel(string label)
        {
            if (_holdingBrakeFunctionalityViewModel == null)
            {
                HoldingBrakeFunctionalityViewModel viewModel = CreateHoldingBrakeFunctionalityViewModel();
                if (viewModel != null)
                {
                    viewModel.Label = label;
                    viewModel.ParameterDictionary = ParameterDictionary;
                    viewModel.Axis = Axis;
                    viewModel.InitParent(this, false);
                    viewModel.CheckValidity = CheckValidStateForFunctionality;
                    _holdingBrakeFunctionalityViewModel = viewModel;
                }
            }

            return _holdingBrakeFunctionalityViewModel;
        }

        /// <summary>
        /// Overridable factory so a subclass can supply a derived brake view model. Returning null
        /// leaves the brake label without an entry.
        /// </summary>
        protected virtual HoldingBrakeFunctionalityViewModel CreateHoldingBrakeFunctionalityViewModel()
        {
            return new HoldingBrakeFunctionalityViewModel();
        }

        /// <summary>
        /// Built like the standard brake instance but cached separately, so each brake label keeps
        /// its own object and its own initialization.
        /// </summary>
        private DigitalOutputViewModel CreateInternalHoldingBrakeFunctionalityViewModel(string label)
        {
            if (_internalHoldingBrakeFunctionalityViewModel == null)
            {
                HoldingBrakeFunctionalityViewModel viewModel = CreateHoldingBrakeFunctionalityViewModel();
                if (viewModel != null)
                {
                    viewModel.Label = label;
                    viewModel.ParameterDictionary = ParameterDictionary;
                    viewModel.Axis = Axis;
                    viewModel.InitParent(this, false);
                    viewModel.CheckValidity = CheckValidStateForFunctionality;
                    _internalHoldingBrakeFunctionalityViewModel = viewModel;
                }
            }

            return _internalHoldingBrakeFunctionalityViewModel;
        }

        private DigitalOutputViewModel CreateReadyFaultFunctionalityViewModel(string label)
        {
            return CreateDigitalOutputFunctionalityViewModel(label);
        }

        /// <summary>
        /// Remembers the instance for NoneFunctionalityViewModel and for
        /// InitializeDigitalOutputModels.
        /// </summary>
        private DigitalOutputViewModel CreateNoneFunctionalityViewModel(string label)
        {
            DigitalOutputViewModel viewModel = CreateDigitalOutputFunctionalityViewModel(label);
            _noneFunctionalityViewModel = viewModel;

            return viewModel;
        }

        /// <summary>
        /// Shared setup: each created model gets this item as parent and validates its label
        /// through this item's sensor rule.
        /// </summary>
        private DigitalOutputViewModel CreateDigitalOutputFunctionalityViewModel(string label)
        {
            DigitalOutputViewModel viewModel = CreateDigitalOutputViewModel(label);
            if (viewModel != null)
            {
                viewModel.InitParent(this, false);
                viewModel.CheckValidity = CheckValidStateForFunctionality;
            }

            return viewModel;
        }

        /// <summary>
        /// Overridable factory for the generic functionality view model.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(string label)
        {
            return new DigitalOutputViewModel(label);
        }

        /// <summary>
        /// The long is narrowed to int before the enum cast.
        /// </summary>
        private DigitalOutputPredefinedFunctionality ConvertFunctionalityValueToPredefinedFunctionality(long functionalityValue)
        {
            return (DigitalOutputPredefinedFunctionality)(int)functionalityValue;
        }

        /// <summary>
        /// Looks the model up by label. Returns null when the dictionary has not been created or
        /// has no such label.
        /// </summary>
        private DigitalOutputViewModel FindFunctionalityViewModel(string functionality)
        {
            DigitalOutputViewModel viewModel = null;
            if (_digitalOutputViewModelItems != null)
            {
                _digitalOutputViewModelItems.TryGetValue(functionality, out viewModel);
            }

            return viewModel;
        }

        /// <summary>
        /// The value is invalid only when a mapping definition exists, the sensor is activated, and
        /// the label differs from the none type's unique id. Example: with the sensor on, a brake
        /// label gives false.
        /// </summary>
        public bool CheckValidStateForFunctionality(string functionality)
        {
            bool isValid = true;

            if (_mappingDefinition != null)
            {
                string noneFunctionality = _mappingDefinition.GetTypeUniqueId(IOFunctionalityType.NoneFunctionality);
                if (IsSensorActivated && functionality != noneFunctionality)
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns false when there is no proxy, which makes the whole item invalid.
        /// </summary>
        private bool CheckValidState()
        {
            bool isValid = false;
            if (DigitalOutput != null)
            {
                isValid = CheckValidStateForFunctionality(DigitalOutput.Functionality);
            }

            return isValid;
        }

        /// <summary>
        /// With no active sub-view, only the sensor rule decides. The result is also stored through
        /// SetInternalIsValid.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            bool newIsValid = true;
            if (ActiveViewModel != null)
            {
                newIsValid = ActiveViewModel.IsValid;
            }
            newIsValid &= CheckValidState();
            SetInternalIsValid(newIsValid);

            return newIsValid;
        }

        /// <summary>
        /// The order matters here. An invalid active sub-view restores its model value before the
        /// switch, the proxy label is written next, and only then does the new model become active
        /// and get revalidated. ActiveViewModel is dereferenced without a null check, so one must
        /// already be active.
        /// </summary>
        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            DigitalOutputViewModel viewModel = (e?.Source as Selector)?.SelectedValue as DigitalOutputViewModel;
            DigitalOutputViewModel newFunctionality = viewModel;
            if (newFunctionality != null && !ReferenceEquals(Functionality, newFunctionality))
            {
                if (!ActiveViewModel.IsValid)
                {
                    ActiveViewModel.RestoreModelValue(true);
                }
                Functionality = newFunctionality;
                ActiveViewModel = Functionality;
                // Self-assignments that push the current validity of the new model, and then of
                // this item, back through their setters.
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
                    // A non-string selection becomes null here, which the Polarity setter ignores.
                    Polarity = selector.SelectedValue as string;
                }
            }
        }
        #endregion

        #region data members
        private readonly DigitalOutputProxy _digitalOutput;
        private readonly IOMappingDefinition _mappingDefinition;
        private bool _sensorState;
        private ICommand _functionalitySelectionChanged;
        private ICommand _polaritySelectionChanged;
        /// <summary>
        /// The visible, filtered list; one instance is reused and refilled.
        /// </summary>
        private List<DigitalOutputViewModel> _digitalOutputViewModels;
        /// <summary>
        /// All created sub-view models keyed by label. Lookup and Release use this dictionary.
        /// </summary>
        private Dictionary<string, DigitalOutputViewModel> _digitalOutputViewModelItems;
        private DigitalOutputViewModel _activeViewModel;
        private HoldingBrakeFunctionalityViewModel _holdingBrakeFunctionalityViewModel;
        private HoldingBrakeFunctionalityViewModel _internalHoldingBrakeFunctionalityViewModel;
        private DigitalOutputViewModel _noneFunctionalityViewModel;

        /// <summary>
        /// Raw selection values that PredefinedFunctionality maps to HoldingBrake.
        /// </summary>
        private const int HoldingBrakeFunctionalityPredefinedValue = 24;
        private const int InternalHoldingBrakeFunctionalityPredefinedValue = 26;
        #endregion
    }
}
