/*
 * Holds a tree of rows as a flat, ordered list behind a WPF ListCollectionView. The view's filter
 * shows only rows marked visible, and its custom sort is a TreeGridDataRowSorter. Top-level rows
 * enter through AddRow, which subscribes to each row's child, expand and collapse events. Those
 * handlers insert, move or remove rows in the flat list and re-run the view for the affected rows
 * with EditItem and CommitEdit. Most operations check the captured UI dispatcher and, when called
 * from another thread, replay themselves through Invoke or BeginInvoke. Commands pass sorting,
 * expand/collapse-all, mouse, key and row-loading events in from the view. Left and right button
 * presses record the selection that expand and collapse later restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.ViewModels;
using CommonNetLib.Common;
using CommonNetLib.Controls.TreeGridCtrl.Classes;

namespace CommonNetLib.Controls.TreeGridCtrl
{

    public class TreeGridViewModel : ViewModelBase
    {
        /// <summary>
        /// The view that bindings receive as DataRows. It is null if the default view is not a
        /// ListCollectionView, and then the methods that check it skip their work.
        /// </summary>
        private readonly ListCollectionView _dataRowsView = null;
        /// <summary>
        /// Holds the rows added through AddRow. OnChildAdded puts child rows into _dataRows only,
        /// not here.
        /// </summary>
        private readonly List<TreeGridRowModel> _dataRowTree = new List<TreeGridRowModel>();
        /// <summary>
        /// Flat list of every row, with each child inserted after its parent, which the view
        /// filters and sorts. An ArrayList raises no change events, so changes are announced
        /// through PropertyChanged for DataRows.
        /// </summary>
        private readonly ArrayList _dataRows = new ArrayList();

        private object _selectedRow = null;
        /// <summary>
        /// Set only by DoAutoDeselect in this class.
        /// </summary>
        private object _selectRow = null;
        /// <summary>
        /// Set only by ScrollIntoView in this class.
        /// </summary>
        private object _selectingRow = null;
        /// <summary>
        /// The selection captured at the last left or right preview mouse press. Expand, Collapse
        /// and their All forms put it back into SelectedRow and scroll to it.
        /// </summary>
        private object _previousSelectedRow = null;

        private TreeGridDataRowSorter _dataRowSorter = new TreeGridDataRowSorter();
        /// <summary>
        /// Null when no WPF Application exists. Every dispatcher check then passes, and all work
        /// runs on the calling thread.
        /// </summary>
        private Dispatcher _uiDispatcher = null;

        private TreeGridRowModel _mouseButtonHitTestRow = null;

        /// <summary>
        /// These two flags are set only while OnCollapsing or OnExpanding walks the children.
        /// OnVisibilityChanged ignores visibility changes outside those walks.
        /// </summary>
        private bool _collapsing = false;
        private bool _expanding = false;

        /// <summary>
        /// _treeColumnIndex, _autoScroll and _columnResizeCalculation are only stored and announced
        /// in this class. _autoDeselectItem also drives DoAutoDeselect, and SetColumnVisibility
        /// replaces _columnVisibilityInfo.
        /// </summary>
        private uint _treeColumnIndex = 0;
        private ColumnVisibilityInfo _columnVisibilityInfo = null;
        private bool _autoScroll = false;
        private bool _autoDeselectItem = false;
        private bool _columnResizeCalculation = false;

        public TreeGridViewModel()
            : base()
        {
            // The default view of an IList is a ListCollectionView, so this cast normally
            // succeeds. Any other caller asking for the default view of the same list gets this
            // same view.
            _dataRowsView = System.Windows.Data.CollectionViewSource.GetDefaultView(_dataRows) as ListCollectionView;

            if (Application.Current != null)
            {
                _uiDispatcher = Application.Current.Dispatcher;
            }

            if (_dataRowsView != null)
            {
                // Hides rows whose IsVisible is false. Expanding and collapsing work by toggling
                // IsVisible and re-applying the filter to the edited rows.
                _dataRowsView.Filter = this.RowFilter;
                _dataRowsView.CustomSort = this.RowSorter;
            }
        }

        public Dispatcher UiDispatcher
        {
            get { return _uiDispatcher; }
            // Changes the thread that later calls are marshaled to. Setting it to null makes all
            // work run inline.
            set { _uiDispatcher = value; }
        }

        public TreeGridDataRowSorter RowSorter
        {
            get { return _dataRowSorter; }
            set
            {
                // A null sorter leaves the view unsorted, and ResortRows and OnSorting then do
                // nothing.
                _dataRowSorter = value;
                if (_dataRowsView != null)
                {
                    _dataRowsView.CustomSort = _dataRowSorter;
                }
            }
        }

        public bool AutoScroll
        {
            get { return _autoScroll; }
            set
            {
                _autoScroll = value;
                OnPropertyChanged("AutoScroll");
            }
        }

        public bool ColumnResizeCalculation
        {
            get { return _columnResizeCalculation; }
            set
            {
                _columnResizeCalculation = value;
                OnPropertyChanged("ColumnResizeCalculation");
            }
        }

        public bool AutoDeselectItem
        {
            get { return _autoDeselectItem; }
            set
            {
                _autoDeselectItem = value;
                OnPropertyChanged("AutoDeselectItem");
            }
        }

        public ColumnVisibilityInfo ColumnVisibilityInfo
        {
            get { return _columnVisibilityInfo; }
            set
            {
                _columnVisibilityInfo = value;
                OnPropertyChanged("ColumnVisibilityInfo");
            }
        }

        public uint TreeColumnIndex
        {
            get { return _treeColumnIndex; }
            set
            {
                _treeColumnIndex = value;
                OnPropertyChanged("TreeColumnIndex");
            }
        }

        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public object SelectedRow
        {
            get { return _selectedRow; }
            set
            {
                _selectedRow = value;
                OnPropertyChanged("SelectedRow");
            }
        }

        public object SelectRow
        {
            get { return _selectRow; }
            set
            {
                _selectRow = value;
                OnPropertyChanged("SelectRow");
            }
        }

        public object SelectingRow
        {
            get { return _selectingRow; }
            set
            {
                _selectingRow = value;
                OnPropertyChanged("SelectingRow");
            }
        }

        public IEnumerable DataRows
        {
            // Bindings get the filtered, sorted view, not the raw list.
            get { return _dataRowsView; }
        }

        /// <summary>
        /// Gives subclasses the unfiltered flat list, including hidden rows.
        /// </summary>
        protected IEnumerable RawDataRows
        {
            get { return _dataRows; }
        }

        protected List<TreeGridRowModel> DataRowTree
        {
            get { return _dataRowTree; }
        }

        public TreeGridRowModel MouseButtonHitTestRow
        {
            get { return _mouseButtonHitTestRow; }
            set
            {
                // Assigning the same value returns early, so DoAutoDeselect and the notification
                // run only on a real change.
                if (_mouseButtonHitTestRow != value)
                {
                    _mouseButtonHitTestRow = value;

                    // Runs before the notification, so any SelectRow changes are raised before the
                    // MouseButtonHitTestRow change.
                    DoAutoDeselect(value);

                    OnPropertyChanged("MouseButtonHitTestRow");
                }
            }
        }

        #region Command
        /// <summary>
        /// Each command is created on first read and then cached. Every can-execute delegate
        /// returns true, so the commands are always enabled.
        /// </summary>
        private ICommand _sortingCommand = null;
        public ICommand SortingCommand
        {
            get
            {
                return _sortingCommand ?? (_sortingCommand = new DelegateCommand<DataGridSortingEventArgs>(OnSorting, (e) => { return true; }));
            }
        }

        private ICommand _collapseAllCommand = null;
        public ICommand CollapseAllCommand
        {
            get
            {
                return _collapseAllCommand ?? (_collapseAllCommand = new DelegateCommand(OnCollapseAll, () => { return true; }));
            }
        }

        private ICommand _expandAllCommand = null;
        public ICommand ExpandAllCommand
        {
            get
            {
                return _expandAllCommand ?? (_expandAllCommand = new DelegateCommand(OnExpandAll, () => { return true; }));
            }
        }

        private ICommand _selectionChangedCommand = null;
        public ICommand SelectionChangedCommand
        {
            get
            {
                return _selectionChangedCommand ?? (_selectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSelectionChanged, (e) => { return true; }));
            }
        }

        private ICommand _mouseDoubleClickCommand = null;
        public ICommand MouseDoubleClickCommand
        {
            get
            {
                return _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(OnMouseDoubleClick, (e) => { return true; }));
            }
        }

        private ICommand _previewMouseDoubleClickCommand = null;
        public ICommand PreviewMouseDoubleClickCommand
        {
            get
            {
                return _previewMouseDoubleClickCommand ?? (_previewMouseDoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(OnPreviewMouseDoubleClick, (e) => { return true; }));
            }
        }

        private ICommand _previewMouseLeftButtonDownCommand = null;
        public ICommand PreviewMouseLeftButtonDownCommand
        {
            get
            {
                return _previewMouseLeftButtonDownCommand ?? (_previewMouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(OnPreviewMouseLeftButtonDown, (e) => { return true; }));
            }
        }

        private ICommand _previewMouseRightButtonDownCommand = null;
        public ICommand PreviewMouseRightButtonDownCommand
        {
            get
            {
                return _previewMouseRightButtonDownCommand ?? (_previewMouseRightButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(OnPreviewMouseRightButtonDown, (e) => { return true; }));
            }
        }

        private ICommand _loadingRowCommand = null;
        public ICommand LoadingRowCommand
        {
            get
            {
                return _loadingRowCommand ?? (_loadingRowCommand = new DelegateCommand<DataGridRowEventArgs>(OnLoadingRow, (e) => { return true; }));
            }
        }

        private ICommand _unloadingRowCommand = null;
        public ICommand UnloadingRowCommand
        {
            get
            {
                return _unloadingRowCommand ?? (_unloadingRowCommand = new DelegateCommand<DataGridRowEventArgs>(OnUnloadingRow, (e) => { return true; }));
            }
        }

        private ICommand _previewKeyDownCommand = null;
        public ICommand PreviewKeyDownCommand
        {
            get
            {
                return _previewKeyDownCommand ?? (_previewKeyDownCommand = new DelegateCommand<KeyEventArgs>(OnPreviewKeyDown, (e) => { return true; }));
            }
        }

        //For Improvement of Performance
        public bool LockUpdate { get; set; }

        #endregion

        /// <summary>
        /// The view calls this for each row, and items that are not TreeGridRowModel are hidden.
        /// From another thread the check runs through a blocking Invoke, so isVisible is set before
        /// it is returned.
        /// </summary>
        private bool RowFilter(object item)
        {
            bool isVisible = false;

            if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
            {
                TreeGridRowModel treeGridRowModel = item as TreeGridRowModel;
                if (treeGridRowModel != null)
                {
                    isVisible = treeGridRowModel.IsVisible;
                }
            }
            else
            {
                Action action = () =>
                {
                    TreeGridRowModel treeGridRowModel = item as TreeGridRowModel;
                    if (treeGridRowModel != null)
                    {
                        isVisible = treeGridRowModel.IsVisible;
                    }
                };
                _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
            }

            return isVisible;
        }

        /// <summary>
        /// From another thread this calls itself through a blocking Invoke and returns that result.
        /// Null input returns false and changes nothing.
        /// </summary>
        protected bool AddRow(TreeGridRowModel rowModel, bool expanded)
        {
            bool result = false;

            if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
            {
                if (rowModel != null && _dataRowTree != null && _dataRows != null)
                {
                    rowModel.ChildAdded += OnChildAdded;
                    rowModel.ChildRemoved += OnChildRemoved;
                    rowModel.ChildMovedUp += OnChildMovedUp;
                    rowModel.ChildMovedDown += OnChildMovedDown;
                    rowModel.Expanding += OnExpanding;
                    rowModel.Collapsing += OnCollapsing;
                    rowModel.VisibilityChanged += OnVisibilityChanged;

                    // Set before the row enters _dataRows, so the row passes RowFilter from the
                    // start.
                    rowModel.IsVisible = true;
                    rowModel.IsExpanded = expanded;

                    _dataRowTree.Add(rowModel);
                    _dataRows.Add(rowModel);

                    // LockUpdate suppresses the DataRows notification here, in RemoveRow and in
                    // the child handlers. DeleteAllRows raises no notification in either case.
                    if (!LockUpdate)
                    {
                        OnPropertyChanged("DataRows");
                    }

                    result = true;
                }
            }
            else
            {
                // Invoke passes the arguments to the delegate and returns its result as an object,
                // which is then unboxed to bool.
                result = (bool)_uiDispatcher.Invoke(DispatcherPriority.Normal, new Func<TreeGridRowModel, bool, bool>(this.AddRow), rowModel, expanded);
            }

            return result;
        }

        /// <summary>
        /// Unsubscribes the row's events and removes the row itself. Its descendants are removed
        /// from _dataRows as well.
        /// </summary>
        public bool RemoveRow(TreeGridRowModel rowModel)
        {
            bool result = false;

            if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
            {
                if (rowModel != null && _dataRowTree != null && _dataRows != null)
                {
                    // Detaches the same handlers that AddRow attached, so the removed row stops
                    // calling back into this view model.
                    rowModel.ChildAdded -= OnChildAdded;
                    rowModel.ChildRemoved -= OnChildRemoved;
                    rowModel.ChildMovedUp -= OnChildMovedUp;
                    rowModel.ChildMovedDown -= OnChildMovedDown;
                    rowModel.Expanding -= OnExpanding;
                    rowModel.Collapsing -= OnCollapsing;
                    rowModel.VisibilityChanged -= OnVisibilityChanged;

                    // Remove on both List and ArrayList does nothing for an absent item, so
                    // removing a row twice still returns true.
                    _dataRowTree.Remove(rowModel);
                    // The descendants are removed first, then the row itself.
                    RemoveChildRows(rowModel);
                    _dataRows.Remove(rowModel);

                    if (!LockUpdate)
                    {
                        OnPropertyChanged("DataRows");
                    }

                    result = true;
                }
            }
            else
            {
                result = (bool)_uiDispatcher.Invoke(DispatcherPriority.Normal, new Func<TreeGridRowModel, bool>(this.RemoveRow), rowModel);
            }

            return result;
        }

        /// <summary>
        /// Works depth first: each child's descendants leave _dataRows before the child does. For a
        /// tree A &gt; B &gt; C, this removes C, then B, and the caller then removes A. Only
        /// _dataRows is changed here.
        /// </summary>
        private void RemoveChildRows(TreeGridRowModel rowModel)
        {
            foreach (var childRow in rowModel.ChildRows)
            {
                RemoveChildRows(childRow);
                _dataRows.Remove(childRow);
            }
        }

        /// <summary>
        /// Clears both lists and raises no DataRows notification. From another thread the clear
        /// runs through a blocking Invoke.
        /// </summary>
        public void DeleteAllRows()
        {
            if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
            {
                if (_dataRowTree != null)
                {
                    _dataRowTree.Clear();
                }

                if (_dataRows != null)
                {
                    _dataRows.Clear();
                }
            }
            else
            {
                Action action = () =>
                {
                    if (_dataRowTree != null)
                    {
                        _dataRowTree.Clear();
                    }

                    if (_dataRows != null)
                    {
                        _dataRows.Clear();
                    }
                };

                _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }

        /// <summary>
        /// Expands the row and all its descendants, children first, and does nothing when called
        /// from another thread. ListCollectionView.EditItem commits any pending edit before it
        /// starts a new one. So each EditItem finalizes the previous row, and the CommitEdit below
        /// finishes the last. Because the method calls itself, the commit, selection restore and
        /// scroll run once for each row visited, deepest first.
        /// </summary>
        protected void Expand(TreeGridRowModel treeGridRowModel)
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    if (treeGridRowModel != null)
                    {
                        foreach (var childRow in treeGridRowModel.ChildRows)
                        {
                            Expand(childRow);
                        }

                        treeGridRowModel.IsExpanded = true;
                        _dataRowsView.EditItem(treeGridRowModel);
                    }

                    // Runs even when the row is null, so a null call still commits pending edits,
                    // restores the selection and scrolls.
                    _dataRowsView.CommitEdit();

                    // Puts back the selection recorded at the last mouse press.
                    SelectedRow = _previousSelectedRow;

                    ScrollIntoView();
                }
            }
        }

        /// <summary>
        /// Walks the whole flat list, so every row, nested or not, has its direct children made
        /// visible and is marked expanded. The foreach cast requires every entry to be a
        /// TreeGridRowModel or null. Nothing happens when called from another thread.
        /// </summary>
        protected void ExpandAll()
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    foreach (TreeGridRowModel treeGridRowModel in _dataRows)
                    {
                        if (treeGridRowModel != null)
                        {
                            foreach (var childRow in treeGridRowModel.ChildRows)
                            {
                                childRow.IsVisible = true;
                                _dataRowsView.EditItem(childRow);
                            }

                            treeGridRowModel.IsExpanded = true;
                            _dataRowsView.EditItem(treeGridRowModel);
                        }
                    }

                    _dataRowsView.CommitEdit();

                    SelectedRow = _previousSelectedRow;

                    ScrollIntoView();
                }
            }
        }

        /// <summary>
        /// Collapses the row and its descendants, children first, and marks only rows that have
        /// children. As in Expand, the commit, selection restore and scroll run once for each
        /// recursion level, and nothing happens off the UI thread.
        /// </summary>
        protected void Collapse(TreeGridRowModel treeGridRowModel)
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    if (treeGridRowModel != null && treeGridRowModel.HasChildren)
                    {
                        foreach (var childRow in treeGridRowModel.ChildRows)
                        {
                            Collapse(childRow);
                        }

                        treeGridRowModel.IsExpanded = false;
                        _dataRowsView.EditItem(treeGridRowModel);
                    }

                    _dataRowsView.CommitEdit();

                    SelectedRow = _previousSelectedRow;

                    ScrollIntoView();
                }
            }
        }

        /// <summary>
        /// For each parent in the flat list that is expanded, OnCollapsing hides each child's own
        /// children, then the child itself is hidden and the parent is marked collapsed. A null
        /// IsExpanded counts as not expanded. For example, take an expanded A with child B and
        /// grandchild C. OnCollapsing(B) hides C, then B is hidden and A is marked collapsed. When
        /// the walk reaches B, C is hidden once more.
        /// </summary>
        protected void CollapseAll()
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    foreach (TreeGridRowModel treeGridRowModel in _dataRows)
                    {
                        if (treeGridRowModel != null && treeGridRowModel.HasChildren)
                        {
                            foreach (var childRow in treeGridRowModel.ChildRows)
                            {
                                if (treeGridRowModel.IsExpanded.HasValue)
                                {
                                    if (treeGridRowModel.IsExpanded.Value == true)
                                    {
                                        this.OnCollapsing(childRow);
                                    }
                                }
                                childRow.IsVisible = false;
                                _dataRowsView.EditItem(childRow);
                            }

                            treeGridRowModel.IsExpanded = false;
                            _dataRowsView.EditItem(treeGridRowModel);
                        }
                    }

                    _dataRowsView.CommitEdit();

                    SelectedRow = _previousSelectedRow;

                    ScrollIntoView();
                }
            }
        }

        /// <summary>
        /// The Synchronized attribute locks this instance for the duration of the call. Refresh
        /// re-runs the filter and sort over the whole list. From another thread the refresh is
        /// queued with BeginInvoke, so it may run after this method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RefreshRows()
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    _dataRowsView.Refresh();
                }
                else
                {
                    Action action = () =>
                    {
                        _dataRowsView.Refresh();
                    };

                    _uiDispatcher.BeginInvoke(DispatcherPriority.Normal, action);
                }
            }
        }

        /// <summary>
        /// Sorts by the given property without changing the sort direction. CustomSort is cleared
        /// before the same sorter is assigned again, so the view takes it as a new value and
        /// re-sorts with the new PropertyName. From another thread the change is queued and runs
        /// later.
        /// </summary>
        public void ResortRows(string columnName)
        {
            if (_dataRowsView != null && _dataRowSorter != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    _dataRowsView.CustomSort = null;
                    _dataRowSorter.PropertyName = columnName;
                    _dataRowsView.CustomSort = _dataRowSorter;
                }
                else
                {
                    Action action = () =>
                    {
                        _dataRowsView.CustomSort = null;
                        _dataRowSorter.PropertyName = columnName;
                        _dataRowsView.CustomSort = _dataRowSorter;
                    };

                    _uiDispatcher.BeginInvoke(DispatcherPriority.Normal, action);
                }
            }
        }

        /// <summary>
        /// Copies the current settings into a new instance, changes one column and assigns the
        /// result. The old object is left unchanged, and the property change carries a new
        /// reference. On the first call Init receives null, so the copy starts empty.
        /// </summary>
        protected void SetColumnVisibility(string columnName, bool visible)
        {
            var info = new ColumnVisibilityInfo();

            info.Init(ColumnVisibilityInfo);
            info.SetVisibility(columnName, visible);

            ColumnVisibilityInfo = info;
        }

        /// <summary>
        /// Scans from the end to find the last occurrence of the parent, then inserts at that index
        /// plus the parent's ChildRows.Count. For a parent at index 3 with a count of 2, the child
        /// goes to index 5, or is appended when the list has 5 or fewer entries. If the parent is
        /// not in the list, the child is left out, but the notification is raised either way.
        /// </summary>
        protected virtual void OnChildAdded(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    for (var i = _dataRows.Count - 1; i >= 0; i--)
                    {
                        if (_dataRows[i] == parentRowModel)
                        {
                            var index = i + parentRowModel.ChildRows.Count;

                            if (index < _dataRows.Count)
                            {
                                _dataRows.Insert(index, childRowModel);
                            }
                            else
                            {
                                _dataRows.Add(childRowModel);
                            }

                            break;
                        }
                    }

                    if (!LockUpdate)
                    {
                        OnPropertyChanged("DataRows");
                    }
                }
                else
                {
                    // Does the same work on the UI thread through a blocking Invoke.
                    Action action = () =>
                    {
                        for (var i = _dataRows.Count - 1; i >= 0; i--)
                        {
                            if (_dataRows[i] == parentRowModel)
                            {
                                var index = i + parentRowModel.ChildRows.Count;

                                if (index < _dataRows.Count)
                                {
                                    _dataRows.Insert(index, childRowModel);
                                }
                                else
                                {
                                    _dataRows.Add(childRowModel);
                                }

                                break;
                            }
                        }

                        if (!LockUpdate)
                        {
                            OnPropertyChanged("DataRows");
                        }
                    };

                    _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                }
            }
        }

        /// <summary>
        /// Moves the child within the flat list on the UI thread, using a blocking Invoke when
        /// called from another thread.
        /// </summary>
        protected virtual void OnChildMovedUp(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    this.OnChildMovedUpInternal(childRowModel);
                }
                else
                {
                    Action action = () =>
                    {
                        this.OnChildMovedUpInternal(childRowModel);
                    };

                    _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                }
            }
        }

        private void OnChildMovedUpInternal(TreeGridRowModel childRowModel)
        {
            // ListHelper.Move's bool result decides whether the notification is raised. The offset
            // of -1 here and 1 in OnChildMovedDownInternal sets the direction.
            if (ListHelper.Move(_dataRows, childRowModel, -1))
            {
                if (!LockUpdate)
                {
                    OnPropertyChanged("DataRows");
                }
            }
        }

        protected virtual void OnChildMovedDown(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    this.OnChildMovedDownInternal(childRowModel);
                }
                else
                {
                    Action action = () =>
                    {
                        this.OnChildMovedDownInternal(childRowModel);
                    };

                    _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                }
            }
        }

        private void OnChildMovedDownInternal(TreeGridRowModel childRowModel)
        {
            if (ListHelper.Move(_dataRows, childRowModel, 1))
            {
                if (!LockUpdate)
                {
                    OnPropertyChanged("DataRows");
                }
            }
        }

        /// <summary>
        /// As in OnChildAdded, the work runs on the UI thread, through a blocking Invoke when
        /// called from elsewhere. DataRows is announced whether or not the parent was found.
        /// </summary>
        protected virtual void OnChildRemoved(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            if (_dataRowsView != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    // The child is removed only when its parent is in the flat list. The child's
                    // own descendants are removed with it.
                    for (var i = _dataRows.Count - 1; i >= 0; i--)
                    {
                        if (_dataRows[i] == parentRowModel)
                        {
                            RemoveChildRows(childRowModel);
                            _dataRows.Remove(childRowModel);
                            break;
                        }
                    }

                    if (!LockUpdate)
                    {
                        OnPropertyChanged("DataRows");
                    }
                }
                else
                {
                    Action action = () =>
                    {
                        for (var i = _dataRows.Count - 1; i >= 0; i--)
                        {
                            if (_dataRows[i] == parentRowModel)
                            {
                                RemoveChildRows(childRowModel);
                                _dataRows.Remove(childRowModel);
                                break;
                            }
                        }

                        if (!LockUpdate)
                        {
                            OnPropertyChanged("DataRows");
                        }
                    };

                    _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                }
            }
        }

        /// <summary>
        /// Makes only the direct children visible, and grandchildren keep their state.
        /// OnVisibilityChanged turns any VisibilityChanged raised during the walk into an EditItem,
        /// and the single CommitEdit then finishes the last pending edit. From another thread the
        /// whole walk runs inside a blocking Invoke.
        /// </summary>
        protected virtual void OnExpanding(TreeGridRowModel rowModel)
        {
            if (_dataRowsView != null)
            {
                if (rowModel != null)
                {
                    if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                    {
                        // The flag lets OnVisibilityChanged forward each child's change to the view
                        // while this loop runs.
                        _expanding = true;
                        foreach (var childRow in rowModel.ChildRows)
                        {
                            childRow.IsVisible = true;
                        }
                        _expanding = false;

                        _dataRowsView.CommitEdit();
                    }
                    else
                    {
                        Action action = () =>
                        {
                            _expanding = true;
                            foreach (var childRow in rowModel.ChildRows)
                            {
                                childRow.IsVisible = true;
                            }
                            _expanding = false;

                            _dataRowsView.CommitEdit();
                        };

                        _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the direct children with the _collapsing flag set, then commits the view edits.
        /// The commit is marshaled through a blocking Invoke when called from another thread.
        /// CollapseAll also calls this method directly, to hide grandchildren.
        /// </summary>
        protected virtual void OnCollapsing(TreeGridRowModel rowModel)
        {
            if (_dataRowsView != null)
            {
                if (rowModel != null)
                {
                    if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                    {
                        _collapsing = true;
                        foreach (var childRow in rowModel.ChildRows)
                        {
                            childRow.IsVisible = false;
                        }
                        _collapsing = false;
                    }
                    else
                    {
                        _collapsing = true;
                        foreach (var childRow in rowModel.ChildRows)
                        {
                            childRow.IsVisible = false;
                        }
                        _collapsing = false;
                    }

                    if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                    {
                        _dataRowsView.CommitEdit();
                    }
                    else
                    {
                        Action action = () =>
                        {
                            _dataRowsView.CommitEdit();
                        };

                        _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                    }
                }
            }
        }

        /// <summary>
        /// Starts an edit on the row so that a later CommitEdit re-applies the filter to it.
        /// Starting the next row's edit commits this one.
        /// </summary>
        protected virtual void OnVisibilityChanged(TreeGridRowModel rowModel)
        {
            if ((_expanding == true) || (_collapsing == true))
            {
                if (_dataRowsView != null)
                {
                    if (rowModel != null)
                    {
                        if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                        {
                            _dataRowsView.EditItem(rowModel);
                        }
                        else
                        {
                            Action action = () =>
                            {
                                _dataRowsView.EditItem(rowModel);
                            };

                            _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The sorter takes the column's SortMemberPath and toggles its direction, and the view
        /// re-sorts. Setting e.Handled stops the DataGrid's built-in sort. Copying SortDirection
        /// back keeps the column header's sort state in step with the sorter. From another thread
        /// this runs through a blocking Invoke.
        /// </summary>
        protected virtual void OnSorting(DataGridSortingEventArgs e)
        {
            if (_dataRowsView != null && _dataRowSorter != null)
            {
                if (_uiDispatcher == null || _uiDispatcher.CheckAccess())
                {
                    _dataRowsView.CustomSort = null;
                    _dataRowSorter.PropertyName = e.Column.SortMemberPath;
                    _dataRowSorter.ToggleSortDirection();
                    _dataRowsView.CustomSort = _dataRowSorter;

                    e.Column.SortDirection = _dataRowSorter.SortDirection;
                    e.Handled = true;
                }
                else
                {
                    Action action = () =>
                    {
                        _dataRowsView.CustomSort = null;
                        _dataRowSorter.PropertyName = e.Column.SortMemberPath;
                        _dataRowSorter.ToggleSortDirection();
                        _dataRowsView.CustomSort = _dataRowSorter;

                        e.Column.SortDirection = _dataRowSorter.SortDirection;
                        e.Handled = true;
                    };

                    _uiDispatcher.Invoke(DispatcherPriority.Normal, action);
                }
            }
        }

        /// <summary>
        /// This base handler is empty, as are the double-click and key handlers. The commands still
        /// route every event here, so overrides receive them.
        /// </summary>
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Clearing SelectingRow first means a binding on it receives a changed value even when the
        /// same row is set again. A dependency property ignores an assignment of an equal value.
        /// </summary>
        private void ScrollIntoView()
        {
            SelectingRow = null;
            SelectingRow = _previousSelectedRow;
        }

        protected virtual void OnExpandAll()
        {
            this.ExpandAll();
        }

        protected virtual void OnCollapseAll()
        {
            this.CollapseAll();
        }

        protected virtual void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Records the selection before the press can change it. The event is left unhandled, so
        /// the grid still processes the click.
        /// </summary>
        protected virtual void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _previousSelectedRow = SelectedRow;
            e.Handled = false;
        }

        /// <summary>
        /// Also records the selection, but marks the press handled, so routed handlers that skip
        /// handled events never see it.
        /// </summary>
        protected virtual void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            _previousSelectedRow = SelectedRow;
            e.Handled = true;
        }

        /// <summary>
        /// Marks the row model loaded when the DataGrid prepares a row for it. Items that are not
        /// TreeGridRowModel are only passed to the log hook.
        /// </summary>
        protected virtual void OnLoadingRow(DataGridRowEventArgs e)
        {
            var rowModel = e.Row.Item as TreeGridRowModel;
            if (rowModel != null)
            {
                rowModel.IsLoaded = true;
            }

            this.LoggingLoadingRows(e.Row, "LoadingRow");
        }

        /// <summary>
        /// Clears the loaded mark when the DataGrid releases the row.
        /// </summary>
        protected virtual void OnUnloadingRow(DataGridRowEventArgs e)
        {
            var rowModel = e.Row.Item as TreeGridRowModel;
            if (rowModel != null)
            {
                rowModel.IsLoaded = false;
            }

            this.LoggingLoadingRows(e.Row, "UnloadingRow");
        }

        protected virtual void OnPreviewKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Acts only when AutoDeselectItem is on and the hit-test row has become null. SelectRow is
        /// first set to the current selection and then to null, so listeners see two changes.
        /// </summary>
        private void DoAutoDeselect(TreeGridRowModel value)
        {
            if (AutoDeselectItem)
            {
                if (value == null)
                {
                    SelectRow = SelectedRow;
                    SelectRow = null;
                }
            }
        }

        /// <summary>
        /// Empty here. Both row-loading handlers call it with the row and the event name.
        /// </summary>
        protected void LoggingLoadingRows(DataGridRow row, string msg)
        {
        }

        protected virtual string GetSourceItemId()
        {
            return string.Empty;
        }
    }
}
