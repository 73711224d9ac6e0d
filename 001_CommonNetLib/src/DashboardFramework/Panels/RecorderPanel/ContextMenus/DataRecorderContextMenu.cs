/*
 * Builds the right-click menu of the recorder plot. In order it adds Start, Stop and Force
 * Trigger, an optional separator, the base tracker and sample-and-hold items, then export and
 * import of recorded data. The menu is rebuilt from scratch each time it opens, so the Is*Active
 * flags decide which recorder items exist at that moment. The enabled state of each item is then
 * read from RecorderPanelViewModel. Clicks are forwarded to the matching view model method; with a
 * null view model they do nothing and the states are not updated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.ContextMenus;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.ContextMenus
{
    public class DataRecorderContextMenu : FixDivPlotContextMenu
    {
        /// <summary>
        /// Item fields are reassigned on every rebuild in which their flag is set.
        /// UpdateMenuItemStates reads them.
        /// </summary>
        private MenuItem _menuStartItem;
        private MenuItem _menuStopItem;
        private MenuItem _menuForceTriggerItem;
        private MenuItem _menuExportRecordedDataItem;
        private MenuItem _menuImportRecordedDataItem;

        /// <summary>
        /// All recorder items default to active. The menu is built once here and rebuilt each time
        /// it opens.
        /// </summary>
        public DataRecorderContextMenu(FixDivPlot plot, RecorderPanelViewModel viewModel)
        {
            Plot = plot;
            RecorderPanelViewModel = viewModel;
            IsStartActive = true;
            IsStopActive = true;
            IsForceTriggerActive = true;
            IsExportActive = true;
            IsImportActive = true;
            InitContextMenu();
        }
        
        #region properties
        private RecorderPanelViewModel RecorderPanelViewModel { get; set; }
        /// <summary>
        /// Flags are read only when the menu is built, so a change takes effect at the next
        /// opening.
        /// </summary>
        public bool IsStartActive { get; set; }
        public bool IsStopActive { get; set; }
        public bool IsForceTriggerActive { get; set; }
        public bool IsExportActive { get; set; }
        public bool IsImportActive { get; set; }
        #endregion
        
        #region methods
        /// <summary>
        /// Clearing first keeps repeated openings from adding duplicate items. The separator
        /// appears only if at least one of Start, Stop or Force Trigger is active.
        /// </summary>
        private void InitContextMenu()
        {
            Items.Clear();
            AddStartMenuItem();
            AddStopMenuItem();
            AddForceTriggerMenuItem();
            if (IsStartActive || IsStopActive || IsForceTriggerActive)
            {
                AddSeparatorItem();
            }
            AddTrackerItem(true);
            AddSampleAndHoldItem(true);
            AddExportMenuItem();
            AddImportMenuItem();
        }
        
        /// <summary>
        /// The 16x16 icon uses high-quality scaling. The item is added only when IsStartActive is
        /// set.
        /// </summary>
        private void AddStartMenuItem()
        {
            var startIcon = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/ResourcesNetLib;component/Resources/ico/multimedia_play_16.png", UriKind.Absolute)),
                Height = 16,
                Width = 16,
            };
            RenderOptions.SetBitmapScalingMode(startIcon, BitmapScalingMode.HighQuality);
            
            if (IsStartActive)
            {
                _menuStartItem = new MenuItem()
                {
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStart],
                    Icon = startIcon,
                };
                _menuStartItem.Click += OnMenuStartItemClick;
                Items.Add(_menuStartItem);
            }
        }
        
        private void AddStopMenuItem()
        {
            var stopIcon = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/ResourcesNetLib;component/Resources/ico/multimedia_stop.png", UriKind.Absolute)),
                Height = 16,
                Width = 16,
            };
            RenderOptions.SetBitmapScalingMode(stopIcon, BitmapScalingMode.HighQuality);
            
            if (IsStopActive)
            {
                _menuStopItem = new MenuItem()
                {
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStop],
                    Icon = stopIcon,
                };
                _menuStopItem.Click += OnMenuStopItemClick;
                Items.Add(_menuStopItem);
            }
        }
        
         /// <summary>
         /// Force Trigger has no icon, so only its IsEnabled changes with the recorder state.
         /// </summary>
         private void AddForceTriggerMenuItem()
        {
            if (IsForceTriggerActive)
            {
                _menuForceTriggerItem = new MenuItem()
                {
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelForceTrigger],
                };
                _menuForceTriggerItem.Click += OnMenuForceTriggerItemClick;
                Items.Add(_menuForceTriggerItem);
            }
        }
         
        private void AddExportMenuItem()
        {
            var exportIcon = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/ResourcesNetLib;component/Resources/ico/save_as.png", UriKind.Absolute)),
                Height = 16,
                Width = 16,
            };
            RenderOptions.SetBitmapScalingMode(exportIcon, BitmapScalingMode.HighQuality);
            
            if (IsExportActive)
            {
                _menuExportRecordedDataItem = new MenuItem()
                {
                    Icon = exportIcon,
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelExportRecordedData]
                };
                _menuExportRecordedDataItem.Click += OnMenuExportRecordedDataItemClick;
                Items.Add(_menuExportRecordedDataItem);
            }
        }
         
        private void AddImportMenuItem()
        {
            var importIcon = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/ResourcesNetLib;component/Resources/ico/file_open.png", UriKind.Absolute)),
                Height = 16,
                Width = 16,
            };
            RenderOptions.SetBitmapScalingMode(importIcon, BitmapScalingMode.HighQuality);
            
            if (IsImportActive)
            {
                _menuImportRecordedDataItem = new MenuItem()
                {
                    Icon = importIcon,
                    Header = ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelImportRecordedData]
                };
                _menuImportRecordedDataItem.Click += OnMenuImportRecordedDataItemClick;
                Items.Add(_menuImportRecordedDataItem);
            }
        }
        
        /// <summary>
        /// Start follows SettingsViewModel.CanSamplingBeStarted. Without a settings view model it
        /// keeps its current state, which is true for a freshly built item. Stop and Force Trigger
        /// need a running recorder, export needs a stopped recorder with recorded data, and import
        /// needs only a stopped recorder. Items never created are null and skipped.
        /// </summary>
        protected override void UpdateMenuItemStates()
        {
            base.UpdateMenuItemStates();
            if (RecorderPanelViewModel != null)
            {
                if (_menuStartItem != null)
                {
                    if (RecorderPanelViewModel.SettingsViewModel != null)
                    {
                        _menuStartItem.IsEnabled = RecorderPanelViewModel.SettingsViewModel.CanSamplingBeStarted();
                    }
                    EnableIcon(_menuStartItem.Icon as Image, _menuStartItem.IsEnabled);
                }
                if (_menuStopItem != null)
                {
                    _menuStopItem.IsEnabled = RecorderPanelViewModel.DataRecorderRunning;
                    EnableIcon(_menuStopItem.Icon as Image, _menuStopItem.IsEnabled);
                }
                if (_menuForceTriggerItem != null)
                {
                    _menuForceTriggerItem.IsEnabled = RecorderPanelViewModel.DataRecorderRunning;
                }
                if (_menuExportRecordedDataItem != null)
                {
                    _menuExportRecordedDataItem.IsEnabled = RecorderPanelViewModel.DataRecorderStopped && RecorderPanelViewModel.RecordedDataAvailable;
                    EnableIcon(_menuExportRecordedDataItem.Icon as Image, _menuExportRecordedDataItem.IsEnabled);
                }
                if (_menuImportRecordedDataItem != null)
                {
                    _menuImportRecordedDataItem.IsEnabled = RecorderPanelViewModel.DataRecorderStopped;
                    EnableIcon(_menuImportRecordedDataItem.Icon as Image, _menuImportRecordedDataItem.IsEnabled);
                }
            }
        }

        /// <summary>
        /// Disabled icons are dimmed to half opacity. Items whose icon is not an Image pass null
        /// and are ignored.
        /// </summary>
        private void EnableIcon(Image image, bool state)
        {
            if (image != null)
            {
                image.Opacity = state ? 1 : 0.5;
            }
        }
        #endregion
        
        #region events
        /// <summary>
        /// Null-conditional calls make every click a no-op when no view model was given.
        /// </summary>
        private void OnMenuStartItemClick(object sender, EventArgs eventArgs)
        {
            RecorderPanelViewModel?.Start();
        }
        
        private void OnMenuStopItemClick(object sender, EventArgs eventArgs)
        {
            RecorderPanelViewModel?.Stop();
        }

        private void OnMenuForceTriggerItemClick(object sender, EventArgs eventArgs)
        {
            RecorderPanelViewModel?.ForceTrigger();
        }
        
        private void OnMenuExportRecordedDataItemClick(object sender, EventArgs eventArgs)
        {
            RecorderPanelViewModel?.ExportRecordedDataToCsv();
        }
        
        private void OnMenuImportRecordedDataItemClick(object sender, EventArgs eventArgs)
        {
            RecorderPanelViewModel?.ImportRecordedDataFromCsv();
        }

        /// <summary>
        /// Base handling runs first, then the menu is rebuilt, and only after that are the states
        /// set, because the rebuild replaces the items that receive them.
        /// </summary>
        protected override void OnContextMenuOpening(object sender, RoutedEventArgs e)
        {
            base.OnContextMenuOpening(sender, e);
            InitContextMenu();
            UpdateMenuItemStates();
        }
        #endregion
    }
}
