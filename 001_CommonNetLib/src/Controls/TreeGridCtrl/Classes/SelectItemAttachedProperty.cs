/*
 * Keeps a DataGrid's selection in step with the value of an attached "SelectItem" property. When
 * the value on a DataGrid changes, a non-null value is looked up in the grid's Items; if found,
 * its row is selected and its first cell is focused, and a null value clears the selection. Rows
 * and cells that virtualization has not yet created are brought into view, and the row template is
 * applied where needed, so that the cell containers exist before focus is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class SelectItemAttachedProperty
    {
        /// <summary>
        /// Registered as attached with a null default; WPF invokes OnSelectItemChanged only when
        /// the stored value actually changes, so setting the same item twice does not reselect it.
        /// </summary>
        public static readonly DependencyProperty SelectItemProperty =
            DependencyProperty.RegisterAttached("SelectItem", typeof(object), typeof(SelectItemAttachedProperty), new PropertyMetadata(null, OnSelectItemChanged));

        public object SelectItem(DependencyObject target)
        {
            return target.GetValue(SelectItemProperty);
        }

        public static void SetSelectItem(DependencyObject target, object value)
        {
            target.SetValue(SelectItemProperty, value);
        }

        public static void OnSelectItemChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid;
            // Only DataGrid targets react; on any other element the value is stored but has no
            // effect.
            if ((dataGrid = sender as DataGrid) != null)
            {
                object row = e.NewValue;
                if (null != row)
                {
                    SetSelection(dataGrid, row);
                }
                else
                {
                    ClearSelection(dataGrid);
                }
            }
        }

        static void SetSelection(DataGrid dataGrid, object row)
        {
            if (dataGrid != null)
            {
                // IndexOf returns -1 for an item not in Items, in which case the current selection
                // is left unchanged.
                int rowIndex = dataGrid.Items.IndexOf(row);
                if (rowIndex >= 0)
                {
                    SelectRowByIndex(dataGrid, rowIndex);
                }
            }
        }

        static void ClearSelection(DataGrid dataGrid)
        {
            if (dataGrid != null)
            {
                // In Extended mode several rows may be selected, so the whole SelectedItems
                // collection is emptied; other modes hold at most one item in SelectedItem.
                if (dataGrid.SelectionMode == DataGridSelectionMode.Extended)
                {
                    dataGrid.SelectedItems.Clear();
                }
                else
                {
                    dataGrid.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Expects an index already checked against Items.Count; SelectRowByIndex does that check
        /// before calling.
        /// </summary>
        static object SetSelection(DataGrid dataGrid, int rowIndex)
        {
            object item = null;
            if (dataGrid != null)
            {
                item = dataGrid.Items[rowIndex];
                dataGrid.SelectedItem = item;
            }
            return item;
        }

        static void SelectRowByIndex(DataGrid dataGrid, int rowIndex)
        {
            if (dataGrid != null)
            {
                // Nothing happens unless whole rows are the selection unit and the index is in
                // range.
                if (dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.FullRow)
                    && (rowIndex >= 0 && rowIndex < dataGrid.Items.Count))
                {
                    object item = SetSelection(dataGrid, rowIndex);
                    DataGridRow rowContainer;
                    // ContainerFromIndex returns null for a row that has not been generated;
                    // ScrollIntoView creates it so the second lookup can succeed. If it is still
                    // null, the item stays selected but no cell gets focus.
                    if ((rowContainer = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow) == null)
                    {
                        dataGrid.ScrollIntoView(item);
                        rowContainer = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
                    }
                    if (rowContainer != null)
                    {
                        // Focusing the cell in column 0 moves keyboard focus onto the newly
                        // selected row.
                        DataGridCell cell = GetCell(dataGrid, rowContainer, 0);
                        if (cell != null)
                        {
                            cell.Focus();
                        }
                    }
                }
            }
        }

        static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            DataGridCell cellContainer = null;
            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    // Before its template is applied the row has no cells presenter in its visual
                    // tree, so the template is applied and the search repeated.
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    DataGridCell cell;
                    if ((cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell) == null)
                    {
                        // Scrolling the column into view horizontally lets the presenter generate
                        // a cell container that was not yet realized.
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    cellContainer = cell;
                }
            }
            return cellContainer;
        }

        /// <summary>
        /// Depth-first search in child order that tests each child before its descendants,
        /// returning the first match or null when none is found.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            T result = default(T);
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                T tmp;
                if ((tmp = child as T) != null)
                {
                    result = tmp;
                    break;
                }
                T childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    result = childOfChild;
                    break;
                }
            }
            return result;
        }
    }
}
