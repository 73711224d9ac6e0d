/*
 * Builds the plot's context menu afresh each time it opens and keeps its check marks in step with
 * the plot model. The Opened handler clears the items and re-adds a tracker item (when
 * IsCursorActive) and a sample-and-hold item with a trailing separator (when IsSampleHoldActive).
 * It then reads the FixDivPlotModel reached through Plot.ActualModel to set check marks and
 * visibility. Clicks toggle tracker visibility on the plot or call ToggleSampleAndHold on the
 * model, and the new state is read back on the next opening.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Themes;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.ContextMenus
{
    public class FixDivPlotContextMenu : ContextMenu
    {
        /// <summary>
        /// Replaced by a new item on every opening while IsCursorActive is true, so it always
        /// refers to the item currently in the menu.
        /// </summary>
        private MenuItem _trackerMenuItem;

        private MenuItem _sampleAndHoldMenuItem;

        /// <summary>
        /// Assigned only when AddTrackerItem is called with true; while it is null,
        /// UpdateControlItemsVisibility leaves the tracker item's visibility alone.
        /// </summary>
        private Separator _trackerSeparator;

        private Separator _sampleAndHoldSeparator;

        public FixDivPlotContextMenu()
        {
            // Both items are enabled by default; these flags are read during the rebuild in the
            // Opened handler, so changes take effect at the next opening.
            IsCursorActive = true;
            IsSampleHoldActive = true;
            Opened += OnContextMenuOpening;
        }

        /// <summary>
        /// The getter is private; the plot supplies the model that is read and receives the tracker
        /// toggle.
        /// </summary>
        public FixDivPlot Plot { private get; set; }

        /// <summary>
        /// Has no effect before the first opening has created the tracker item, and the next
        /// opening replaces the item and sets its check from the model.
        /// </summary>
        public bool MenuItemTrackerChecked
        {
            set
            {
                if (_trackerMenuItem != null)
                {
                    _trackerMenuItem.IsChecked = value;
                }
            }
        }
        
        public bool IsCursorActive { get; set; }

        public bool IsSampleHoldActive { get; set; }

        /// <summary>
        /// Null when Plot is unset or its ActualModel is not a FixDivPlotModel, and every state
        /// update and the sample-and-hold click then do nothing.
        /// </summary>
        private FixDivPlotModel FixDivPlotModel
        {
            get { return Plot?.ActualModel as FixDivPlotModel; }
        }

        private void InitContextMenu()
        {
            // Clearing first stops repeated openings from stacking duplicates; with both flags
            // true the items become tracker, separator, sample-and-hold, separator.
            this.Items.Clear();

            AddTrackerItem(false);

            if (IsCursorActive)
            {
                AddSeparatorItem();
            }

            AddSampleAndHoldItem(true);
        }

        protected void AddSeparatorItem()
        {
            this.Items.Add(new Separator());            
        }

        protected void AddTrackerItem(bool hasFollowingSeperator)
        {
            if (IsCursorActive)
            {
                // The header is used as any object, but the gesture text is cast to string, so a
                // resource of another type throws InvalidCastException.
                _trackerMenuItem = new MenuItem
                {
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelTracker],
                    InputGestureText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelTrackerInputGesture]
                };

                // Removing before adding keeps the handler attached once; on a freshly created
                // item the removal is a no-op.
                _trackerMenuItem.Click -= OnTrackerMenuItemClick;
                _trackerMenuItem.Click += OnTrackerMenuItemClick;

                this.Items.Add(_trackerMenuItem);

                if (hasFollowingSeperator)
                {
                    _trackerSeparator = new Separator();
                    this.Items.Add(_trackerSeparator);
                }
            }
        }

        protected void AddSampleAndHoldItem(bool hasFollowingSeperator)
        {
            if (IsSampleHoldActive)
            {
                _sampleAndHoldMenuItem = new MenuItem
                {
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSampleAndHold],
                    InputGestureText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSampleAndHoldInputGesture]
                };

                _sampleAndHoldMenuItem.Click -= OnSampleAndHoldMenuItemClick;
                _sampleAndHoldMenuItem.Click += OnSampleAndHoldMenuItemClick;

                this.Items.Add(_sampleAndHoldMenuItem);

                if (hasFollowingSeperator)
                {
                    _sampleAndHoldSeparator = new Separator();
                    this.Items.Add(_sampleAndHoldSeparator);
                }
            }
        }

        /// <summary>
        /// Runs after the rebuild so it acts on the new item instances; derived menus can override
        /// it to add their own updates.
        /// </summary>
        protected virtual void UpdateMenuItemStates()
        {
            UpdateControlItemsVisibility();
            UpdateSampleAndHoldItemState();
            UpdateTrackerItemState();
        }

        private void UpdateControlItemsVisibility()
        {
            // Shows or hides the tracker item together with its separator, depending on the
            // model's IsFixDivLegendVisible.
            if (FixDivPlotModel != null 
                && _trackerMenuItem != null 
                && _trackerSeparator != null)
            {
                if (FixDivPlotModel.IsFixDivLegendVisible)
                {
                    _trackerMenuItem.Visibility = Visibility.Visible;
                    _trackerSeparator.Visibility = Visibility.Visible;
                }
                else
                {
                    _trackerMenuItem.Visibility = Visibility.Collapsed;
                    _trackerSeparator.Visibility = Visibility.Collapsed;
                }
            }
        }
        private void UpdateSampleAndHoldItemState()
        {
            if (FixDivPlotModel != null && _sampleAndHoldMenuItem != null)
            {
                _sampleAndHoldMenuItem.IsChecked = FixDivPlotModel.UseSampleHold;
            }
        }

        private void UpdateTrackerItemState()
        {
            if (FixDivPlotModel != null && _trackerMenuItem != null)
            {
                _trackerMenuItem.IsChecked = FixDivPlotModel.IsTrackerVisible;
            }
        }

        /// <summary>
        /// Toggles through the plot and does not touch the check mark, which is set from the
        /// model's IsTrackerVisible at the next opening.
        /// </summary>
        private void OnTrackerMenuItemClick(object sender, System.EventArgs e)
        {
            if (Plot != null)
            {
                Plot.IsTrackerVisible = !Plot.IsTrackerVisible;
            }
        }

        private void OnSampleAndHoldMenuItemClick(object sender, System.EventArgs e)
        {
            FixDivPlotModel?.ToggleSampleAndHold();
        }

        /// <summary>
        /// Subscribed to Opened in the constructor, so the rebuild happens each time the menu
        /// opens.
        /// </summary>
        protected virtual void OnContextMenuOpening(object sender, RoutedEventArgs e)
        {
            InitContextMenu();
            UpdateMenuItemStates();
        }
    }
}
