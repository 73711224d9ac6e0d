/*
 * Drives keyboard focus and editing in a data grid so that the user lands in an editable text box.
 * Cell selection and focus events begin an edit on the grid and focus a DaltelixTextBox inside the
 * cell. If the cell has none, focus falls back to the cell in the third column of the same row.
 * Tab and Shift+Tab move the selected row down or up, and PageUp focuses the editable cell of the
 * first row. On load the grid takes focus, and a thread-pool work item sends a PageUp keystroke
 * that comes back through the key handler to reach the first row. The class holds no fields, so
 * one instance can serve any number of grids.
 */
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CommonNetLib.Controls.TextBoxCtrl;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Controls
{
    public class DataGridFocusHelper
    {
        /// <summary>
        /// Handles cell selection. It starts editing and moves focus into the row's text box only
        /// when the original source is exactly a DataGridCell, not a subclass. The sender is cast
        /// to DataGrid without a check, so this must be attached to the grid itself.
        /// </summary>
        public void DataGridCellSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                var grid = (DataGrid)sender;
                grid.BeginEdit(e);
                SetFocusOnEditableTextBox(grid, e);
            }
        }
        /// <summary>
        /// Unlike the selection handler, this accepts any DataGridCell through an 'as' cast. It
        /// first makes the cell's row the selected row, then begins the edit and focuses the text
        /// box, so selection follows focus.
        /// </summary>
        public void DataGridCellGotFocus(object sender, RoutedEventArgs e)
        {
            var cell = e.OriginalSource as DataGridCell;
            if (cell != null)
            {
                var grid = (DataGrid) sender;
                SelectFocusedRow(grid, cell);
                grid.BeginEdit(e);
                SetFocusOnEditableTextBox(grid, e);
            }
        }
        public void DataGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid != null)
            {
                // Tab becomes Down and Shift+Tab becomes Up. Any other key yields None and is left
                // to the grid.
                Key currKeyAction = DetectKeyAction(e);
                HandleKeyAction(e, currKeyAction, grid);
            }
        }

        /// <summary>
        /// Focusing the grid first gives the synthesized PageUp a target. The keystroke then
        /// arrives at DataGridPreviewKeyDown and ends in SetFocusOnFirstEditableText.
        /// </summary>
        public void DataGridLoaded(object sender)
        {
            var grid = sender as DataGrid;
            if (grid != null)
            {
                grid.Focus();
                this.SetFocusOnFirstEditableTextInWorkerThread();
            }
        }

        /// <summary>
        /// Maps the pressed keys to a navigation action. Exactly Shift plus Tab gives Up. Tab with
        /// no modifier or any other combination, such as Ctrl+Shift, gives Down. PageUp is checked
        /// last and overrides either result.
        /// </summary>
        private Key DetectKeyAction(KeyEventArgs e)
        {
            var keyAction = Key.None;
            if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift) &&
                (e.KeyboardDevice.IsKeyDown(Key.Tab)))
            {
                keyAction = Key.Up;
            }
            if ((e.KeyboardDevice.Modifiers != ModifierKeys.Shift) &&
                (e.KeyboardDevice.IsKeyDown(Key.Tab)))
            {
                keyAction = Key.Down;
            }
            if (e.Key == Key.PageUp)
            {
                keyAction = e.Key;
            }
            return keyAction;
        }

        /// <summary>
        /// A row move marks the event handled only when the move happens, so at the first or last
        /// row Tab falls through to normal grid handling. For example, with 3 items and
        /// SelectedIndex 2, Down is not handled; with SelectedIndex -1, Down selects row 0.
        /// </summary>
        private void HandleKeyAction(KeyEventArgs e, Key action, DataGrid grid)
        {
            switch (action)
            {
                case Key.Up:
                    if (grid.SelectedIndex > 0)
                    {
                        grid.SelectedIndex = grid.SelectedIndex - 1;
                        e.Handled = true;
                    }
                    break;
                case Key.Down:
                    if (grid.SelectedIndex < grid.Items.Count - 1)
                    {
                        grid.SelectedIndex = grid.SelectedIndex + 1;
                        e.Handled = true;
                    }
                    break;
                case Key.PageUp:
                    SetFocusOnFirstEditableText(grid);
                    e.Handled = true;
                    break;
            }
        }

        private void SetFocusOnFirstEditableTextInWorkerThread()
        {
            // QueueUserWorkItem returns at once, so the Loaded handler finishes before the
            // keystroke is sent.
            ThreadPool.QueueUserWorkItem(SendKeysAndWaitForProcessing, "{PGUP}");
        }

        private void SendKeysAndWaitForProcessing(object keyObject)
        {
            var keyString = keyObject as string;
            // Only a string argument is sent; any other state object is ignored.
            if (keyString != null)
                System.Windows.Forms.SendKeys.SendWait(keyString);
        }

        private void SetFocusOnFirstEditableText(DataGrid grid)
        {
            // This container can be null when row 0 has not been generated. GetCell then returns
            // null and nothing is focused.
            var row = (DataGridRow) grid.ItemContainerGenerator.ContainerFromIndex(0);
            var cell = GetEditableTextCell(grid, row);
            if (cell != null)
            {
                cell.Focus();
            }

        }

        private void SetFocusOnEditableTextBox(DataGrid grid, RoutedEventArgs e)
        {
            var originalCell = e.OriginalSource as DataGridCell;
            if (originalCell != null)
            {
                // A null result means the cell holds no DaltelixTextBox, so focus goes to the
                // editable column of the same row instead.
                if (FocusEditableTextInDataGridCell(originalCell) == null)
                {
                    originalCell =
                        FindEditableCellOnTheSameDataRow(grid, originalCell);
                    if (originalCell != null)
                        FocusEditableTextInDataGridCell(originalCell);
                }
            }
        }

        private DataGridCell FindEditableCellOnTheSameDataRow(DataGrid grid, DataGridCell cell)
        {
            var row = FindParentDataGridRow(cell);
            return GetEditableTextCell(grid, row);
        }

        private DataGridCell GetEditableTextCell(DataGrid grid, DataGridRow row)
        {
            // Editable text is looked for only at column index 2, the third column.
            const int EDITALE_CELL_COLUMN_INDEX = 2;
            return GetCell(grid, row, EDITALE_CELL_COLUMN_INDEX);
        }

        /// <summary>
        /// Locates the row's cells presenter and asks its generator for the container at the column
        /// index. Returns null for a null row, for a row without a presenter, or for a cell still
        /// not realized after scrolling.
        /// </summary>
        private DataGridCell GetCell(DataGrid grid, DataGridRow row, int columnIndex)
        {
            DataGridCell cell = null;
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetFirstChildByType<DataGridCellsPresenter>(row);
                if (presenter != null)
                {
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                    if (cell == null)
                    {
                        // bring the column into view
                        // because of UI virtualization the cell may not be
                        // realized until we do this
                        grid.ScrollIntoView(row, grid.Columns[columnIndex]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as
                               DataGridCell;

                    }
                }
            }
            return cell;
        }

        private DaltelixTextBox FocusEditableTextInDataGridCell(DataGridCell cell)
        {
            var editableText = GetFirstChildByType<DaltelixTextBox>(cell);
            if (editableText != null)
            {
                editableText.Focus();
            }
            return editableText;
        }

        private void SelectFocusedRow(DataGrid grid, DataGridCell cell)
        {
            var row = FindParentDataGridRow(cell);
            if (row != null)
            {
                int gridIndex = row.GetIndex();
                if (grid.SelectedIndex != gridIndex)
                {
                    grid.SelectedIndex = gridIndex;
                }
            }
        }

        private DataGridRow FindParentDataGridRow(DataGridCell cell)
        {
            var p = VisualTreeHelper.GetParent(cell);
            // Walks up the visual tree until it reaches a node whose type is exactly DataGridRow.
            // Returns null if the root is reached first.
            while ((p != null) && (p.GetType() != typeof(DataGridRow)))
            {
                p = VisualTreeHelper.GetParent(p);
            }
            return p as DataGridRow;
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own subtree, and the
        /// first match in child order is returned. Because the test uses 'as', subclasses of T also
        /// match. Returns null when nothing matches.
        /// </summary>
        private T GetFirstChildByType<T>(DependencyObject prop) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(prop); ++i)
            {
                DependencyObject child = VisualTreeHelper.GetChild((prop), i);

                T result = (child as T);
                if (result != null)
                {
                    return result;
                }
                result = GetFirstChildByType<T>(child);
                if (result != null)
                    return result;
            }

            return null;
        }

    }
}
