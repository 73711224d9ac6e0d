/*
 * Models one row of a tree grid as a node holding its parent, its child rows, its depth and its
 * expanded, visible, enabled and edit states. AddRow links a child to this row and subscribes this
 * row's On* methods to the child's events. The base On* methods re-raise each event on this row
 * with the original arguments, so subscribers on an upper row receive events from rows any number
 * of levels below. Hiding a row hides all its descendants through the IsVisible setter, and the
 * IEditableObject methods keep a snapshot of the tree state that CancelEdit writes back.
 */
namespace CommonNetLib.Controls.TreeGridCtrl
{
    using CommonNetLib.Common;
    using CommonNetLib.MvvmFramework.Models;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;

    public class TreeGridRowModel : ModelBase,
                                    IEditableObject
    {
        public enum ColumnSpanMode
        {
            None,
            AllColumns,
            AllWithoutLastColumn
        }

        public event Action<TreeGridRowModel, TreeGridRowModel> ChildAdded;
        public event Action<TreeGridRowModel, TreeGridRowModel> ChildRemoved;

        public event Action<TreeGridRowModel, TreeGridRowModel> ChildMovedUp;
        public event Action<TreeGridRowModel, TreeGridRowModel> ChildMovedDown;

        public event Action<TreeGridRowModel> Expanding;
        public event Action<TreeGridRowModel> Collapsing;

        public event Action<TreeGridRowModel> VisibilityChanged;

        #region fields

        private Boolean _treeViewMode;
        private TreeGridRowModel _parentRowModel;
        private List<TreeGridRowModel> _childRows = new List<TreeGridRowModel>();
        private Boolean _isEnabled = true;
        private Boolean? _isExpanded;
        private Boolean _isVisible;
        private Int32 _level;
        private Boolean _isInEditMode;
        private TreeGridRowModel _cachedCopy;

        #endregion fields

        /// <summary>
        /// _isExpanded starts as null, so the first assignment of true or false in AddRow always
        /// counts as a change and raises Expanding or Collapsing.
        /// </summary>
        public TreeGridRowModel()
            : base()
        {
            SpanMode = ColumnSpanMode.None;
            _treeViewMode = true;
            _level = 0;
            _isVisible = false;
            _isExpanded = null;
        }

        #region public properties

        public Boolean TreeViewMode
        {
            get
            {
                return _treeViewMode;
            }
            set
            {
                _treeViewMode = value;
            }
        }

        public TreeGridRowModel ParentRowModel
        {
            get
            {
                return _parentRowModel;
            }
            set
            {
                // Level is set once from the parent's current Level. Rows already below this one
                // keep the levels they had, and clearing the parent leaves Level unchanged.
                _parentRowModel = value;

                if(_parentRowModel != null)
                {
                    Level = _parentRowModel.Level + 1;
                }
            }
        }

        public ICollection<TreeGridRowModel> ChildRows
        {
            get
            {
                // Returns the live list. Adding to it directly skips the event wiring, parent link
                // and visibility that AddRow sets up.
                return _childRows;
            }
        }

        public Boolean? IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if(_isExpanded != value)
                {
                    _isExpanded = value;

                    // Both false and null count as collapsing. The children's visibility is not
                    // changed by this setter.
                    if (_isExpanded == true) OnExpanding(this);
                    else OnCollapsing(this);

                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Showing cascades to the children only when this row is expanded; hiding always cascades,
        /// recursively hiding every descendant. Changes raise VisibilityChanged, not
        /// PropertyChanged.
        /// </summary>
        public Boolean IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;

                    if(_isVisible && _isExpanded == true)
                    {
                        ChangeChildVisibilities(true);
                    }
                    else if(_isVisible == false)
                    {
                        ChangeChildVisibilities(false);
                    }
          
                    OnVisibilityChanged(this);
                }
            }
        }

        public Boolean IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if(value != _isEnabled)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public Boolean IsLoaded
        { 
            get; 
            set; 
        }

        public Int32 Level
        {
            get
            {
                // Outside tree view mode every row reports level 0, while the stored depth is kept
                // in _level.
                if (TreeViewMode)
                {
                    return _level;
                }
                else
                {
                    return 0;
                }
            }
            private set
            {
                _level = value;
            }
        }

        public FrameworkElement TreeColumnItem
        {
            get;
            set;
        }

        public Boolean HasChildren
        {
            get
            {
                // A row with children still reports none while TreeViewMode is off.
                return (TreeViewMode == true && _childRows.Count > 0);
            }
        }

        /// <summary>
        /// Fills the list root first and direct parent last: for root &gt; A &gt; B, B yields
        /// [root, A]. Returns false only when the list is null; a root row leaves the list
        /// unchanged and returns true.
        /// </summary>
        public Boolean GetAncestors(ref ArrayList ancestorList)
        {
            Boolean returnValue = false;

            if (ancestorList != null)
            {
                if (_parentRowModel != null)
                {
                    _parentRowModel.GetAncestors(ref ancestorList);
                    ancestorList.Add(_parentRowModel);
                }

                returnValue = true;
            }

            return returnValue;
        }

        public Boolean IsInEditMode
        {
            get
            {
                return _isInEditMode;
            }
            private set
            {
                if(_isInEditMode != value)
                {
                    _isInEditMode = value;
                    OnPropertyChanged("IsInEditMode");
                }
            }
        }

        public TreeGridRowModel.ColumnSpanMode SpanMode
        {
            get;
            set;
        }
        
        #endregion public properties

        #region IEditableObject

        /// <summary>
        /// Snapshots only the tree-state fields; IsEnabled, SpanMode, TreeColumnItem and IsLoaded
        /// are not saved. _childRows refers to the same list, so CancelEdit does not undo children
        /// added or removed during the edit. A second BeginEdit replaces the snapshot.
        /// </summary>
        public void BeginEdit()
        {
            _cachedCopy = new TreeGridRowModel();
            _cachedCopy._parentRowModel = _parentRowModel;
            _cachedCopy._childRows = _childRows;
            _cachedCopy._isExpanded = _isExpanded;
            _cachedCopy._isVisible = _isVisible;
            _cachedCopy._level = _level;
            _cachedCopy._treeViewMode = _treeViewMode;
            _cachedCopy._isInEditMode = _isInEditMode;

            IsInEditMode = true;
        }

        public void EndEdit()
        {
            _cachedCopy = null;
            IsInEditMode = false;
        }

        /// <summary>
        /// Restores the fields directly rather than through the setters. No Expanding, Collapsing,
        /// VisibilityChanged or IsExpanded PropertyChanged is raised, and children's visibility is
        /// not cascaded. Without a snapshot it only leaves edit mode.
        /// </summary>
        public void CancelEdit()
        {
            if (_cachedCopy != null)
            {
                _parentRowModel = _cachedCopy._parentRowModel;
                _childRows = _cachedCopy._childRows;
                _isExpanded = _cachedCopy._isExpanded;
                _isVisible = _cachedCopy._isVisible;
                _level = _cachedCopy._level;
                _treeViewMode = _cachedCopy._treeViewMode;
                IsInEditMode = _cachedCopy._isInEditMode;
            }

            _cachedCopy = null;
            IsInEditMode = false;
        }

        #endregion IEditableObject

        public virtual Boolean AddRow(TreeGridRowModel rowModel, Boolean expanded)
        {
            Boolean returnValue = false;

            if (rowModel != null && _childRows != null)
            {
                // Handlers are attached before IsExpanded and IsVisible are set. The
                // Expanding/Collapsing and VisibilityChanged raised by those assignments therefore
                // already pass through this row.
                rowModel.ChildAdded += OnChildAdded;
                rowModel.ChildRemoved += OnChildRemoved;

                rowModel.ChildMovedUp += OnChildMovedUp;
                rowModel.ChildMovedDown += OnChildMovedDown;

                rowModel.Expanding += OnExpanding;
                rowModel.Collapsing += OnCollapsing;

                rowModel.VisibilityChanged += OnVisibilityChanged;

                rowModel.ParentRowModel = this;
                rowModel.IsExpanded = expanded;
                // A new child is visible only when this row is expanded. Its IsVisible starts
                // false, so this assignment raises VisibilityChanged only when the result is true.
                rowModel.IsVisible = (IsExpanded == true);

                _childRows.Add(rowModel);

                // Raised after the child is in the list, so handlers already find it in ChildRows.
                OnChildAdded(this, rowModel);
                returnValue = true;
            }

            return returnValue;
        }

        protected Boolean MoveRowUp(TreeGridRowModel rowModel)
        {
            // ChildMovedUp is raised whatever Move returns; the same holds for MoveRowDown.
            Boolean returnValue = ListHelper.Move(_childRows, rowModel, -1);
            OnChildMovedUp(this, rowModel);

            return returnValue;
        }

        protected Boolean MoveRowDown(TreeGridRowModel rowModel)
        {
            Boolean returnValue = ListHelper.Move(_childRows, rowModel, 1);
            OnChildMovedDown(this, rowModel);

            return returnValue;
        }

        /// <summary>
        /// Returns true for any non-null row, found or not; ChildRemoved is raised only when the
        /// row was found. The removed row keeps its ParentRowModel and the handlers AddRow
        /// attached.
        /// </summary>
        public Boolean RemoveRow(TreeGridRowModel rowModel)
        {
            Boolean returnValue = false;
            TreeGridRowModel removeItem = null;

            if (rowModel != null && _childRows != null)
            {
                foreach (TreeGridRowModel tempRowModel in _childRows)
                {
                    if (tempRowModel == rowModel)
                    {
                        removeItem = tempRowModel;
                        break;
                    }
                }

                if (removeItem != null)
                {
                    _childRows.Remove(removeItem);
                    OnChildRemoved(this, rowModel);
                }
                returnValue = true;
            }

            return returnValue;
        }

        private void ChangeChildVisibilities(Boolean visible)
        {
            if (_childRows != null)
            {
                foreach (TreeGridRowModel rowModel in _childRows)
                {
                    // Each child's setter cascades in turn, so hiding reaches every descendant.
                    rowModel.IsVisible = visible;
                }
            }
        }

        #region virtual event handlers

        protected virtual void OnChildAdded(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            // Copying the delegate first keeps the null check and the call on the same handler
            // list, even if a subscriber detaches in between. Null row arguments suppress the
            // event, and the handlers below follow the same pattern.
            Action<TreeGridRowModel, TreeGridRowModel> handler = ChildAdded;

            if (parentRowModel != null && childRowModel != null && handler != null)
            {
                handler(parentRowModel, childRowModel);
            }
        }

        protected virtual void OnChildMovedUp(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            Action<TreeGridRowModel, TreeGridRowModel> handler = ChildMovedUp;

            if (parentRowModel != null && childRowModel != null && handler != null)
            {
                handler(parentRowModel, childRowModel);
            }
        }

        protected virtual void OnChildMovedDown(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            Action<TreeGridRowModel, TreeGridRowModel> handler = ChildMovedDown;

            if (parentRowModel != null && childRowModel != null && handler != null)
            {
                handler(parentRowModel, childRowModel);
            }
        }

        protected virtual void OnChildRemoved(TreeGridRowModel parentRowModel, TreeGridRowModel childRowModel)
        {
            Action<TreeGridRowModel, TreeGridRowModel> handler = ChildRemoved;

            if (parentRowModel != null && childRowModel != null && handler != null)
            {
                handler(parentRowModel, childRowModel);
            }
        }

        protected virtual void OnExpanding(TreeGridRowModel rowModel)
        {
            Action<TreeGridRowModel> handler = Expanding;

            if (rowModel != null && handler != null)
            {
                handler(rowModel);
            }
        }

        protected virtual void OnCollapsing(TreeGridRowModel rowModel)
        {
            Action<TreeGridRowModel> handler = Collapsing;

            if (rowModel != null && handler != null)
            {
                handler(rowModel);
            }
        }

        protected virtual void OnVisibilityChanged(TreeGridRowModel rowModel)
        {
            Action<TreeGridRowModel> handler = VisibilityChanged;

            if (rowModel != null && handler != null)
            {
                handler(rowModel);
            }
        }

        #endregion virtual event handlers

        public virtual String GetSourceItemId()
        {
            // Default for row types that do not override this method.
            return "Unknown";
        }
    }
}
