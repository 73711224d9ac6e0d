/*
 * Presents the functionality choice of one analog input in the startup wizard. It reads the
 * current choice from the input proxy and its selection parameter, and caches one view model per
 * functionality name, creating each on demand. Two names, "Set value current" and "Set value
 * velocity", get dedicated view models whose operation-mode activator changes are forwarded
 * through OperationModeActivatorCheckedChanged. The list offered to the user drops functionalities
 * that sibling items already use. A selector change writes the new label to the proxy, runs the
 * owner's validity callback and makes the matching view model the only one shown, and the item's
 * validity follows whichever view model is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.SubViews;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.Classes
{
    public class AnalogInputSelectionItem : UiElementViewModel
    {
        private readonly AnalogInputProxy _analogInput;
        private readonly AxisProxy _axisProxy;
        private readonly ParameterDictionaryProxy _parameterDictionaryProxy;
        private readonly IOMappingDefinition _mappingDefinition;
        /// <summary>
        /// List shared with sibling items, which may include this item; it is used to hide
        /// functionalities that the other items have already taken.
        /// </summary>
        private readonly List<AnalogInputSelectionItem> _inputSelectionItems;

        /// <summary>
        /// Callback from the owner, run after each functionality change so the owner can recheck
        /// validity; it may be null.
        /// </summary>
        private readonly Action _updateValidity;

        public AnalogInputSelectionItem(AnalogInputProxy analogInput, AxisProxy axisProxy, ParameterDictionaryProxy parameterDictionaryProxy, IOMappingDefinition mappingDefinition,  List<AnalogInputSelectionItem> inputSelectionItems, Action updateValidity) : base("AnalogInputSelectionItem")
        {
            _analogInput = analogInput;
            _axisProxy = axisProxy;
            _parameterDictionaryProxy = parameterDictionaryProxy;
            _mappingDefinition = mappingDefinition;
            _inputSelectionItems = inputSelectionItems;
            _updateValidity = updateValidity;
        }
        
        public AnalogInputProxy AnalogInput
        {
            get { return _analogInput; }
        }

        /// <summary>
        /// Empty string when there is no input proxy.
        /// </summary>
        public string IdLabel
        {
            get
            {
                var result = string.Empty;
                if (_analogInput != null)
                {
                    result = _analogInput.Label;
                }

                return result;
            }
        }

        /// <summary>
        /// The getter resolves the name stored on the proxy through the cache, so the same name
        /// always yields the same instance; it is null without an input. The setter ignores a null
        /// value or a missing input, and stores a null or empty label as an empty string.
        /// </summary>
        public AnalogInputViewModel Functionality
        {
            get
            {
                AnalogInputViewModel result = null;
                if (AnalogInput != null)
                {
                    result = FindFunctionalityViewModel(AnalogInput.Functionality);
                }

                return result;
            }
            set
            {
                if (AnalogInput != null && value != null)
                {
                    AnalogInput.Functionality = string.IsNullOrEmpty(value.Label) ? string.Empty : value.Label;
                    UpdateValidity();
                    OnPropertyChanged("Functionality");
                }
            }
        }

        /// <summary>
        /// Raw selection value read from the input's selection parameter; it is 0 when there is no
        /// input, no parameter, or GetValue reports failure.
        /// </summary>
        public long FunctionalityValue
        {
            get
            {
                var result = 0L;
                if (_analogInput != null)
                {
                    var strValue = string.Empty;
                    var longValue = 0L;
                    if (_analogInput.FunctionalitySelectionParameter != null &&
                        _analogInput.FunctionalitySelectionParameter.GetValue(ref longValue, ref strValue))
                    {
                        result = longValue;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Rebuilt on every read: names used by sibling items are filtered out, then the shared
        /// view-model list is refilled with the view models for the remaining names, in the input's
        /// own order.
        /// </summary>
        public List<AnalogInputViewModel> Functionalities
        {
            get
            {
                var filteredFunctionalities = FilterUsedAnalogInputs(AnalogInput.Functionalities);
                UpdateAnalogInputViewModel(filteredFunctionalities);
                return _analogInputViewModels;
            }
        }

        public enum EPredefinedFunctionality
        {
            None = 0,
            SetCurrentValue = 1,
            SetVelocityValue = 2
        }

        /// <summary>
        /// Maps the raw selection value: 8 gives SetCurrentValue, 9 gives SetVelocityValue, and any
        /// other value, including the 0 returned on a failed read, gives None.
        /// </summary>
        public EPredefinedFunctionality PredefinedFunctionality
        {
            get
            {
                EPredefinedFunctionality result;
                switch (FunctionalityValue)
                {
                    case SetCurrentValueFunctionalityPredefinedValue:
                        result = EPredefinedFunctionality.SetCurrentValue;
                        break;
                    case SetVelocityValueFunctionalityPredefinedValue:
                        result = EPredefinedFunctionality.SetVelocityValue;
                        break;
                    default:
                        result = EPredefinedFunctionality.None;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Set current value
        /// </summary>
        private const string SetValueCurrent = "Set value current";

        /// <summary>
        /// Set current value
        /// </summary>
        private const int SetCurrentValueFunctionalityPredefinedValue = 8;

        /// <summary>
        /// Set velocity value
        /// </summary>
        private const string SetValueVelocity = "Set value velocity";

        /// <summary>
        /// Set velocity value
        /// </summary>
        private const int SetVelocityValueFunctionalityPredefinedValue = 9;

        private SetCurrentValueFunctionalityViewModel _setCurrentValueViewModel;
        /// <summary>
        /// Created once from the cache on first read. Each read also makes it the active view
        /// model, hiding the previously active one, so merely reading the property switches the
        /// view that is shown.
        /// </summary>
        public SetCurrentValueFunctionalityViewModel SetCurrentValueFunctionalityViewModel
        {
            get
            {
                if (_setCurrentValueViewModel == null)
                {
                    _setCurrentValueViewModel = (SetCurrentValueFunctionalityViewModel)FindFunctionalityViewModel(SetValueCurrent);
                }

                ActiveViewModel = _setCurrentValueViewModel;
                return _setCurrentValueViewModel;
            }
        }

        private SetVelocityValueFunctionalityViewModel _setVelocityValueViewModel;
        /// <summary>
        /// Same pattern as the current-value property: it is resolved once, and every read makes it
        /// the active, visible view model.
        /// </summary>
        public SetVelocityValueFunctionalityViewModel SetVelocityValueFunctionalityViewModel
        {
            get
            {
                if (_setVelocityValueViewModel == null)
                {
                    _setVelocityValueViewModel = (SetVelocityValueFunctionalityViewModel)FindFunctionalityViewModel(SetValueVelocity);
                }

                ActiveViewModel = _setVelocityValueViewModel;
                return _setVelocityValueViewModel;
            }
        }

        /// <summary>
        /// Cache keyed by functionality name, created on the first lookup or during Minimized
        /// initialization. The list is the instance that Functionalities clears and refills on
        /// every read.
        /// </summary>
        private Dictionary<string, AnalogInputViewModel> _analogInputViewModelItems;
        private List<AnalogInputViewModel> _analogInputViewModels;

        private AnalogInputViewModel _activeViewModel;
        /// <summary>
        /// The setter acts only when the reference changes: it hides the old view model, shows the
        /// new one, stores it and raises the change notification. Setting null hides the current
        /// view model and leaves none shown.
        /// </summary>
        public AnalogInputViewModel ActiveViewModel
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
        /// Raised with this item's input whenever an operation-mode activator inside one of the two
        /// dedicated view models changes.
        /// </summary>
        public Action<AnalogInputProxy, Cia402OperationMode, bool> OperationModeActivatorCheckedChanged { get; set; }

        private ICommand _functionalitySelectionChanged;
        public ICommand FunctionalitySelectionChanged
        {
            get
            {
                // Created once, on first access; the command can always execute.
                return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged,
                           (e) => { return true; }));
            }
        }


        /// <summary>
        /// Minimized initialization prepares the cache and creates both dedicated view models in
        /// advance, so their activator callbacks are wired before any selection is made.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                CreateAnalogInputViewModel();
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// The collections are created only once; the two lookups afterwards reuse any cached
        /// entries.
        /// </summary>
        private void CreateAnalogInputViewModel()
        {
            if (_analogInputViewModelItems == null)
            {
                _analogInputViewModels = new List<AnalogInputViewModel>();
                _analogInputViewModelItems = new Dictionary<string, AnalogInputViewModel>(10);
                
            }

            
            FindFunctionalityViewModel(SetValueCurrent);
            FindFunctionalityViewModel(SetValueVelocity);
        }


        /// <summary>
        /// Overridable factories that let derived classes supply their own subtypes; a result must
        /// still be of the named type, because FindFunctionalityViewModel casts it to that type.
        /// </summary>
        protected virtual SetCurrentValueFunctionalityViewModel CreateSetCurrentValueFunctionalityViewModel(AxisProxy axisProxy, ParameterDictionaryProxy parameterDictionaryProxy, string functionality)
        { 
            return new SetCurrentValueFunctionalityViewModel(_axisProxy, _parameterDictionaryProxy, functionality);      
        }

        protected virtual SetVelocityValueFunctionalityViewModel CreateSetVelocityValueFunctionalityViewModel(AxisProxy axisProxy, ParameterDictionaryProxy parameterDictionaryProxy, string functionality)
        {
            return new SetVelocityValueFunctionalityViewModel(_axisProxy, _parameterDictionaryProxy, functionality);
        }

        protected virtual AnalogInputViewModel CreateAnalogInputViewModel(string functionality)
        {
            return new AnalogInputViewModel(functionality);
        }

        /// <summary>
        /// Removes from the given list the label of each sibling item whose raw value differs from
        /// the mapping's "no functionality" value. For example, if another item holds value 9, "Set
        /// value velocity" is removed from this item's list. The list passed in is changed in place
        /// and returned.
        /// </summary>
        private List<string> FilterUsedAnalogInputs(List<string> functionalities)
        {
            var result = functionalities;
            if (_inputSelectionItems != null && _mappingDefinition != null)
            {
                foreach (var inputSelectionItem in _inputSelectionItems)
                {
                    var nofunctionality = _mappingDefinition.GetTypeValue(IOFunctionalityType.NoneFunctionality);
                    if (!inputSelectionItem.Equals(this) && inputSelectionItem.FunctionalityValue != nofunctionality)
                    {
                        result?.Remove(inputSelectionItem.Functionality.Label);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a view model for each of the input's names that also appears in the filtered list;
        /// a name that appears twice in the filtered list is added twice.
        /// </summary>
        private void UpdateAnalogInputViewModel(List<string> functionalities)
        {
            _analogInputViewModels.Clear();
            foreach (var kvpAnalogInput in AnalogInput.Functionalities)
            {
                foreach (var kvpFunctionality in functionalities)
                {
                    if (kvpFunctionality == kvpAnalogInput)
                    {
                        _analogInputViewModels.Add(FindFunctionalityViewModel(kvpAnalogInput));                       
                    }
                }
            }         
        }

        private void UpdateValidity()
        {
            _updateValidity?.Invoke();
        }

        /// <summary>
        /// Resets only the view model that matches the stored selection: 8 resets the current-value
        /// model and 9 the velocity model. Reading either property here also makes that view model
        /// active.
        /// </summary>
        public void ResetInvalidValues()
        {
            if (FunctionalityValue == SetCurrentValueFunctionalityPredefinedValue)
            {
                SetCurrentValueFunctionalityViewModel.ResetInvalidValues();
            }

            if (FunctionalityValue == SetVelocityValueFunctionalityPredefinedValue)
            {
                SetVelocityValueFunctionalityViewModel.ResetInvalidValues();
            }
        }

        /// <summary>
        /// Returns the cached view model for the name, creating the collections first if needed. An
        /// unknown name gets a plain view model, while the two dedicated names get their own types
        /// with the activator callback wired to this item.
        /// </summary>
        private AnalogInputViewModel FindFunctionalityViewModel(string functionality)
        {
            if (_analogInputViewModelItems == null)
            {
                CreateAnalogInputViewModel();
            }

            AnalogInputViewModel result;
            if (_analogInputViewModelItems.TryGetValue(functionality, out result) == false)
            {
                switch (functionality)
                {
                    case SetValueCurrent:
                        result = CreateSetCurrentValueFunctionalityViewModel(_axisProxy, _parameterDictionaryProxy, functionality);
                        ((SetCurrentValueFunctionalityViewModel)result).OperationModeActivatorCheckedChanged = OnOperationModeActivatorCheckedChanged;
                        break;
                    case SetValueVelocity:
                        result = CreateSetVelocityValueFunctionalityViewModel(_axisProxy, _parameterDictionaryProxy, functionality);
                        ((SetVelocityValueFunctionalityViewModel)result).OperationModeActivatorCheckedChanged = OnOperationModeActivatorCheckedChanged;
                        break;
                    default:
                        result = CreateAnalogInputViewModel(functionality);
                        break;
                }

                // The parent and the cache entry are set before the header is built. Building the
                // header reads Functionality, which goes through this same lookup, and with the
                // entry already stored that nested lookup finds it instead of creating and adding
                // the same name a second time.
                result.InitParent(this);
                _analogInputViewModelItems.Add(functionality, result);
                result.HeaderLabel = BuildHeaderLabelString(functionality);
            }
            else
            {
                result = _analogInputViewModelItems[functionality];
            }

            return result;
        }

        /// <summary>
        /// True when no view model is active; otherwise the item's validity is that of the active
        /// view model.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            var result = true;
            if (ActiveViewModel != null)
            {
                result = ActiveViewModel.IsValid;
            }

            return result;
        }

        /// <summary>
        /// Joins the input label and the name with " - ", for example "Input 1" and "Set value
        /// current" give "Input 1 - Set value current". The separator is left out when either part
        /// is empty, and the result is empty when there is no input or the current functionality
        /// does not resolve.
        /// </summary>
        private string BuildHeaderLabelString(string functionality)
        {
            var headerLabelString = new StringBuilder();
            if (AnalogInput != null && Functionality != null)
            {
                if (AnalogInput.Label != null)
                {
                    headerLabelString.Append(AnalogInput.Label);
                }
                if (!string.IsNullOrEmpty(headerLabelString.ToString()) && !string.IsNullOrEmpty(functionality))
                {
                    headerLabelString.Append(" - ");
                }
                headerLabelString.Append(functionality);
            }
            return headerLabelString.ToString();
        }

        /// <summary>
        /// Asks the newly chosen dedicated view model to apply its activator selection; plain view
        /// models are ignored.
        /// </summary>
        private void SetOperationModeActivatorSelection(AnalogInputViewModel vm)
        {
            if (vm is SetCurrentValueFunctionalityViewModel vmSetCurrentValueFunctionalityViewModel)
            {
                vmSetCurrentValueFunctionalityViewModel.SetOperationModeActivatorSelection();
            }

            if (vm is SetVelocityValueFunctionalityViewModel vmSetVelocityValueFunctionalityViewModel)
            {
                vmSetVelocityValueFunctionalityViewModel.SetOperationModeActivatorSelection();
            }
        }

        /// <summary>
        /// Pushes the operation mode and its selected state to every cached current-value and
        /// velocity view model of this item.
        /// </summary>
        public void SetOperationModeActivatorSelection(AnalogInputProxy analogInput, Cia402OperationMode operationMode, bool isSelected)
        {
            foreach (var functionalityViewModel in _analogInputViewModelItems.Values)
            {
                if (functionalityViewModel is SetCurrentValueFunctionalityViewModel vmCurrent)
                {
                    vmCurrent.SetOperationModeActivatorSelection(operationMode, isSelected);
                }

                if (functionalityViewModel is SetVelocityValueFunctionalityViewModel velocity)
                {
                    velocity.SetOperationModeActivatorSelection(operationMode, isSelected);
                }
            }
        }

        /// <summary>
        /// Adds this item's input to the callback from a dedicated view model and passes it on to
        /// the owner's handler, if one is set.
        /// </summary>
        private void OnOperationModeActivatorCheckedChanged(Cia402OperationMode operationMode, bool isSelected)
        {
            OperationModeActivatorCheckedChanged?.Invoke(AnalogInput, operationMode, isSelected);
        }

        /// <summary>
        /// Acts only when the selector's new value is a view model that differs from the current
        /// functionality. If the old choice is invalid, its model value is restored before the
        /// switch. The new choice is then stored, its activators are synced, it is shown, and both
        /// it and this item are marked valid.
        /// </summary>
        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            if (e?.Source is Selector selector)
            {
                var newSelectedModulation = selector.SelectedValue as AnalogInputViewModel;
                var vm = newSelectedModulation;
                if (newSelectedModulation != null && !ReferenceEquals(Functionality, vm))
                {
                    if(!Functionality.IsValid)
                    {
                        Functionality.RestoreModelValue(true);
                    }

                    Functionality = vm;

                    SetOperationModeActivatorSelection(vm);

                    ActiveViewModel = Functionality;

                    Functionality.IsValid = true;
                    IsValid = true;
                }
            }
        }
    }
}
