/*
 * Turns star-sized TreeGridDataColumns into absolute pixel widths, splitting the grid width left
 * over after non-star columns and a fixed scrollbar reserve in proportion to each column's
 * original star value. The constructor hooks the grid's SizeChanged and Loaded events; on Loaded
 * it finds the nearest TreeGridView ancestor and hooks its SizeChanged as well. A grid width
 * change records that width in PreviousWidth and recalculates from the grid's ActualWidth, while a
 * view width change estimates the grid width as PreviousWidth plus the view's width delta. Every
 * recalculation is skipped unless the grid's ColumnResizeCalculation is true.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace CommonNetLib.Controls.TreeGridCtrl.Classes
{
    public class TreeGridDataColumnResizer
    {
        /// <summary>
        /// Always counted as fixed width, so star columns never share the last 23 pixels.
        /// </summary>
        private const double ScrollBarWidth = 23;

        private TreeGrid TreeGrid { get; }

        private TreeGridView TreeGridView { get; set; }

        /// <summary>
        /// Last width reported by the grid's own SizeChanged; zero until the first one arrives.
        /// </summary>
        private double PreviousWidth { get; set; }

        private bool RootSizeChanged { get; set; }

        /// <summary>
        /// Yields null without a grid; the width methods reach it only after
        /// IsResizeCalculationActive, which is false in that case.
        /// </summary>
        private ObservableCollection<DataGridColumn> Columns
        {
            get
            {
                ObservableCollection<DataGridColumn> columns = null;
                if (TreeGrid != null)
                {
                    columns = TreeGrid.Columns;
                }
                return columns;
            }
        }

        /// <summary>
        /// The view lookup waits for Loaded because walking up visual parents needs the grid to be
        /// in the visual tree.
        /// </summary>
        public TreeGridDataColumnResizer(TreeGrid treeGrid)
        {
            TreeGrid = treeGrid;
            RegisterTreeGridEvents();
        }

        private void InitTreeGridView()
        {
            TreeGridView = GetTreeGridView();

            if (TreeGridView != null)
            {
                TreeGridView.SizeChanged += OnTreeGridViewSizeChanged;
            }
        }

        private void RegisterTreeGridEvents()
        {
            if (TreeGrid != null)
            {
                TreeGrid.SizeChanged += OnSizeChanged;
                TreeGrid.Loaded += OnLoaded;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitTreeGridView();
        }

        private void OnTreeGridViewSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                RootSizeChanged = true;
                double width = GetNewDataGridWidth(e);
                UpdateColumnSizes(width);
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                RootSizeChanged = false;

                // Stored before recalculating so later view-driven deltas build on the latest grid
                // width.
                PreviousWidth = e.NewSize.Width;
                UpdateColumnSizes();
            }
        }

        public void UpdateColumnSizes()
        {
            if (IsResizeCalculationActive())
            {
                double width = GetDataGridWidth();
                UpdateColumnSizes(width);
            }
        }

        /// <summary>
        /// Star columns are recalculated whenever a fixed column changes, because fixed widths
        /// reduce the pool the star columns share; a changed star column or null triggers nothing.
        /// </summary>
        public void UpdateColumnSizes(TreeGridDataColumn changedColumn)
        {
            if (changedColumn != null && !IsStarWidth(changedColumn))
            {
                UpdateColumnSizes();
            }
        }

        private void UpdateColumnSizes(double newWidth)
        {
            if (IsResizeCalculationActive())
            {
                if (Columns.Count > 0)
                {
                    // Example: newWidth 600 and one fixed column of 100 give a pool of 600 - (100
                    // + 23) = 477; columns of 1* and 2* then get 159 and 318.
                    double totalStarWidth = GetTotalStarWidth(newWidth);
                    double totalStarWidthValue = GetTotalStarWidthValue();

                    foreach (DataGridColumn column in Columns)
                    {
                        var dataCol = column as TreeGridDataColumn;
                        if (dataCol != null && IsStarWidth(dataCol))
                        {
                            double newStarWidth = CalculateStarWidth(dataCol, totalStarWidth, totalStarWidthValue);
                            // Width becomes an absolute value, so IsStarWidth and the ratios rely
                            // on OriginalWidth keeping the star setting for later recalculations.
                            column.Width = newStarWidth;
                        }
                    }
                }
            }
        }

        private double CalculateStarWidth(TreeGridDataColumn column, double totalStarWidth, double totalStarWidthValue)
        {
            double width = 0;
            if (column != null)
            {
                double ratio = GetStarWidthFactor(column, totalStarWidthValue);
                width = totalStarWidth * ratio;
            }
            return width;
        }

        private bool IsResizeCalculationActive()
        {
            bool isResizeCalculationActive = false;
            if (TreeGrid != null)
            {
                isResizeCalculationActive = TreeGrid.ColumnResizeCalculation;
            }
            return isResizeCalculationActive;
        }

        private bool IsStarWidth(TreeGridDataColumn column)
        {
            bool isStar = false;
            if (column != null)
            {
                isStar = column.OriginalWidth.IsStar;
            }
            return isStar;
        }

        private double GetTotalStarWidth(double newDataGridWidth)
        {
            double totalStarWidth = 0;
            double availableWidth = newDataGridWidth;

            double totalFixedWidth = GetTotalFixedWidth();

            // When fixed widths plus the reserve meet or exceed the available width, the pool is 0
            // and every star column is set to width 0.
            if (availableWidth > totalFixedWidth)
            {
                totalStarWidth = availableWidth - totalFixedWidth;
            }
            return totalStarWidth;
        }

        private double GetStarWidthFactor(TreeGridDataColumn column, double totalStarWidthValue)
        {
            double ratio = 0;
            if (column != null)
            {
                if (column.OriginalWidth.IsStar)
                {
                    double colWidthValue = column.OriginalWidth.Value;
                    // Skips the division when star values sum to zero, leaving a ratio of 0.
                    if (Math.Abs(totalStarWidthValue) > 0)
                    {
                        ratio = colWidthValue / totalStarWidthValue;
                    }
                }
            }
            return ratio;
        }

        private double GetTotalStarWidthValue()
        {
            double totalStarWidthValue = 0;
            foreach (DataGridColumn column in Columns)
            {
                var dataCol = column as TreeGridDataColumn;
                if (dataCol != null && IsStarWidth(dataCol))
                {
                    totalStarWidthValue += dataCol.OriginalWidth.Value;
                }
            }
            return totalStarWidthValue;
        }

        private double GetTotalFixedWidth()
        {
            double totalFixedWidth = ScrollBarWidth;
            foreach (DataGridColumn column in Columns)
            {
                var dataCol = column as TreeGridDataColumn;
                // Columns that are not TreeGridDataColumn count neither as fixed nor as star.
                if (dataCol != null && !IsStarWidth(dataCol))
                {
                    totalFixedWidth += dataCol.ActualWidth;
                }
            }
            return totalFixedWidth;
        }

        private double GetDataGridWidth()
        {
            double width = 0;
            if (TreeGrid != null)
            {
                width = TreeGrid.ActualWidth;
            }
            return width;
        }

        private double GetNewDataGridWidth(SizeChangedEventArgs e)
        {
            double width = 0;
            if (TreeGrid != null)
            {
                double deltaWidth = GetDeltaWidth(e);
                // Example: PreviousWidth 800 and a view growing from 1000 to 1100 give an
                // estimated grid width of 900.
                width = PreviousWidth + deltaWidth;
            }
            return width;
        }

        private double GetDeltaWidth(SizeChangedEventArgs sizeChangedEventArgs)
        {
            double deltaWidth = 0;
            if (sizeChangedEventArgs != null && sizeChangedEventArgs.WidthChanged)
            {
                // Negative when shrinking, so the estimate drops by the same amount.
                deltaWidth = sizeChangedEventArgs.NewSize.Width - sizeChangedEventArgs.PreviousSize.Width;
            }
            return deltaWidth;
        }

        private TreeGridView GetTreeGridView()
        {
            TreeGridView treeGridView = null;
            if (TreeGrid != null)
            {
                FrameworkElement parent = TreeGrid;
                // The walk also ends at the root or at the first parent that is not a
                // FrameworkElement, leaving null.
                while ((parent = VisualTreeHelper.GetParent(parent) as FrameworkElement) != null)
                {
                    if (parent is TreeGridView)
                    {
                        treeGridView = parent as TreeGridView;
                        break;
                    }
                }
            }
            return treeGridView;
        }
    }
}
