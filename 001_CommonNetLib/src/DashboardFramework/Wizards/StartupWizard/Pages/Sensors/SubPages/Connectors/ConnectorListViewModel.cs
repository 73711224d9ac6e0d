/*
 * Presents the drive's connectors as a list of SensorSelectionItem view models, picks a default
 * connector and reports selections through the SensorSelected event. Initialize in Minimized mode
 * looks up the gear bit in the control structure parameter and builds the list, so Connectors,
 * Axis, ParameterDictionary and StartupWizardDeviceInfos are read at that point and should already
 * be assigned. The gear state is pushed into every item on Show and whenever the gear bit changes.
 * Mounting position events raised by the items drive the list's IsValid. Left clicks inside a
 * DataGrid row start editing the clicked cell and select the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.Connectors
{
    public class ConnectorListViewModel : UiElementViewModel
    {
        #region Event
        /// <summary>
        /// Raised by SelectDefaultConnector and by a user selection change, with the chosen item as
        /// parameter.
        /// </summary>
        public event EventHandler<GenericEventArgs<SensorSelectionItem>> SensorSelected;
        
        #endregion

        #region Fields

        private SensorSelectionItem _selectedSensorItem;
        private List<SensorSelectionItem> _sensorSelectionItems;
        /// <summary>
        /// Gear bit of the control structure parameter; stays null when the lookup in
        /// ConnectGearVariable fails, which makes IsSystemWithGear false.
        /// </summary>
        private ParameterStructVariableProxy _gearVariable;

        private bool _isEcMotorType;

        private ICommand _sensorSelectionChanged;
        private ICommand _previewMouseLeftButtonDownCommand;

        #endregion

        #region Kind of Constructor

        /// <summary>
        /// The mapping definition is handed unchanged to every SensorSelectionItem created in
        /// CreateSensorSelectionItem.
        /// </summary>
        public ConnectorListViewModel(MappingDefinition sensorsMappingDefinition)
            : base("ConnectorListViewModel")
        {
            SensorsMappingDefinition = sensorsMappingDefinition;
        }

        #endregion

        #region Properties

        protected MappingDefinition SensorsMappingDefinition { get; }

        public ParameterDictionaryProxy ParameterDictionary { get; set; }

        public StartupWizardDeviceInfos StartupWizardDeviceInfos { get; set; }

        public AxisProxy Axis { get; set; }

        public IAxisInfo AxisInfo
        {
            get
            {
                var result = Axis?.AxisInfo;
                return result;
            }
        }

        public DcsDeviceDrive DcsDeviceDrive { get; set; }

        public ConnectorsProxy Connectors { get; set; }

        public bool IsEcMotorType
        {
            get
            {
                return _isEcMotorType;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                _isEcMotorType = value;
                OnPropertyChanged(nameof(IsEcMotorType));
            }
        }

        public List<SensorSelectionItem> SensorSelectionItems
        {
            get
            {
                return _sensorSelectionItems;
            }

            set
            {
                // Compares references, so assigning a new list with the same content still
                // notifies.
                if (value != _sensorSelectionItems)
                {
                    _sensorSelectionItems = value;
                    OnPropertyChanged(nameof(SensorSelectionItems));
                }
            }
        }

        public SensorSelectionItem SelectedSensorItem
        {
            get
            {
                return _selectedSensorItem;
            }

            set
            {
                if (value != _selectedSensorItem)
                {
                    // Only a visible list shows or hides the items, so selecting while hidden just
                    // stores the item; Show later makes every item visible anyway.
                    if (IsVisible)
                    {
                        if (_selectedSensorItem != null)
                        {
                            _selectedSensorItem.Hide();
                        }

                        if (value != null)
                        {
                            value.Show();
                        }
                    }

                    _selectedSensorItem = value;
                }

                // Notifies even when the same item is assigned again, which lets the view
                // resynchronise its selection.
                OnPropertyChanged(nameof(SelectedSensorItem));
            }
        }

        /// <summary>
        /// True only when the gear variable exists, its read succeeds and its value is exactly 1; a
        /// failed read or any other value such as 0 or 2 gives false.
        /// </summary>
        private bool IsSystemWithGear
        {
            get
            {
                var result = false;

                if (_gearVariable != null)
                {
                    var gearValue = 0L;
                    var error = string.Empty;

                    if (_gearVariable.GetValue(ref gearValue, ref error))
                    {
                        result = gearValue == 1L;
                    }
                }

                return result;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created lazily once; the can-execute predicate always allows execution.
        /// </summary>
        public ICommand SensorSelectionChanged => _sensorSelectionChanged
                                                  ?? (_sensorSelectionChanged = new DelegateCommand<RoutedEventArgs>(
                                                          OnSensorSelectionChanged,
                                                          e => true));

        public ICommand PreviewMouseLeftButtonDownCommand => _previewMouseLeftButtonDownCommand
                                                             ?? (_previewMouseLeftButtonDownCommand
                                                                 = new DelegateCommand<
                                                                     MouseButtonEventArgs>(
                                                                     OnPreviewMouseLeftButtonDown,
                                                                     e => true));

        #endregion

        #region UiElementViewModel

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Only Minimized mode builds the gear link and the item list; other modes go straight
            // to the base initialization.
            if (mode == UiElementInitializeMode.Minimized)
            {
                ConnectGearVariable();
                InitializeSensorSelectionItems(source);
            }

            var result = base.Initialize(source, mode);
            return result;
        }

        #endregion

        /// <summary>
        /// Returns false without touching the list when Connectors is null; otherwise it returns
        /// the result of SelectDefaultConnector, which is true once the list exists.
        /// </summary>
        private bool InitializeSensorSelectionItems(object source)
        {
            var result = false;

            if (Connectors != null)
            {
                var list = new List<SensorSelectionItem>();

                foreach (ConnectorProxy connectorProxy in Connectors.ConnectorItems)
                {
                    // Goes through the virtual factory so derived lists can supply their own item
                    // type or return null to skip a connector.
                    var item = CreateSensorSelectionItem(connectorProxy, SensorsMappingDefinition);

                    if (item != null)
                    {
                        // Items receive the shared axis, dictionary and device info before
                        // CreateViewModels, which is why they are assigned first.
                        item.Axis = Axis;
                        item.ParameterDictionary = ParameterDictionary;
                        item.StartupWizardDeviceInfos = StartupWizardDeviceInfos;

                        item.CreateViewModels();
                        item.UpdateEnableState();
                        item.InitParent(this, false);
                        item.Initialize(source, UiElementInitializeMode.Minimized);

                        // Every created item is initialized, but only connectors whose Id contains
                        // "X" are kept in the list.
                        if (connectorProxy.Id.Contains("X"))
                        {
                            list.Add(item);
                        }
                    }
                }

                // The whole list is replaced in one assignment, so bindings get one change
                // notification rather than one per item.
                SensorSelectionItems = list;

                result = SelectDefaultConnector();
            }

            return result;
        }

        #region public

        // UiElementViewModel
        public override bool Show()
        {
            // Assumes SensorSelectionItems was built by Initialize; after the items are shown the
            // gear state is pushed into them.
            var result = base.Show();

            foreach (var item in SensorSelectionItems)
            {
                item?.Show();
            }

            UpdateOnLoadMountingPositions();

            return result;
        }

        // UiElementViewModel
        public override bool Hide()
        {
            // Items are hidden before the base Hide, the reverse of the order used in Show.
            foreach (var item in SensorSelectionItems)
            {
                item?.Hide();
            }

            return base.Hide();
        }

        #endregion

        #region Protected Methods

        protected virtual SensorSelectionItem CreateSensorSelectionItem(ConnectorProxy connectorProxy, MappingDefinition sensorsMappingDefinition)
        {
            var item = new SensorSelectionItem(connectorProxy, sensorsMappingDefinition);

            return item;
        }

        #endregion

        #region Private Methods

        private bool ConnectGearVariable()
        {
            var result = false;

            // The control structure index and subindex come from the axis' device drive, not from
            // the DcsDeviceDrive property.
            var dcsDeviceDrive = AxisInfo?.DcsDeviceDrive;

            const string structVariableNameBitsGear = "SControlStructureBits_Gear";

            if (dcsDeviceDrive != null)
            {
                var parameterEntry = ParameterDictionary?.SearchParameter(dcsDeviceDrive.ControlStructure.Index , dcsDeviceDrive.ControlStructure.SubIndex);

                if (parameterEntry != null)
                {
                    _gearVariable = parameterEntry.GetStructVariable(structVariableNameBitsGear);

                    if (_gearVariable != null)
                    {
                        // The subscription keeps the items' gear flag current when the gear bit is
                        // edited later.
                        _gearVariable.Changed += OnGearConfigurationChanged;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For EC motors the first item offering more than one functionality wins; otherwise the
        /// first item whose connector Index is not 3, e.g. with indexes 3 and 4 the second item is
        /// chosen. If nothing matches, the selection is left as it was, no event is raised, and the
        /// result is still true; false means only that the list is null.
        /// </summary>
        public bool SelectDefaultConnector()
        {
            var result = false;

            if (SensorSelectionItems != null)
            {
                foreach (var item in SensorSelectionItems)
                {
                    if (IsEcMotorType && item.Functionalities.Count > 1)
                    {
                        SelectedSensorItem = item;
                        OnSensorSelected(new GenericEventArgs<SensorSelectionItem>(item));
                        break;
                    }
                    if (IsEcMotorType == false && item.Connector.Index != 3)
                    {
                        SelectedSensorItem = item;
                        OnSensorSelected(new GenericEventArgs<SensorSelectionItem>(item));
                        break;
                    }
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element until a DataGridRow is found; returns
        /// null when the click lies outside any row.
        /// </summary>
        private static FrameworkElement SearchDataGridRow(MouseButtonEventArgs e)
        {
            var origin = e.OriginalSource as FrameworkElement;

            while (!(origin is DataGridRow) && origin != null)
            {
                origin = VisualTreeHelper.GetParent(origin) as FrameworkElement;
            }

            return origin;
        }

        /// <summary>
        /// Finds the DataGridCell that contains the click, then compares it with the cell container
        /// at each column index of the row's cell presenter. For example, a click on the text in
        /// the third cell yields 2. When no cell matches or the presenter cannot be found, the
        /// result is -1.
        /// </summary>
        private static int FindDataGridColumnIndex(DataGrid dataGrid, DataGridRow row, MouseButtonEventArgs e)
        {
            var valueColumnIndex = -1;

            DataGridCellsPresenter presenter = null;

            var origin = e.OriginalSource as FrameworkElement;

            while (!(origin is DataGridCell) && origin != null)
            {
                origin = VisualTreeHelper.GetParent(origin) as FrameworkElement;
            }

            if (row != null)
            {
                presenter = GenericUtils.GetVisualChild<DataGridCellsPresenter>(row);
            }

            if (dataGrid != null && presenter != null)
            {
                var columns = dataGrid.Columns;

                for (var i = 0; i < columns.Count; i++)
                {
                    if (presenter.ItemContainerGenerator.ContainerFromIndex(i) is DataGridCell cell)
                    {
                        if (cell.Equals(origin))
                        {
                            valueColumnIndex = i;
                            break;
                        }
                    }
                }
            }

            return valueColumnIndex;
        }

        #region Public

        public void UpdateOnLoadMountingPositions()
        {
            // Copies the current gear state into each item; assumes the list has been built.
            foreach (var item in SensorSelectionItems)
            {
                item.IsSystemWithGear = IsSystemWithGear;
            }
        }

        public void UpdateMountingPositionModel(SensorSelectionItem sensorSelectionItem, MountingPositionViewModel mountingPositionViewModel)
        {
            if (sensorSelectionItem != null && mountingPositionViewModel != null)
            {
                sensorSelectionItem.UpdateMountingPositionModel(mountingPositionViewModel);
            }

            // The whole list is revalidated, not just the changed item, so one invalid mounting
            // position anywhere keeps IsValid false.
            var isValid = !IsAnyMountingPositionNotValid();
            IsValid = isValid;
        }

        #endregion

        #region Protected

        /// <summary>
        /// The validateDescendantsOnly flag is ignored; validity depends only on the mounting
        /// positions, and the result is also stored through SetInternalIsValid.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            var isValid = !IsAnyMountingPositionNotValid();
            SetInternalIsValid(isValid);

            return isValid;
        }

        #endregion

        #region public

        /// <summary>
        /// Returns the Id of the connector at the first index and passes out the Id of the
        /// connector at the second index. Each stays empty when no connector matches; if several
        /// match, the last one in the list wins.
        /// </summary>
        public string GetSensorConnectorLabels(int indexSensorX4, int indexSensorX6, out string absolutSensorConnectorLabel)
        {
            var sensorConnectorLabel = string.Empty;
            absolutSensorConnectorLabel = string.Empty;

            foreach (var item in SensorSelectionItems)
            {
                if (item.Connector != null)
                {
                    if (item.Connector.Index == indexSensorX4)
                    {
                        sensorConnectorLabel = item.Connector.Id;
                    }

                    if (item.Connector.Index == indexSensorX6)
                    {
                        absolutSensorConnectorLabel = item.Connector.Id;
                    }
                }
            }

            return sensorConnectorLabel;
        }

        public SensorSelectionItem GetSensorSelectionItem(int indexSensorX4)
        {
            // SingleOrDefault returns null when no connector has this index and throws
            // InvalidOperationException when more than one does.
            var result = SensorSelectionItems.SingleOrDefault(i => i.Connector.Index == indexSensorX4);
            return result;
        }

        /// <summary>
        /// Also true for a null or empty list, since no item disproves it.
        /// </summary>
        public bool AreAllSensorsConfiguredWithNone()
        {
            var noneAll = true;

            if (SensorSelectionItems != null)
            {
                foreach (var item in SensorSelectionItems)
                {
                    if (item.PredefinedFunctionality != SensorPredefinedFunctionality.None)
                    {
                        noneAll = false;
                        break;
                    }
                }
            }

            return noneAll;
        }

        /// <summary>
        /// returns true if any mountingPosition is not valid
        /// </summary>
        public bool IsAnyMountingPositionNotValid()
        {
            var result = false;

            // Items without a mounting position count as valid.
            foreach (var sensorSelectionItem in SensorSelectionItems)
            {
                var mountingPosition = sensorSelectionItem.MountingPosition;

                if (mountingPosition != null)
                {
                    if (!mountingPosition.IsValid)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        public void ReleaseSensorSelectionItems(object source, UiElementInitializeMode mode)
        {
            if (SensorSelectionItems != null)
            {
                foreach (var item in SensorSelectionItems)
                {
                    item.Release(source, mode);
                }

                // Clearing the list means it has to be rebuilt through Initialize before Show,
                // Hide or the other list operations that expect it are used again.
                SensorSelectionItems = null;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Registering first removes any existing subscription, so an item holds at most one
        /// OnMountingPositionChanged handler however often this is called.
        /// </summary>
        private void RegisterSensorSelectionEvents(SensorSelectionItem sensorSelectionItem, bool register)
        {
            if (sensorSelectionItem != null)
            {
                if (register)
                {
                    RegisterSensorSelectionEvents(sensorSelectionItem, false);

                    sensorSelectionItem.MountingPositionChanged += OnMountingPositionChanged;
                }
                else
                {
                    sensorSelectionItem.MountingPositionChanged -= OnMountingPositionChanged;
                }
            }
        }

        private void RegisterSensorSelectionsEvents(bool register)
        {
            foreach (var item in SensorSelectionItems)
            {
                RegisterSensorSelectionEvents(item, register);
            }
        }

        #endregion

        #region public

        /// <param name="allowNone">
        /// Allow selection of "None" functionality.
        /// </param>
        public void SetSensorSelectionItems(bool allowNone)
        {
            // Items are configured with the current motor type, so IsEcMotorType should be set
            // before this call.
            if (SensorSelectionItems != null)
            {
                foreach (var item in SensorSelectionItems)
                {
                    item.InitSensorSelectionItem(IsEcMotorType, allowNone);
                }

                RegisterSensorSelectionsEvents(true);
            }

            // The condition reduces to: no selection yet, or not an EC motor. An existing EC motor
            // selection is kept, while non-EC lists always fall back to the default connector.
            if (SelectedSensorItem == null || (SelectedSensorItem != null && IsEcMotorType == false))
            {
                SelectDefaultConnector();
            }
        }

        /// <summary>
        /// Unlike SelectDefaultConnector, this sets the selection without raising SensorSelected.
        /// </summary>
        public bool SelectFirstAvailableConnector()
        {
            var result = false;

            if (SensorSelectionItems != null && SensorSelectionItems.Count > 0)
            {
                SelectedSensorItem = SensorSelectionItems.First();
                result = true;
            }

            return result;
        }

        public void ResetInvalidSensorSelectionItems()
        {
            if (SensorSelectionItems != null)
            {
                foreach (var sensorSelectionItem in SensorSelectionItems)
                {
                    // Each functionality is marked valid and made to forward its state to the
                    // parent again.
                    foreach (var functionality in sensorSelectionItem.Functionalities)
                    {
                        functionality.ForwardValidStateToParent = true;
                        functionality.IsValid = true;                        
                    }
                }
            }
        }

        #endregion

        private static void BeginEdit(DataGridCellsPresenter presenter, int valueColumnIndex)
        {
            // The container is null when the cell at that index has not been realized, which skips
            // editing.
            var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(valueColumnIndex);

            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                var dataGrid = GenericUtils.FindVisualParent<DataGrid>(cell);

                if (dataGrid != null)
                {
                    // The cell is focused first so the grid-wide BeginEdit call acts on this cell.
                    if (!cell.IsFocused)
                    {
                        cell.Focus();
                    }

                    dataGrid.BeginEdit();
                }
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// If the sender is not a SensorSelectionItem, only the list-wide revalidation takes place.
        /// </summary>
        private void OnMountingPositionChanged(object sender, GenericEventArgs<MountingPositionViewModel> e)
        {
            var mountingPositionViewModel = e?.Parameter;

            if (mountingPositionViewModel != null)
            {
                UpdateMountingPositionModel(sender as SensorSelectionItem, mountingPositionViewModel);                
            }
        }

        protected virtual void OnSensorSelected(GenericEventArgs<SensorSelectionItem> e)
        {
            SensorSelected?.Invoke(this, e);
        }
        private void OnSensorSelectionChanged(RoutedEventArgs e)
        {
            if (e != null)
            {
                // The selection is read from the Selector that raised the routed event, not from
                // the binding.
                var selector = e.Source as Selector;

                if (selector != null)
                {
                    var item = selector.SelectedItem as SensorSelectionItem;

                    if (item != null)
                    {
                        SelectedSensorItem = item;
                        // A choice made by the user marks the list valid and then notifies
                        // listeners.
                        IsValid = true;

                        OnSensorSelected(new GenericEventArgs<SensorSelectionItem>(item));
                    }
                }
            }
        }

        /// <summary>
        /// Lets one click start editing: it finds the clicked row and column, begins editing that
        /// cell, then focuses and selects the row. Clicks outside a cell change nothing.
        /// </summary>
        protected virtual void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e != null)
            {
                if (SearchDataGridRow(e) is DataGridRow row)
                {
                    var dataGrid = GenericUtils.FindVisualParent<DataGrid>(row);

                    if (dataGrid != null)
                    {
                        var valueColumnIndex = FindDataGridColumnIndex(dataGrid, row, e);

                        if (valueColumnIndex != -1)
                        {
                            var presenter = GenericUtils.GetVisualChild<DataGridCellsPresenter>(row);

                            if (presenter != null && presenter.Items.Count > 0)
                            {
                                BeginEdit(presenter, valueColumnIndex);
                            }

                            if (!row.IsFocused)
                            {
                                row.Focus();
                            }

                            if (!row.IsSelected)
                            {
                                row.IsSelected = true;
                            }
                        }
                    }
                }

                // Left unhandled so the DataGrid still performs its normal mouse processing after
                // this preview.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Any change of the gear bit re-pushes the gear state to all items.
        /// </summary>
        private void OnGearConfigurationChanged(object sender, GenericEventArgs<CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> e)
        {
            UpdateOnLoadMountingPositions();
        }
        #endregion
    }
}
