/*
 * Builds the startup-wizard page that lists the drive's analog inputs and keeps one operation-mode
 * activator in effect across all of them. Initialize does real work only in Minimized mode. In
 * that mode it fills the shared mapping definition, then creates one AnalogInputSelectionItem per
 * analog-input proxy, and selects the first one. It then reads the drive's modes-of-operation
 * parameter into OperationModeBackup and presets the activators from it. When an item reports an
 * activator change, the page writes the chosen mode to that parameter, or writes the backup value
 * back when the activator is unchecked, and then updates every item's activator.
 */
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using ParameterDictionary = CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;
using CommonNetLib.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs
{
    public class AnalogInputsPageViewModel : StartupWizardPageViewModel
    {
        #region Public

        #region Properties

        /// <summary>
        /// Holds the modes-of-operation value read during initialization. It stays null when the
        /// parameter is missing or the read fails. It is used to preset the activators and to
        /// restore the drive when an activator is unchecked.
        /// </summary>
        private Cia402OperationMode? OperationModeBackup 
        { 
            get; 
            set;
        }

        /// <summary>
        /// Holds the mode requested by the most recent activator change; it is null when that
        /// change was an uncheck.
        /// </summary>
        public Cia402OperationMode? OperationMode { get; set; }

        /// <summary>
        /// The setter skips notification only when the very same list instance is assigned again. A
        /// new list with equal contents still raises "Inputs".
        /// </summary>
        public List<AnalogInputSelectionItem> Inputs
        {
            get { return _inputs; }
            set
            {
                if (value == _inputs)
                    return;

                _inputs = value;
                OnPropertyChanged("Inputs");

            }

        }

        /// <summary>
        /// Raises "SelectedInput" on every assignment, even of the same item.
        /// AnalogInputFunctionalityTemplateSelector listens for that property name to re-run
        /// template selection.
        /// </summary>
        public AnalogInputSelectionItem SelectedInput
        {
            get
            {
                return _selectedInput;
            }
            set
            {
                _selectedInput = value;
                OnPropertyChanged("SelectedInput");
            }
        }

        /// <summary>
        /// Created on first access and handed by reference to every selection item. It must
        /// therefore be filled by InitInputOutputDefinition before InitializeInputs runs.
        /// </summary>
        protected IOMappingDefinition MappingDefinition
        {
            get { return _mappingDefinition ?? (_mappingDefinition = new IOMappingDefinition()); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Both commands are always executable; the handlers themselves ignore null event
        /// arguments.
        /// </summary>
        public ICommand InputSelectionChanged
        {
            get { return _inputSelectionChanged ?? (_inputSelectionChanged = new DelegateCommand<RoutedEventArgs>(OnInputSelectionChanged, target => true)); }
        }

        public ICommand MouseLeftButtonDownCommand
        {
            get { return _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(OnMouseLeftButtonDown, target => true)); }
        }

        #endregion

        #endregion

        #region Public Methods

        #region Constructor

        /// <summary>
        /// Sets only the automation id and the localized texts; no drive data is read until
        /// Initialize.
        /// </summary>
        public AnalogInputsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }

        #endregion 

        /// <summary>
        /// UiElementInitializeMode defines how initialization must takes place, 
        ///     e.g. if only Minimized representation need to be build
        ///     or all data need to be build for Maximized representation
        ///     or full initialization. 
        /// ATTENTION; is overridable by derived classes, they have to call this method 
        ///     at the beginning of their own Initialize method implementation.
        /// </summary>
        /// <param name="source"> The source. </param>
        /// <param name="mode"> The mode. </param>
        /// <returns>
        /// True = great success / False = try again
        /// </returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Any mode other than Minimized leaves this false. In that case base.Initialize is
            // skipped and the call returns false.
            bool returnValue = false;

            if (mode == UiElementInitializeMode.Minimized)
            {
                // Runs before the items are created, because each item receives MappingDefinition
                // in its constructor.
                InitInputOutputDefinition();
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupAnalogInputs);

                // True only when InputsOutputs exists and at least one item was created, since
                // SelectDefaultInput fails on an empty list.
                returnValue = InitializeInputs(source, mode);

                // Inputs is still null when InputsOutputs was null, so no parameter access happens
                // in that case.
                if (Inputs != null)
                {
                    // The backup must be read first, because InitModesOfOperationSelections
                    // presets the activators from it.
                    BackupOperationMode();
                    InitModesOfOperationSelections();
                }
            }

            if (returnValue)
            {
                returnValue = base.Initialize(source, mode);
            }

            return returnValue;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Resets the mapping to a single "none" entry built from the localized label. Derived
        /// pages can override this to add further functionalities after calling it.
        /// </summary>
        protected virtual void InitInputOutputDefinition()
        {
            MappingDefinition.Clear();

            var noneLabel = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNone];
            MappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.NoneFunctionality, noneLabel, 255));
        }

        #endregion
        #region Private Methods

        private void InitAutomationId()
        {
            AutomationId = "AnalogInputs";
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelAnalogInputsKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionAnalogInputsPage];
        }

        /// <summary>
        /// Each item gets the activator callback before InitParent and Initialize run. Items the
        /// factory returns as null are skipped. inputItems is the same list passed to every item
        /// and later assigned to Inputs, so items created earlier can see siblings added
        /// afterwards.
        /// </summary>
        private bool InitializeInputs(
            object source,
            UiElementInitializeMode mode
        )
        {
            bool hasInitialized = false;
            if (InputsOutputs != null)
            {
                var inputItems = new List<AnalogInputSelectionItem>();

                foreach (AnalogInputProxy analogInput in InputsOutputs.AnalogInputItems)
                {
                    AnalogInputSelectionItem viewModel = this.CreateAnalogInputSelectionItem(analogInput, Axis, ParameterDictionary, MappingDefinition, inputItems, UpdateValidity);
                    if (viewModel != null)
                    {
                        viewModel.OperationModeActivatorCheckedChanged = OnOperationModeActivatorCheckedChanged;
                        viewModel.InitParent(this, false);
                        viewModel.Initialize(source, mode);
                        inputItems.Add(viewModel);
                    }
                }

                // Assigned once after the loop, so bindings receive a single "Inputs" notification
                // with the complete list.
                Inputs = inputItems;

                hasInitialized = SelectDefaultInput();
            }

            return hasInitialized;
        }

        /// <summary>
        /// Does nothing when the drive's current mode could not be read.
        /// </summary>
        private void InitModesOfOperationSelections()
        {
            if (OperationModeBackup == null)
                return;

            SetOperationModeActivatorSelection(OperationModeBackup.Value);
        }

        /// <summary>
        /// Picks the first item as default; an empty list returns false and makes Initialize fail.
        /// </summary>
        private bool SelectDefaultInput()
        {
            bool retValue = false;

            if (_inputs.Count > 0)
            {
                SelectedInput = _inputs[0];
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Overridable factory; returning null excludes that proxy from the page.
        /// </summary>
        protected virtual AnalogInputSelectionItem CreateAnalogInputSelectionItem(AnalogInputProxy analogInput, AxisProxy axisProxy, ParameterDictionaryProxy parameterDictionaryProxy, IOMappingDefinition mappingDefinition, List<AnalogInputSelectionItem> inputSelectionItems, Action updateValidity)
        {
            return new AnalogInputSelectionItem(analogInput, axisProxy, parameterDictionaryProxy, mappingDefinition, inputSelectionItems, updateValidity);
        }

        /// <summary>
        /// Example: checking the torque activator on one input sets OperationMode to
        /// CyclicSyncTorqueMode, writes it to the drive, then tells every item. Unchecking sets
        /// OperationMode to null and writes OperationModeBackup back. The parameter is written
        /// before the siblings are updated.
        /// </summary>
        private void OnOperationModeActivatorCheckedChanged(AnalogInputProxy analogInput, Cia402OperationMode operationMode, bool isSelected)
        {
            OperationMode = (isSelected ? (Cia402OperationMode?)operationMode : null);
            SetOperationMode();
            SetSiblingSelections(analogInput, operationMode, isSelected);
        }

        /// <summary>
        /// Passes null as the source input so every item receives the selection; this applies the
        /// mode read from the drive.
        /// </summary>
        private void SetOperationModeActivatorSelection(Cia402OperationMode operationMode)
        {
            foreach (var input in Inputs)
                input.SetOperationModeActivatorSelection(null, operationMode, true);
        }

        /// <summary>
        /// When OperationMode and OperationModeBackup are both null, nothing is written.
        /// </summary>
        private void SetOperationMode()
        {
            if (OperationMode == null)
            {
                if (OperationModeBackup != null)
                    SetModesOfOperation(OperationModeBackup.Value);

                return;
            }
            SetModesOfOperation(OperationMode.Value);
        }

        /// <summary>
        /// The enum is written as its long value. The null-conditional call makes this a no-op when
        /// the parameter is not found.
        /// </summary>
        private void SetModesOfOperation(Cia402OperationMode modeOfOperation)
        {
            GetModesOfOperationParameter()?.SetValue((long)modeOfOperation);
        }

        private void BackupOperationMode()
        {
            // Stays 0 unless the read succeeds. The backup is assigned only when GetValue returns
            // true, and the long is cast to the enum as read.
            var value = 0L;
            var errorMessage = string.Empty;
            var modesOfOptionParameter = GetModesOfOperationParameter();
            if (modesOfOptionParameter != null && modesOfOptionParameter.GetValue(ref value, ref errorMessage))
                OperationModeBackup = (Cia402OperationMode?)value;
        }

        private ParameterDictionary.ParameterEntryProxy GetModesOfOperationParameter()
        {
            //Using dcs-system objectIds here -- needs to be changed if managedProxy uses the q-system objectIds
            var parameterGroup = AxisInfo.DcsCanOpenDrive.ModesOfOperation;
            // Looks the parameter up by the index and subindex of the ModesOfOperation entry.
            return ParameterDictionary.SearchParameter(parameterGroup.Index, parameterGroup.SubIndex);
        }

        /// <summary>
        /// Forwards the originating input with the mode and state so each item can update its own
        /// activator.
        /// </summary>
        private void SetSiblingSelections(AnalogInputProxy analogInput, Cia402OperationMode operationMode, bool isSelected)
        {
            foreach (AnalogInputSelectionItem input in Inputs)
                input.SetOperationModeActivatorSelection(analogInput, operationMode, isSelected);
        }

        private bool CheckValidity()
        {
            return true;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Only a Selector source whose selected item is an AnalogInputSelectionItem changes
        /// SelectedInput. IsValid is set to true for any non-null event, even when nothing was
        /// selected.
        /// </summary>
        private void OnInputSelectionChanged(RoutedEventArgs e)
        {
            if (e == null)
                return;

            Selector selector = e.Source as Selector;
            if (selector != null)
            {
                AnalogInputSelectionItem selection = selector.SelectedItem as AnalogInputSelectionItem;
                if (selection != null)
                    SelectedInput = selection;
            }
            IsValid = true;
        }

        /// <summary>
        /// Turns a single left click on an editable, not-yet-editing DataGrid cell into edit mode,
        /// and focuses and selects the cell's row.
        /// </summary>
        private void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e == null)
                return;

            DataGridCell cell = null;
            var source = e.OriginalSource as FrameworkElement;

            cell = GenericUtils.FindVisualParent<DataGridCell>(source);

            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                DataGrid dataGrid = GenericUtils.FindVisualParent<DataGrid>(cell);

                if (dataGrid != null)
                {
                    if (!cell.IsFocused)
                    {
                        cell.Focus();
                    }
                    dataGrid.BeginEdit();
                }
            }

            DataGridRow row = GenericUtils.FindVisualParent<DataGridRow>(cell);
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

            // Leaves the event unhandled so the click keeps routing to the DataGrid's own
            // handling.
            e.Handled = false;
        }

        /// <summary>
        /// Passed to every selection item as its validity callback.
        /// </summary>
        public void UpdateValidity()
        {
            IsValid = CheckValidity();
        }

        #endregion
        
        #region Members

        /// <summary>
        /// Backing fields for the properties and lazily created commands above.
        /// </summary>
        private AnalogInputSelectionItem _selectedInput;
        private List<AnalogInputSelectionItem> _inputs;
        private ICommand _inputSelectionChanged;
        private ICommand _mouseLeftButtonDownCommand;
        private IOMappingDefinition _mappingDefinition;

        #endregion
    }
}
