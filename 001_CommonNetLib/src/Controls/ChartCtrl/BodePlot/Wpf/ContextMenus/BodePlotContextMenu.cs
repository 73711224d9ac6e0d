/*
 * A context menu for a Bode plot that rebuilds its items each time it opens. The Opened handler
 * clears the items, adds a tracker toggle when IsCursorActive is set (true by default), and then
 * syncs that item with the plot model. The model comes from Plot.ActualModel. When no plot is set,
 * or the model is of another type, the state updates are skipped. Clicking the item flips
 * Plot.IsTrackerVisible.
 */
namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Wpf.ContextMenus
{
    #region Using

    using System.Windows;
    using System.Windows.Controls;

    using CommonNetLib.Common;
    using CommonNetLib.Controls.ChartCtrl.BodePlot.PlotModel;
    using CommonNetLib.Themes;

    #endregion

    public class BodePlotContextMenu : ContextMenu
    {
        #region Fields

        private MenuItem _trackerMenuItem;

        #endregion

        #region Constructors and Destructors

        public BodePlotContextMenu()
        {
            this.IsCursorActive = true;
            this.Opened += this.OnContextMenuOpening;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Can only be set from outside; the menu reads it to reach the model and to toggle the
        /// tracker.
        /// </summary>
        public BodePlot Plot { private get; set; }

        /// <summary>
        /// Write-only, and it has no effect until an opening of the menu has created the tracker
        /// item.
        /// </summary>
        public bool MenuItemTrackerChecked
        {
            set
            {
                if (this._trackerMenuItem != null)
                {
                    this._trackerMenuItem.IsChecked = value;
                }
            }
        }

        public bool IsCursorActive { get; set; }
        
        /// <summary>
        /// Gets BodePlotModel.
        /// </summary>
        private BodePlotModel BodePlotModel => this.Plot?.ActualModel as BodePlotModel;

        #endregion

        #region Methods

        protected void InitContextMenu()
        {
            this.Items.Clear();
            AddTrackerItem();
        }

        protected void AddSeparatorItem()
        {
            this.Items.Add(new Separator());
        }

        protected void AddTrackerItem()
        {
            if (this.IsCursorActive)
            {
                this._trackerMenuItem = new MenuItem
                {
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelTracker],
                    InputGestureText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelTrackerInputGesture],
                };

                // The item is disabled when the model reports no data; with no model, IsPlotEmpty
                // returns false and the item stays enabled.
                this._trackerMenuItem.IsEnabled = !this.IsPlotEmpty();
                // Removing the handler before adding it keeps exactly one handler attached; on a
                // newly created item the removal finds nothing.
                this._trackerMenuItem.Click -= this.OnTrackerMenuItemClick;
                this._trackerMenuItem.Click += this.OnTrackerMenuItemClick;
                
                this.Items.Add(this._trackerMenuItem);
            }
        }
        
        protected bool IsPlotEmpty()
        {
            var isPlotEmpty = false;
            if (this.BodePlotModel != null)
            {
                isPlotEmpty = this.BodePlotModel.IsEmpty();
            }

            return isPlotEmpty;
        }

        /// <summary>
        /// Visibility follows the model's legend visibility and the check mark follows its tracker
        /// visibility; derived menus can extend this after building their own items.
        /// </summary>
        protected virtual void UpdateMenuItemStates()
        {
            this.UpdateControlItemsVisibility();
            UpdateTrackerItemState();
        }

        private void UpdateControlItemsVisibility()
        {
            if (this.BodePlotModel != null && this._trackerMenuItem != null)
            {
                if (this.BodePlotModel.IsBodeLegendVisible)
                {
                    this._trackerMenuItem.Visibility = Visibility.Visible;
                }
                else
                {
                    this._trackerMenuItem.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void UpdateTrackerItemState()
        {
            if (this.BodePlotModel != null && this._trackerMenuItem != null)
            {
                this._trackerMenuItem.IsChecked = this.BodePlotModel.IsTrackerVisible;
            }
        }

        private void OnTrackerMenuItemClick(object sender, System.EventArgs e)
        {
            if (Plot != null)
            {
                Plot.IsTrackerVisible = !Plot.IsTrackerVisible;
            }
        }

        /// <summary>
        /// Items are rebuilt before their states are updated, because the update methods act only
        /// on the item just created.
        /// </summary>
        protected virtual void OnContextMenuOpening(object sender, RoutedEventArgs e)
        {
            this.InitContextMenu();
            this.UpdateMenuItemStates();
        }

        #endregion
    }
}
