using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    /// <summary>
    /// Cells panel that lets a row stretch its first cell over every column, or over all but the
    /// last, depending on the row model's span mode. Rows without a TreeGridRowModel context are
    /// laid out as usual.
    /// </summary>
    public class DataGridSpannedCellsPanel : DataGridCellsPanel
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size arrangeOverride;
            // Any mode other than the two spanning ones falls back to normal per-column layout.
            switch (GetSpanMode())
            {
                case TreeGridRowModel.ColumnSpanMode.AllColumns:
                    {
                        arrangeOverride = SpanAllColumns(arrangeSize);
                        break;
                    }
                case TreeGridRowModel.ColumnSpanMode.AllWithoutLastColumn:
                    {
                        arrangeOverride = SpanAllWithoutLastColumn(arrangeSize);
                        break;
                    }
                default:
                    {
                        arrangeOverride = base.ArrangeOverride(arrangeSize);
                        break;
                    }
            }
            return arrangeOverride;
        }

        private Size SpanAllWithoutLastColumn(Size arrangeSize)
        {
            // first arrange all items, like the base panel does
            base.ArrangeOverride(arrangeSize);

            // Example: cells 100, 80 and 60 wide give a first cell of 240 - 60 = 180. The last
            // cell keeps the position the base layout gave it.
            double totalWidth = GetTotalWidth() - GetLastColumnWidth();

            ArrangeFirstCell(totalWidth);
            // Passing Count - 1 leaves the last cell out of the collapse, so it stays visible
            // beside the stretched first cell.
            CollapseCells(InternalChildren.Count - 1);

            return arrangeSize;
        }

        /// <summary>
        /// The base arrange has to run first, because the widths summed below are the RenderSize
        /// values it has just produced.
        /// </summary>
        private Size SpanAllColumns(Size arrangeSize)
        {
            // first arrange all items, like the base panel does
            base.ArrangeOverride(arrangeSize);

            // collect used total width for the cells
            double totalWidth = GetTotalWidth();

            ArrangeFirstCell(totalWidth);
            // With count equal to the child count, every cell after the first is collapsed.
            CollapseCells(InternalChildren.Count);

            return arrangeSize;
        }

        /// <summary>
        /// Falls back to None when the DataContext is missing or is not a TreeGridRowModel.
        /// </summary>
        private TreeGridRowModel.ColumnSpanMode GetSpanMode()
        {
            TreeGridRowModel.ColumnSpanMode spanMode = TreeGridRowModel.ColumnSpanMode.None;
            var row = DataContext as TreeGridRowModel;
            if (row != null)
            {
                spanMode = row.SpanMode;
            }
            return spanMode;
        }

        private double GetLastColumnWidth()
        {
            double width = 0;
            // With no children the width is 0, so the spanned width is then the plain total.
            if (InternalChildren.Count > 0)
            {
                int lastColumnCount = InternalChildren.Count - 1;
                var lastChild = InternalChildren[lastColumnCount];
                width = lastChild.RenderSize.Width;
            }
            return width;
        }

        private double GetTotalWidth()
        {
            double totalWidth = 0;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var cell = InternalChildren[i];
                totalWidth += cell.RenderSize.Width;
            }
            return totalWidth;
        }

        /// <summary>
        /// A total of zero or less skips the arrange, which also avoids indexing child 0 in an
        /// empty panel.
        /// </summary>
        private void ArrangeFirstCell(double totalWidth)
        {
            //
            // set the width of the first visible cell to the total of all cell widths
            // with this trick it should be easier to arrange the spanned cells
            //
            if (totalWidth > 0)
            {
                var firstChild = InternalChildren[0];
                firstChild.Arrange(new Rect(new Point(0, 0),
                            new Size(totalWidth, firstChild.RenderSize.Height)));
            }
        }

        private void CollapseCells(int count)
        {
            //
            // set all other cells to 0 width and remove TabStop (to avoid focus problems)
            //
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var child = InternalChildren[i];
                // Index 0 is the spanning cell and is never collapsed. Cells at count or above
                // keep their base layout.
                if (i > 0 && i < count)
                {
                    child.Arrange(new Rect(new Point(0, 0),
                                new Size(0, 0)));

                    //
                    // cell must not be focusable: TAB navigation would destroy the
                    // uniform look and troubles the cell navigation a lot
                    //
                    DataGridCell cell;
                    if ((cell = child as DataGridCell) != null)
                    {
                        cell.IsTabStop = false;
                    }
                }
            }
        }
    }
}
