/*
 * Wraps one analog output proxy for the wizard grid and manages the functionality chosen for it.
 * The Functionality property maps the proxy's functionality string to a cached
 * AnalogOutputViewModel and writes a new choice back to the proxy as its label. Functionalities
 * builds the drop-down list: it drops choices already taken by sibling outputs on the parent page,
 * then rebuilds the list in the proxy's own order. A selection change from the view goes through
 * OnFunctionalitySelectionChanged into the Functionality setter, which then asks the parent page
 * to recompute its validity. InitParent must have been called for the sibling filtering and the
 * validity update to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;

using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;

using CommonNetLib.MvvmFramework.Commands;

using System.Windows.Input;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs.Classes
{
    public class AnalogOutputSelectionItem : UiElementViewModel
    {
        /// <summary>
        /// Every getter that dereferences this checks it for null, except Functionalities.
        /// </summary>
        private readonly AnalogOutputProxy _analogOutput;
        private ICommand _functionalitySelectionChanged;

        /// <summary>
        /// One list instance, cleared and refilled on each read of Functionalities, so the view
        /// always binds to the same object.
        /// </summary>
        private List<AnalogOutputViewModel> _analogOutputViewModels;
        /// <summary>
        /// Maps a functionality label to its view model, so repeated lookups return the same
        /// instance and object comparisons between selections work.
        /// </summary>
        private Dictionary<string, AnalogOutputViewModel> _analogOutputViewModelItems;
        /// <summary>
        /// Shared with the page and the other items; only its None value is read here.
        /// </summary>
        private readonly IOMappingDefinition _mappingDefinition;

        public AnalogOutputSelectionItem(AnalogOutputProxy analogOutput, IOMappingDefinition mappingDefinition) : base("AnalogOutputSelectionItem")
        {
            _analogOutput = analogOutput;
            _mappingDefinition = mappingDefinition;
            // Creates both caches at construction, before any property can be read.
            CreateAnalogOutputViewModel();
        }

        public AnalogOutputProxy AnalogOutput
        {
            get { return _analogOutput; }
        }

        public string IdLabel
        {
            get
            {
                string id = string.Empty;
                if (_analogOutput != null)
                {
                    // An item without a proxy shows an empty label.
                    id = _analogOutput.Label;
                }
                return id;
            }
        }

        public AnalogOutputViewModel Functionality
        {
            get
            {
                AnalogOutputViewModel functionality = null;
                if (AnalogOutput != null)
                {
                    // The proxy stores the functionality as a string; the lookup creates and
                    // caches the view model on first use.
                    functionality = FindFunctionalityViewModel(AnalogOutput.Functionality);
                }
                return functionality;
            }
            set
            {
                if (AnalogOutput != null && value != null)
                {
                    // A null or empty label is stored as an empty string. A null value or a
                    // missing proxy makes the assignment a no-op with no notification.
                    AnalogOutput.Functionality = string.IsNullOrEmpty(value.Label) ? string.Empty : value.Label;                    
                    UpdateValidity();
                    OnPropertyChanged("Functionality");
                }
            }
        }

        public long FunctionalityValue
        {
            get
            {
                long functionalityValue = 0;
                if (_analogOutput != null)
                {
                    string textValue = string.Empty;
                    long paramValue = 0;
                    // Returns 0 when there is no selection parameter or GetValue fails; otherwise
                    // the parameter's numeric value, not its text.
                    if (_analogOutput.FunctionalitySelectionParameter != null && _analogOutput.FunctionalitySelectionParameter.GetValue(ref paramValue, ref textValue))
                    {
                        functionalityValue = paramValue;
                    }
                }
                return functionalityValue;
            }
        }

        public List<AnalogOutputViewModel> Functionalities
        {
            get
            {
                // Filtering runs on every read, so the list reflects sibling choices made since
                // the last read.
                var chosenFunctionalities = FilterUsedAnalogOutputs(AnalogOutput.Functionalities);
                UpdateAnalogOutputViewModel(chosenFunctionalities);
                return _analogOutputViewModels;
            }
        }

        public ICommand FunctionalitySelectionChanged
        {
            get
            {
                // Created once; can-execute always returns true.
                return _functionalitySelectionChanged ?? (_functionalitySelectionChanged =
                    new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged,
                    (eventArgs) =>
                    {
                        return true;
                    }));
            }
        }

        /// <summary>
        /// Needed to exclude already used functionalities in the analog output.
        /// </summary>
        private List<string> FilterUsedAnalogOutputs(List<string> functionalities)
        {
            //
            // Create the list of ALL possible items
            //
            List<string> functionalitiesCopy = functionalities;
            // Without a parent page or a mapping definition, nothing is filtered.
            AnalogOutputsPageViewModel analogOutputsPageViewModel = Parent as AnalogOutputsPageViewModel;
            if (analogOutputsPageViewModel != null && _mappingDefinition != null)
            {
                //
                // Find all used functionalities
                //
                foreach (AnalogOutputSelectionItem item in analogOutputsPageViewModel.Outputs)
                {
                    // The value the mapping definition holds for the None type; the page registers
                    // 255 for it.
                    long val = _mappingDefinition.GetTypeValue(IOFunctionalityType.NoneFunctionality);
                    // A sibling only blocks its functionality when its selection value differs
                    // from None. For example, if output B's parameter reads something other than
                    // the None value and its label is X, X is removed from this item's choices;
                    // this item's own choice is never removed.
                    if (item.Equals(this) == false && item.FunctionalityValue != val && functionalitiesCopy != null)
                    {
                        //
                        // Remove from the list of copy of ALL possible items
                        //
                        functionalitiesCopy.Remove(item.Functionality.Label);
                    }
                }
            }          
            return functionalitiesCopy;
        }

        /// <summary>
        /// Update the list of chosen analog outputs
        /// </summary>
        private void UpdateAnalogOutputViewModel(List<string> functionalities)
        {
            // Clearing and refilling the cached list keeps the same instance bound in the view.
            _analogOutputViewModels.Clear();

            //
            // Go through all the supported analog outputs so that the order of the analog output is preserved
            //
            foreach (string functionality in AnalogOutput.Functionalities)
            {
                //
                // Go thought all the functionalities list 
                //
                foreach (string analogOutput in functionalities)
                {
                    // The outer loop over the proxy's list fixes the order, and the inner match
                    // keeps only filtered entries. For example, proxy order [A, B, C] and filtered
                    // [C, A] gives [A, C].
                    if (analogOutput == functionality)
                    {
                        _analogOutputViewModels.Add(FindFunctionalityViewModel(functionality));
                    }
                }
            }          
        }

        private void UpdateValidity()
        {
            // Does nothing until a parent page has been set through InitParent.
            AnalogOutputsPageViewModel analogOutputPage = Parent as AnalogOutputsPageViewModel;
            if (analogOutputPage != null)
            {
                analogOutputPage.UpdateValidity();
            }
        }

        /// <summary>
        /// The analog output viewmodel items are cached for performance. This function creates the cache.
        /// </summary>
        private void CreateAnalogOutputViewModel()
        {
            // Both caches are created together, so a null dictionary also means a null list.
            if (_analogOutputViewModelItems == null)
            {
                _analogOutputViewModels = new List<AnalogOutputViewModel>();
                _analogOutputViewModelItems = new Dictionary<string, AnalogOutputViewModel>(10);
            }
        }

        /// <summary>
        /// Find the corresponding analog outputviewmodel and create it if it does not exists.
        /// The analog output viewmodel items are cached for performance and eliminate the need to create the object on every funtion call
        /// (it is currently called several times)
        /// </summary>
        private AnalogOutputViewModel FindFunctionalityViewModel(string functionality)
        {
            AnalogOutputViewModel analogOutputViewModel;
            // A label seen for the first time gets a new view model with this item as parent,
            // stored for later lookups.
            if (!_analogOutputViewModelItems.TryGetValue(functionality, out analogOutputViewModel))
            {
                analogOutputViewModel = new AnalogOutputViewModel(functionality, true);
                analogOutputViewModel.InitParent(this);
                _analogOutputViewModelItems.Add(functionality, analogOutputViewModel);
            }
            else
            {
                analogOutputViewModel = _analogOutputViewModelItems[functionality];
            }
            // Every lookup sets the label back to valid, whether the view model was just created
            // or came from the cache.
            analogOutputViewModel.IsLabelValid = true;
            return analogOutputViewModel;
        }

        private void OnFunctionalitySelectionChanged(RoutedEventArgs eventArgs)
        {
            Selector selector;
            // A null event argument or a source that is not a Selector is ignored.
            if ((selector = eventArgs?.Source as Selector) != null)
            {
                AnalogOutputViewModel value = selector.SelectedValue as AnalogOutputViewModel;
                AnalogOutputViewModel analogOutput = value;
                // Re-selecting the current functionality changes nothing.
                if (value != null && Functionality != analogOutput)
                {
                    // An invalid current functionality is restored to its model value before it is
                    // replaced.
                    if (!Functionality.IsValid)
                    {
                        Functionality.RestoreModelValue(true);
                    }
                    Functionality = analogOutput;
                }
            }
        }
    }
}
