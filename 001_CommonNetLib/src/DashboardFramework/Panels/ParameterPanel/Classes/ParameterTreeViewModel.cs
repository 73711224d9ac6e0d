/*
 * Builds and drives a tree grid of device parameters for either an axis or a controller, limited
 * by a parameter filter. Load stops and disconnects the previous parameters and clears the rows.
 * It then reads the filtered entries from the configured proxy into an in-memory cache tree, turns
 * that tree into up to three levels of rows, connects each row to a live parameter or struct
 * variable, and pairs it with an editor view model. The list of model/view-model pairs is the
 * shared state that auto-update, disconnect, lookup and value reading all walk, and it is matched
 * to rows by UniqueId. Auto-update is started and stopped per row as the grid loads and unloads
 * rows, and for all visible rows through ShowView and HideView; Close tears everything down.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;

    using CommonNetLib.Common;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.Controls.Parameters.Classes;
    using CommonNetLib.DashboardFramework.Controls.ParameterFilter;
    using CommonNetLib.Controls.TreeGridCtrl;

    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Controller;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    using CommonNetLib.MvvmFramework.Commands;

    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;

    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

    /// <summary>
    /// Each constructor stores only one of _axisProxy and _controllerProxy, and every device-facing
    /// method checks both for null, so the same code serves either source. _defaultLevelExpanded
    /// encodes the starting expansion depth: -1 collapses everything, 0 expands the first level,
    /// and 1 expands the first and second levels.
    /// </summary>
    public class ParameterTreeViewModel : TreeGridViewModel
    {
        /// <summary>
        /// 'AxisProxy' field.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// 'ControllerProxy' field.
        /// </summary>
        private readonly ControllerProxy _controllerProxy;
        /// <summary>
        /// 'ParameterFilterProxy' field.
        /// </summary>
        private readonly ParameterFilterProxy _parameterFilterProxy;

        /// <summary>
        /// 'ParameterTreeView' object field.
        /// </summary>
        private ParameterTreeView _parameterTreeView;
        /// <summary>
        /// 'ParameterModelViewModelPairs' object field.
        /// </summary>
        private List<ParameterModelViewModelPair> _parameterModelViewModelPairs;
        /// <summary>
        /// 'CacheTree' object field.
        /// </summary>
        private TreeNode<ParameterEntryCacheItem> _cacheTree;

        /// <summary>
        /// 'DefaultLevelExpanded' field.
        /// </summary>
        private int _defaultLevelExpanded = -1;

        /// <summary>
        /// 'ReadValueCommand' object field.
        /// </summary>
        private ICommand _readValueCommand;
        /// <summary>
        /// 'DefineParameterFilterCommand' object field.
        /// </summary>
        private ICommand _defineParameterFilterCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterTreeViewModel"/> class.
        /// </summary>
        public ParameterTreeViewModel(AxisProxy axisProxy, ParameterFilterProxy parameterFilterProxy)
        {
            // Row ordering is delegated to ParameterRowSorter; the controller constructor installs
            // the same sorter.
            RowSorter = new ParameterRowSorter();

            // Only the axis proxy is stored here, so _controllerProxy stays null and every
            // controller branch in the class is skipped for this instance.
            _axisProxy = axisProxy;
            _parameterFilterProxy = parameterFilterProxy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterTreeViewModel"/> class.
        /// </summary>
        public ParameterTreeViewModel(ControllerProxy controllerProxy, ParameterFilterProxy parameterFilterProxy)
        {
            // Same sorter setup as the axis constructor, so both kinds of instance sort rows
            // identically.
            RowSorter = new ParameterRowSorter();

            // Mirror of the axis constructor: _axisProxy stays null, so the controller proxy is
            // the single source for connect, filter and disconnect calls.
            _controllerProxy = controllerProxy;
            _parameterFilterProxy = parameterFilterProxy;
        }

        /// <summary>
        /// Gets the 'ReadValueCommand' property.
        /// </summary>
        public ICommand ReadValueCommand
        {
            get
            {
                // Created on first access and cached in the field afterwards; the can-execute
                // delegate returns true, so the command is always enabled and reads the selected
                // row online through OnReadValue.
                return _readValueCommand ?? (_readValueCommand = new DelegateCommand(OnReadValue, () => true));
            }
        }

        /// <summary>
        /// Gets the 'DefineParameterFilterCommand' property.
        /// </summary>
        public ICommand DefineParameterFilterCommand
        {
            get
            {
                // Lazily created like ReadValueCommand and always enabled; executing it opens the
                // filter definition through whichever proxy this instance holds.
                return _defineParameterFilterCommand
                       ?? (_defineParameterFilterCommand = new DelegateCommand(OnDefineParameterFilter, () => true));
            }
        }

        /// <summary>
        /// Raised when [load completed].
        /// </summary>
        public event EventHandler LoadCompleted;

        /// <summary>
        /// Raised when [parameter filter changed].
        /// </summary>
        public event EventHandler<ParameterFilterEventArgs> ParameterFilterChanged;

        /// <summary>
        /// Raises the <see cref="E:LoadCompleted" /> event.
        /// </summary>
        protected virtual void OnLoadCompleted()
        {
            // Rows are refreshed and resorted by the Index column before subscribers are notified,
            // so LoadCompleted handlers see the final ordered row list.
            RefreshRows();
            ResortRows("Index");

            // The handler is copied to a local before the null check, so an unsubscription between
            // the check and the call cannot leave a null delegate being invoked.
            var loadCompleted = LoadCompleted;
            if (loadCompleted != null)
            {
                loadCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Sorting" /> event.
        /// </summary>
        /// <param name="e">The <see cref="DataGridSortingEventArgs"/> instance containing the event data.</param>
        protected override void OnSorting(DataGridSortingEventArgs e)
        {
            // Columns at display positions 0, 1 and 4 keep the hierarchical layout, and sorting by
            // any other column switches every row to flat mode. Example: sorting by the column at
            // display index 2 sets TreeViewMode to false on all rows.
            var isTreeMode = e.Column.DisplayIndex == 0 || e.Column.DisplayIndex == 1 || e.Column.DisplayIndex == 4;

            // LockUpdate stays true across the loop that changes every row's mode and is released
            // before the base sort runs.
            LockUpdate = true;

            foreach (var dataRow in DataRows)
            {
                // Rows that are not TreeGridRowModel instances keep their current mode.
                var treeGridRowModel = dataRow as TreeGridRowModel;
                if (treeGridRowModel != null)
                {
                    treeGridRowModel.TreeViewMode = isTreeMode;
                }
            }

            LockUpdate = false;

            // The base sort runs after the mode change, so it works on rows already switched to
            // tree or flat mode.
            base.OnSorting(e);
        }

        /// <summary>
        /// Raises the <see cref="E:ParameterFilterChanged"/> event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ParameterFilterEventArgs"/> instance containing the event data.</param>
        protected virtual void OnParameterFilterChanged(ParameterFilterEventArgs eventArgs)
        {
            var parameterFilterChanged = ParameterFilterChanged;
            if (parameterFilterChanged != null)
            {
                parameterFilterChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MouseDoubleClick"/> event.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // A double-click on a row puts that row's last cell into edit mode, provided the cell
            // is neither already editing nor read-only.
            if (e != null)
            {
                var originalSource = e.OriginalSource as FrameworkElement;
                // Walks up the visual tree from the clicked element until a DataGridRow is found;
                // if the root is passed first, originalSource ends as null and nothing happens.
                while (!(originalSource is DataGridRow) && originalSource != null)
                {
                    originalSource = VisualTreeHelper.GetParent(originalSource) as FrameworkElement;
                }

                var dataGridRow = originalSource as DataGridRow;
                if (dataGridRow != null)
                {
                    var dataGridCellsPresenter = GenericUtils.GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                    if (dataGridCellsPresenter != null && dataGridCellsPresenter.Items.Count > 0)
                    {
                        // The last cell container of the row is taken; with three cells the index
                        // is 2. The container can be null if it has not been generated, in which
                        // case nothing is edited.
                        var index = dataGridCellsPresenter.Items.Count - 1;
                        var dataGridCell = (DataGridCell) dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(index);
                        if (dataGridCell != null)
                        {
                            var dataGridCellIsEditing = dataGridCell.IsEditing;
                            var dataGridCellIsReadOnly = dataGridCell.IsReadOnly;

                            if (!dataGridCellIsEditing && !dataGridCellIsReadOnly)
                            {
                                // The cell is focused and selected first so that it is the grid's
                                // current cell when BeginEdit is called on the owning grid.
                                var dataGrid = GenericUtils.FindVisualParent<DataGrid>(dataGridCell);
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

                                    dataGrid.BeginEdit();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:PreviewMouseDoubleClick"/> event.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // A double-click anywhere inside a column header is marked handled and returns early,
            // so neither row selection nor the base handler sees it.
            var dataGridColumnHeader = e.OriginalSource as DependencyObject;
            while (dataGridColumnHeader != null && !(dataGridColumnHeader is DataGridColumnHeader))
            {
                dataGridColumnHeader = VisualTreeHelper.GetParent(dataGridColumnHeader);
            }

            if (dataGridColumnHeader != null)
            {
                e.Handled = true;
                return;
            }
            else
            {
                // Otherwise the enclosing row is located the same way as in OnMouseDoubleClick and
                // given focus and selection before the base handler runs.
                var originalSource = e.OriginalSource as FrameworkElement;
                while (!(originalSource is DataGridRow) && originalSource != null)
                {
                    originalSource = VisualTreeHelper.GetParent(originalSource) as FrameworkElement;
                }

                if (originalSource != null)
                {
                    var dataGridRow = originalSource as DataGridRow;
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
                }
            }

            base.OnPreviewMouseDoubleClick(e);
        }

        /// <summary>
        /// Raises the <see cref="E:SelectionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Only the first newly added item is used, so when several rows are added to the
            // selection at once the help id follows the first of them; rows that are not parameter
            // rows are ignored.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var parameterEntryRowModel = e.AddedItems[0] as ParameterEntryRowModel;
                if (parameterEntryRowModel != null)
                {
                    // The help id is keyed by the row's Index and SubIndex, so struct-variable
                    // rows report their own index pair.
                    SetObjectHelpId(parameterEntryRowModel.Index, parameterEntryRowModel.SubIndex);
                }
            }
        }

        /// <summary>
        /// Inits the view.
        /// </summary>
        /// <param name="parameterTreeView">The parameter tree view.</param>
        public void InitView(ParameterTreeView parameterTreeView)
        {
            _parameterTreeView = parameterTreeView;
        }

        /// <summary>
        /// Inits the view models.
        /// </summary>
        private void InitViewModels()
        {
            // Runs after all rows exist and binds each editor to its connected model, with
            // LockUpdate true for the whole pass.
            LockUpdate = true;

            if (_parameterModelViewModelPairs != null)
            {
                foreach (var parameterModelViewModelPair in _parameterModelViewModelPairs)
                {
                    var parameterViewModel = parameterModelViewModelPair.ViewModel;
                    var parameterModel = parameterModelViewModelPair.Model;

                    // Pairs with a null view model, such as structured group rows, are skipped
                    // here.
                    if (parameterViewModel != null && parameterModel != null)
                    {
                        parameterViewModel.InitModel(parameterModel);
                    }
                }
            }

            LockUpdate = false;
        }

        /// <summary>
        /// Inits the default level expanded.
        /// </summary>
        private void InitDefaultLevelExpanded()
        {
            // With a null filter proxy the field keeps its current value, which is -1 until a
            // filter has been seen.
            if (_parameterFilterProxy != null)
            {
                // An empty filter leaves all rows collapsed.
                if (_parameterFilterProxy.IsEmpty)
                {
                    _defaultLevelExpanded = -1;
                }
                else
                {
                    // initially expand all parameters if we have less than 20 (random chosen number)
                    var list = new List<string>(_parameterFilterProxy.ParameterUniqueIds);
                    // Example: a filter with 12 ids sets the level to 0, so top-level rows start
                    // expanded and their children start collapsed. With 25 ids the level stays -1.
                    _defaultLevelExpanded = -1;
                    if (list.Count <= 20)
                    {
                        _defaultLevelExpanded = 0;
                    }

                    if (list.Count <= -1)
                    {
                        _defaultLevelExpanded = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the controller parameter entries cache.
        /// </summary>
        private void PrepareControllerParameterEntriesCache()
        {
            // The filter is pushed to the controller first. The controller's entries are read into
            // a new cache tree only when the controller accepts the filter and the filter is
            // either empty or lists at least one id. Otherwise _cacheTree keeps whatever an
            // earlier Load built, or null before the first Load.
            if (_controllerProxy != null && _parameterFilterProxy != null)
            {
                if (_controllerProxy.SetParameterFilter(_parameterFilterProxy))
                {
                    // A filter that is not flagged empty but lists no ids skips the cache build.
                    if (_parameterFilterProxy.IsEmpty || _parameterFilterProxy.ParameterUniqueIds.Any())
                    {
                        var items = _controllerProxy.ParameterEntryBaseItems;
                        AddParametersToCache(items);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the axis parameter entries cache.
        /// </summary>
        private void PrepareAxisParameterEntriesCache()
        {
            // Same steps as the controller version, for the axis proxy. Because only one proxy is
            // set, at most one of the two prepare methods builds the cache in a Load.
            if (_axisProxy != null && _parameterFilterProxy != null)
            {
                if (_axisProxy.SetParameterFilter(_parameterFilterProxy))
                {
                    if (_parameterFilterProxy.IsEmpty || _parameterFilterProxy.ParameterUniqueIds.Any())
                    {
                        var items = _axisProxy.ParameterEntryBaseItems;
                        AddParametersToCache(items);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the parameters to cache.
        /// </summary>
        /// <param name="parameterEntryBaseItems">The parameter entry base items.</param>
        private void AddParametersToCache(IEnumerable<ParameterEntryBaseProxy> parameterEntryBaseItems)
        {
            // A fresh root node replaces the previous cache before items are added. A null
            // sequence therefore yields a root with no children and no rows.
            _cacheTree = new TreeNode<ParameterEntryCacheItem>();
            if (parameterEntryBaseItems != null)
            {
                foreach (var item in parameterEntryBaseItems)
                {
                    AddParameterEntryItemToCache(item);
                }
            }
        }

        /// <summary>
        /// Adds the parameter entry item to cache.
        /// </summary>
        /// <param name="parameterEntryBaseProxy">The parameter entry base proxy.</param>
        private void AddParameterEntryItemToCache(ParameterEntryBaseProxy parameterEntryBaseProxy)
        {
            // Three shapes are cached. A plain parameter entry becomes a top-level node, with its
            // struct variables as children when its data type is Struct. A structured entry
            // becomes a group node holding its parameter entries, each with its own
            // struct-variable children, which gives three levels. Any other entry becomes a bare
            // top-level node.
            if (parameterEntryBaseProxy is ParameterEntryProxy)
            {
                var parameterEntryProxy = parameterEntryBaseProxy as ParameterEntryProxy;

                var parameterEntryCacheItem = new ParameterEntryCacheItem
                {
                    UniqueId = parameterEntryProxy.UniqueId,
                    Index = parameterEntryProxy.Index,
                    SubIndex = parameterEntryProxy.SubIndex,
                    Bit = GetBitInfo(parameterEntryProxy),
                    Name = parameterEntryProxy.Label,
                    Access = parameterEntryProxy.AccessTypeLabel,
                    Type = parameterEntryProxy.DataTypeLabel
                };

                // AddChild returns the new node so that the entry's struct variables can be added
                // beneath it.
                var treeNode = _cacheTree.AddChild(parameterEntryCacheItem);
                if (parameterEntryProxy.DataType == DataType.Struct)
                {
                    foreach (var structVariableProxy in parameterEntryProxy.StructVariables)
                    {
                        // Struct-variable ids are prefixed with the parent's id, so parent 'P1'
                        // with variable 'V2' yields 'P1_V2', which keeps ids distinct across
                        // parents. The bare variable id is kept in StructVariable so
                        // AddParameterEntryRow can connect the variable later.
                        var structVariableCacheItem = new ParameterEntryCacheItem
                        {
                            UniqueId = parameterEntryProxy.UniqueId + "_" + structVariableProxy.UniqueId,
                            Index = structVariableProxy.Index,
                            SubIndex = structVariableProxy.SubIndex,
                            Bit = structVariableProxy.BitInfo,
                            Name = structVariableProxy.Label,
                            Access = structVariableProxy.AccessTypeLabel,
                            Type = structVariableProxy.DataTypeLabel,
                            BitOffset = structVariableProxy.OffsetInBits,
                            StructVariable = structVariableProxy.UniqueId
                        };

                        treeNode.AddChild(structVariableCacheItem);
                    }
                }
            }
            else if (parameterEntryBaseProxy is StructuredParameterEntryProxy)
            {
                var structuredParameterEntryProxy = parameterEntryBaseProxy as StructuredParameterEntryProxy;

                // The group node gets no UniqueId or SubIndex. Structured marks it so that
                // CreateViewModel later gives it no editor.
                var parameterStructCacheItem = new ParameterEntryCacheItem
                {
                    Index = parameterEntryBaseProxy.Index,
                    Name = parameterEntryBaseProxy.Label,
                    Structured = true
                };

                var parameterStructTreeNode = _cacheTree.AddChild(parameterStructCacheItem);

                // Each entry of the group becomes a second-level node, and its struct variables
                // become third-level nodes, the deepest level AddParameterEntryRows walks.
                foreach (var parameterEntryProxy in structuredParameterEntryProxy.ParameterEntryItems)
                {
                    var parameterEntryCacheItem = new ParameterEntryCacheItem
                    {
                        UniqueId = parameterEntryProxy.UniqueId,
                        Index = parameterEntryProxy.Index,
                        SubIndex = parameterEntryProxy.SubIndex,
                        Bit = GetBitInfo(parameterEntryProxy),
                        Name = parameterEntryProxy.Label,
                        Access = parameterEntryProxy.AccessTypeLabel,
                        Type = parameterEntryProxy.DataTypeLabel
                    };

                    var treeNode = parameterStructTreeNode.AddChild(parameterEntryCacheItem);
                    if (parameterEntryProxy.DataType == DataType.Struct)
                    {
                        foreach (var structVariableProxy in parameterEntryProxy.StructVariables)
                        {
                            var structVariableCacheItem = new ParameterEntryCacheItem
                            {
                                UniqueId = parameterEntryProxy.UniqueId + "_" + structVariableProxy.UniqueId,
                                Index = structVariableProxy.Index,
                                SubIndex = structVariableProxy.SubIndex,
                                Bit = structVariableProxy.BitInfo,
                                Name = structVariableProxy.Label,
                                Access = structVariableProxy.AccessTypeLabel,
                                Type = structVariableProxy.DataTypeLabel,
                                BitOffset = structVariableProxy.OffsetInBits,
                                StructVariable = structVariableProxy.UniqueId
                            };

                            treeNode.AddChild(structVariableCacheItem);
                        }
                    }
                }
            }
            else
            {
                // An entry of an unrecognized proxy type gets only identity and name; its access,
                // type and bit fields remain unset.
                var parameterEntryCacheItem = new ParameterEntryCacheItem
                {
                    UniqueId = parameterEntryBaseProxy.UniqueId,
                    Index = parameterEntryBaseProxy.Index,
                    Name = parameterEntryBaseProxy.Label
                };

                _cacheTree.AddChild(parameterEntryCacheItem);
            }
        }

        /// <summary>
        /// Gets the bit info.
        /// </summary>
        /// <param name="parameterEntryProxy">The parameter entry proxy.</param>
        private string GetBitInfo(ParameterEntryProxy parameterEntryProxy)
        {
            // Bit info is returned only for Struct-typed entries; any other entry, or a null one,
            // yields an empty string.
            var bitInfo = string.Empty;
            if (parameterEntryProxy != null)
            {
                if (parameterEntryProxy.DataType == DataType.Struct)
                {
                    bitInfo = parameterEntryProxy.BitInfo;
                }
            }

            return bitInfo;
        }

        /// <summary>
        /// Reloads the whole grid, and the step order matters. The expansion level must be known
        /// before rows are added, because expansion is decided as each row is created. The cache
        /// must be built before rows, and rows, connections and pairs must exist before
        /// InitViewModels binds them.
        /// </summary>
        public void Load()
        {
            // The old parameters are stopped and disconnected before their rows and pairs are
            // cleared.
            HideView();
            DisconnectParameters();
            ClearViewModel();
            InitDefaultLevelExpanded();
            // Both prepare calls run, but each returns at once unless its proxy was passed to the
            // constructor.
            PrepareControllerParameterEntriesCache();
            PrepareAxisParameterEntriesCache();
            // Creates rows, connections and model/view-model pairs from the cache; the editors are
            // bound to their models only afterwards, in InitViewModels.
            AddParameterEntryRows();
            InitViewModels();
            OnLoadCompleted();
        }

        /// <summary>
        /// Adds the parameter entry rows.
        /// </summary>
        private void AddParameterEntryRows()
        {
            // Walks at most three levels: top nodes, their children and their grandchildren. Any
            // deeper nodes get no rows.
            if (_cacheTree != null)
            {
                foreach (var treeNode in _cacheTree.Children)
                {
                    // A top-level row is expanded when _defaultLevelExpanded is 0 or more, and a
                    // second-level row when it is 1 or more.
                    var rowModel = AddParameterEntryRow(treeNode.Value, null, IsFirstLevelByDefaultExpanded());
                    foreach (var childNode in treeNode.Children)
                    {
                        var childRowModel = AddParameterEntryRow(childNode.Value, rowModel, IsSecondLevelByDefaultExpanded());
                        foreach (var leafNode in childNode.Children)
                        {
                             // Leaf rows are always added collapsed.
                             AddParameterEntryRow(leafNode.Value, childRowModel, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the parameter entry row.
        /// </summary>
        /// <param name="parameterEntryCacheItem">The parameter entry cache item.</param>
        /// <param name="parentRow">The parent row.</param>
        /// <param name="expanded">if set to <c>true</c> [expanded].</param>
        private ParameterEntryRowModel AddParameterEntryRow(ParameterEntryCacheItem parameterEntryCacheItem,
                                                            ParameterEntryRowModel parentRow, bool expanded)
        {
            // A null cache item yields null. A child whose parent returned null is then added at
            // the root, because AddParameterEntryRow treats a null parentRow as top level.
            ParameterEntryRowModel result = null;

            if (parameterEntryCacheItem != null)
            {
                var parameterEntryRowModel = new ParameterEntryRowModel
                {
                    UniqueId = parameterEntryCacheItem.UniqueId,
                    Index = parameterEntryCacheItem.Index,
                    SubIndex = parameterEntryCacheItem.SubIndex,
                    Bits = parameterEntryCacheItem.Bit,
                    Name = parameterEntryCacheItem.Name,
                    Access = parameterEntryCacheItem.Access,
                    Type = parameterEntryCacheItem.Type,
                    StructVariable = parameterEntryCacheItem.StructVariable,
                    BitOffset = parameterEntryCacheItem.BitOffset
                };

                // Rows without a StructVariable are connected directly by Index and SubIndex.
                // Struct-variable rows are connected through their parent row's connected
                // parameter, which is why parents must be added before their children.
                if (string.IsNullOrEmpty(parameterEntryRowModel.StructVariable))
                {
                    ViewConnectedParameterProxy connectedParameter;
                    if (ConnectParameter(parameterEntryRowModel.Index, parameterEntryRowModel.SubIndex, out connectedParameter))
                    {
                        // If the connection fails, Value stays unset and no pair is recorded, so
                        // the row shows no editor and is skipped by auto-update, reading and
                        // disconnect.
                        parameterEntryRowModel.Value = CreateViewModel(connectedParameter, parameterEntryCacheItem.Structured);
                    }
                }
                else
                {
                    // The parent's connection is found through the pair list by matching the
                    // parent row's UniqueId against the pair model's UniqueId.
                    var connectedParameter = GetConnectedParameter(parentRow);

                    ViewConnectedStructVariableProxy connectedStructVariable;
                    if (ConnectStructVariable(connectedParameter, parameterEntryRowModel.StructVariable, out connectedStructVariable))
                    {
                        parameterEntryRowModel.Value = CreateViewModel(connectedStructVariable);
                    }
                }

                // A child row goes under its parent with the requested expansion; a row without a
                // parent becomes a top-level grid row.
                if (parentRow != null)
                {
                    parentRow.AddRow(parameterEntryRowModel, expanded);
                }
                else
                {
                    AddRow(parameterEntryRowModel, expanded);
                }

                result = parameterEntryRowModel;
            }

            return result;
        }

        /// <summary>
        /// Creates the view model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="structuredParameter">if set to <c>true</c> [structured parameter].</param>
        private ParameterViewModelBase CreateViewModel(IParameterModel model, bool structuredParameter = false)
        {
            // Chooses the editor from the model's default-value dimension and data type, then
            // records the model with that editor in the pair list. Structured group rows get a
            // null editor but are still recorded, so their connection is found later for
            // auto-update and disconnect.
            ParameterViewModelBase result = null;

            if (model != null)
            {
                if (!structuredParameter)
                {
                    var factor = 0.0;
                    var dimension = string.Empty;
                    // GetDefaultValue fills factor and dimension by reference; only the dimension
                    // is used to choose the editor.
                    model.GetDefaultValue(ref factor, ref dimension);
                    // The percent check comes before the data-type check, so an Enum parameter
                    // whose dimension is '%' still gets a slider.
                    if (dimension == "%")
                    {
                        result = new ParameterSliderViewModel
                        {
                            ShowLabel = false,
                            ContainerMode = ContainerMode.DataGrid
                        };
                    }
                    else
                    {
                        // Enum and Boolean values get a combo box and every other type gets a text
                        // editor; all editors hide their label and run in data-grid container
                        // mode.
                        if (model.DataType == DataType.Enum ||
                            model.DataType == DataType.Boolean)
                        {
                            result = new ParameterComboViewModel
                            {
                                ShowLabel = false,
                                ContainerMode = ContainerMode.DataGrid
                            };
                        }
                        else
                        {
                            result = new ParameterEditViewModel
                            {
                                ShowLabel = false,
                                ContainerMode = ContainerMode.DataGrid
                            };
                        }
                    }
                }

                // The list is created on first use and never replaced afterwards; ClearViewModel
                // empties it in place.
                if (_parameterModelViewModelPairs == null)
                {
                    _parameterModelViewModelPairs = new List<ParameterModelViewModelPair>();
                }

                _parameterModelViewModelPairs.Add(
                      new ParameterModelViewModelPair
                      {
                          Model = model,
                          ViewModel = result
                      });
            }

            return result;
        }

        /// <summary>
        /// Determines whether the first level is expanded.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the first level is expanded; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFirstLevelByDefaultExpanded()
        {
            // True for levels 0 and 1, which InitDefaultLevelExpanded sets only for a filter of 20
            // or fewer ids.
            return _defaultLevelExpanded >= 0;
        }

        /// <summary>
        /// Determines whether the second level is expanded.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the second level is expanded; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSecondLevelByDefaultExpanded()
        {
            return _defaultLevelExpanded >= 1;
        }

        /// <summary>
        /// Stops auto-update, disconnects and clears even when stopping fails; the return value
        /// reports only the stop result.
        /// </summary>
        public bool Close()
        {
            var hideOk = HideView();
            DisconnectParameters();
            ClearViewModel();

            return hideOk;
        }

        /// <summary>
        /// DisconnectParameters must run before this, because it walks the same pair list that is
        /// emptied here and the connections would otherwise be forgotten while still open.
        /// </summary>
        private void ClearViewModel()
        {
            if (_parameterModelViewModelPairs != null)
            {
                _parameterModelViewModelPairs.Clear();
            }

            // Rows are deleted after the pairs are forgotten, so nothing left in the list refers
            // to a deleted row.
            DeleteAllRows();
        }

        /// <summary>
        /// Disconnects the parameters.
        /// </summary>
        private void DisconnectParameters()
        {
            // Only models that are ViewConnectedParameterProxy instances are disconnected;
            // struct-variable models in the list are not passed to DisconnectParameter.
            if (_parameterModelViewModelPairs != null)
            {
                foreach (var parameterModelViewModelPair in _parameterModelViewModelPairs)
                {
                    var connectedParameter = parameterModelViewModelPair.Model as ViewConnectedParameterProxy;
                    if (connectedParameter != null)
                    {
                        DisconnectParameter(connectedParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Connects the parameter.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">Index of the sub.</param>
        /// <param name="connectedParameter">The connected parameter.</param>
        private bool ConnectParameter(ushort index, byte subIndex,
                                      out ViewConnectedParameterProxy connectedParameter)
        {
            var result = false;

            // The out value is cleared first, so a caller sees null when no proxy connects. A
            // successful connection is switched to cache reads; ReadParameterEntryValue switches
            // to online reads only for the length of a manual read.
            connectedParameter = null;
            if (_axisProxy != null &&
                _axisProxy.ConnectParameter(index, subIndex, out connectedParameter) &&
                connectedParameter != null)
            {
                connectedParameter.ReadAccessMode = ReadAccessMode.Cache;
                result = true;
            }

            // Same attempt through the controller. Because only one proxy is set per instance,
            // only one of the two blocks can run.
            if (_controllerProxy != null &&
                _controllerProxy.ConnectParameter(index, subIndex, out connectedParameter) &&
                connectedParameter != null)
            {
                connectedParameter.ReadAccessMode = ReadAccessMode.Cache;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Connects the struct variable.
        /// </summary>
        /// <param name="connectedParameter">The connected parameter.</param>
        /// <param name="variableUniqueId">The variable unique id.</param>
        /// <param name="connectedStructVariable">The connected struct variable.</param>
        private bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, string variableUniqueId,
                                           out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            var result = false;

            // Mirrors ConnectParameter for a variable of an already connected parameter,
            // identified by the variable's own unique id, and sets the same cache read mode on
            // success.
            connectedStructVariable = null;
            if (_axisProxy != null &&
                _axisProxy.ConnectStructVariable(connectedParameter, variableUniqueId, out connectedStructVariable) &&
                connectedStructVariable != null)
            {
                connectedStructVariable.ReadAccessMode = ReadAccessMode.Cache;
                result = true;
            }

            if (_controllerProxy != null &&
                _controllerProxy.ConnectStructVariable(connectedParameter, variableUniqueId, out connectedStructVariable) &&
                connectedStructVariable != null)
            {
                connectedStructVariable.ReadAccessMode = ReadAccessMode.Cache;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the connected parameter.
        /// </summary>
        /// <param name="parentRow">The parent row.</param>
        private ViewConnectedParameterProxy GetConnectedParameter(ParameterEntryRowModel parentRow)
        {
            ViewConnectedParameterProxy result = null;

            // Returns null when the row is null, when it has no pair, or when its pair's model is
            // not a connected parameter.
            var parameterModelViewModelPair = FindModelViewModelPair(parentRow);
            if (parameterModelViewModelPair != null)
            {
                result = parameterModelViewModelPair.Model as ViewConnectedParameterProxy;
            }

            return result;
        }

        /// <summary>
        /// Disconnects the parameter.
        /// </summary>
        /// <param name="connectedParameter">The connected parameter.</param>
        private void DisconnectParameter(ViewConnectedParameterProxy connectedParameter)
        {
            // The disconnect goes to whichever proxy this instance holds.
            if (_axisProxy != null)
            {
                _axisProxy.DisconnectParameter(connectedParameter);
            }

            if (_controllerProxy != null)
            {
                _controllerProxy.DisconnectParameter(connectedParameter);
            }
        }

        /// <summary>
        /// Starts the auto update.
        /// </summary>
        private bool StartAutoUpdate()
        {
            // Used by ShowView. For each connected parameter whose row is both visible and loaded,
            // it starts low-priority auto-update when supported and reads the current value. A
            // false result from StartAutoUpdate ends the loop, leaves the remaining pairs
            // untouched and is returned.
            var result = true;

            if (_parameterModelViewModelPairs != null)
            {
                foreach (var parameterModelViewModelPair in _parameterModelViewModelPairs)
                {
                    if (parameterModelViewModelPair.Model is ViewConnectedParameterProxy)
                    {
                        var viewConnectedParameterProxy = parameterModelViewModelPair.Model as ViewConnectedParameterProxy;
                        var rowModel = FindRowModel(parameterModelViewModelPair);
                        if (rowModel != null && rowModel.IsVisible && rowModel.IsLoaded)
                        {
                            if (viewConnectedParameterProxy != null &&
                                viewConnectedParameterProxy.IsAutoUpdateSupported)
                            {
                                result = viewConnectedParameterProxy.StartAutoUpdate(
                                            ViewConnectedParameterPriority.Low);
                            }

                            // The value is read even when the proxy does not support auto-update,
                            // so such rows still show a current value once.
                            parameterModelViewModelPair.Read();
                        }
                    }

                    // result changes only when StartAutoUpdate is called, so a pair without
                    // auto-update support, or with a hidden or unloaded row, cannot end the loop.
                    if (!result)
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Stops the auto update.
        /// </summary>
        private bool StopAutoUpdate()
        {
            // With no pairs, or an empty list, there is nothing to stop and this returns true.
            var result = true;

            // Stops every connected parameter regardless of row visibility, and ends at the first
            // stop that returns false. Pairs of other model types set result to true and never end
            // the loop.
            if (_parameterModelViewModelPairs != null)
            {
                foreach (var parameterModelViewModelPair in _parameterModelViewModelPairs)
                {
                    if (parameterModelViewModelPair.Model is ViewConnectedParameterProxy)
                    {
                        var viewConnectedParameterProxy = parameterModelViewModelPair.Model as ViewConnectedParameterProxy;
                        if (viewConnectedParameterProxy != null)
                        {
                            result = viewConnectedParameterProxy.StopAutoUpdate();
                        }
                    }
                    else
                    {
                        result = true;
                    }

                    if (!result)
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Shows the view.
        /// </summary>
        public bool ShowView()
        {
            return StartAutoUpdate();
        }

        /// <summary>
        /// Hides the view.
        /// </summary>
        public bool HideView()
        {
            return StopAutoUpdate();
        }

        /// <summary>
        /// Raises the <see cref="E:LoadingRow"/> event.
        /// </summary>
        /// <param name="e">The <see cref="DataGridRowEventArgs"/> instance containing the event data.</param>
        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            // The grid raises this as it creates a row container, so per-row auto-update runs only
            // for realized rows; the matching stop is in OnUnloadingRow.
            StartAutoUpdate(e.Row.Item as ParameterEntryRowModel);

            base.OnLoadingRow(e);
        }

        /// <summary>
        /// Raises the <see cref="E:UnloadingRow"/> event.
        /// </summary>
        /// <param name="e">The <see cref="DataGridRowEventArgs"/> instance containing the event data.</param>
        protected override void OnUnloadingRow(DataGridRowEventArgs e)
        {
            // Stops the row's auto-update when the grid discards its container, so off-screen rows
            // stop polling.
            StopAutoUpdate(e.Row.Item as ParameterEntryRowModel);

            base.OnUnloadingRow(e);
        }

        /// <summary>
        /// Start auto update.
        /// </summary>
        /// <param name="rowModel">The row model.</param>
        private void StartAutoUpdate(ParameterEntryRowModel rowModel)
        {
            // Unlike the list-wide version, this starts auto-update without checking visibility,
            // and it reinitializes the editor's data instead of calling Read on the pair.
            var parameterModelViewModelPair = FindModelViewModelPair(rowModel);
            if (parameterModelViewModelPair != null)
            {
                var viewConnectedParameterProxy = parameterModelViewModelPair.Model as ViewConnectedParameterProxy;
                if (viewConnectedParameterProxy != null && viewConnectedParameterProxy.IsAutoUpdateSupported)
                {
                    viewConnectedParameterProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }

                if (parameterModelViewModelPair.ViewModel != null)
                {
                    // Structured group rows have no editor, so only their auto-update is started.
                    parameterModelViewModelPair.ViewModel.InitModelData();
                }
            }
        }

        /// <summary>
        /// Stop auto update.
        /// </summary>
        /// <param name="rowModel">The row model.</param>
        private void StopAutoUpdate(ParameterEntryRowModel rowModel)
        {
            // Any connected parameter is stopped, whether or not it supports auto-update.
            var parameterModelViewModelPair = FindModelViewModelPair(rowModel);
            if (parameterModelViewModelPair != null)
            {
                var viewConnectedParameterProxy = parameterModelViewModelPair.Model as ViewConnectedParameterProxy;
                if (viewConnectedParameterProxy != null)
                {
                    viewConnectedParameterProxy.StopAutoUpdate();
                }
            }
        }

        /// <summary>
        /// Finds the model view model pair.
        /// </summary>
        /// <param name="rowModel">The row model.</param>
        private ParameterModelViewModelPair FindModelViewModelPair(ParameterEntryRowModel rowModel)
        {
            // Linear search by UniqueId. The first pair whose model id equals the row's id wins,
            // so duplicate ids resolve to the earliest pair. A null row, or a list that has not
            // been created, gives null.
            ParameterModelViewModelPair result = null;

            if (rowModel != null && _parameterModelViewModelPairs != null)
            {
                foreach (var parameterModelViewModelPair in _parameterModelViewModelPairs)
                {
                    if (parameterModelViewModelPair.Model != null)
                    {
                        if (rowModel.UniqueId == parameterModelViewModelPair.Model.UniqueId)
                        {
                            result = parameterModelViewModelPair;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the row model.
        /// </summary>
        /// <param name="modelViewModelPair">The model view model pair.</param>
        private ParameterEntryRowModel FindRowModel(ParameterModelViewModelPair modelViewModelPair)
        {
            // Reverse lookup over RawDataRows with the same UniqueId comparison; returns the first
            // match or null.
            ParameterEntryRowModel result = null;

            if (modelViewModelPair != null && modelViewModelPair.Model != null)
            {
                foreach (var dataRow in RawDataRows)
                {
                    var parameterEntryRowModel = dataRow as ParameterEntryRowModel;
                    if (parameterEntryRowModel != null)
                    {
                        if (parameterEntryRowModel.UniqueId == modelViewModelPair.Model.UniqueId)
                        {
                            result = parameterEntryRowModel;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        private void OnReadValue()
        {
            // Reads the selected row with messages enabled. A selection that is not a parameter
            // row, or a row without an editor, reads nothing.
            ReadParameterEntryValue(SelectedRow as ParameterEntryRowModel, true);
        }

        private void OnDefineParameterFilter()
        {
            // Detects whether defining a filter changed the active filter's name or its contents.
            // The selected filter name is fetched, the concatenated ids of that filter are kept as
            // a fingerprint, and then the define call may change the name through the ref
            // argument.
            var currentName = string.Empty;
            var selectedName = string.Empty;

            if (_controllerProxy != null)
            {
                if (_controllerProxy.GetSelectedParameterFilter(ref selectedName))
                {
                    currentName = selectedName;
                }

                // This fingerprint is taken before DefineParameterFilter and compared afterwards
                // to detect edits to the same filter.
                var currentId = GetSelectedFilterId(currentName);

                if (_controllerProxy.DefineParameterFilter(ref currentName))
                {
                    // A different name raises SelectionChanged. Example: with 'A' selected,
                    // picking 'B' raises SelectionChanged with 'B'. Keeping 'A' but changing its
                    // ids from 'X','Y' to 'X','Y','Z' compares 'XY' with 'XYZ' and raises
                    // CurrentModified. The same name with the same ids raises nothing.
                    if (currentName != selectedName)
                    {
                        OnParameterFilterChanged(
                            new ParameterFilterEventArgs(currentName, ParameterFilterEventStatus.SelectionChanged));
                    }
                    else
                    {
                        var selectedId = GetSelectedFilterId(currentName);
                        if (currentId != selectedId)
                        {
                            OnParameterFilterChanged(
                                new ParameterFilterEventArgs(currentName, ParameterFilterEventStatus.CurrentModified));
                        }
                    }
                }
            }
            else if (_axisProxy != null)
            {
                // The axis branch runs only when no controller proxy is set, and it follows the
                // same steps.
                if (_axisProxy.GetSelectedParameterFilter(ref selectedName))
                {
                    currentName = selectedName;
                }

                var currentId = GetSelectedFilterId(currentName);

                if (_axisProxy.DefineParameterFilter(ref currentName))
                {
                    if (currentName != selectedName)
                    {
                        OnParameterFilterChanged(
                            new ParameterFilterEventArgs(currentName, ParameterFilterEventStatus.SelectionChanged));
                    }
                    else
                    {
                        var selectedId = GetSelectedFilterId(currentName);
                        if (currentId != selectedId)
                        {
                            OnParameterFilterChanged(
                                new ParameterFilterEventArgs(currentName, ParameterFilterEventStatus.CurrentModified));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the selected filter id.
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        private string GetSelectedFilterId(string filterName)
        {
            // Joins all ids of the named filter without separators; for example, ids 'X' and 'Y'
            // give 'XY'. An unknown filter or a failed lookup gives an empty string.
            var result = string.Empty;

            if (_controllerProxy != null)
            {
                ParameterFilterProxy parameterFilterProxy;
                if (_controllerProxy.GetParameterFilter(filterName, out parameterFilterProxy))
                {
                    if (parameterFilterProxy != null)
                    {
                        foreach (var parameterUniqueId in parameterFilterProxy.ParameterUniqueIds)
                        {
                            result += parameterUniqueId;
                        }
                    }
                }
            }
            else if (_axisProxy != null)
            {
                ParameterFilterProxy parameterFilterProxy;
                if (_axisProxy.GetParameterFilter(filterName, out parameterFilterProxy))
                {
                    if (parameterFilterProxy != null)
                    {
                        foreach (var parameterUniqueId in parameterFilterProxy.ParameterUniqueIds)
                        {
                            result += parameterUniqueId;
                        }
                    }
                }
            }

            return result;
        }

        private void ReadParameterEntryValue(ParameterEntryRowModel rowModel, bool showMsg)
        {
            // Switches the model to online reads, reads with the given message flag, and restores
            // the previous mode, so a manual read goes to the device while the connection
            // otherwise keeps cache reads.
            var viewmodel = (rowModel != null) ? rowModel.Value : null;
            if (viewmodel != null)
            {
                // If the model is neither connected type, this default is never used, because
                // nothing is switched and the reset does nothing either.
                var backupAccessMode = ReadAccessMode.Cache;
                SetAccessModeOnline(viewmodel, ref backupAccessMode);
                viewmodel.ReadModelData(showMsg);
                ResetAccessModeOnline(viewmodel, backupAccessMode);
            }
        }

        /// <summary>
        /// Sets the access mode online.
        /// </summary>
        /// <param name="parameterViewModel">The parameter view model.</param>
        private void SetAccessModeOnline(ParameterViewModelBase parameterViewModel, ref ReadAccessMode backupAccessMode)
        {
            // Saves the current mode into the ref argument and sets Online, for either a connected
            // parameter or a connected struct variable.
            if (parameterViewModel != null)
            {
                var connectedParameter = parameterViewModel.Model as ViewConnectedParameterProxy;
                if (connectedParameter != null)
                {
                    backupAccessMode = connectedParameter.ReadAccessMode;
                    connectedParameter.ReadAccessMode = ReadAccessMode.Online;
                }

                var connectedStructVariable = parameterViewModel.Model as ViewConnectedStructVariableProxy;
                if (connectedStructVariable != null)
                {
                    backupAccessMode = connectedStructVariable.ReadAccessMode;
                    connectedStructVariable.ReadAccessMode = ReadAccessMode.Online;
                }
            }
        }

        /// <summary>
        /// Resets the access mode online.
        /// </summary>
        /// <param name="parameterViewModel">The parameter view model.</param>
        private void ResetAccessModeOnline(ParameterViewModelBase parameterViewModel, ReadAccessMode backupAccessMode)
        {
            // Restores the saved mode on the same model types that SetAccessModeOnline handled.
            if (parameterViewModel != null)
            {
                var connectedParameter = parameterViewModel.Model as ViewConnectedParameterProxy;
                if (connectedParameter != null)
                {
                    connectedParameter.ReadAccessMode = backupAccessMode;
                }

                var connectedStructVariable = parameterViewModel.Model as ViewConnectedStructVariableProxy;
                if (connectedStructVariable != null)
                {
                    connectedStructVariable.ReadAccessMode = backupAccessMode;
                }
            }
        }

        /// <summary>
        /// Counts recorded pairs, including structured rows whose editor is null, so the result can
        /// exceed the number of editors; it is 0 before the first Load.
        /// </summary>
        public int GetNbOfParameterViewModels()
        {
            var result = 0;

            if (_parameterModelViewModelPairs != null)
            {
                result = _parameterModelViewModelPairs.Count;
            }

            return result;
        }
    }
}
