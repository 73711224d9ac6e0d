/*
 * Keeps a list of root command items built from trace proxies, each with its child items nested
 * recursively, and rebuilds the tree-grid rows from that list whenever commands are initialized or
 * the layer filter changes. With no filter the rows follow the item hierarchy. With a filter,
 * items on other layers are skipped and their matching descendants hang under the nearest shown
 * ancestor or at the root. A lone item with an empty Name acts as a placeholder for "no commands",
 * and AddCommandToTree removes it before appending. After each change UpdateContextMenuItems
 * recomputes the context-menu flags and labels from the placeholder, the selection and the
 * right-clicked row. Load, save, delete and selection are passed on to delegate properties that
 * the owner sets.
 */
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Classes;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.MvvmFramework.Commands;
using System.Windows.Input;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using System.Collections.Generic;
using CommonNetLib.Themes;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;
using System.Windows.Documents;
using Microsoft.Win32;
using CommonNetLib.Controls.TreeGridCtrl;
using CommonNetLib.Controls.TreeGridCtrl.Classes;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Controls
{
    /// <summary>
    /// Rows shown in the grid are always derived from CommandItems, so change the list first and
    /// then update or rebuild the rows.
    /// </summary>
    public class CommandItemTreeViewModel : TreeGridViewModel
    {
        /// <summary>
        /// Holds root items only; children live in each item's ChildCommandItems and are reached by
        /// recursion.
        /// </summary>
        readonly List<CommandItemModel> _commandItems = new List<CommandItemModel>();
        readonly ResourceDictionary _resourceDictionary;
        ValueFormat _valueFormat;
        ICommand _hexFormatCommand;
        /// <summary>
        /// Null or empty means tree mode with no filtering; any other value hides items whose Layer
        /// differs.
        /// </summary>
        string _layerFilter;

        bool _isDeleteActive;
        bool _isLoadActive;
        bool _isSaveActive;
        bool _isExpandActive;
        bool _isCollapseActive;
        string _deleteLabel;
        string _loadLabel;
        string _saveLabel;
        string _expandLabel;
        string _collapseLabel;
        ICommand _deleteCommand;
        ICommand _loadCommand;
        ICommand _saveCommand;
        ICommand _expandCommand;
        ICommand _collapseCommand;

        ICommand _showAbsTimeColumn;  
        ICommand _showLayerColumn;   
        ICommand _showInputParametersColumn;  
        ICommand _showOutputParametersColumn;  
        ICommand _showDurationColumn;   

        /// <summary>
        /// The column flags start true and only record what the Show* commands last applied; they
        /// do not read the grid's real column state.
        /// </summary>
        bool _isColumnAbsTimeVisible = true;
        bool _isColumnLayerVisible = true;
        bool _isColumnInputParametersVisible = true;
        bool _isColumnOutputParametersVisible = true;
        bool _isColumnDurationVisible = true;
        
        /// <summary>
        /// ValueFormat is assigned through the property, so a value that differs from the enum
        /// default runs the format push and raises ValueFormatChanged, which has no subscribers yet
        /// at this point.
        /// </summary>
        public CommandItemTreeViewModel(ResourceDictionary resourceDictionary, ValueFormat valueFormat)
        {
            _resourceDictionary = resourceDictionary;
            ValueFormat = valueFormat;

            AutoScroll = true;
            AutoDeselectItem = true;
            ColumnResizeCalculation = true;
            // Captures the dispatcher of the constructing thread, so the view model is expected to
            // be created on the UI thread.
            UiDispatcher = Dispatcher.CurrentDispatcher;
            RowSorter = CreateRowSorter();
            // The expand/collapse tree column is the second column (index 1).
            InitTreeColumnIndex();
        }

        /// <summary>
        /// Each callback is null-checked before use, so an unset one is skipped; an unset Load or
        /// Save leaves success false, so the failure message still appears after a file is chosen.
        /// </summary>
        public Action<CommandItemModel> SelectItem { get; set; }
        public Action DeleteAll { get; set; }
        public Action<CommandItemModel> DeleteItem { get; set; }
        public Func<string, bool> Load { get; set; }
        public Func<string, bool> Save { get; set; }
        public event EventHandler<GenericEventArgs<ValueFormat>> ValueFormatChanged;

        List<CommandItemModel> CommandItems
        {
            get { return _commandItems; }
        }

        /// <summary>
        /// The rows are rebuilt only when the string really changes; null to "" still counts as a
        /// change and rebuilds, although both mean no filter.
        /// </summary>
        public string LayerFilter
        {
            get { return _layerFilter; }
            set
            {
                if(_layerFilter != value)
                {
                    _layerFilter = value;
                    UpdateTreeRows();
                }
            }
        }

        /// <summary>
        /// Pushes the new format to the root items, then notifies IsHexFormatActive too, because
        /// that property is derived from this one.
        /// </summary>
        public ValueFormat ValueFormat
        {
            get { return _valueFormat; }
            set
            {
                if (ValueFormat != value)
                {
                    _valueFormat = value;
                    SetCommandItemValueFormat(value);
                    OnPropertyChanged("ValueFormat");
                    OnPropertyChanged("IsHexFormatActive");
                    OnValueFormatChanged();
                }
            }
        }

        /// <summary>
        /// Anything other than Hex reads as false; setting false switches to Dec, and setting true
        /// switches to Hex, each only if the format is not already that value.
        /// </summary>
        public bool IsHexFormatActive
        {
            get { return ValueFormat == ValueFormat.Hex; }
            set
            {
                if(value)
                {
                    if(ValueFormat != ValueFormat.Hex)
                    {
                        ValueFormat = ValueFormat.Hex;
                        OnPropertyChanged("IsHexFormatActive");
                    }
                }
                else
                {
                    if(ValueFormat != ValueFormat.Dec)
                    {
                        ValueFormat = ValueFormat.Dec;
                        OnPropertyChanged("IsHexFormatActive");
                    }
                }
            }
        }

        public bool IsDeleteActive
        {
            get { return _isDeleteActive; }
            set
            {
                _isDeleteActive = value;
                OnPropertyChanged("IsDeleteActive");
            }
        }

        public bool IsLoadActive
        {
            get { return _isLoadActive; }
            set
            {
                _isLoadActive = value;
                OnPropertyChanged("IsLoadActive");
            }
        }

        public bool IsSaveActive
        {
            get { return _isSaveActive; }
            set
            {
                _isSaveActive = value;
                OnPropertyChanged("IsSaveActive");
            }
        }

        public bool IsExpandActive
        {
            get { return _isExpandActive; }
            set
            {
                _isExpandActive = value;
                OnPropertyChanged("IsExpandActive");
            }
        }

        public bool IsCollapseActive
        {
            get { return _isCollapseActive; }
            set
            {
                _isCollapseActive = value;
                OnPropertyChanged("IsCollapseActive");
            }
        }

        public string DeleteLabel
        {
            get { return _deleteLabel; }
            set
            {
                _deleteLabel = value;
                OnPropertyChanged("DeleteLabel");
            }
        }

        public string LoadLabel
        {
            get { return _loadLabel; }
            set
            {
                _loadLabel = value;
                OnPropertyChanged("LoadLabel");
            }
        }

        public string SaveLabel
        {
            get { return _saveLabel; }
            set
            {
                _saveLabel = value;
                OnPropertyChanged("SaveLabel");
            }
        }

        public string ExpandLabel
        {
            get { return _expandLabel; }
            set
            {
                _expandLabel = value;
                OnPropertyChanged("ExpandLabel");
            }
        }

        public string CollapseLabel
        {
            get { return _collapseLabel; }
            set
            {
                _collapseLabel = value;
                OnPropertyChanged("CollapseLabel");
            }
        }

        /// <summary>
        /// Failure labels come from the shared ResourceDictionaries, not from the dictionary passed
        /// to the constructor.
        /// </summary>
        string LabelLoadFailed
        {
            get
            {
                return (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelLoadCommandTraceFailed];
            }
        }

        string LabelSaveFailed
        {
            get
            {
                return (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSaveCommandTraceFailed];
            }
        }
        
        public bool IsColumnAbsTimeVisible
        {
            get { return _isColumnAbsTimeVisible; }
            set
            {
                _isColumnAbsTimeVisible = value;
                OnPropertyChanged("IsColumnAbsTimeVisible");
            }
        }

        public bool IsColumnLayerVisible
        {
            get { return _isColumnLayerVisible; }
            set
            {
                _isColumnLayerVisible = value;
                OnPropertyChanged("IsColumnLayerVisible");
            }
        }

        public bool IsColumnInputParametersVisible
        {
            get { return _isColumnInputParametersVisible; }
            set
            {
                _isColumnInputParametersVisible = value;
                OnPropertyChanged("IsColumnInputParametersVisible");
            }
        }

        public bool IsColumnOutputParametersVisible
        {
            get { return _isColumnOutputParametersVisible; }
            set
            {
                _isColumnOutputParametersVisible = value;
                OnPropertyChanged("IsColumnOutputParametersVisible");
            }
        }

        public bool IsColumnDurationVisible
        {
            get { return _isColumnDurationVisible; }
            set
            {
                _isColumnDurationVisible = value;
                OnPropertyChanged("IsColumnDurationVisible");
            }
        }

        /// <summary>
        /// Each command is created on first access and then cached. Because CanExecute is always
        /// true, menu enabling is driven by the Is*Active properties instead.
        /// </summary>
        public ICommand HexFormatCommand
        {
            get
            {
                return _hexFormatCommand ??
                       (_hexFormatCommand = new DelegateCommand(OnHexFormatCommand, () => true));
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ??
                       (_deleteCommand = new DelegateCommand(OnDelete, () => true));
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                return _loadCommand ??
                       (_loadCommand = new DelegateCommand(OnLoad, () => true));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ??
                       (_saveCommand = new DelegateCommand(OnSave, () => true));
            }
        }

        public ICommand ExpandCommand
        {
            get
            {
                return _expandCommand ??
                       (_expandCommand = new DelegateCommand(OnExpand, () => true));
            }
        }

        public ICommand CollapseCommand
        {
            get
            {
                return _collapseCommand ??
                       (_collapseCommand = new DelegateCommand(OnCollapse, () => true));
            }
        }

        public ICommand ShowAbsTimeColumn
        {
            get
            {
                return _showAbsTimeColumn ??
                       (_showAbsTimeColumn = new DelegateCommand(OnShowAbsTimeColumn, () => true));
            }
        }

        public ICommand ShowLayerColumn
        {
            get
            {
                return _showLayerColumn ??
                       (_showLayerColumn = new DelegateCommand(OnShowLayerColumn, () => true));
            }
        }

        public ICommand ShowInputParametersColumn
        {
            get
            {
                return _showInputParametersColumn ??
                       (_showInputParametersColumn = new DelegateCommand(OnShowInputParametersColumn, () => true));
            }
        }

        public ICommand ShowOutputParametersColumn
        {
            get
            {
                return _showOutputParametersColumn ??
                       (_showOutputParametersColumn = new DelegateCommand(OnShowOutputParametersColumn, () => true));
            }
        }

        public ICommand ShowDurationColumn
        {
            get
            {
                return _showDurationColumn ??
                       (_showDurationColumn = new DelegateCommand(OnShowDurationColumn, () => true));
            }
        }

        /// <summary>
        /// Only the first added item is passed on, and one that is not a CommandItemModel becomes
        /// null through the cast. A pure deselection with no added items passes null. The menu
        /// state is refreshed in both cases.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null &&
                e.AddedItems.Count > 0)
            {
                var selectedItem = e.AddedItems[0] as CommandItemModel;
                if (SelectItem != null)
                {
                    SelectItem(selectedItem);
                }
            }
            else
            {
                if (SelectItem != null)
                {
                    SelectItem(null);
                }
            }
            UpdateContextMenuItems();
        }

       
        void OnValueFormatChanged()
        {
            if (ValueFormatChanged != null)
            {
                ValueFormatChanged(this, new GenericEventArgs<ValueFormat>(ValueFormat));            
            }
        }

        /// <summary>
        /// Flips between Hex and Dec through IsHexFormatActive, so any other format flips to Hex.
        /// </summary>
        void OnHexFormatCommand()
        {
            IsHexFormatActive = !IsHexFormatActive;
        }

        /// <summary>
        /// The right-clicked row decides the scope: with a hit row only that item is handed to
        /// DeleteItem and the selection is cleared; with none, DeleteAll runs.
        /// </summary>
        void OnDelete()
        {
            if(MouseButtonHitTestRow != null)
            {
                if (DeleteItem != null)
                {
                    DeleteItem(MouseButtonHitTestRow as CommandItemModel);
                }
                ResetSelection();
            }
            else
            {
                if(DeleteAll != null)
                {
                    DeleteAll();
                }
            }
        }

        void OnLoad()
        {
            LoadCommands();            
        }

        void OnSave()
        {            
            SaveCommands();     
        }

        /// <summary>
        /// Expands the right-clicked row if there is one, otherwise every row; OnCollapse follows
        /// the same rule.
        /// </summary>
        void OnExpand()
        {
            if(MouseButtonHitTestRow != null)
            {
                Expand(MouseButtonHitTestRow);   
            }
            else
            {
                ExpandAll();
            }
        }

        void OnCollapse()
        {
            if (MouseButtonHitTestRow != null)
            {
                Collapse(MouseButtonHitTestRow);
            }
            else
            {
                CollapseAll();
            }
        }

        /// <summary>
        /// Each toggle flips its flag and then applies it by header text, so these strings must
        /// match the grid's headers exactly, including "Duration[ms]" without a space.
        /// </summary>
        void OnShowAbsTimeColumn()
        {
            IsColumnAbsTimeVisible = !IsColumnAbsTimeVisible;
            SetColumnVisibility("Abs. Time [ms]", IsColumnAbsTimeVisible);
        }

        void OnShowLayerColumn()
        {
            IsColumnLayerVisible = !IsColumnLayerVisible;
            SetColumnVisibility("Layer", IsColumnLayerVisible);
        }

        void OnShowInputParametersColumn()
        {
            IsColumnInputParametersVisible = !IsColumnInputParametersVisible;
            SetColumnVisibility("Input Parameters", IsColumnInputParametersVisible);
        }

        void OnShowOutputParametersColumn()
        {
            IsColumnOutputParametersVisible = !IsColumnOutputParametersVisible;
            SetColumnVisibility("Output Parameters", IsColumnOutputParametersVisible);
        }

        void OnShowDurationColumn()
        {
            IsColumnDurationVisible = !IsColumnDurationVisible;
            SetColumnVisibility("Duration[ms]", IsColumnDurationVisible);
        }

        /// <summary>
        /// Replaces the whole list and rebuilds every row. A null argument leaves the list empty
        /// with no placeholder, unlike ResetCommands.
        /// </summary>
        public void InitCommands(List<CommandTraceItemProxy> commandTraceItems)
        {
            CommandItems.Clear();
            if(commandTraceItems != null)
            {
                foreach (var commandTraceItem in commandTraceItems)
                {
                    AddCommandItem(commandTraceItem);
                }
            }

            UpdateTreeRows();
            UpdateContextMenuItems();
        }

        void InitTreeColumnIndex()
        {
            TreeColumnIndex = 1;
        }

        /// <summary>
        /// Clearing first makes the placeholder the only item, so SelectAddedCommand inside
        /// AddCommandToTree clears the selection. The rows appended on the way are then discarded
        /// and rebuilt by UpdateTreeRows.
        /// </summary>
        public void ResetCommands()
        {
            CommandItems.Clear();
            AddEmptyCommand();
            UpdateTreeRows();
            UpdateContextMenuItems();            
        }

        /// <summary>
        /// ShowDialog returns a nullable bool, so cancelling or closing the dialog (false or null)
        /// does nothing. An error box appears only after a file was picked and Load failed or was
        /// not set.
        /// </summary>
        void LoadCommands()
        {
            bool success = false;
            var openFileDialog = new OpenFileDialog
            {
                Filter = "XML Files|*.xml",
                DefaultExt = ".xml",
            };

            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                if(Load != null)
                {
                    success = Load(openFileDialog.FileName);             
                }

                if(!success)
                {
                    DaltelixMessageBox.Show(
                    MessageType.Error,
                    LabelLoadFailed,
                    "",
                    "",
                    "",
                    "");
                }
            }
        }

        /// <summary>
        /// The chosen path is passed to Save unchanged, whichever of the two filters was picked;
        /// failure reporting matches LoadCommands.
        /// </summary>
        void SaveCommands()
        {
            bool success = false;
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "XML Files|*.xml|Text Files|*.csv",
                DefaultExt = ".xml",
            };

            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                if(Save != null)
                {
                    success = Save(saveFileDialog.FileName);
                }

                if(!success)
                {
                    DaltelixMessageBox.Show(
                    MessageType.Error,
                    LabelSaveFailed,
                    "",
                    "",
                    "",
                    "");
                }
            }
        }

        /// <summary>
        /// The order matters. The placeholder is dropped first so the list never holds it next to a
        /// real item. Only the new root's rows are appended instead of rebuilding everything, and
        /// the menu state is refreshed before the newest visible item is selected.
        /// </summary>
        public void AddCommandToTree(CommandTraceItemProxy commandTraceItem)
        {
            RemoveEmptyCommand();
            AddCommandItem(commandTraceItem);
            AddLastCommandToTreeRow();
            UpdateContextMenuItems();
            SelectAddedCommand();            
        }

        /// <summary>
        /// While the placeholder is shown nothing is selected; otherwise the search starts from the
        /// newest root item.
        /// </summary>
        void SelectAddedCommand()
        {
            if (IsEmptyCommandInTree())
            {
                ResetSelection();               
            }
            else
            {
                SelectLastAddedItem(CommandItems.ToArray());  
            }
        }

        /// <summary>
        /// Clears both the model list and the grid rows, so the next append starts from an empty
        /// grid.
        /// </summary>
        void RemoveEmptyCommand()
        {
            if (IsEmptyCommandInTree())
            {
                CommandItems.Clear();            
                DeleteAllRows();
            }
        }

        /// <summary>
        /// Only root items are searched by IndexValue, so a child's index finds nothing and nothing
        /// changes. A found item leaves the model list first, and then its rows are removed.
        /// </summary>
        public void DeleteCommandFromTree(uint index)
        {          
            var commandItem = CommandItems.Find(x => x.IndexValue == index);            
            if(commandItem != null)
            {
               CommandItems.Remove(commandItem);
               RemoveCommandItem(commandItem);
               RefreshRows();            
            }            
        }

        /// <summary>
        /// The argument is always a ToArray copy, so the in-place Reverse leaves CommandItems
        /// untouched. The newest shown item is selected; a hidden item has its children searched
        /// newest-first. Example: with filter "L2", a last root on layer L1 with children A and B
        /// both on L2 selects B.
        /// </summary>
        bool SelectLastAddedItem(CommandItemModel[] commandItems)
        {
            bool itemSelected = false;
            if (commandItems != null)
            {
                Array.Reverse(commandItems);

                foreach (var commandItem in commandItems)
                {
                    if (!IsCommandItemFiltered(commandItem))
                    {
                        SelectedRow = commandItem;
                        MouseButtonHitTestRow = commandItem;
                        itemSelected = true;
                        break;
                    }
                    
                    var subCommandItems = commandItem.ChildCommandItems.ToArray();
                    if (SelectLastAddedItem(subCommandItems))
                    {
                        itemSelected = true;
                        break;
                    }
                }
            }

            // Runs at every level of the recursion, so the menu state reflects whatever was
            // selected by the time the outermost call returns.
            UpdateContextMenuItems();

            return itemSelected;
        }

        /// <summary>
        /// Clears both the selection and the right-click row, so the menu falls back to its Delete
        /// All, Expand All and Collapse All forms.
        /// </summary>
        void ResetSelection()
        {           
            SelectedRow = null;
            MouseButtonHitTestRow = null;
            UpdateContextMenuItems();
        }

        /// <summary>
        /// A null proxy produces the disabled placeholder item through CreateCommandItem.
        /// </summary>
        void AddEmptyCommand()
        {
            AddCommandToTree(null);           
        }

        /// <summary>
        /// Builds the root model and its complete child model tree; no rows are created here.
        /// </summary>
        void AddCommandItem(CommandTraceItemProxy commandTraceItem)
        {
            var commandItem = CreateCommandItem(commandTraceItem);
            if (commandItem != null)
            {
                CommandItems.Add(commandItem);
                // create the other items
                AddChildCommandItems(commandItem, commandTraceItem);                    
            }
        }

        /// <summary>
        /// Mirrors the proxy hierarchy into ChildCommandItems depth-first; a null proxy (the
        /// placeholder) gets no children.
        /// </summary>
        void AddChildCommandItems(CommandItemModel parentCommandItem,CommandTraceItemProxy commandTraceItem)
        {
            if(parentCommandItem != null && commandTraceItem != null)
            {
                foreach(var subCommandTraceItem in commandTraceItem.CommandTraceItems)
                {
                    var subCommandItem = CreateCommandItem(subCommandTraceItem);
                    if(subCommandItem != null)
                    {
                        parentCommandItem.ChildCommandItems.Add(subCommandItem);  
                        AddChildCommandItems(subCommandItem, subCommandTraceItem);
                    }
                }
            }               
        }

        /// <summary>
        /// Row building under the filter: a shown item is added under parentCommandItem, or as a
        /// root when that is null, and then becomes the parent for its children. A hidden item
        /// leaves the parent unchanged, so its descendants attach higher up. Example: with filter
        /// "L2", root R on L1 with child C on L2 puts C in as a root row.
        /// </summary>
        void AddCommandItem(CommandItemModel parentCommandItem, CommandItemModel commandItem)
        {
            if(commandItem != null)
            {
                if (!IsCommandItemFiltered(commandItem))
                {
                    // The mode is stamped on shown items only, and each rebuild refreshes it so it
                    // matches the current filter.
                    commandItem.TreeViewMode = IsTreeViewMode();
                    if (parentCommandItem == null)
                    {
                        // add root
                        AddRow(commandItem, false);
                    }
                    else
                    {
                        // add child to parent 
                        parentCommandItem.AddRow(commandItem, false);
                    }

                    parentCommandItem = commandItem;
                }
                
                AddChildCommandItems(parentCommandItem, commandItem);  
            }
        }
        
        /// <summary>
        /// The parent passed down may be a shown ancestor rather than commandItem itself, which is
        /// how hidden levels are skipped.
        /// </summary>
        void AddChildCommandItems(CommandItemModel parentCommandItem, CommandItemModel commandItem)
        {
            if(commandItem != null)
            {
                foreach(var subCommandItem in commandItem.ChildCommandItems)
                {
                     AddCommandItem(parentCommandItem, subCommandItem);
                }                
            }
        }

        /// <summary>
        /// Child rows are removed depth-first before the item itself. The item is then detached
        /// from its row parent, which under a filter may differ from its model parent, or from the
        /// root rows when it has none.
        /// </summary>
        void RemoveCommandItem(CommandItemModel commandItem)
        {
            if(commandItem != null)
            {
                RemoveChildCommandItems(commandItem);

                var parentCommandItem = commandItem.ParentRowModel as CommandItemModel;
                if(parentCommandItem == null)
                {
                    RemoveRow(commandItem);
                }
                else
                {
                    parentCommandItem.RemoveRow(commandItem);
                }
            }
        }

        void RemoveChildCommandItems(CommandItemModel commandItem)
        {
            if(commandItem != null)
            {
                foreach(var subCommandItem in commandItem.ChildCommandItems)
                {
                    RemoveCommandItem(subCommandItem);
                }
            }
        }

        /// <summary>
        /// The sorter is created once in the constructor and assigned to RowSorter.
        /// </summary>
        TreeGridDataRowSorter CreateRowSorter()
        {
            return new CommandItemRowSorter();
        }

        /// <summary>
        /// Each item gets the current ValueFormat when it is created. IsEnabled is false only for a
        /// null proxy, which marks the placeholder.
        /// </summary>
        CommandItemModel CreateCommandItem(CommandTraceItemProxy commandTraceItem)
        {
            return new CommandItemModel(_resourceDictionary, new CommandTraceItemViewModel(commandTraceItem), ValueFormat) { IsEnabled = commandTraceItem != null};
        }

        /// <summary>
        /// Only root items are given the format here.
        /// </summary>
        void SetCommandItemValueFormat(ValueFormat value)
        {
             foreach(var commandItem in CommandItems)
             {
                 commandItem.SetValueFormat(value);
             }             
        }
       
        /// <summary>
        /// A full rebuild: every row is dropped and re-added from the model list under the current
        /// filter, then the grid is refreshed.
        /// </summary>
        void UpdateTreeRows()
        {          
            DeleteAllRows();
            foreach(var commandItem in CommandItems)
            {
                AddCommandItem(null, commandItem);
            }
            RefreshRows();           
        }

        /// <summary>
        /// Last() would throw on an empty list; the only caller has just appended an item, so the
        /// list is non-empty here.
        /// </summary>
        void AddLastCommandToTreeRow()
        {           
             AddCommandItem(null, CommandItems.Last());            
             RefreshRows();
        }      

        /// <summary>
        /// Each setter raises PropertyChanged even when the value did not change, so bound menus
        /// refresh on every call.
        /// </summary>
        void UpdateContextMenuItems()
        {
            IsDeleteActive = GetDeleteCommandEnableState();
            IsLoadActive = GetLoadCommandEnableState();
            IsSaveActive = GetSaveCommandEnableState();
            IsExpandActive= GetExpandCommandEnableState();
            IsCollapseActive = GetCollapseCommandEnableState();
            DeleteLabel = GetDeleteCommandLabel();
            LoadLabel =  GetLoadCommandLabel();
            SaveLabel =  GetSaveCommandLabel();
            ExpandLabel = GetExpandCommandLabel();
            CollapseLabel = GetCollapseCommandLabel();
        }

        /// <summary>
        /// Collapse is enabled only when real commands exist: at least one item and not just the
        /// placeholder.
        /// </summary>
        bool GetCollapseCommandEnableState()
        {
            bool isEnabled = false;
            if (!IsEmptyCommandInTree())
            {
                isEnabled = CommandItems.Count > 0;
            }
            return isEnabled;
        }

        /// <summary>
        /// Uses the same rule as collapse, so the two menu entries are always enabled together.
        /// </summary>
        bool GetExpandCommandEnableState()
        {
            bool isEnabled = false;
            if(!IsEmptyCommandInTree())
            {
                isEnabled = CommandItems.Count > 0;  
            }
            return isEnabled;
        }

        /// <summary>
        /// Enabled when real commands exist and either nothing is selected (Delete All) or the
        /// selected row is a root. The check uses SelectedRow, while OnDelete acts on
        /// MouseButtonHitTestRow.
        /// </summary>
        bool GetDeleteCommandEnableState()
        {
            bool isEnabled = false;
            
            if(!IsEmptyCommandInTree() &&
               CommandItems.Count > 0)
            {
                var commandModel = SelectedRow as CommandItemModel;
                if (commandModel != null)
                {
                    isEnabled = IsRootCommandItem(commandModel);
                }
                else
                {
                    isEnabled = true;
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Loading is allowed in every state, including the placeholder and an empty list.
        /// </summary>
        bool GetLoadCommandEnableState()
        {
            return true;
        }

        /// <summary>
        /// An empty list (InitCommands with null) still counts as savable; only the lone
        /// placeholder disables saving.
        /// </summary>
        bool GetSaveCommandEnableState()
        {
            return !IsEmptyCommandInTree();
        }

        /// <summary>
        /// Switches between the single-row and "all" labels on the right-clicked row, in step with
        /// OnCollapse.
        /// </summary>
        string GetCollapseCommandLabel()
        {
            string label;
            if(MouseButtonHitTestRow != null)
            {
                label = AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCollapse]);  
            }
            else
            {
                label = AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCollapseAll]);   
            }
            return label;
        }

        string GetLoadCommandLabel()
        {
            return AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelLoad]);  
        }

        string GetSaveCommandLabel()
        {            
            return AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSave]);  
        }

        /// <summary>
        /// Mirrors the collapse label rule so the label matches what OnExpand will do.
        /// </summary>
        string GetExpandCommandLabel()
        {
            string label;
            if (MouseButtonHitTestRow != null)
            {
                label = AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelExpand]);  
            }
            else
            {
                label = AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelExpandAll]);   
            }
            return label;
        }

        /// <summary>
        /// Follows the same right-click rule as OnDelete, so the label names the action that will
        /// run.
        /// </summary>
        string GetDeleteCommandLabel()
        {
            string label;
            if(MouseButtonHitTestRow != null)
            {
                label = AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDelete]);      
            }
            else
            {
                label = AddUnderscore((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDeleteAll]);          
            }
            return label;
        }

        /// <summary>
        /// A leading underscore marks the first character as the WPF access key of the menu item.
        /// </summary>
        string AddUnderscore(string label)
        {
            return "_" + label;
        }

        /// <summary>
        /// Root is judged by the row parent, not the model hierarchy, and a null argument counts as
        /// not root.
        /// </summary>
        bool IsRootCommandItem(CommandItemModel commandItemModel)
        {
            bool isRoot = false;
            if(commandItemModel != null)
            {
                isRoot = commandItemModel.ParentRowModel == null;
            }
            return isRoot;
        }

        /// <summary>
        /// True only for exactly one root item whose Name is null or empty; an empty list or two
        /// items never count as the placeholder.
        /// </summary>
        bool IsEmptyCommandInTree()
        {
            bool isEmpty = false;
            if(CommandItems.Count == 1)
            {
                var commandModel = CommandItems[0];
                if(commandModel != null)
                {
                    isEmpty = string.IsNullOrEmpty(commandModel.Name);
                }
            }
            return isEmpty;
        }

        /// <summary>
        /// No filter means the rows keep the full hierarchy, and each rebuild stamps this mode on
        /// the shown items.
        /// </summary>
        bool IsTreeViewMode()
        {
            return string.IsNullOrEmpty(LayerFilter);
        }

        /// <summary>
        /// Returns true when the item is hidden. A null item and an empty filter never hide
        /// anything. The match is an exact, case-sensitive string equality: filter "L2" hides an
        /// item on "l2" or "L1".
        /// </summary>
        bool IsCommandItemFiltered(CommandItemModel commandItem)
        {
            bool isFiltered = false;      
            if(commandItem != null)
            {
              isFiltered = true;
              if(string.IsNullOrEmpty(LayerFilter))
              {
                  isFiltered = false; 
              }
              else 
              {
                  if(LayerFilter == commandItem.Layer)
                  {
                      isFiltered = false;  
                  }
              }
            }
            return isFiltered;
        }
    }
}
