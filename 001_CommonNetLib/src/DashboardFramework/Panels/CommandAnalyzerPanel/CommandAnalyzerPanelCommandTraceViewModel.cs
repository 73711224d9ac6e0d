/*
 * Keeps a tree of executed commands in step with a command analyzer manager. The manager's
 * executed, item-deleted and items-deleted events are marshalled to the dispatcher captured at
 * construction, and each becomes an add, a single removal or a full reload of the tree. The tree
 * view model is built on first access, and its selection, delete, load, save and value-format
 * events come back here, where deletions and file operations go through the manager. A layer
 * filter chosen from localized labels sets the tree's filter and, on save, is mapped to an
 * analyzer layer. Show subscribes and reloads; Hide unsubscribes.
 */
#region << Usings >>

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Controls;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;


#endregion

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel
{
    public class CommandAnalyzerPanelCommandTraceViewModel : PanelViewModel
    {
        #region << private Data >>

        /// <summary>
        /// May be null; it is only read for its communication status, and a null proxy counts as
        /// not disconnected.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// Supplies the trace and takes the delete, load and save calls; most uses check it for
        /// null first.
        /// </summary>
        private readonly CommandAnalyzerManagerProxy _commandAnalyzerManager;
        /// <summary>
        /// Loaded from the assembly's Generic.xaml; it supplies the layer labels and is handed to
        /// the tree view model when the tree is created.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        private ValueFormat _valueFormat;
        /// <summary>
        /// Dispatcher of the thread that built this view model; manager events raised on other
        /// threads are run on it synchronously.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;

        private List<string> _layerFilterList;
        private string _selectedLayerFilter;
        private ICommand _filterSelectionChangedCommand;
        private ICommand _filterSelectedCommand;

        /// <summary>
        /// Created lazily by the CommandItemTreeViewModel property; in practice this happens during
        /// construction, when the initial layer filter is set.
        /// </summary>
        private CommandItemTreeViewModel _commandItemTreeViewModel;
        private CommandItemModel _selectedCommand;

        #endregion

        #region << Construction and Destruction >>

        /// <summary>
        /// The order of these steps matters: the layer labels read _resourceDictionary, so calling
        /// CreateLayerFilterList before InitResources would turn every label into an empty string.
        /// </summary>
        public CommandAnalyzerPanelCommandTraceViewModel(AxisProxy axisProxy,
                                                         CommandAnalyzerManagerProxy commandAnalyzerManager, ValueFormat valueFormat)
            : base(null, "CommandAnalyzerPanelCommandTraceViewModel")
        {
            _axisProxy = axisProxy;
            _commandAnalyzerManager = commandAnalyzerManager;
            // _valueFormat must be set before CreateLayerFilterList runs, because that call
            // creates the tree view model with the current ValueFormat.
            _valueFormat = valueFormat;
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            
            SetAfterInitVisibility(CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions.UiElementInitializeMode.Maximized, true);
            SetHelpId(32,14,0,0);

            InitResources();
            CreateLayerFilterList();
            // Show calls RegisterEvents again; because RegisterEvents unsubscribes first, the two
            // calls leave one subscription per event.
            RegisterEvents();
        }

        private void InitResources()
        {
            // Builds a relative pack URI of the form "/<assembly
            // name>;component/Themes/Generic.xaml", where the name comes from the assembly that
            // contains this class.
            _resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute)
            };
        }

        private void CreateLayerFilterList()
        {
            // List order is the display order, with the no-filter label first; missing resource
            // keys turn entries into empty strings.
            var layerFilterList = new List<string>
                                      {
                                          LabelAllLayers,
                                          LabelApplicationLayer,
                                          LabelDeviceLayer,
                                          LabelProtocolLayer,
                                          LabelInterfaceLayer
                                      };

            LayerFilterList = layerFilterList;
            // _selectedLayerFilter starts as null, so this passes the setter's equality check. It
            // calls UpdateLayerFilter, which creates the tree, copies this label into it and then
            // replaces it with null.
            SelectedLayerFilter = LabelAllLayers;
        }

        #endregion

        #region << Event Handling >>

        private void RegisterEvents()
        {
            // Removing a delegate that is not attached is a no-op for .NET events, so
            // unsubscribing first prevents double handlers when this runs again.
            UnregisterEvents();

            if (_commandAnalyzerManager != null)
            {
                _commandAnalyzerManager.CommandExecuted += OnCommandExecuted;
                _commandAnalyzerManager.CommandTraceItemDeleted+=OnCommandTraceItemDeleted;
                _commandAnalyzerManager.CommandTraceItemsDeleted+=OnCommandTraceItemsDeleted;
            }
        }

        private void UnregisterEvents()
        {
            if (_commandAnalyzerManager != null)
            {
                _commandAnalyzerManager.CommandExecuted-=OnCommandExecuted;
                _commandAnalyzerManager.CommandTraceItemDeleted -= OnCommandTraceItemDeleted;
                _commandAnalyzerManager.CommandTraceItemsDeleted -= OnCommandTraceItemsDeleted;
            }
        }

        /// <summary>
        /// Each label property returns the localized string, or String.Empty when the dictionary is
        /// null or lacks the key; ConvertLayer and UpdateLayerFilter compare against these same
        /// strings.
        /// </summary>
        private string LabelDeviceLayer
        {
            get
            {
                if (_resourceDictionary != null &&
                    _resourceDictionary.Contains(ResourceKeys.LabelDeviceLayer))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelDeviceLayer];
                }
                return String.Empty;
            }
        }

        private string LabelApplicationLayer
        {
            get
            {
                if (_resourceDictionary != null &&
                    _resourceDictionary.Contains(ResourceKeys.LabelApplicationLayer))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelApplicationLayer];
                }
                return String.Empty;
            }
        }


        /// <summary>
        /// The no-filter label; UpdateLayerFilter turns it into a null tree filter, and
        /// ConvertLayer turns it into NoLayer.
        /// </summary>
        private string LabelAllLayers
        {
            get
            {
                if (_resourceDictionary != null &&
                    _resourceDictionary.Contains(ResourceKeys.LabelAllLayers))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelAllLayers];
                }
                return String.Empty;
            }
        }

        private string LabelProtocolLayer
        {
            get
            {
                if (_resourceDictionary != null &&
                    _resourceDictionary.Contains(ResourceKeys.LabelProtocolLayer))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelProtocolLayer];
                }
                return String.Empty;
            }
        }

        private string LabelInterfaceLayer
        {
            get
            {
                if (_resourceDictionary != null &&
                    _resourceDictionary.Contains(ResourceKeys.LabelInterfaceLayer))
                {
                    return (string)_resourceDictionary[ResourceKeys.LabelInterfaceLayer];
                }
                return String.Empty;
            }
        }

        #endregion

        #region Properties

        public List<string> LayerFilterList
        {
            get { return _layerFilterList; }
            set
            {
                _layerFilterList = value;
                OnPropertyChanged("LayerFilterList");
            }
        }

        /// <summary>
        /// The equality guard skips redundant re-filtering. The tree is filtered before
        /// PropertyChanged fires, so bindings refresh against the already filtered tree.
        /// </summary>
        public string SelectedLayerFilter
        {
            get { return _selectedLayerFilter; }
            set
            {
                if (value != _selectedLayerFilter)
                {
                    _selectedLayerFilter = value;
                    UpdateLayerFilter(value);
                    OnPropertyChanged("SelectedLayerFilter");
                }
            }
        }


        /// <summary>
        /// Handlers are attached only here, when the tree is built, so each one is subscribed once.
        /// The new tree starts with the current selected filter.
        /// </summary>
        public CommandItemTreeViewModel CommandItemTreeViewModel
        {
            get
            {
                if (_commandItemTreeViewModel == null)
                {
                    _commandItemTreeViewModel = new CommandItemTreeViewModel(_resourceDictionary, ValueFormat);
                    
                    _commandItemTreeViewModel.SelectItem+=OnCommandSelectionChanged;
                    _commandItemTreeViewModel.DeleteAll+=OnDeleteAll;
                    _commandItemTreeViewModel.DeleteItem+=OnDeleteItem;
                    _commandItemTreeViewModel.Load+=OnLoad;
                    _commandItemTreeViewModel.Save+=OnSave;
                    _commandItemTreeViewModel.ValueFormatChanged+=OnValueFormatChanged;
                    _commandItemTreeViewModel.LayerFilter = SelectedLayerFilter;
                }
                return _commandItemTreeViewModel;
            }
        }

        public event EventHandler<GenericEventArgs<ValueFormat>> CommandValueFormatChanged;

        /// <summary>
        /// The ValueFormat setter pushes the format back into the tree. The same event args are
        /// then re-raised to outside listeners.
        /// </summary>
        private void OnValueFormatChanged(object sender, GenericEventArgs<ValueFormat> e)
        {
            ValueFormat = e.Parameter;

            if (CommandValueFormatChanged != null)
            {
                CommandValueFormatChanged(this, e);
            }
        }

        private void OnCommandTraceItemDeleted(object sender, CommandItemDeletedEventArgs e)
        {
            // The dispatcher captured at construction owns the tree, so calls from other threads
            // are marshalled to it.
            Dispatcher thisDispatcher = _uiDispatcher;
            if (thisDispatcher.CheckAccess())
            {
                // Running on the UI thread; the index comes from the manager's event.
                DeleteCommandTreeItem(e.Index);
            }
            else
            {
                // Invoke blocks the raising thread until the lambda has run. The lambda re-enters
                // this method, which then passes CheckAccess.
                thisDispatcher.Invoke(DispatcherPriority.Normal,
                                      (Action)(() => OnCommandTraceItemDeleted(sender, e)));
            }
        }

        /// <summary>
        /// A bulk deletion is not applied item by item; the whole tree is reloaded from the
        /// manager's current trace.
        /// </summary>
        private void OnCommandTraceItemsDeleted(object sender, EventArgs e)
        {
            Dispatcher thisDispatcher = _uiDispatcher;
            if (thisDispatcher.CheckAccess())
            {
                InitCommandTree();
            }
            else
            {
                thisDispatcher.Invoke(DispatcherPriority.Normal,
                                      (Action)(() => OnCommandTraceItemsDeleted(sender, e)));
            }
        }

        /// <summary>
        /// Each executed command is appended to the tree as one item.
        /// </summary>
        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            Dispatcher thisDispatcher = _uiDispatcher;
            if (thisDispatcher.CheckAccess())
            {
                AddCommandToTree(e.CommandTraceItem);
            }
            else
            {
                thisDispatcher.Invoke(DispatcherPriority.Normal,
                                      (Action)(() => OnCommandExecuted(sender, e)));
            }
        }

        private void OnCommandSelectionChanged(CommandItemModel commandItem)
        {
            SelectedCommand = commandItem;
        }


        /// <summary>
        /// Deletes by the item's IndexValue through the manager. The tree is refreshed only when
        /// the manager reports success, and even then only while disconnected.
        /// </summary>
        private void OnDeleteItem(CommandItemModel commandItem)
        {
            if (_commandAnalyzerManager != null &&
                commandItem != null)
            {
                if (_commandAnalyzerManager.DeleteCommandTraceItem(commandItem.IndexValue))
                {
                    UpdateCommandTree();
                }
            }
        }

        /// <summary>
        /// Unlike OnDeleteItem, this does not check the manager for null.
        /// </summary>
        private void OnDeleteAll()
        {
            bool deletedAll = _commandAnalyzerManager.DeleteCommandTrace();

            if (deletedAll)
            {
                UpdateCommandTree();
            }
        }

        /// <summary>
        /// While the axis is not disconnected this does nothing. When disconnected it clears all
        /// rows and then reloads the trace from the manager.
        /// </summary>
        private void UpdateCommandTree()
        {
            if (IsDisconnected())
            {
                CommandItemTreeViewModel.DeleteAllRows();
                InitCommandTree();
            }
        }

        private bool IsDisconnected()
        {
           // The null-conditional gives a null status when there is no proxy; null never equals
           // Disconnected, so the result is false.
           return _axisProxy?.CommunicationStatus == CommunicationStatus.Disconnected;
        }

        /// <summary>
        /// Saves with the current value format and layer. For example, the all-layers label falls
        /// through ConvertLayer to NoLayer. Returns false when there is no manager.
        /// </summary>
        private bool OnSave(string filePath)
        {
            bool isSuccess = false;

            if (_commandAnalyzerManager != null)
            {
                AnalyzerObjectValueStringFormat valueFormat = ConvertValueFormat(ValueFormat);
                AnalyzerLayer layerFilter = ConvertLayer(SelectedLayerFilter);

                isSuccess = _commandAnalyzerManager.SaveCommandTrace(filePath, valueFormat, layerFilter);
            }

            return isSuccess;
        }

        private bool OnLoad(string filePath)
        {
            bool isLoaded = false;
            if (_commandAnalyzerManager != null)
            {
                // The tree is reloaded even when the load fails. A failed GetCommandTrace then
                // resets the tree.
                isLoaded = _commandAnalyzerManager.LoadCommandTrace(filePath);
                InitCommandTree();
            }

            return isLoaded;
        }

        /// <summary>
        /// This command and FilterSelectionChangedCommand both feed SelectedLayerFilter. This one
        /// reads Selector.SelectedValue from the routed event; the other reads the first added
        /// item.
        /// </summary>
        public ICommand FilterSelectedCommand
        {
            get
            {
                return _filterSelectedCommand ?? (_filterSelectedCommand = new DelegateCommand<RoutedEventArgs>(OnFilterSelectedCommand, e => true));
            }
        }

        public ICommand FilterSelectionChangedCommand
        {
            get
            {
                return _filterSelectionChangedCommand ?? (_filterSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnFilterSelectionChangedCommand, e => true));
            }
        }

        /// <summary>
        /// The setter does not compare old and new values, so the callback and change notification
        /// run even when the same item is selected again.
        /// </summary>
        public CommandItemModel SelectedCommand
        {
            get { return _selectedCommand; }
            set
            {
                _selectedCommand = value;
                if (SelectCommandAction != null)
                {
                    SelectCommandAction.Invoke(value);
                }
                OnPropertyChanged("SelectedCommand");
            }
        }

        /// <summary>
        /// Optional external callback run from the SelectedCommand setter; null means no callback.
        /// </summary>
        public Action<CommandItemModel> SelectCommandAction { get; set; }

        /// <summary>
        /// The tree's format is set even when the value has not changed, and reading
        /// CommandItemTreeViewModel creates the tree if needed.
        /// </summary>
        public ValueFormat ValueFormat
        {
            get { return _valueFormat; }
            set
            {
                if (ValueFormat != value)
                {
                    _valueFormat = value;
                    OnPropertyChanged("ValueFormat");
                }
                CommandItemTreeViewModel.ValueFormat = value;
            }
        }
       

        #endregion

        #region << Methods >>

        /// <summary>
        /// While hidden, events are unsubscribed and commands executed then are missed, so Show
        /// rebuilds the tree from the manager's full trace.
        /// </summary>
        public override bool Show()
        {
            RegisterEvents();
            InitCommandTree();
            return base.Show();
        }

        public override bool Hide()
        {
            UnregisterEvents();
            return base.Hide();
        }

        /// <summary>
        /// GetCommandTrace fills the list through ref. On failure the tree is reset instead of
        /// keeping stale rows.
        /// </summary>
        private void InitCommandTree()
        {
            if (_commandAnalyzerManager != null)
            {
                var commandTraceItems = new List<CommandTraceItemProxy>();
                var isSuccess = _commandAnalyzerManager.GetCommandTrace(ref commandTraceItems);

                if (isSuccess)
                {
                    CommandItemTreeViewModel.InitCommands(commandTraceItems);
                }
                else
                {
                    CommandItemTreeViewModel.ResetCommands();
                }
            }
        }

        private void DeleteCommandTreeItem(UInt32 index)
        {
            CommandItemTreeViewModel.DeleteCommandFromTree(index);
        }

        private void AddCommandToTree(CommandTraceItemProxy commandTraceItem)
        {
            CommandItemTreeViewModel.AddCommandToTree(commandTraceItem);
        }
        

        /// <summary>
        /// Only the first added item is used. Non-string, null or empty items are ignored, as is a
        /// repeat of the current filter.
        /// </summary>
        private void OnFilterSelectionChangedCommand(SelectionChangedEventArgs e)
        {
            if (e != null)
            {
                if (e.AddedItems.Count > 0)
                {
                    var filter = e.AddedItems[0] as string;

                    if (!String.IsNullOrEmpty(filter))
                    {
                        if (SelectedLayerFilter != filter)
                        {
                            SelectedLayerFilter = filter;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads the value from the sender's Selector; any other event source, or an empty value,
        /// is ignored.
        /// </summary>
        private void OnFilterSelectedCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                var source = e.Source as Selector;
                if (source != null)
                {
                    var filter = source.SelectedValue as string;

                    if (!String.IsNullOrEmpty(filter))
                    {
                        if (filter != SelectedLayerFilter)
                        {
                            SelectedLayerFilter = filter;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tree receives null for the all-layers label and the label text for any other choice.
        /// </summary>
        private void UpdateLayerFilter(string value)
        {
            if (value != LabelAllLayers)
            {
                CommandItemTreeViewModel.LayerFilter = value;
            }
            else
            {
                CommandItemTreeViewModel.LayerFilter = null;
            }
        }
        

        /// <summary>
        /// Every format other than Dec maps to Hex.
        /// </summary>
        private AnalyzerObjectValueStringFormat ConvertValueFormat(ValueFormat valueFormat)
        { 
            return valueFormat == ValueFormat.Dec
                       ? AnalyzerObjectValueStringFormat.Dec
                       : AnalyzerObjectValueStringFormat.Hex;
        }

        /// <summary>
        /// Matches against the localized labels in this order; the first equal label wins. For
        /// example, the device label gives DeviceCommandSet, and the all-layers label or an unknown
        /// string gives NoLayer.
        /// </summary>
        private AnalyzerLayer ConvertLayer(string layer)
        {
            if (layer == LabelApplicationLayer)
            {
                return AnalyzerLayer.VirtualCommandSet;
            }

            if (layer == LabelDeviceLayer)
            {
                return AnalyzerLayer.DeviceCommandSet;
            }

            if (layer == LabelProtocolLayer)
            {
                return AnalyzerLayer.ProtocolStackLayer;
            }

            if (layer == LabelInterfaceLayer)
            {
                return AnalyzerLayer.InterfaceLayer;
            }

            return AnalyzerLayer.NoLayer;
        }

        #endregion
    }
}
