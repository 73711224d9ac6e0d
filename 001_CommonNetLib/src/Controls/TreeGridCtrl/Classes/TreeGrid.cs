using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class TreeGrid : DataGrid
    {

        #region Constructors

        public TreeGrid()
        {
            CreateColumnResizer();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// None of the four selector properties has a change callback. AddDataGridTemplateColumn
        /// copies their current values into each column it creates, so changing them later does not
        /// alter columns that already exist.
        /// </summary>
        public static readonly DependencyProperty DefaultCellTemplateSelectorProperty = DependencyProperty.Register("DefaultCellTemplateSelector", typeof(TreeGridDefaultCellTemplateSelector), typeof(TreeGrid), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty DefaultCellEditingTemplateSelectorProperty = DependencyProperty.Register("DefaultCellEditingTemplateSelector", typeof(TreeGridDefaultCellEditingTemplateSelector), typeof(TreeGrid), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CellTemplateSelectorProperty = DependencyProperty.Register("CellTemplateSelector", typeof(DataTemplateSelector), typeof(TreeGrid), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CellEditingTemplateSelectorProperty = DependencyProperty.Register("CellEditingTemplateSelector", typeof(DataTemplateSelector), typeof(TreeGrid), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Read only when a column is created; when true, the tree column is created with a null
        /// SortDirection instead of Ascending.
        /// </summary>
        public static readonly DependencyProperty AvoidInitialSortTreeColumnProperty = DependencyProperty.Register("AvoidInitialSortTreeColumn", typeof(bool), typeof(TreeGrid), new FrameworkPropertyMetadata(false));        
        /// <summary>
        /// A zero-based position that IsTreeColumn compares with Columns.Count just before a column
        /// is added. With the default 0, the first column added to an empty grid becomes the tree
        /// column.
        /// </summary>
        public static readonly DependencyProperty TreeColumnIndexProperty = DependencyProperty.Register("TreeColumnIndex", typeof(uint), typeof(TreeGrid), new FrameworkPropertyMetadata(0u));
        /// <summary>
        /// Holds the row model of the cell under the pointer at the last left or right press, or
        /// null when that press hit no cell. A press on a scroll bar leaves the old value in place.
        /// </summary>
        public static readonly DependencyProperty MouseButtonHitTestRowProperty = DependencyProperty.Register("MouseButtonHitTestRow", typeof(TreeGridRowModel), typeof(TreeGrid), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// This is the only property here with a change callback; assigning a new info object
        /// reapplies visibility to the current columns.
        /// </summary>
        public static readonly DependencyProperty ColumnVisibilityInfoProperty = DependencyProperty.Register("ColumnVisibilityInfo", typeof(ColumnVisibilityInfo), typeof(TreeGrid), new FrameworkPropertyMetadata(null, OnColumnVisibilityInfoChanged));
        /// <summary>
        /// When true, every items change scrolls to the last item, and every selection change
        /// scrolls to the first newly selected item and focuses the grid.
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.Register("AutoScroll", typeof(bool), typeof(TreeGrid), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ColumnResizeCalculationProperty = DependencyProperty.Register("ColumnResizeCalculation", typeof(bool), typeof(TreeGrid), new FrameworkPropertyMetadata(false));
        #endregion

        /// <summary>
        /// Set in OnPreparingCellForEdit and cleared in OnCellEditEnding; OnKeyDown reads it to
        /// decide whether Return commits.
        /// </summary>
        private bool _isEditing;
        /// <summary>
        /// Set after a Return commits an edit, so that the next Return press is swallowed once and
        /// the flag is cleared.
        /// </summary>
        private bool _isFilteringEnter;

        /// <summary>
        /// One descriptor for DataGridColumn.ActualWidth, created per grid, serves both
        /// AddValueChanged and RemoveValueChanged for every column this grid watches.
        /// </summary>
        private PropertyDescriptor ColumnActualWidthPropertyDescriptor { get; } = DependencyPropertyDescriptor.FromProperty(DataGridColumn.ActualWidthProperty, typeof(DataGridColumn));
        public bool AutoScroll
        {
            get { return (bool)GetValue(AutoScrollProperty); }
            set { SetValue(AutoScrollProperty, value); }
        }
        public bool ColumnResizeCalculation
        {
            get { return (bool)GetValue(ColumnResizeCalculationProperty); }
            set { SetValue(ColumnResizeCalculationProperty, value); }
        }
        public ColumnVisibilityInfo ColumnVisibilityInfo
        {
            get { return (ColumnVisibilityInfo)GetValue(ColumnVisibilityInfoProperty); }
            set { SetValue(ColumnVisibilityInfoProperty, value); }
        }
        public TreeGridRowModel MouseButtonHitTestRow
        {
            get { return (TreeGridRowModel)GetValue(MouseButtonHitTestRowProperty); }
            set { SetValue(MouseButtonHitTestRowProperty, value); }
        }
        public uint TreeColumnIndex
        {
            get { return (uint)GetValue(TreeColumnIndexProperty); }
            set { SetValue(TreeColumnIndexProperty, value); }
        }
        public bool AvoidInitialSortTreeColumn
        {
            get { return (bool)GetValue(AvoidInitialSortTreeColumnProperty); }
            set { SetValue(AvoidInitialSortTreeColumnProperty, value); }
        }
        public TreeGridDefaultCellTemplateSelector DefaultCellTemplateSelector
        {
            get { return (TreeGridDefaultCellTemplateSelector)GetValue(DefaultCellTemplateSelectorProperty); }
            set { SetValue(DefaultCellTemplateSelectorProperty, value); }
        }
        public DataTemplateSelector CellTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(CellTemplateSelectorProperty); }
            set { SetValue(CellTemplateSelectorProperty, value); }
        }
        public TreeGridDefaultCellEditingTemplateSelector DefaultCellEditingTemplateSelector
        {
            get { return (TreeGridDefaultCellEditingTemplateSelector)GetValue(DefaultCellEditingTemplateSelectorProperty); }
            set { SetValue(DefaultCellEditingTemplateSelectorProperty, value); }
        }
        public DataTemplateSelector CellEditingTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(CellEditingTemplateSelectorProperty); }
            set { SetValue(CellEditingTemplateSelectorProperty, value); }
        }
        private TreeGridDataColumnResizer ColumnResizer { get; set; }

        /// <summary>
        /// base is never called, so the AutoGeneratingColumn event is not raised to outside
        /// handlers. Every generated column is cancelled, and only properties carrying the
        /// attribute get a TreeGridDataColumn built here. A repeated generation for the same name
        /// adds no second column. Properties without the attribute get no column at all.
        /// </summary>
        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            // The event is left uncancelled here, so the grid keeps its own default column for
            // such a property.
            if (e == null || e.PropertyType == null)
                return;
            if (IsColumnProperty(e))
            {
                e.Cancel = true;
                if (!IsDataGridTemplateColumnExisting(GetColumnName(e)))
                {
                    AddDataGridTemplateColumn(e);
                    // Sizes are recomputed after each added column so that the layout accounts for
                    // the new one.
                    UpdateColumnSizes();
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Return never reaches the base DataGrid, so its default Enter handling, which commits and
        /// moves to the next row, does not run; every other key goes to base. Trace: a Return while
        /// editing commits and sets the flag; the next Return only clears the flag; a third Return
        /// with no edit open is simply swallowed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (_isFilteringEnter)
                {
                    _isFilteringEnter = false;
                    e.Handled = true;
                }
                else if (_isEditing)
                {
                    // Ends the open edit through DataGrid.CommitEdit, which raises the edit-ending
                    // path handled in OnCellEditEnding.
                    CommitEdit();
                    _isFilteringEnter = true;
                    e.Handled = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Preview handlers tunnel, so they run before the element under the pointer and the base
        /// class handle the press. MouseButtonHitTestRow therefore already names the pressed row
        /// when selection and later handlers run.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            UpdateMouseButtonHitTestRow(e.GetPosition(this));
            base.OnPreviewMouseRightButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            UpdateMouseButtonHitTestRow(e.GetPosition(this));
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Paired with OnCellEditEnding, this keeps _isEditing true only while a cell editor is
        /// open.
        /// </summary>
        protected override void OnPreparingCellForEdit(DataGridPreparingCellForEditEventArgs e)
        {
            _isEditing = true;
            base.OnPreparingCellForEdit(e);
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            _isEditing = false;
            base.OnCellEditEnding(e);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Scrolling happens after base processing so that Items already holds the change. With
            // AutoScroll on, even an insert in the middle or a removal scrolls to the end.
            base.OnItemsChanged(e);
            if (AutoScroll && Items.Count > 0)
            {
                ScrollIntoView(Items[Items.Count - 1]);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (AutoScroll && e.AddedItems.Count > 0)
            {
                // Only the first added item is brought into view, even when several are selected
                // at once.
                ScrollIntoView(e.AddedItems[0]);
                // Focus goes to the grid itself, not to the scrolled row or cell.
                Focus();
            }
        }

        private void OnColumnWidthChanged(object sender, EventArgs e)
        {
            // sender is the column whose ActualWidth changed; a sender that is not a
            // TreeGridDataColumn reaches the resizer as null.
            ColumnResizer?.UpdateColumnSizes(sender as TreeGridDataColumn);
        }

        /// <summary>
        /// The descriptor's watch holds the column and this grid from a static table, so it is
        /// dropped when the grid is unloaded and set again when it is loaded; a closed grid can
        /// then be collected.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            WatchColumnWidths(true);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            WatchColumnWidths(false);
        }

        /// <summary>
        /// Only TreeGridDataColumn instances are watched; other column types in Columns are skipped
        /// both when attaching and when detaching.
        /// </summary>
        private void WatchColumnWidths(bool watch)
        {
            foreach (var column in Columns.OfType<TreeGridDataColumn>())
            {
                // Removed first, so a second Loaded does not add the handler twice.
                ColumnActualWidthPropertyDescriptor.RemoveValueChanged(column, OnColumnWidthChanged);
                if (watch)
                {
                    ColumnActualWidthPropertyDescriptor.AddValueChanged(column, OnColumnWidthChanged);
                }
            }
        }

        private void CreateColumnResizer()
        {
            ColumnResizer = new TreeGridDataColumnResizer(this);
        }

        private void UpdateColumnSizes()
        {
            // Recomputes sizes for all columns, whereas OnColumnWidthChanged passes the single
            // column that changed.
            ColumnResizer?.UpdateColumnSizes();
        }

        /// <summary>
        /// Only a non-null new value is applied; setting null leaves every column's visibility as
        /// it is. AddDataGridTemplateColumn does not call UpdateColumnVisibility, so the info
        /// applies only to columns that exist when it is assigned.
        /// </summary>
        private static void OnColumnVisibilityInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeGrid = d as TreeGrid;
            if (e.NewValue is ColumnVisibilityInfo columnVisibilityInfo && treeGrid != null)
            {
                foreach (DataGridColumn column in treeGrid.Columns)
                {
                    UpdateColumnVisibility(column, columnVisibilityInfo);
                }
            }                    
        }

        /// <summary>
        /// Matching is done by header text; a header that is not a string is passed to IsVisible as
        /// null. Visibility is written only when it actually changes. Example: a Visible column
        /// whose header IsVisible rejects becomes Collapsed and takes no width. A column already
        /// Hidden stays Hidden, because only Visible columns are collapsed, and it becomes Visible
        /// once IsVisible accepts it.
        /// </summary>
        private static void UpdateColumnVisibility(DataGridColumn dataGridColumn, ColumnVisibilityInfo columnVisibilityInfo)
        {
            if (dataGridColumn != null && columnVisibilityInfo != null)
            {
                if (columnVisibilityInfo.IsVisible(dataGridColumn.Header as string))
                {
                    if (dataGridColumn.Visibility != Visibility.Visible)
                    {
                        dataGridColumn.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (dataGridColumn.Visibility == Visibility.Visible)
                    {
                        dataGridColumn.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private bool IsDataGridTemplateColumnExisting(string name)
        {
            // Matching is done on the column's Name, its binding path, which the caller passes.
            // Display names may be empty or repeat, so they cannot tell columns apart.
            return Columns.Any(dataGridColumn => (dataGridColumn as TreeGridDataColumn)?.Name == name);
        }
        /// <summary>
        /// IsTreeColumn is evaluated before Columns.Add, so it compares TreeColumnIndex with the
        /// number of columns already present, not including this one.
        /// </summary>
        private void AddDataGridTemplateColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            string columnDisplayName = GetColumnDisplayName(e);
            string columnName = GetColumnName(e);
            string columnDisplayFormat = GetColumnDisplayFormat(e);
            bool isTreeColumn = IsTreeColumn();
            bool isReadOnlyColumn = IsReadOnlyColumn(e);
            HorizontalAlignment columnHorizontalAlignment = GetColumnHorizontalAlignment(e);
            VerticalAlignment columnVerticalAlignment = GetColumnVerticalAlignment(e);

            // The binding path is the column name, so an attribute Name must be a property path
            // that is valid on the row item; without a Name it is the property itself.
            var binding = new Binding(columnName);
            ListSortDirection? sortDirection = null;
            // Only the tree column starts with a SortDirection, set to Ascending unless
            // AvoidInitialSortTreeColumn is true; every other column starts with null.
            if (isTreeColumn && !AvoidInitialSortTreeColumn)
            {
                sortDirection = ListSortDirection.Ascending;
            }
            // OriginalWidth and Width come from two separate GetColumnWidth calls on the same
            // attribute, so they start out equal.
            var treeGridDataColumn = new TreeGridDataColumn
            {
                IsReadOnly = isReadOnlyColumn,
                IsTreeColumn = isTreeColumn,
                Name = columnName,
                Header = columnDisplayName,
                Binding = binding,
                DisplayFormat = columnDisplayFormat,
                CellTemplateSelector = CellTemplateSelector,
                DefaultCellTemplateSelector = DefaultCellTemplateSelector,
                DefaultCellEditingTemplateSelector = DefaultCellEditingTemplateSelector,
                CellEditingTemplateSelector = CellEditingTemplateSelector,
                SortDirection = sortDirection,
                HorizontalAlignment = columnHorizontalAlignment,
                VerticalAlignment = columnVerticalAlignment,
                CanUserSort = CanUserSortColumn(e),
                CanUserResize = CanUserResizeColumn(e),
                OriginalWidth = GetColumnWidth(e),
                Width = GetColumnWidth(e),
                MinWidth = GetColumnMinWidth(e),
                HeaderStyle = new Style(typeof(DataGridColumnHeader))
            };
            // The column's actual width is watched through a property descriptor, so every width
            // change, including the user dragging a column, reaches the resizer with that column.
            // The watch is kept only while the grid is loaded (see OnLoaded).
            if (IsLoaded)
            {
                ColumnActualWidthPropertyDescriptor.AddValueChanged(treeGridDataColumn, OnColumnWidthChanged);
            }
            // The header content is aligned like the cells, so a right-aligned column also
            // right-aligns its header text. Each column gets its own Style object.
            treeGridDataColumn.HeaderStyle.Setters.Add(
                new Setter(Control.HorizontalContentAlignmentProperty,columnHorizontalAlignment));

            // The column is added last, after the watch is attached when the grid is loaded, so
            // the first ActualWidth change from layout already reaches the resizer.
            Columns.Add(treeGridDataColumn);
        }

        /// <summary>
        /// Every Get, Can and Is helper below repeats one lookup. It reflects on the descriptor's
        /// ComponentType by PropertyName and then reads TreeGridDataColumnAttribute. When the
        /// descriptor, the property or the attribute is missing, the helper returns its default,
        /// which here is Stretch.
        /// </summary>
        private HorizontalAlignment GetColumnHorizontalAlignment(DataGridAutoGeneratingColumnEventArgs e)
        {
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Stretch;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            horizontalAlignment = attribute.HorizontalAlignment;
                        }
                    }
                }
            }
            return horizontalAlignment;
        }

        /// <summary>
        /// Defaults to SizeToCells. A Width of "star" in any letter case gives 1*. Any other text
        /// goes through DataGridLengthConverter with the current UI culture, so "120" gives 120
        /// pixels, "Auto" gives Auto and "2*" gives two stars. A null Width keeps the default.
        /// </summary>
        private DataGridLength GetColumnWidth(DataGridAutoGeneratingColumnEventArgs e)
        {
            DataGridLength width = DataGridLength.SizeToCells;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            var converter = new DataGridLengthConverter();
                            if (attribute.Width != null)
                            {
                                if (attribute.Width.ToLower().Equals("star"))
                                {
                                    width = new DataGridLength(1, DataGridLengthUnitType.Star);
                                }
                                else
                                {
                                    width = (DataGridLength)converter.ConvertFrom(null, CultureInfo.CurrentUICulture, attribute.Width);
                                }
                            }
                        }
                    }
                }
            }
            return width;
        }
        /// <summary>
        /// double.TryParse uses the current culture and sets result to 0 on failure, so a null or
        /// unparsable MinWidth yields 0. For example, "40" gives 40 and "wide" gives 0.
        /// </summary>
        private double GetColumnMinWidth(DataGridAutoGeneratingColumnEventArgs e)
        {
            var result = 0.0;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            double.TryParse(attribute.MinWidth, out result);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same lookup as the horizontal alignment; it falls back to Stretch.
        /// </summary>
        private VerticalAlignment GetColumnVerticalAlignment(DataGridAutoGeneratingColumnEventArgs e)
        {
            VerticalAlignment verticalAlignment = VerticalAlignment.Stretch;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            verticalAlignment = attribute.VerticalAlignment;
                        }
                    }
                }
            }
            return verticalAlignment;
        }
        /// <summary>
        /// Defaults to true, so resizing stays allowed whenever the lookup finds no attribute.
        /// </summary>
        private bool CanUserResizeColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            var result = true;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            result = attribute.CanUserResize;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Defaults to true, like CanUserResizeColumn; the attribute's CanUserSort replaces it when
        /// found.
        /// </summary>
        private bool CanUserSortColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            var result = true;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            result = attribute.CanUserSort;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns an empty string when no attribute is found; otherwise it returns the attribute's
        /// DisplayFormat exactly as stored.
        /// </summary>
        private string GetColumnDisplayFormat(DataGridAutoGeneratingColumnEventArgs e)
        {
            string columnDisplayFormat = string.Empty;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            columnDisplayFormat = attribute.DisplayFormat;
                        }
                    }
                }
            }
            return columnDisplayFormat;
        }
        /// <summary>
        /// Starts from PropertyName and takes the attribute's Name only when it is non-empty. A
        /// property Total with Name "Sum.Value" binds to Sum.Value; with no Name it binds to Total.
        /// This value also serves as the duplicate check key.
        /// </summary>
        private string GetColumnName(DataGridAutoGeneratingColumnEventArgs e)
        {
            string columnName = string.Empty;
            if (e != null)
            {
                columnName = e.PropertyName;
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null && !string.IsNullOrEmpty(attribute.Name))
                        {
                            columnName = attribute.Name;
                        }
                    }
                }
            }
            return columnName;
        }
        /// <summary>
        /// Starts from PropertyName, but any attribute that is found replaces it with its
        /// DisplayName without an emptiness check, so the header is exactly the attribute's
        /// DisplayName.
        /// </summary>
        private string GetColumnDisplayName(DataGridAutoGeneratingColumnEventArgs e)
        {
            string columnName = string.Empty;
            if (e != null)
            {
                columnName = e.PropertyName;
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                    {
                        var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                        if (attribute != null)
                        {
                            columnName = attribute.DisplayName;
                        }
                    }
                }
            }
            return columnName;
        }
        /// <summary>
        /// Same lookup as the other helpers, written with pattern matching; it is false unless the
        /// attribute sets IsReadOnly.
        /// </summary>
        private bool IsReadOnlyColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            var result = false;
            if (e?.PropertyDescriptor is PropertyDescriptor propertyDescriptor)
            {
                PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                if (propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute)))
                {
                    var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(TreeGridDataColumnAttribute)) as TreeGridDataColumnAttribute;
                    if (attribute != null)
                    {
                        result = attribute.IsReadOnly;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// True only when reflection finds the property and it carries the attribute.
        /// OnAutoGeneratingColumn uses this to decide whether any column is built.
        /// </summary>
        private bool IsColumnProperty(DataGridAutoGeneratingColumnEventArgs e)
        {
            var result = false;
            if (e != null)
            {
                var propertyDescriptor = e.PropertyDescriptor as PropertyDescriptor;
                if (propertyDescriptor != null)
                {
                    PropertyInfo propertyInfo = propertyDescriptor.ComponentType.GetProperty(e.PropertyName);
                    result = propertyInfo != null && Attribute.IsDefined(propertyInfo, typeof(TreeGridDataColumnAttribute));
                }
            }
            return result;
        }
        /// <summary>
        /// Every column already in Columns counts toward the index, whether or not it was generated
        /// here. A property skipped as a duplicate adds no column and so does not advance the
        /// count. Example: with TreeColumnIndex 2, the third column added becomes the tree column,
        /// and no later one matches.
        /// </summary>
        private bool IsTreeColumn()
        {
            uint treeColumnIndex = TreeColumnIndex;
            int columnIndex = Columns.Count;
            return columnIndex == treeColumnIndex;
        }
        /// <summary>
        /// A hit inside a scroll bar returns without touching MouseButtonHitTestRow. Otherwise the
        /// property becomes the enclosing cell's DataContext as a TreeGridRowModel. It is null when
        /// no cell encloses the hit or the context is of another type.
        /// </summary>
        private void UpdateMouseButtonHitTestRow(Point point)
        {
            IInputElement inputElement = InputHitTest(point);
            if (!IsInputElementScrollBar(inputElement as DependencyObject))
            {
                DataGridCell cellModel = GetParentDataGridCell(inputElement as DependencyObject);
                if (cellModel != null)
                {
                    MouseButtonHitTestRow = cellModel.DataContext as TreeGridRowModel;
                }
                else
                {
                    MouseButtonHitTestRow = null;
                }
            }
        }
        /// <summary>
        /// Returns the element itself if it is a cell; otherwise it walks visual parents up to the
        /// root. The result is null when no ancestor is a DataGridCell or the input is null.
        /// </summary>
        private DataGridCell GetParentDataGridCell(DependencyObject inputElement)
        {
            var cellModel = inputElement as DataGridCell;
            if (cellModel == null)
            {
                DependencyObject parent = inputElement;
                while (parent != null)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    if (parent is DataGridCell)
                    {
                        cellModel = parent as DataGridCell;
                        break;
                    }
                }
            }
            return cellModel;
        }

        /// <summary>
        /// Checks at most the first five visual ancestors above the hit element, not the element
        /// itself, and stops early at the root. It returns true at the first ScrollBar it meets.
        /// </summary>
        private bool IsInputElementScrollBar(DependencyObject inputElement)
        {
            var isScrollBar = false;

            DependencyObject parent = inputElement;
            for (int i = 0; parent != null && i < 5; i++)
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent is ScrollBar)
                {
                    isScrollBar = true;
                    break;
                }
            }
            return isScrollBar;
        }
    }
}
