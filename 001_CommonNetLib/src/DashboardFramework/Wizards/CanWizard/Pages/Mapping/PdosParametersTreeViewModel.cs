/*
 * A WPF tree grid view model that shows PDOs as parent rows and their mapped parameters as child
 * rows, and keeps both in step with a PdoConfiguration. Mouse and key overrides steer selection
 * and editing: a double-click edits a row's last cell, a left click edits the clicked cell outside
 * the first column, and Delete removes the selected mapped parameter through the configuration.
 * Selection changes record the current PDO in _selectedPdo, set the object help id and raise
 * PdoParameterChanged and MappableParameterChanged. Show subscribes to the configuration's assign,
 * delete, move and restore events and Hide unsubscribes, so PdoConfiguration must be set before
 * either is called. Restore work is run on UiDispatcher when it arrives from another thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.Controls.TreeGridCtrl.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Events;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Events;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping
{
    public class PdosParametersTreeViewModel : TreeGridViewModel
    {
        /// <summary>
        /// PDO of the selected row, whether that row is a PDO or one of its mapped parameters.
        /// Selection handlers set it, UpdateSelectedPdo refreshes it before assign and delete, and
        /// HandleDeleteKey reads it.
        /// </summary>
        private Pdo _selectedPdo;
        private ICommand _restoreDefaultCobIdsCommand;
        private ICommand _restoreDefaultMappingsCommand;
        public PdoConfiguration PdoConfiguration { get; set; }

        public ICommand RestoreDefaultCobIdsCommand
        {
            get
            {
                // The command is built on first access and reused afterwards. It can always
                // execute, and it passes its DataGridSortingEventArgs parameter to the overridable
                // OnRestoreDefaultCobIds, ignoring the returned bool.
                return _restoreDefaultCobIdsCommand ??
                       (_restoreDefaultCobIdsCommand =
                           new DelegateCommand<DataGridSortingEventArgs>(args => OnRestoreDefaultCobIds(args),
                               p => true));
            }
        }

        public ICommand RestoreDefaultMappingsCommand
        {
            get
            {
                // Built once in the same way and always executable. It calls
                // OnRestoreDefaultMappings and discards the result.
                return _restoreDefaultMappingsCommand ??
                       (_restoreDefaultMappingsCommand = new DelegateCommand(() => OnRestoreDefaultMappings(), () => true));
            }
        }

        /// <summary>
        /// Both events are raised by OnSelectedPdoChanged and OnSelectedMappableParameterChanged.
        /// PdoParameterChanged carries the PDO that owns the selected row; MappableParameterChanged
        /// carries the selected parameter.
        /// </summary>
        public event EventHandler<PdoParameterEventArgs> PdoParameterChanged;
        public event EventHandler<MappableParameterEventArgs> MappableParameterChanged;



        /// <summary>
        /// Finds the DataGridRow above the clicked element and opens that row's last cell for
        /// editing, whichever cell was hit. The cell is focused and selected first. Cells that are
        /// already editing or are read-only are left as they are.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            if(e != null)
            {
                FrameworkElement row = e.OriginalSource as FrameworkElement;

                // The walk ends at the row, or at null when the click was outside any row or
                // reached a parent that is not a FrameworkElement.
                while ((row as DataGridRow) == null && row != null)
                {
                    row = VisualTreeHelper.GetParent(row) as FrameworkElement;
                }

                DataGridRow dataGridRow = row as DataGridRow;
                if(dataGridRow != null)
                {
                    DataGridCellsPresenter presenter = GenericUtils.GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                    if (presenter != null && presenter.Items.Count > 0)
                    {
                        // For a row presenting 4 cells, lastValue is 3, so a double click anywhere
                        // in that row edits the fourth cell.
                        int lastValue = presenter.Items.Count - 1;
                        // ContainerFromIndex gives null when no container has been generated for
                        // that index; the null check below covers that case.
                        DataGridCell dataGridCell =
                            (DataGridCell) presenter.ItemContainerGenerator.ContainerFromIndex(lastValue);

                        if (dataGridCell != null && !dataGridCell.IsEditing && !dataGridCell.IsReadOnly)
                        {
                            DataGrid dataGrid = GenericUtils.FindVisualParent<DataGrid>(dataGridCell);
                            if (dataGrid != null)
                            {
                                if (!dataGridCell.IsFocused)
                                {
                                    dataGridCell.Focus();
                                }

                                if (!dataGridCell.IsSelected)
                                {
                                    dataGridCell.IsSelected = true;
                                }
                                // BeginEdit acts on the grid's current cell; the focus and
                                // selection set just above make this cell the target.
                                dataGrid.BeginEdit();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double clicks on or inside a column header are marked handled, and the base handler does
        /// not run for them. Anywhere else, the clicked row is focused and selected before base
        /// handling, so the row is selected before any edit starts.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;
            while (source != null && (source as DataGridColumnHeader) == null)
            {
                source= VisualTreeHelper.GetParent(source);
            }

            if (source != null)
            {
                e.Handled = true;
            }
            else
            {
                FrameworkElement eSource = e.OriginalSource as FrameworkElement;
                DataGridRow dataGridRow = GetUiElementRow(eSource);

                if (dataGridRow != null)
                {
                    if (!dataGridRow.IsFocused)
                    {
                        dataGridRow.Focus();
                    }

                    if (!dataGridRow.IsSelected)
                    {
                        dataGridRow.IsSelected = true;
                    }
                }

                base.OnPreviewMouseDoubleClick(e);
            }
        }

        /// <summary>
        /// Returns the clicked element itself if it is a DataGridRow, otherwise its nearest
        /// DataGridRow ancestor. Returns null when there is none, or when a parent that is not a
        /// FrameworkElement ends the walk.
        /// </summary>
        private DataGridRow GetUiElementRow(FrameworkElement source)
        {
            DataGridRow dataGridRow = null;

            while (!(source is DataGridRow) && source != null)
            {
                source = VisualTreeHelper.GetParent(source) as FrameworkElement;
            }

            if (source != null)
            {
                dataGridRow = source as DataGridRow;
            }
            return dataGridRow;
        }

        /// <summary>
        /// True when the element is a WPF Path, or has a Path among its direct visual children;
        /// only one level of children is checked. OnPreviewMouseLeftButtonDown uses this to let
        /// clicks on a Path in the first column get past its early return.
        /// </summary>
        private bool IsUiElementCellPathType(object source)
        {
            bool isPath = false;
            DependencyObject dependencyObject = source as DependencyObject;
            if (dependencyObject != null)
            {
                if (dependencyObject is Path)
                {
                    isPath = true;
                }
                else
                {
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
                    {
                        if (VisualTreeHelper.GetChild(dependencyObject, i) is Path)
                        {
                            isPath = true;
                            break;
                        }
                    }
                }
            }

            return isPath;
        }

        /// <summary>
        /// Base handling runs first. A click inside a cell then selects the cell's row, and for any
        /// column except the first it starts editing and moves keyboard focus into the Control
        /// found inside the cell.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            bool isPath = IsUiElementCellPathType(e.OriginalSource);
            DataGridCell dataGridCell = GetUiElementCell(e.OriginalSource as DependencyObject);
            DataGridRow dataGridRow = GetUiElementRow(e.OriginalSource as FrameworkElement);
            
            if (dataGridCell != null && dataGridRow != null)
            {
                // A plain click in the first column of a row that is already selected does nothing
                // more. Even a click on a Path there only re-selects the row, because editing
                // below is limited to the other columns.
                if ((dataGridCell.Column.DisplayIndex == 0) && dataGridRow.IsSelected && !isPath)
                {
                    return;
                }

                // Work continues only when the event's Source is the DataGrid.
                DataGrid dataGrid = e.Source as DataGrid;
                if (dataGrid != null)
                {
                    if (!dataGridRow.IsSelected)
                    {
                        dataGridRow.IsSelected = true;
                    }

                    if (dataGridCell.Column.DisplayIndex != 0)
                    {
                        Control control = GenericUtils.GetVisualChild<Control>(dataGridCell);
                        // Clicks on a control that already holds keyboard focus are left alone, so
                        // an editor that is already active is not restarted.
                        if (control != null && !control.IsKeyboardFocusWithin)
                        {
                            if (!dataGridCell.IsEditing)
                            {
                                dataGrid.BeginEdit();
                            }
                            control.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the DataGridCell that contains obj, or null. The walk also stops at a column
        /// header, and a header gives null.
        /// </summary>
        private static DataGridCell GetUiElementCell(DependencyObject obj)
        {
            DataGridCell dataGridCell = null;

            while (obj != null && (!(obj is DataGridCell) && !(obj is DataGridColumnHeader)))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }

            if (obj != null && obj is DataGridCell)
            {
                dataGridCell = obj as DataGridCell;
            }

            return dataGridCell;
        }

        /// <summary>
        /// Only the first added item is examined. A PDO row selects its PDO. A mapped-parameter row
        /// selects its parent PDO and the parameter. Rows of any other type, rows without a PDO,
        /// and empty additions change nothing.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                PdoParameterModel selectedPdoItem = e.AddedItems[0] as PdoParameterModel;
                MappedParameterModel selectedParameterItem = e.AddedItems[0] as MappedParameterModel;

                if (selectedPdoItem != null && selectedPdoItem.Pdo != null)
                {
                    OnSelectedPdoChanged(selectedPdoItem);
                }
                
                else if (selectedParameterItem != null && selectedParameterItem.ParentPdo != null)
                {
                    OnSelectedMappableParameterChanged(selectedParameterItem);
                    MakeSureDataGridIsFocused(e, selectedParameterItem);
                }
            }
        }

        /// <summary>
        /// If no generated row container holds the newly selected parameter, keyboard focus is put
        /// on the grid itself.
        /// </summary>
        private void MakeSureDataGridIsFocused(SelectionChangedEventArgs e, MappedParameterModel selectedParameterItem)
        {
            var datagrid = (e.OriginalSource as DataGrid);
            if (datagrid != null)
            {
                DataGridRow row = GetUiElementRow(datagrid, selectedParameterItem);
                if (row == null)
                {
                    
                    datagrid.Focus();
                }
            }
        }

        /// <summary>
        /// Linear scan of the item containers, matching the row item by reference. Items whose
        /// container is not generated give null and are skipped, so a row scrolled out of a
        /// virtualized grid is not found.
        /// </summary>
        private DataGridRow GetUiElementRow(DataGrid dataGrid, MappedParameterModel rowModel)
        {
            DataGridRow dataGridRow = null;
            if(dataGrid != null && rowModel != null)
            {
                for (int i = 0; i < dataGrid.Items.Count; i++)
                {
                    DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
                    if (row != null && row.Item == (object)rowModel)
                    {
                        dataGridRow = row;
                        break;
                    }
                }
            }

            return dataGridRow;
        }

        /// <summary>
        /// PdoParameterChanged is raised even when the row carries no parameter object. The help id
        /// and MappableParameterChanged follow only when a parameter exists.
        /// </summary>
        private void OnSelectedMappableParameterChanged(MappedParameterModel selectedParameterItem)
        {
            if (selectedParameterItem != null)
            {
                PdoMappableParameter mappableParameter = selectedParameterItem.Parameter;
                _selectedPdo = selectedParameterItem.ParentPdo;

                OnPdoParameterChanged(new PdoParameterEventArgs(_selectedPdo));

                if (mappableParameter != null)
                {
                    SetObjectHelpId(mappableParameter.Index, mappableParameter.SubIndex);

                    OnMappableParameterChanged(new MappableParameterEventArgs(mappableParameter));
                }
            }
        }

        private void OnSelectedPdoChanged(PdoParameterModel selectedPdoItem)
        {
            _selectedPdo = selectedPdoItem.Pdo;

            if (_selectedPdo != null)
            {
                StructuredParameterEntryProxy parameter = _selectedPdo.Parameter;
                if(parameter != null)
                {
                    // A PDO row uses the PDO parameter's own index with sub-index 0 for help,
                    // while a mapped parameter uses its index and sub-index.
                    SetObjectHelpId(parameter.Index, 0);
                }

                OnPdoParameterChanged(new PdoParameterEventArgs(_selectedPdo));
            }
        }

        protected virtual void OnPdoParameterChanged(PdoParameterEventArgs e)
        {
            PdoParameterChanged?.Invoke(this, e);
        }

        protected virtual void OnMappableParameterChanged(MappableParameterEventArgs e)
        {
            MappableParameterChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Delete is handled only when the event's Source is the TreeGrid, so Delete from other
        /// sources passes on. This override never calls base.OnPreviewKeyDown for any key.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete && e.Source is TreeGrid)
            {
                HandleDeleteKey(ref e);
            }
            else if ((e.Key == Key.Down || e.Key == Key.Up))
            {
                // SelectedRow property changes are not fired when the selected row is changed with Arrow Key Navigation
                // So make sure this event is fired by setting null and then its value

                SelectRow = null;
                SelectRow = SelectedRow;
            }
        }

        /// <summary>
        /// The parameter is removed through PdoConfiguration.DeleteParameter; the tree rows change
        /// in OnParameterDeleted if the configuration raises ParameterDeleted while shown. The key
        /// is marked handled even when nothing is selected or deleted.
        /// </summary>
        private void HandleDeleteKey(ref KeyEventArgs e)
        {
            if (e != null)
            {
                MappedParameterModel mappedParameter = SelectedRow as MappedParameterModel;
                if (mappedParameter != null && _selectedPdo != null && PdoConfiguration != null)
                {
                    PdoConfiguration.DeleteParameter(_selectedPdo, mappedParameter.Parameter);
                }

                e.Handled = true;
            }
        }



        /// <summary>
        /// Both restore hooks do nothing here and return false; the commands above call them and
        /// discard the result.
        /// </summary>
        protected virtual bool OnRestoreDefaultCobIds(DataGridSortingEventArgs obj)
        {
            return false;
        }

        protected virtual bool OnRestoreDefaultMappings()
        {
            return false;
        }

        /// <summary>
        /// The mode argument is not used at this level.
        /// </summary>
        public virtual void Initialize(UiElementInitializeMode mode)
        {
            // Clear sorting holded by framework
            RowSorter = null;
        }

        
        /// <summary>
        /// Declared with new, so only calls made through this type get the restore wiring. The
        /// result is base.AddRow's result, because AddRestoredHandler returns true in every case.
        /// </summary>
        protected new bool AddRow(TreeGridRowModel rowModel, bool expanded)
        {
            bool status = base.AddRow(rowModel, expanded);
            status &= AddRestoredHandler(rowModel);
            return status;
        }

        /// <summary>
        /// Rows that are not PdoTreeGridRowModel are skipped. Adding the same row twice subscribes
        /// the handler twice, so the restore handling would then run twice.
        /// </summary>
        private bool AddRestoredHandler(TreeGridRowModel rowModel)
        {
            PdoTreeGridRowModel pdoRow = rowModel as PdoTreeGridRowModel;
            if(pdoRow != null)
            {
                pdoRow.ParameterMappingRestored += OnParameterMappingRestored;
            }

            return true;
        }

        /// <summary>
        /// These five handlers unwrap the configuration's event args and forward them to the
        /// row-updating methods below.
        /// </summary>
        private void OnParameterAssigned(object sender, MappedParameterEventArgs args)
        {
            AssignParameter(args.Parameter);
        }

        private void OnParameterDeleted(object sender, MappedParameterEventArgs args)
        {
            DeleteParameter(args.Parameter);
        }

        private void OnParameterMovedUp(object sender, MappedParameterEventArgs args)
        {
            MoveParameterUp(args.Pdo, args.Parameter);
        }

        private void OnParameterMovedDown(object sender, MappedParameterEventArgs args)
        {
            MoveParameterDown(args.Pdo, args.Parameter);
        }

        private void OnParametersRestored(object sender, MappedParameterEventArgs args)
        {
            ParametersRestored(args);
        }

        /// <summary>
        /// Runs the restore on the UI thread: directly when no dispatcher is set or the caller is
        /// already on its thread, otherwise synchronously through Dispatcher.Invoke. Nothing
        /// happens while DataRows is null.
        /// </summary>
        protected virtual void OnParameterMappingRestored(TreeGridRowModel parentRowModel, MappedParameterEventArgs args)
        {
            if(DataRows != null)
            {
                if(UiDispatcher == null || UiDispatcher.CheckAccess())
                {
                    RestoreParameterMappingInternal(parentRowModel, args);
                }
                else
                {
                    Action cmd = () => RestoreParameterMappingInternal(parentRowModel, args);
                    UiDispatcher.Invoke(DispatcherPriority.Normal, cmd);
                }
            }
        }

        /// <summary>
        /// The call flagged FirstParameter first removes every mapped-parameter row from every PDO.
        /// Each call then adds its own PDO's mapped objects under parentRowModel. DataRows change
        /// notification is suppressed while LockUpdate is set, but the rows are still edited.
        /// </summary>
        private void RestoreParameterMappingInternal(TreeGridRowModel parentRowModel, MappedParameterEventArgs args)
        {
            if(args.FirstParameter)
            {
                DeleteAllChildRows();
            }
            AddChildRowsUnderParentRow(parentRowModel, args);
            
            if(!LockUpdate)
            {
                OnPropertyChanged("DataRows");
            }
        }

        private void AddChildRowsUnderParentRow(TreeGridRowModel parentRowModel, MappedParameterEventArgs args)
        {
            // Children are added only when parentRowModel is in RawDataRows and is a
            // PdoParameterModel. Each entry of args.Pdo.MappedObjects is added in order.
            if(((IList)RawDataRows).IndexOf(parentRowModel) >= 0)
            {
                foreach (var pdoMappableParameter in args.Pdo.MappedObjects)
                {
                    PdoParameterModel row = parentRowModel as PdoParameterModel;
                    if (row != null)
                    {
                        row.AddParameter(pdoMappableParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Matching rows are gathered first and removed afterwards, because removing items from
        /// RawDataRows while enumerating it would break the enumeration. Each row is removed from
        /// the flat list and from its parent row.
        /// </summary>
        private void DeleteAllChildRows()
        {
            List<TreeGridRowModel> rowsToRemove = new List<TreeGridRowModel>(((IList)RawDataRows).Count);
            foreach (var dataRow in RawDataRows)
            {
                MappedParameterModel rowModel = dataRow as MappedParameterModel;
                if (rowModel != null)
                {
                    rowsToRemove.Add(rowModel);
                }
            }

            foreach (var treeGridRowModel in rowsToRemove)
            {
                ((IList)RawDataRows).Remove(treeGridRowModel);
                treeGridRowModel.ParentRowModel.RemoveRow(treeGridRowModel);
            }

            rowsToRemove.Clear();
        }

        /// <summary>
        /// RegisterEvents unsubscribes first, so calling Show repeatedly does not stack handlers.
        /// Every PDO row then reloads its model data.
        /// </summary>
        public void Show()
        {
            RegisterEvents();
            foreach (var dataRow in RawDataRows)
            {
                (dataRow as PdoParameterModel)?.InitModelData();
            }
        }

        public void Hide()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps exactly one subscription per handler, however
        /// many times this is called.
        /// </summary>
        private void RegisterEvents()
        {
            UnregisterEvents();
            PdoConfiguration.ParameterAssigned += OnParameterAssigned;
            PdoConfiguration.ParameterDeleted += OnParameterDeleted;
            PdoConfiguration.ParameterMovedUp += OnParameterMovedUp;
            PdoConfiguration.ParameterMovedDown += OnParameterMovedDown;
            PdoConfiguration.ParametersRestored += OnParametersRestored;
        }

        private void UnregisterEvents()
        {
            PdoConfiguration.ParameterAssigned -= OnParameterAssigned;
            PdoConfiguration.ParameterDeleted -= OnParameterDeleted;
            PdoConfiguration.ParameterMovedUp -= OnParameterMovedUp;
            PdoConfiguration.ParameterMovedDown -= OnParameterMovedDown;
            PdoConfiguration.ParametersRestored -= OnParametersRestored;
        }

        /// <summary>
        /// The parameter goes under the PDO of the currently selected row, not under a PDO named in
        /// the event. With no PDO or parameter row selected, nothing is added, but the rows are
        /// still refreshed.
        /// </summary>
        private void AssignParameter(PdoMappableParameter parameter)
        {
            UpdateSelectedPdo();

            PdoParameterModel pdoParameterModel = GetSelectedPdoModel();
            if (parameter != null && pdoParameterModel != null)  
            {
                pdoParameterModel.AddParameter(parameter);
            }
            RefreshRows();
        }

        /// <summary>
        /// A selected PDO row yields itself and a selected mapped-parameter row yields its
        /// ParentModel; any other selection yields null.
        /// </summary>
        private PdoParameterModel GetSelectedPdoModel()
        {
            PdoParameterModel pdoParameterModel1 = SelectedRow as PdoParameterModel;
            MappedParameterModel pdoParameterModel2 = SelectedRow as MappedParameterModel;
            PdoParameterModel pdoParameterModel = null;

            if (pdoParameterModel1 != null)
            {
                pdoParameterModel = pdoParameterModel1;
            }
            else if (pdoParameterModel2 != null)
            {
                pdoParameterModel = pdoParameterModel2.ParentModel;
            }

            return pdoParameterModel;
        }

        /// <summary>
        /// When the selection is neither a PDO row nor a mapped-parameter row, _selectedPdo keeps
        /// its previous value.
        /// </summary>
        private void UpdateSelectedPdo()
        {
            PdoParameterModel pdoParameterModel1 = SelectedRow as PdoParameterModel;
            MappedParameterModel pdoParameterModel2 = SelectedRow as MappedParameterModel;

            if (pdoParameterModel1 != null)
            {
                _selectedPdo = pdoParameterModel1.Pdo;
            }
            else if (pdoParameterModel2 != null)
            {
                _selectedPdo = pdoParameterModel2.ParentPdo;
            }
        }

        /// <summary>
        /// Searches the rows of the specified Pdo and returns the row model of the specified mapped parameter
        /// </summary>
        private MappedParameterModel SearchParameter(Pdo pdo, PdoMappableParameter parameter)
        {
            // DataRows is read in display order, each PDO row followed by its parameters. pdoFound
            // is recomputed at every PDO row by comparing Name, so a parameter, matched by
            // reference, counts only when it follows the PDO with the same name. Example: with
            // rows [A, p1, B, p2], searching A for p2 fails, because B resets pdoFound.
            MappedParameterModel foundParameter = null;
            bool pdoFound = false;

            foreach (var dataRow in DataRows)
            {
                if (dataRow is PdoParameterModel)
                {
                    pdoFound = (dataRow as PdoParameterModel).Pdo.Name == pdo.Name;
                }
                else if (dataRow is MappedParameterModel)
                {
                    var mappedParameter = dataRow as MappedParameterModel;
                    if (pdoFound && mappedParameter.Parameter == parameter)
                    {
                        foundParameter = mappedParameter;
                        break;
                    }
                }
            }

            return foundParameter;
        }

        /// <summary>
        /// Starts from the selected row's index, not from mappedParameterModel, and steps one row
        /// at a time, returning the first mapped-parameter row. It stops with null at a
        /// PdoTreeGridRowModel that has several children including mappedParameterModel, or past
        /// either end. Example: rows [A, p1, p2] with p2 selected at index 2, searching backwards,
        /// return p1 at index 1.
        /// </summary>
        private MappedParameterModel GetNeighboringParameterModel(MappedParameterModel mappedParameterModel, bool previous)
        {
            MappedParameterModel neighborParameterModel = null;

            int selectedRowIndex = GetSelectedRowIndex();
            if (selectedRowIndex != -1)
            {
                TreeGridRowModel parameterModel;
                do
                {
                    selectedRowIndex = GetNeighboringIndex(selectedRowIndex, previous);
                    parameterModel = GetParameterModelByIndex(selectedRowIndex);

                    if (parameterModel is MappedParameterModel)
                    {
                        neighborParameterModel = parameterModel as MappedParameterModel;
                        break;
                    }

                    if (parameterModel is PdoTreeGridRowModel && HasChildRows(parameterModel) && HasParameterSiblings(parameterModel, mappedParameterModel))
                    {
                        break;
                    }
                }
                while (parameterModel != null);
            }

            return neighborParameterModel;
        }

        private bool HasChildRows(TreeGridRowModel treeGridRowModel)
        {
            bool hasChildRows = false;
            // ChildRows is copied into a list only to count it.
            if (treeGridRowModel != null && (treeGridRowModel.ChildRows.ToList().Count > 0))
            {
                hasChildRows = true;
            }
            return hasChildRows;
        }

        /// <summary>
        /// True only when mappedParameterModel is one of this row's children and the row has at
        /// least two children.
        /// </summary>
        private bool HasParameterSiblings(TreeGridRowModel treeGridRowModel, MappedParameterModel mappedParameterModel)
        {
            bool hasParameterSiblings = false;
            if (treeGridRowModel != null && mappedParameterModel != null)
            {
                List<TreeGridRowModel> childRows = treeGridRowModel.ChildRows.ToList();
                foreach (var childRow in childRows)
                {
                    if (childRow == mappedParameterModel)
                    {
                        hasParameterSiblings = childRows.Count > 1;
                    }
                }
            }
            return hasParameterSiblings;
        }

        private int GetNeighboringIndex(int index, bool previous)
        {
            int neighborIndex;

            if (previous)
            {
                neighborIndex = index - 1;
            }
            else
            {
                neighborIndex = index + 1;
            }

            return neighborIndex;
        }

        /// <summary>
        /// Position of SelectedRow in RawDataRows, compared by reference, or -1 when nothing
        /// matches. GetParameterModelByIndex reads the same list, so the indices agree.
        /// </summary>
        private int GetSelectedRowIndex()
        {
            int selectedRowIndex = -1;
            int fetchIndex = 0;

            foreach (var dataRow in RawDataRows)
            {
                if (dataRow == SelectedRow)
                {
                    selectedRowIndex = fetchIndex;
                    break;
                }
                fetchIndex++;
            }

            return selectedRowIndex;
        }

        private TreeGridRowModel GetParameterModelByIndex(int index)
        {
            TreeGridRowModel parameterModel = null;

            var rows = RawDataRows.Cast<TreeGridRowModel>().ToList();

            // Indices below 1 or beyond the last row give null, which ends the loop in
            // GetNeighboringParameterModel.
            if (index > 0 && index < rows.Count())
            {
                parameterModel = rows[index];
            }

            return parameterModel;
        }

        /// <summary>
        /// Both neighbours are looked up before the deletion, while the row indices still include
        /// the row being removed. This relies on the selected row belonging to the PDO being
        /// edited.
        /// </summary>
        private void DeleteParameter(PdoMappableParameter parameter)
        {
            bool selectPreviousParameter = false;
            UpdateSelectedPdo();

            PdoParameterModel pdoParameterModel = GetSelectedPdoModel();
            if (pdoParameterModel != null)
            {
                MappedParameterModel mappedParameter = SearchParameter(pdoParameterModel.Pdo, parameter);
                MappedParameterModel previousMappedParameter = GetNeighboringParameterModel(mappedParameter, true);
                MappedParameterModel nextMappedParameter = GetNeighboringParameterModel(mappedParameter, false);

                if (mappedParameter != null)
                {
                    selectPreviousParameter = pdoParameterModel.DeleteParameter(mappedParameter);
                }

                RefreshRows();
                
                // When the model reports true, the selection moves to the previous parameter,
                // otherwise to the next one, otherwise back to the PDO. A false result leaves the
                // selection untouched.
                if (selectPreviousParameter && previousMappedParameter != null)
                {
                    SelectRow = previousMappedParameter;
                    UpdateSelectedPdo();
                }
                else if (selectPreviousParameter && nextMappedParameter != null)
                {
                    SelectRow = nextMappedParameter;
                    UpdateSelectedPdo();
                }
                else if (selectPreviousParameter)
                {
                    // No neighbour remains, so this only re-raises PdoParameterChanged for the
                    // PDO; the selected row is not changed here.
                    OnSelectedPdoChanged(pdoParameterModel);
                }
            }
        }

        private void MoveParameterUp(Pdo pdo, PdoMappableParameter parameter)
        {
            // The PDO model comes from the current selection, while the row is looked up in the
            // PDO carried by the event. After the move and refresh, the moved row is selected
            // again; it is null when the search failed.
            PdoParameterModel pdoParameterModel = GetSelectedPdoModel();
            MappedParameterModel mappedParameter = SearchParameter(pdo, parameter);
            if (pdoParameterModel != null && mappedParameter != null)  
            {
                pdoParameterModel.MoveParameterUp(mappedParameter);
            }

            RefreshRows();
            SelectedRow = mappedParameter;
        }

        private void MoveParameterDown(Pdo pdo, PdoMappableParameter parameter)
        {
            // Mirrors MoveParameterUp, moving the row one place down.
            PdoParameterModel pdoParameterModel = GetSelectedPdoModel();
            MappedParameterModel mappedParameter = SearchParameter(pdo, parameter);
            if (pdoParameterModel != null && mappedParameter != null)
            {
                pdoParameterModel.MoveParameterDown(mappedParameter);
            }

            RefreshRows();
            SelectedRow = mappedParameter;
        }

        /// <summary>
        /// Same thread handling as OnParameterMappingRestored: direct on the UI thread or with no
        /// dispatcher, otherwise through a blocking Invoke.
        /// </summary>
        private void ParametersRestored(MappedParameterEventArgs args)
        {
            if (UiDispatcher == null || UiDispatcher.CheckAccess())
            {
                OnParametersRestoredInternal(args);
            }
            else
            {
                Action cmd = () => OnParametersRestoredInternal(args);
                UiDispatcher.Invoke(DispatcherPriority.Normal, cmd);
            }
        }

        /// <summary>
        /// Matches the PDO by reference and returns the first matching row, or null when no row
        /// holds that PDO.
        /// </summary>
        private PdoParameterModel SearchPdo(Pdo pdoToSearch)
        {
            PdoParameterModel foundPdoParameter = null;
            foreach (var dataRow in RawDataRows)
            {
                PdoParameterModel pdoParameterModel = dataRow as PdoParameterModel;
                if (pdoParameterModel != null && pdoParameterModel.Pdo == pdoToSearch)  
                {
                    foundPdoParameter = pdoParameterModel;
                    break;
                }
            }

            return foundPdoParameter;
        }

        private void OnParametersRestoredInternal(MappedParameterEventArgs args)
        {
            // While LockUpdate is set, the restore is skipped entirely, refresh included.
            // RestoreParameterMappingInternal, by contrast, still edits its rows and skips only
            // the notification.
            if (!LockUpdate)
            {
                PdoParameterModel pdoParameterModel = SearchPdo(args.Pdo);
                if (pdoParameterModel != null)
                {
                    pdoParameterModel.RestoreParameter(args);
                }

                RefreshRows();
                OnPropertyChanged("DataRows");
            }
        }
    }
}
