/*
 * Builds and holds the analog-output page of the startup wizard. Initialize, in Minimized mode,
 * rebuilds the shared IOMappingDefinition, then turns each analog output proxy from InputsOutputs
 * into an AnalogOutputSelectionItem and selects the first one. Every item gets this page as its
 * parent and the same mapping definition instance. Items use the parent to read the Outputs list
 * when they filter choices, and to call UpdateValidity when their functionality changes. Two
 * commands bound from the view keep SelectedOutput in step with the grid and let a single click
 * open an editable cell.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;

using CommonNetLib.MvvmFramework.Commands;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs
{
    public class AnalogOutputsPageViewModel : StartupWizardPageViewModel
    {

        /// <summary>
        /// Only the setter and the two selection handlers change this; the default is the first
        /// entry of _outputs.
        /// </summary>
        private AnalogOutputSelectionItem _selectedOutput;
        /// <summary>
        /// Replaced as a whole by InitializeOutputs, never edited in place, so the Outputs change
        /// notification always fires for a rebuild.
        /// </summary>
        private List<AnalogOutputSelectionItem> _outputs;

        private ICommand _outputSelectionChanged;
        private ICommand _mouseLeftButtonDownCommand;

        /// <summary>
        /// Created on first use through MappingDefinition, and the same instance is passed to every
        /// selection item, so clearing it here also changes what those items see.
        /// </summary>
        private IOMappingDefinition _mappingDefinition;

        /// <summary>
        /// InitializeOutputs runs here too, but it only fills Outputs when InputsOutputs is already
        /// non-null; otherwise the list stays null until Initialize runs.
        /// </summary>
        public AnalogOutputsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
            InitializeOutputs();
        }


        public List<AnalogOutputSelectionItem> Outputs
        {
            get
            {
                return _outputs;
            }
            set
            {
                // Compares by reference, so assigning the list already held raises no
                // notification.
                if (value != _outputs)
                {
                    _outputs = value;
                    OnPropertyChanged("Outputs");
                }
            }
        }
        public AnalogOutputSelectionItem SelectedOutput
        {
            get
            {
                return _selectedOutput;
            }
            set
            {
                // Raises the notification even when the same item is assigned again.
                _selectedOutput = value;
                OnPropertyChanged("SelectedOutput");
            }
        }

        protected IOMappingDefinition MappingDefinition
        {
            get { return _mappingDefinition ?? (_mappingDefinition = new IOMappingDefinition()); }
        }

        public ICommand OutputSelectionChanged
        {
            get
            {
                // Built once and cached; can-execute always returns true, so the command is never
                // disabled.
                return _outputSelectionChanged ?? (_outputSelectionChanged =
                    new DelegateCommand<RoutedEventArgs>(OnOutputSelectionChanged,
                    (e) =>
                    {
                        return true;
                    }));
            }
        }

        public ICommand MouseLeftButtonDownCommand
        {
            get
            {
                return _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand =
                    new DelegateCommand<MouseButtonEventArgs>(OnMouseLeftButtonDown,
                    (e) =>
                    {
                        return true;
                    }));
            }
        }

        /// <summary>
        /// Returns false without calling the base Initialize for any mode other than Minimized. It
        /// also returns false when no output could be selected, for example when InputsOutputs is
        /// null or yields no items.
        /// </summary>
        public override bool Initialize(object source, DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode mode)
        {
            bool initialized = false;
            if (mode == DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Minimized)
            {
                // Must run before InitializeOutputs, because the new items capture
                // MappingDefinition and compare against its None entry.
                InitInputOutputDefinition();
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupAnalogOutputs);
                initialized = InitializeOutputs();
            }
            // The base class is only initialized after the outputs were built and a default
            // selection exists.
            if (initialized)
            {
                initialized = base.Initialize(source, mode);
            }
            return initialized;
        }

        protected virtual void InitInputOutputDefinition()
        {
            // Clearing first keeps repeated Initialize calls from stacking duplicate None entries;
            // derived pages override this to register further functionalities.
            MappingDefinition.Clear();
            MappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.NoneFunctionality, "None", 255)); 
        }

        private void InitAutomationId()
        {
            AutomationId = "AnalogOutputs";
        }

        private void InitLabelDescription()
        {
            this.Label = (string)Common.ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.LabelAnalogOutputsKey];
            this.Description = (string)Common.ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.DescriptionAnalogOutputsPage]; 
        }

        private bool InitializeOutputs()
        {
            bool initialized = false;
            if (InputsOutputs != null)
            {
                //
                // Go through the found analog outputs and get (create) the analog outputs visual model
                //
                List<AnalogOutputSelectionItem> outputs = new List<AnalogOutputSelectionItem>();
                foreach (var analogOutput in InputsOutputs.AnalogOutputItems)
                {
                    // A derived CreateAnalogOutputSelectionItem may return null to leave a proxy
                    // off the page.
                    AnalogOutputSelectionItem item = CreateAnalogOutputSelectionItem(analogOutput, MappingDefinition);
                    if (item != null)
                    {
                        // The parent link is what lets the item find its siblings through Outputs
                        // and report validity changes.
                        item.InitParent(this);
                        outputs.Add(item);
                    }
                }
                // Outputs must be assigned before the default selection, because
                // SelectDefaultOutput reads _outputs.
                Outputs = outputs;
                //
                // set the default selection
                //
                initialized = SelectDefaultOutput();
            }
            return initialized;
        }

        protected virtual AnalogOutputSelectionItem CreateAnalogOutputSelectionItem(ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.AnalogOutputProxy analogOutput, IOMappingDefinition mappingDefinition)
        {
            return new AnalogOutputSelectionItem(analogOutput, mappingDefinition);
        }

        private bool SelectDefaultOutput()
        {
            bool initialized = false;
            // An empty list leaves SelectedOutput unchanged and makes initialization report false.
            if (_outputs.Count > 0)
            {
                SelectedOutput = _outputs[0];
                initialized = true;
            }
            return initialized;
        }

        /// <summary>
        /// Always true here, so UpdateValidity currently sets IsValid to true.
        /// </summary>
        private bool CheckValidity()
        {
            //
            // By default there is always a valif selection. This class however can be inherited to further restrict the page validity.
            //
            return true;
        }

        public void UpdateValidity()
        {
            IsValid = CheckValidity();
        }

        #region Event handlers

        private void OnOutputSelectionChanged(RoutedEventArgs e)
        {
            if (e != null)
            {
                var selector = e.Source as Selector;
                if (selector != null)
                {
                    // A null or foreign SelectedItem, such as when the grid's selection is
                    // cleared, keeps the previous SelectedOutput.
                    var value = selector.SelectedItem as AnalogOutputSelectionItem;
                    if (value != null)
                    {
                        SelectedOutput = value;
                    }
                }
            }
        }

        private void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                //
                // This is used to always allow the selection of a group without clicking on the data row combobox twice.
                //
                var cell = Common.GenericUtils.FindVisualParent<System.Windows.Controls.DataGridCell>(e.OriginalSource as FrameworkElement);
                // Only a cell that is editable and not yet in edit mode is switched into editing.
                if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
                {
                    var dataGrid = Common.GenericUtils.FindVisualParent<System.Windows.Controls.DataGrid>(cell);
                    if (dataGrid != null)
                    {
                        if (!cell.IsFocused)
                        {
                            cell.Focus();
                        }
                        // Starting the edit on the first click opens the cell's editor without a
                        // second click.
                        dataGrid.BeginEdit();
                    }
                }

                // The row is also focused and selected, so clicking a cell moves the row
                // selection. Handled is left false so the click still reaches the controls
                // underneath.
                var row = Common.GenericUtils.FindVisualParent<System.Windows.Controls.DataGridRow>(cell);
                if (row != null)
                {
                    if (!row.IsFocused)
                    {
                        row.Focus();
                    }
                    if (!row.IsSelected)
                    {
                        row.IsSelected = true;
                    }
                }
                // in other cases pass event down the visual tree
                e.Handled = false;
            }
        }
        #endregion

    }
}
