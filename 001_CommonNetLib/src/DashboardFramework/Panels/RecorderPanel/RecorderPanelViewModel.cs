/*
 * Builds the view model for a data recorder dashboard panel, which shows recorded channel samples
 * as line series on a fixed-division plot and drives the recorder through a
 * DataRecorderManagerProxy. Show subscribes to the manager's events. Hide and Release unsubscribe
 * and persist or drop the configuration. Manager state changes rebuild the panel through
 * ReinitializePanelView, which must run on the dispatcher captured at construction. Each
 * configuration channel maps to the plot series at the same position, so channel index and series
 * position are used interchangeably. A settings view model, a footer view model and a plot view
 * model are created lazily and share the same plot model. Per-channel scaling can be written into
 * and read back from exported CSV files.
 */
namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Microsoft.Win32;
    using CommonNetLib.ChartCtrl;
    using CommonNetLib.ChartCtrl.Axes;
    using CommonNetLib.ChartCtrl.Series;
    using CommonNetLib.Common;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
    using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
    using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;
    using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
    using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Definitions;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Dashboards.Interfaces;
    using CommonNetLib.DashboardFramework.PanelContainers.BaseClasses;
    using CommonNetLib.DashboardFramework.Panels.BaseClasses;
    using CommonNetLib.DashboardFramework.Panels.RecorderPanel.ContextMenus;
    using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Footer;
    using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Plot;
    using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings;
    using CommonNetLib.ManagedProxy.DataRecorderManager;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Events;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples;
    using CommonNetLib.Themes;

    /// <summary>
    /// Holds the active recorder configuration, an optional custom configuration that edits of a
    /// predefined one are copied into, and the plot model that every child view model is built
    /// around.
    /// </summary>
    public class RecorderPanelViewModel : PanelViewModel
    {
        #region private member

        /// <summary>
        /// Fraction of the vertical axis range added as padding above and below. 0.1 means ten
        /// percent on each side.
        /// </summary>
        private const double VerticalPadding = 0.1;

        /// <summary>
        /// Dispatcher of the thread that built this instance. ReinitializePanelView marshals itself
        /// onto it.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        private readonly DataRecorderManagerProxy _dataRecorderManager;

        /// <summary>
        /// Target of CloneCurrentConfigurationToCustom. When a predefined configuration is edited,
        /// its contents are copied here and this object becomes the active configuration.
        /// </summary>
        private DataRecorderConfigurationProxy _dataRecorderCustomConfiguration;

        /// <summary>
        /// Active configuration. Its channels decide which plot series exist and its UniqueId
        /// filters incoming sample notifications.
        /// </summary>
        private DataRecorderConfigurationProxy _dataRecorderConfiguration;

        /// <summary>
        /// Number of configurations shown by the container. A value above 1 makes InitLabel append
        /// the configuration label to the panel label.
        /// </summary>
        private int _configurationsCount;

        private bool _settingsViewEnabled;

        /// <summary>
        /// Id of the configuration reported last by the manager's configuration-changed or import
        /// events. SetActiveConfiguration loads the configuration by this id.
        /// </summary>
        private string _activeConfigurationUniqueId;

        private bool _isContextMenuActive;

        private DataRecorderContextMenu _contextMenu;

        private ResourceDictionary _resourceDictionary;

        private RecorderPanelFooterViewModel _footerViewModel;

        private DataRecorderPlotViewModel _dataRecorderPlotViewModel;

        private SettingsViewModel _settingsViewModel;

        /// <summary>
        /// Series colors, indexed by channel index. GetChartSerieColor falls back to black for an
        /// index past the fourth entry.
        /// </summary>
        private readonly List<OxyColor> _colors = new List<OxyColor>
        {
            OxyColors.DarkRed,
            OxyColors.DarkBlue,
            OxyColors.DarkGreen,
            OxyColors.DarkViolet
        };

        /// <summary>
        /// Shared plot model. Settings and plot view models receive this instance when they are
        /// first created.
        /// </summary>
        private FixDivPlotModel _plotModel = new FixDivPlotModel();

        /// <summary>
        /// Builds a standalone panel without a configuration. Init therefore registers no
        /// configuration observer and InitLabel uses only the resource label. The legend starts
        /// hidden.
        /// </summary>
        public RecorderPanelViewModel(DataRecorderManagerProxy dataRecorderManager) : base(null, "RecorderPanelViewModel", 0)
        {
            _dataRecorderManager = dataRecorderManager;
            _dispatcher = Dispatcher.CurrentDispatcher;
            _isContextMenuActive = true;
            Init();
            EnableLegend(false);
        }

        /// <summary>
        /// Builds a standalone panel bound to the given configuration. The observer is attached
        /// only if that configuration is predefined.
        /// </summary>
        public RecorderPanelViewModel(DataRecorderManagerProxy dataRecorderManager, DataRecorderConfigurationProxy configuration) : base(null, "RecorderPanelViewModel", 0)
        {
            _dataRecorderManager = dataRecorderManager;
            _dataRecorderConfiguration = configuration;
            _dispatcher = Dispatcher.CurrentDispatcher;
            _isContextMenuActive = true;
            Init();
            EnableLegend(false);
        }

        /// <summary>
        /// Builds a panel owned by a dashboard panel manager. The fields are set before Init,
        /// because InitLabel and InitObserver read the configuration and the configuration count.
        /// Unlike the other constructors, it leaves the legend state untouched.
        /// </summary>
        public RecorderPanelViewModel(
            IDashboardPanelManager dashboardPanelManager
            , int priority
            , DataRecorderManagerProxy dataRecorderManager
            , DataRecorderConfigurationProxy configuration
            , DataRecorderConfigurationProxy customConfiguration
            , int configurationsCount): base(dashboardPanelManager, "RecorderPanel", priority)
        {
            _configurationsCount = configurationsCount;
            _dataRecorderConfiguration = configuration;
            _dataRecorderCustomConfiguration = customConfiguration;
            _dataRecorderManager = dataRecorderManager;
            _dispatcher = Dispatcher.CurrentDispatcher;
            _isContextMenuActive = true;
            Init();
        }

        /// <summary>
        /// InitResources must precede InitLabel, because the label text is read from the resource
        /// dictionary. InitPlotModel sets up axes and event hooks before any series exist. The
        /// series themselves are added later by ShowPlot.
        /// </summary>
        private void Init()
        {
            InitObserver();
            InitResources();
            InitLabel();
            InitPlotModel();
            SetHelpId(32, 12, 0, 0);
        }

        public DataRecorderManagerProxy DataRecorderManager
        {
            get { return _dataRecorderManager; }
        }

        protected DataRecorderConfigurationProxy DataRecorderConfiguration
        {
            get { return _dataRecorderConfiguration; }
            set { _dataRecorderConfiguration = value; }
        }

        public FixDivPlotModel PlotModel
        {
            get { return _plotModel; }
            set
            {
                _plotModel = value;
                OnPropertyChanged("PlotModel");
            }
        }

        /// <summary>
        /// Passing SettingsViewModel forces the settings view model into existence, so the first
        /// access to the footer also creates the settings.
        /// </summary>
        private RecorderPanelFooterViewModel CreateFooterViewModel()
        {
            RecorderPanelFooterViewModel footerViewModel =
                new RecorderPanelFooterViewModel(_dataRecorderManager, SettingsViewModel);

            footerViewModel.InitParent(this);

            return footerViewModel;

        }

        /// <summary>
        /// Created on first access and reused afterwards. The null checks on this property in Show
        /// and Hide therefore also trigger the creation.
        /// </summary>
        public RecorderPanelFooterViewModel FooterViewModel
        {
            get { return _footerViewModel ?? (_footerViewModel = CreateFooterViewModel()); }
        }

        /// <summary>
        /// The plot view model receives the plot model current at first access. Its priority is one
        /// above the panel's.
        /// </summary>
        private DataRecorderPlotViewModel CreateDataRecorderPlotViewModel()
        {
            DataRecorderPlotViewModel plotViewNodel =
                new DataRecorderPlotViewModel(_plotModel, Priority + 1);

            plotViewNodel.InitParent(this);

            return plotViewNodel;
        }

        public DataRecorderPlotViewModel PlotViewModel
        {
            get { return _dataRecorderPlotViewModel ?? (_dataRecorderPlotViewModel = CreateDataRecorderPlotViewModel()); }
        }

        private SettingsViewModel CreateSettingsViewModel()
        {
            SettingsViewModel settingsViewModel =
                new SettingsViewModel(PlotModel, _dataRecorderManager);

            settingsViewModel.InitParent(this);

            return settingsViewModel;
        }

        /// <summary>
        /// Created lazily on first access. Many methods touch this property, so the settings view
        /// model is usually created during the first InitSettings or InitPlotModelSeries call.
        /// </summary>
        public SettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel ?? (_settingsViewModel = CreateSettingsViewModel()); }
        }

        /// <summary>
        /// Assigning a menu raises ContextMenuAttached with the new value, including null.
        /// </summary>
        public DataRecorderContextMenu ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                OnContextMenuAttached(new GenericEventArgs<DataRecorderContextMenu>(value));
            }
        }

        /// <summary>
        /// False when no configuration is bound. Otherwise true exactly when the bound
        /// configuration is not predefined.
        /// </summary>
        public bool IsConfigurationCustom
        {
            get
            {
                bool custom = false;

                if (_dataRecorderConfiguration != null)
                {
                    custom = !_dataRecorderConfiguration.Predefined;
                }

                return custom;
            }
        }

        /// <summary>
        /// Preceding time of the configuration's trigger, or 0 when there is no configuration or no
        /// trigger. UpdateTriggerInfo uses it as the trigger tracker's x position.
        /// </summary>
        private double PrecedingTime
        {
            get
            {
                double precedingTime = 0;

                if (DataRecorderConfiguration != null)
                {
                    DataRecorderTriggerProxy triggerProxy = DataRecorderConfiguration.Trigger;
                    if (triggerProxy != null)
                    {
                        precedingTime = triggerProxy.PrecedingTime;
                    }
                }

                return precedingTime;
            }
        }

        /// <summary>
        /// Reads the control state on every call. An Undefined state makes both this property and
        /// DataRecorderStopped false, so the two are not simple negations of each other.
        /// </summary>
        public bool DataRecorderRunning
        {
            get
            {
                bool dataRecorderRunning = false;

                DataRecorderManagerProxy.DataRecorderControlState state;
                _dataRecorderManager.GetControlState(out state);
                if (DataRecorderManagerProxy.DataRecorderControlState.Undefined != state)
                {
                    if (DataRecorderManagerProxy.DataRecorderControlState.Running == state)
                    {
                        dataRecorderRunning = true;
                    }
                }

                return dataRecorderRunning;
            }
        }

        /// <summary>
        /// True for any defined state other than Running, such as Stopped or Triggered.
        /// </summary>
        public bool DataRecorderStopped
        {
            get
            {
                bool dataRecorderStopped = false;

                DataRecorderManagerProxy.DataRecorderControlState state;
                _dataRecorderManager.GetControlState(out state);
                if (DataRecorderManagerProxy.DataRecorderControlState.Undefined != state)
                {
                    if (DataRecorderManagerProxy.DataRecorderControlState.Running != state)
                    {
                        dataRecorderStopped = true;
                    }
                }

                return dataRecorderStopped;
            }
        }

        /// <summary>
        /// Depends only on the boolean result of GetSamples. The returned samples are discarded.
        /// </summary>
        public bool RecordedDataAvailable
        {
            get
            {
                bool available = false;
                List<DataRecorderChannelSamples> samples = null;
                if (_dataRecorderManager.GetSamples(out samples))
                {
                    available = true;
                }

                return available;
            }
        }

        /// <summary>
        /// Returns null when the key is missing. The callers in InitLabel replace null with an
        /// empty string where the label stands alone.
        /// </summary>
        private string LabelDataRecorder
        {
            get
            {
                string label = null;

                if (_resourceDictionary.Contains(ResourceKeys.LabelDataRecorderKey))
                {
                    label = (string)_resourceDictionary[ResourceKeys.LabelDataRecorderKey];
                }

                return label;
            }
        }

        public bool SettingsViewEnabled
        {
            get { return _settingsViewEnabled; }
            set
            {
                _settingsViewEnabled = value;
                OnPropertyChanged("SettingsViewEnabled");
            }
        }

        /// <summary>
        /// Undefined when there is no manager. Otherwise the value written by GetManagerState; its
        /// boolean result is not checked.
        /// </summary>
        private DataRecorderManagerProxy.DataRecorderManagerState ManagerState
        {
            get
            {
                DataRecorderManagerProxy.DataRecorderManagerState state
                    = DataRecorderManagerProxy.DataRecorderManagerState.Undefined;

                if (_dataRecorderManager != null)
                {
                    _dataRecorderManager.GetManagerState(out state);
                }

                return state;
            }
        }

        public bool IsContextMenuActive
        {
            get { return _isContextMenuActive; }
            set
            {
                _isContextMenuActive = value;
                OnPropertyChanged("IsContextMenuActive");
            }
        }

        #endregion

        #region events

        public event EventHandler<GenericEventArgs<DataRecorderContextMenu>> ContextMenuAttached;

        #endregion

        #region settings visibility

        /// <summary>
        /// The legend follows the settings window, so opening the settings shows the legend and
        /// closing it hides the legend. PlotModel.Update(false) is then applied after either
        /// change.
        /// </summary>
        public void OnSettingsVisibilityChange(bool settingsWindowVisible)
        {
            EnableLegend(settingsWindowVisible);
            if (settingsWindowVisible)
            {
                SettingsViewModel.Show();
            }
            else
            {
                SettingsViewModel.Hide();
            }
            PlotModel.Update(false);
        }

        #endregion

        #region manager events

        /// <summary>
        /// Ignores notifications for any configuration other than the active one, by comparing the
        /// event parameter with the configuration's UniqueId. On a match it fetches all samples
        /// from the manager, appends them to the series and refreshes the axes, the total time and
        /// the tracker.
        /// </summary>
        private void OnDataRecorderManagerNewSamples(object sender, GenericEventArgs<string> args)
        {
            List<DataRecorderChannelSamples> samples = null;
            if (DataRecorderConfiguration != null
                && _dataRecorderManager != null
                && DataRecorderConfiguration.UniqueId == args.Parameter
                && _dataRecorderManager.GetSamples(out samples))
            {
                UpdatePlotSeries(samples);
                RefreshPlot();
            }
        }

        /// <summary>
        /// Passing true as resetTrackerVisibility makes ReinitializePanelView leave the tracker
        /// hidden after the rebuild. The settings view is then enabled only for the Ready or Online
        /// states.
        /// </summary>
        private void OnDataRecorderManagerStateChange(object sender, DataRecorderManagerStateChangedEventArgs e)
        {
            InitializeByState(e.NewState, true);
            EnableSettingsView(e.NewState);
            InvalidatePlot();
        }

        /// <summary>
        /// Only records the id. The configuration is loaded from it later, when an import succeeds.
        /// </summary>
        private void OnDataRecorderManagerConfigurationChanged(object sender, GenericEventArgs<string> args)
        {
            if (args != null)
            {
                _activeConfigurationUniqueId = args.Parameter;
            }
        }

        /// <summary>
        /// Triggered unlocks navigation, shows the trigger marker and redraws. Running locks
        /// navigation and hides the marker. Stopped unlocks navigation and redraws, but leaves the
        /// trigger marker as it is. Any other state changes nothing. EnablePanelNavigation still
        /// keeps navigation off while the panel is maximized.
        /// </summary>
        private void OnDataRecorderControlStateChange(object sender, DataRecorderControlStateChangedEventArgs e)
        {
            if (e.NewState == DataRecorderManagerProxy.DataRecorderControlState.Triggered)
            {
                NavigationLocked = false;
                SetTriggerVisibility(true);
                EnablePanelNavigation(true);
                RefreshPlot();
            }
            else if (e.NewState == DataRecorderManagerProxy.DataRecorderControlState.Running)
            {
                NavigationLocked = true;
                SetTriggerVisibility(false);
                EnablePanelNavigation(false);
            }
            else if (e.NewState == DataRecorderManagerProxy.DataRecorderControlState.Stopped)
            {
                NavigationLocked = false;
                EnablePanelNavigation(true);
                RefreshPlot();
            }
        }


        /// <summary>
        /// Sample-and-hold toggled on the plot is pushed to the manager. OnSampleAndHoldChange
        /// carries changes the other way.
        /// </summary>
        private void OnSeriesSampleAndHoldChanged(object sender, GenericEventValuePairArgs<bool, bool> args)
        {
            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.UseSampleHold = args.NewValue;
            }
        }

        /// <summary>
        /// Manager-side sample-and-hold changes are applied to the plot model.
        /// </summary>
        private void OnSampleAndHoldChange(object sender, DataRecorderSampleAndHoldStateChangedEventArgs args)
        {
            if (PlotModel != null)
            {
                PlotModel.SetSampleAndHold(args.NewState);
            }
        }

        /// <summary>
        /// A trigger change from the settings view recolors the trigger tracker and refreshes the
        /// trigger name and mode in the legend.
        /// </summary>
        private void OnTriggerChanged(object sender, EventArgs eventArgs)
        {
            UpdateTriggerCursorColor();
            UpdateLegendTriggerInfo();
        }

        /// <summary>
        /// Raised only for predefined configurations, because InitObserver subscribes only to
        /// those. The switch to the custom configuration happens only when
        /// IsPredefinedConfigurationChanged confirms the edit.
        /// </summary>
        private void OnConfigurationChanged(object sender, PropertyChangedEventArgs args)
        {
            if (IsPredefinedConfigurationChanged())
            {
                SwitchConfigurationToCustom();
            }
        }

        #endregion

        #region plot events

        /// <summary>
        /// After every render pass, the axis transforms and the series auto axes are recomputed,
        /// and all series data is updated.
        /// </summary>
        private void OnRenderingFinished(object sender, EventArgs eventArgs)
        {
            UpdatePlotModel();
        }

        #endregion

        #region event invocation

        /// <summary>
        /// Copies the delegate to a local first, so that a concurrent unsubscribe between the null
        /// check and the call cannot null it.
        /// </summary>
        protected virtual void OnContextMenuAttached(GenericEventArgs<DataRecorderContextMenu> e)
        {
            EventHandler<GenericEventArgs<DataRecorderContextMenu>> handler = ContextMenuAttached;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region BaseClasses

        /// <summary>
        /// Child view models are shown before ShowPlot, which adds the series. The manager events
        /// are registered before InitializeByState, so no state change is missed once the panel
        /// rebuilds for the current manager state.
        /// </summary>
        public override bool Show()
        {
            bool visible = base.Show();

            if (FooterViewModel != null)
            {
                FooterViewModel.Show();
            }

            if (PlotViewModel != null)
            {
                PlotViewModel.Show();
            }

            if (SettingsViewEnabled)
            {
                if (SettingsViewModel != null)
                {
                    SettingsViewModel.Show();
                }
            }

            // Series are added and initialized here, each time the panel is shown.
            // AddPlotModelSeries reuses existing series, so repeated calls do not duplicate them.
            ShowPlot();
            RegisterDataRecorderEvents();
            InitializeByState(ManagerState, false);
            EnableSettingsView(ManagerState);

            return visible;
        }

        /// <summary>
        /// The tracker readout is updated before the plot events are unhooked. The active
        /// configuration is handed to the manager as the custom configuration before the children
        /// are hidden.
        /// </summary>
        public override bool Hide()
        {
            UpdateTracker();
            HidePlot();
            UnregisterDataRecorderEvents();
            MakeCustomConfigurationPersistent();
            if (PlotViewModel != null)
            {
                PlotViewModel.Hide();
            }

            if (FooterViewModel != null)
            {
                FooterViewModel.Hide();
            }

            return base.Hide();
        }

        /// <summary>
        /// Detaches the settings from the configuration, forgets both configurations and stops a
        /// running recording before the base release.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            ReleaseSettings();
            ResetCustomRecorderConfiguration();
            ReleaseDataRecorder();

            return base.Release(source, mode);
        }

        /// <summary>
        /// On maximize, the legend is shown only if at least one series is visible.
        /// </summary>
        public override bool Maximize(FrameworkElement source)
        {
            EnableLegend(PlotModel.Series.Any(serie => serie.IsVisible));
            return base.Maximize(source);
        }

        public override bool Minimize(FrameworkElement source)
        {
            EnableLegend(false);
            return base.Minimize(source);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Convenience overload that restores the tracker's previous visibility after the rebuild.
        /// </summary>
        public void ReinitializePanelView(bool refreshSamples = false)
        {
            ReinitializePanelView(refreshSamples, true);
        }

        /// <summary>
        /// Rebuilds the whole panel. The label, the settings binding, the axes and the event hooks
        /// are set up again, the series and settings are reset, and the series are re-added.
        /// Optionally, it then reloads all recorded samples and restores the tracker visibility
        /// saved at the start.
        /// </summary>
        public void ReinitializePanelView(bool refreshSamples, bool restoreTrackerVisibility)
        {
            // Runs directly when no dispatcher was captured or when called on the dispatcher's
            // thread. Otherwise the same call is re-entered through Dispatcher.Invoke.
            if (_dispatcher == null
                || (_dispatcher != null
                    && _dispatcher.CheckAccess()))
            {
                bool isTrackerVisible = false;

                // Hides the tracker during the rebuild and remembers whether it was visible, so
                // that RestoreTrackerVisibility can bring it back.
                ResetTrackerVisibility(ref isTrackerVisible);
                InitLabel();
                InitSettings();
                InitPlotModel();
                Reset();
                ShowPlot();
                if (refreshSamples)
                {
                    // Only when requested, for example after an import, are stored samples fetched
                    // from the manager and drawn.
                    GetDataRecorderSamples();
                }
                UpdateFooterButtonStates();
                if (restoreTrackerVisibility)
                {
                    RestoreTrackerVisibility(isTrackerVisible);
                }
            }
            else if (_dispatcher != null)
            {
                // Dispatcher.Invoke is synchronous. The calling thread waits for the UI thread to
                // run the rebuild, using a five-second timeout.
                TimeSpan timeOut = TimeSpan.FromSeconds(5);
                _dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    timeOut,
                    new System.Action(() => ReinitializePanelView(refreshSamples, restoreTrackerVisibility)));
            }
        }

        #endregion

        #region initialization

        /// <summary>
        /// Builds the panel title from the resource label.
        /// </summary>
        private void InitLabel()
        {
            if (_dataRecorderConfiguration != null)
            {
                string label;
                // With a resource label X and a configuration label Y, a count of 2 gives "X - Y".
                // A count of 0 or 1 gives just "X".
                if (_configurationsCount <= 1)
                {
                    label = LabelDataRecorder ?? "";
                }
                else
                {
                    label = LabelDataRecorder + " - " + _dataRecorderConfiguration.Label;
                }

                Label = label;
            }
            else
            {
                Label = LabelDataRecorder ?? "";
            }
        }

        /// <summary>
        /// Initializes every configured channel's series once: x range, units, decimal places, y
        /// range and label. Each series is registered with the settings view model. It does nothing
        /// when the settings already report their channels as initialized.
        /// </summary>
        protected virtual void InitPlotModelSeries()
        {
            uint decimalPlacesXAxis = 0;
            double horizontalAxisMinValue = 0.0;
            double horizontalAxisMaxValue = 0.0;
            string unitXAxis = string.Empty;
            string unitYAxis = string.Empty;
            uint decimalPlacesYAxis = 3;

            // Before re-adding channels, the plot is fully updated and refreshed, and the settings
            // drop all their channels and reset.
            if (!SettingsViewModel.AreChannelsInitialized())
            {
                PlotModel.Update(true);
                PlotModel.RefreshPlot(true);
                SettingsViewModel.ReleaseAllChannels();
                SettingsViewModel.Reset();
                // Without a valid total time from the sampling settings, no channel is registered
                // with the settings.
                if (GetXAxisInfos(
                    ref horizontalAxisMinValue,
                    ref horizontalAxisMaxValue,
                    ref unitXAxis,
                    ref decimalPlacesXAxis))
                {
                    if (DataRecorderConfiguration != null)
                    {
                        foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                        {
                            // Finds the series by position. Channels without a series at their
                            // index position are skipped.
                            FixDivLineSeries lineSerie = GetPlotLineSerie(recorderChannelProxy.ChannelIndex);
                            if (lineSerie != null)
                            {
                                // decimalPlacesYAxis is passed by reference and starts at 3. Each
                                // channel's preset value is the one left by the previous channel.
                                // unitYAxis is passed by value, so every channel starts with an
                                // empty unit.
                                InitPlotModelLineSerie(
                                    lineSerie,
                                    horizontalAxisMinValue,
                                    horizontalAxisMaxValue,
                                    unitXAxis,
                                    decimalPlacesXAxis,
                                    unitYAxis,
                                    recorderChannelProxy,
                                    ref decimalPlacesYAxis);
                            }
                        }
                        SettingsViewModel.Update();
                    }
                }
            }
        }

        /// <summary>
        /// New series keep a fixed x range and autoscale on y. Y gain and offset are both set to
        /// 0.0.
        /// </summary>
        private void InitSerieScaling(FixDivLineSeries lineSerie)
        {
            if (lineSerie != null)
            {
                lineSerie.SetXAxisAutoscaling(false);
                lineSerie.SetYAxisAutoscaling(true);
                lineSerie.SetYAxisScalingGain(0.0);
                lineSerie.SetYAxisScalingOffset(0.0);
            }
        }

        /// <summary>
        /// Copies the manager's sample-and-hold setting into the plot, so both start out in
        /// agreement.
        /// </summary>
        private void InitSampleAndHold()
        {
            if (_dataRecorderManager != null)
            {
                bool sampleAndHold = _dataRecorderManager.UseSampleHold;
                PlotModel.SetSampleAndHold(sampleAndHold);
            }
        }

        /// <summary>
        /// Any failure to read the shared resource dictionary is swallowed and leaves the
        /// dictionary field null.
        /// </summary>
        private void InitResources()
        {
            try
            {
                _resourceDictionary = ResourceDictionaries.ResourceDictionary;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only predefined configurations are observed, because only their edits lead to a switch
        /// to the custom configuration.
        /// </summary>
        private void InitObserver()
        {
            if (_dataRecorderConfiguration != null
                && _dataRecorderConfiguration.Predefined)
            {
                _dataRecorderConfiguration.PropertyChanged += OnConfigurationChanged;
            }
        }

        #endregion

        #region plot view methods

        /// <summary>
        /// Series must exist before InitPlotModelSeries can find them by position. Sample-and-hold
        /// is applied last, to the finished series.
        /// </summary>
        private void ShowPlot()
        {
            AddPlotModelSeries();
            InitPlotModelSeries();
            InitSampleAndHold();
        }

        private void HidePlot()
        {
            UnregisterPlotModelEvents();
        }

        /// <summary>
        /// The total time sets the x ranges first. The axis transforms are then recomputed from
        /// those ranges before invalidation, and the tracker readout is refreshed at the end
        /// against the new data.
        /// </summary>
        private void RefreshPlot()
        {
            UpdateTotalTime();
            UpdateAxis();
            InvalidatePlot();
            UpdateTracker();
        }

        /// <summary>
        /// Clears the recorded points, resets the tracker if it is visible, and resets zoom.
        /// ResetZoom itself ends with a RefreshPlot.
        /// </summary>
        private void ResetPlot()
        {
            ClearAllSeries();
            ResetCursor();
            ResetZoom();
        }

        private void InvalidatePlot()
        {
            PlotModel.InvalidatePlot(true /*updateData*/);
        }

        /// <summary>
        /// Nothing happens when the plot has no series or the sample list is null. Each channel's
        /// samples go to the series at the channel index position.
        /// </summary>
        private void UpdatePlotSeries(IEnumerable<DataRecorderChannelSamples> recorderSamples)
        {
            if (PlotModel.Series.Any() && recorderSamples != null)
            {
                foreach (DataRecorderChannelSamples channelSamples in recorderSamples)
                {
                    FixDivLineSeries lineSerie = GetPlotLineSerie(channelSamples.ChannelIndex);
                    if (lineSerie != null)
                    {
                        if (channelSamples.Samples != null)
                        {
                            // Each sample becomes a point with x = timestamp and y = value. A
                            // sample at 0.002 with value 1.5 becomes the point (0.002, 1.5).
                            List<IDataPoint> points = new List<IDataPoint>();
                            foreach (DataRecorderSample sample in channelSamples.Samples)
                            {
                                points.Add(new DataPoint(sample.Timestamp, sample.Value));
                            }
                            // Duplicates are allowed, so points with identical coordinates are
                            // kept rather than dropped.
                            lineSerie.AddFixDivPoints(points, true/*addDuplicates*/);
                        }
                        // Runs even when the channel carried no samples, so the series data is
                        // refreshed in either case.
                        lineSerie.UpdateData();
                    }
                }
            }
        }

        /// <summary>
        /// Lookup by position only, with no check against the configuration. With 2 series, channel
        /// index 3 yields null, and so does a series at that position that is not a
        /// FixDivLineSeries.
        /// </summary>
        private FixDivLineSeries GetPlotLineSerie(uint channelIndex)
        {
            FixDivLineSeries plotLineSerie = null;

            if (PlotModel.Series.Count > channelIndex)
            {
                FixDivLineSeries lineSerie = PlotModel.Series[(int)channelIndex] as FixDivLineSeries;
                if (lineSerie != null)
                {
                    plotLineSerie = lineSerie;
                }
            }

            return plotLineSerie;
        }

        /// <summary>
        /// Index 1 gives DarkBlue. Index 4 or higher gives Black.
        /// </summary>
        private OxyColor GetChartSerieColor(int index)
        {
            OxyColor color = OxyColors.Black;

            if (index < _colors.Count)
            {
                color = _colors[index];
            }

            return color;
        }

        #endregion

        #region plot model

        /// <summary>
        /// Sets up the legend, the zero margins and new axes, then hooks the plot events. It is
        /// called from Init and again from every ReinitializePanelView.
        /// </summary>
        private void InitPlotModel()
        {
            InitPlotModelLegend();
            InitPlotModelMargins();
            InitPlotModelAxis();
            RegisterPlotModelEvents();
        }

        private void InitPlotModelLegend()
        {
            if (PlotModel != null)
            {
                PlotModel.LegendTitle = String.Empty;
                PlotModel.LegendOrientation = LegendOrientation.Horizontal;
                PlotModel.LegendPlacement = LegendPlacement.Outside;
                PlotModel.LegendPosition = LegendPosition.BottomLeft;
                PlotModel.LegendBackground = OxyColors.Transparent;
                PlotModel.LegendBorder = OxyColors.Transparent;
                PlotModel.LegendPadding = 4;
                PlotModel.LegendItemAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment.Left;
                PlotModel.LegendItemOrder = LegendItemOrder.Normal;
            }
        }

        /// <summary>
        /// Removing each handler before adding it keeps repeated calls from subscribing the same
        /// handler twice.
        /// </summary>
        private void RegisterPlotModelEvents()
        {
            if (PlotModel != null)
            {
                PlotModel.RenderingFinished -= OnRenderingFinished;
                PlotModel.RenderingFinished += OnRenderingFinished;
                PlotModel.SampleAndHoldChanged -= OnSeriesSampleAndHoldChanged;
                PlotModel.SampleAndHoldChanged += OnSeriesSampleAndHoldChanged;
            }
        }

        private void UnregisterPlotModelEvents()
        {
            if (PlotModel != null)
            {
                PlotModel.RenderingFinished -= OnRenderingFinished;
                PlotModel.SampleAndHoldChanged -= OnSeriesSampleAndHoldChanged;
            }
        }

        private void InitPlotModelMargins()
        {
            PlotModel.Padding = new OxyThickness(0, 0, 0, 0);
            PlotModel.PlotMargins = new OxyThickness(0, 0, 0, 0);
            PlotModel.AxisTierDistance = 0;
        }

        /// <summary>
        /// Replaces all axes. The bottom axis gets 10 divisions and the left axis 8 divisions. Both
        /// start with NaN bounds and have no tick marks or minor grid lines.
        /// </summary>
        private void InitPlotModelAxis()
        {
            PlotModel.Axes.Clear();

            FixDivLinearAxis horizontalPlotModelAxis = new FixDivLinearAxis(PlotModel, AxisPosition.Bottom, double.NaN, double.NaN)
            {
                MajorGridlineStyle = LineStyle.DashDot,
                MinorGridlineStyle = LineStyle.None,
                AxisTickToLabelDistance = 0,
                AxisTitleDistance = 0,
                MajorTickSize = 0,
            };
            horizontalPlotModelAxis.SetNbOfDivs(10);
            PlotModel.Axes.Add(horizontalPlotModelAxis);

            FixDivLinearAxis defaultVerticalAxis = new FixDivLinearAxis(PlotModel, AxisPosition.Left, double.NaN, double.NaN)
            {
                MajorGridlineStyle = LineStyle.DashDot,
                MinorGridlineStyle = LineStyle.None,
                AxisTitleDistance = 0,
                MajorTickSize = 0,
                AxisTickToLabelDistance = 0,
                MinimumPadding = VerticalPadding,
                MaximumPadding = VerticalPadding
            };
            defaultVerticalAxis.SetNbOfDivs(8);
            PlotModel.Axes.Add(defaultVerticalAxis);

            // Widens the vertical axis by the padding before the first update. See UpdateYScaling
            // for the rule.
            UpdateYScaling();
            PlotModel.Update(false /*updateAllData*/);
        }

        /// <summary>
        /// Invoked after each render pass. The axes are recomputed first, so the full data update
        /// uses current transforms.
        /// </summary>
        private void UpdatePlotModel()
        {
            UpdateAxis();
            PlotModel.Update(true/*updateAllData*/);
        }

        /// <summary>
        /// Creates a series for each configured channel that does not have one yet. An existing
        /// series only takes over the channel's Active flag as its visibility. The legend is then
        /// shown if any series is visible.
        /// </summary>
        private void AddPlotModelSeries()
        {
            if (DataRecorderConfiguration != null)
            {
                foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                {
                    // GetLineSerie returns null both when no series exists at that position and
                    // when the channel is not in the configuration. Either case leads to creating
                    // a new series.
                    FixDivLineSeries lineSerie = GetLineSerie(recorderChannelProxy.ChannelIndex);
                    if (lineSerie == null)
                    {
                        lineSerie = new FixDivLineSeries
                        {
                            StrokeThickness = 0.6,
                            CanTrackerInterpolatePoints = true,
                            TrackerKey = string.Format("Tracker{0}", recorderChannelProxy.ChannelIndex),
                            Smooth = false,
                            Color = _colors[(int) recorderChannelProxy.ChannelIndex],
                            LineStyle = LineStyle.Solid,
                            MarkerSize = 0.0,
                            MarkerType = MarkerType.None,
                            IsVisible = recorderChannelProxy.Active
                        };

                        InitSerieScaling(lineSerie);
                        PlotModel.AddSerie(lineSerie);
                    }
                    else
                    {
                        lineSerie.IsVisible = recorderChannelProxy.Active;
                    }
                }
                
                EnableLegend(PlotModel.Series.Any(serie => serie.IsVisible));
            }
        }

        /// <summary>
        /// Applies the x range and units first, then presets the y unit and decimal places. When
        /// the channel's parameter yields valid y info, the title, unit, format, size and range are
        /// overwritten. Otherwise the series is hidden. Either way the channel is registered with
        /// the settings view model.
        /// </summary>
        private void InitPlotModelLineSerie(
            FixDivLineSeries lineSerie,
            double horizontalAxisMinValue,
            double horizontalAxisMaxValue,
            string unitXAxis,
            uint decimalPlacesXAxis,
            string unitYAxis,
            DataRecorderChannelProxy channel,
            ref uint decimalPlacesYAxis)
        {
            string recorderVariableLabel = string.Empty;
            double recorderVariableMinValue = 0;
            double recorderVariableMaxValue = 0;
            NumberStyles recorderVariableNumberStyle = NumberStyles.Float;
            uint recorderVariableDataSize = 0;

            if (lineSerie != null)
            {
                lineSerie.SetXAxisMinMaxValue(horizontalAxisMinValue, horizontalAxisMaxValue);
                lineSerie.SetXAxisUnit(unitXAxis);
                lineSerie.SetXAxisDecimalPlaces((int)decimalPlacesXAxis);
                lineSerie.SetYAxisUnit(unitYAxis);
                lineSerie.SetYAxisDecimalPlaces((int)decimalPlacesYAxis);

                // GetYAxisInfos fills the references even on failure, such as the label, number
                // style and size. Only the true branch applies them to the series.
                if (GetYAxisInfos(channel,
                                    ref recorderVariableLabel,
                                    ref unitYAxis,
                                    ref decimalPlacesYAxis,
                                    ref recorderVariableNumberStyle,
                                    ref recorderVariableDataSize,
                                    ref recorderVariableMinValue,
                                    ref recorderVariableMaxValue))
                {
                    lineSerie.Title = recorderVariableLabel;
                    lineSerie.SetYAxisUnit(unitYAxis);
                    lineSerie.SetYAxisDecimalPlaces((int)decimalPlacesYAxis);
                    lineSerie.SetYAxisNumberStyle(recorderVariableNumberStyle);
                    lineSerie.SetYAxisDataSize(recorderVariableDataSize);
                    lineSerie.SetYAxisVariableRange(recorderVariableMinValue, recorderVariableMaxValue);
                    SettingsViewModel.AddChannel(channel, lineSerie);
                }
                else
                {
                    // The series stays registered in the settings but is hidden, for example when
                    // the channel is inactive or its parameter has no valid unit.
                    lineSerie.IsVisible = false;
                    SettingsViewModel.AddChannel(channel, lineSerie);
                }
            }
        }

        /// <summary>
        /// Clears points from every line series, whether or not its channel is still configured.
        /// </summary>
        private void ClearAllSeries()
        {
            foreach (Series series in PlotModel.Series)
            {
                FixDivLineSeries lineSerie = series as FixDivLineSeries;
                if (lineSerie != null)
                {
                    lineSerie.ClearPoints();
                }
            }
        }

        /// <summary>
        /// Returns null when the series or its scaling is unavailable. For a series without a
        /// title, the scaling is reported as 0..0, and that returned scaling object is modified in
        /// place.
        /// </summary>
        public FixDivAxisMinMaxScaling GetYMinMaxScaling(uint channelIndex)
        {
            FixDivAxisMinMaxScaling range = null;
            FixDivLineSeries lineSerie = GetLineSerie(channelIndex);
            if (lineSerie != null)
            {
                FixDivAxisMinMaxScaling scaling;
                if (lineSerie.GetYAxisMinMaxScaling(out scaling))
                {
                    if (string.IsNullOrEmpty(lineSerie.Title))
                    {
                        scaling.MaxValue = 0;
                        scaling.MinValue = 0;
                    }

                    range = scaling;
                }
            }

            return range;
        }

        /// <summary>
        /// Unlike GetPlotLineSerie, the index must belong to a channel in the configuration, and a
        /// series must exist at that position. Otherwise it returns null.
        /// </summary>
        public FixDivLineSeries GetLineSerie(uint channelIndex)
        {
            FixDivLineSeries lineSerie = null;

            if (DataRecorderConfiguration != null)
            {
                foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                {
                    if (PlotModel.Series.Count > recorderChannelProxy.ChannelIndex
                        && (channelIndex == recorderChannelProxy.ChannelIndex))
                    {
                        lineSerie = PlotModel.Series[(int)recorderChannelProxy.ChannelIndex] as FixDivLineSeries;
                    }
                }
            }

            return lineSerie;
        }

        /// <summary>
        /// Updates the plot without reloading all data, recomputes the axes, then refreshes the
        /// drawing. RefreshAxis runs the same steps.
        /// </summary>
        private void RefreshCurve()
        {
            PlotModel.Update(false);
            UpdateAxis();
            PlotModel.RefreshPlot(false);
        }

        private void RefreshAxis()
        {
            PlotModel.Update(false);
            UpdateAxis();
            PlotModel.RefreshPlot(false);
        }

        #endregion

        #region axis

        /// <summary>
        /// The axis transforms must be current before each series recomputes its automatic axes.
        /// </summary>
        private void UpdateAxis()
        {
            PlotModel.UpdateAxisTransforms();
            foreach (Series series in PlotModel.Series)
            {
                FixDivLineSeries lineSerie = series as FixDivLineSeries;
                if (lineSerie != null)
                {
                    lineSerie.RefreshAutoAxes(false);
                }
            }
        }

        #endregion

        #region scaling

        /// <summary>
        /// Widens the default vertical axis by 10% of its range on each side.
        /// </summary>
        private void UpdateYScaling()
        {
            foreach (Series series in PlotModel.Series)
            {
                FixDivLineSeries fixDiv = series as FixDivLineSeries;
                if (fixDiv != null)
                {
                    Axis axis = PlotModel.DefaultYAxis;
                    if (axis != null)
                    {
                        // With min 0 and max 10, the range is 10, the new max 11 and the new min
                        // -1.
                        double range = axis.Maximum - axis.Minimum;
                        double max = (axis.Maximum + (VerticalPadding * range));
                        double min = (axis.Minimum - (VerticalPadding * range));
                        // For a positive range the change is 0.1×range, always above the
                        // 0.05×range threshold, so the bound is widened. A zero range leaves the
                        // bound unchanged. A NaN bound is assigned the NaN result and stays NaN.
                        // The loop repeats this once per line series.
                        if (double.IsNaN(axis.Maximum) || Math.Abs(max - axis.Maximum) > range * 0.05)
                        {
                            axis.Maximum = max;
                        }
                        if (double.IsNaN(axis.Minimum) || Math.Abs(min - axis.Minimum) > range * 0.05)
                        {
                            axis.Minimum = min;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every series whose x axis is not zoomed to the range 0..total time, together with
        /// the unit and decimal places from the sampling settings. Zoomed series keep their range.
        /// Without valid sampling info, nothing changes.
        /// </summary>
        private void UpdateTotalTime()
        {
            uint decimalPlacesXAxis = 3;
            double horizontalAxisMinValue = 0.0;
            double horizontalAxisMaxValue = 0.0;
            string unitXAxis = string.Empty;
            if (GetXAxisInfos(ref horizontalAxisMinValue, ref horizontalAxisMaxValue, ref unitXAxis, ref decimalPlacesXAxis))
            {
                PlotModel.Update(false);
                foreach (FixDivLineSeries serie in GetLineSeriesList())
                {
                    // A zoomed x axis is left alone, so a refresh does not undo the user's zoom.
                    if (serie != null && serie.XAxis != null
                        && !serie.IsXAxisZoomed)
                    {
                        serie.SetXAxisMinMaxValue(horizontalAxisMinValue, horizontalAxisMaxValue);
                        serie.SetXAxisUnit(unitXAxis);
                        serie.SetXAxisDecimalPlaces((int)decimalPlacesXAxis);
                    }
                }
                UpdateLegend();
            }
        }

        /// <summary>
        /// Resets the x and y ranges of one channel's series from the configuration, skipping any
        /// zoomed axis. The settings then refresh that channel.
        /// </summary>
        public void UpdateLineSerieMinMaxAxisValues(uint channelIndex, bool updatePlot = false)
        {
            FixDivLineSeries lineSerie = GetLineSerie(channelIndex);
            if (lineSerie != null)
            {
                DataRecorderChannelProxy recorderChannelProxy = GetChannel(channelIndex);
                if (recorderChannelProxy != null)
                {
                    PlotModel.Update(true);
                    UpdateChannelMinMaxAxisValues(recorderChannelProxy, lineSerie);
                    if (SettingsViewModel != null)
                    {
                        SettingsViewModel.UpdateChannel(channelIndex);
                    }
                }
                // With updatePlot, the series' points are cleared and the plot is refreshed, even
                // when the channel is missing from the configuration.
                if (updatePlot)
                {
                    lineSerie.ClearPoints();
                    RefreshPlot();
                }
            }
        }


        /// <summary>
        /// The index counts positions in PlotModel.Series. Only the series at that position is
        /// changed. An index past the end, or a series without a scaling, changes nothing.
        /// </summary>
        public void SetYAxisMinMaxScaling(uint selectedChannelIndex, double minValue, double maxValue)
        {
            int i = 0;
            foreach (FixDivLineSeries serie in PlotModel.Series)
            {
                FixDivAxisMinMaxScaling yAxis;

                if (i == selectedChannelIndex)
                {
                    if (!serie.GetYAxisMinMaxScaling(out yAxis))
                    {
                        break;
                    }
                    yAxis.MinValue = minValue;
                    yAxis.MaxValue = maxValue;
                    serie.SetYAxisMinMaxScaling(yAxis);
                    RefreshAxis();
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// Returns null when the position is past the end or the series has no scaling. It uses the
        /// same positional counting as SetYAxisMinMaxScaling.
        /// </summary>
        public FixDivAxisMinMaxScaling GetYAxisMinMaxScaling(uint selectedChannelIndex)
        {
            int i = 0;
            FixDivAxisMinMaxScaling minMaxScaling = null;

            foreach (FixDivLineSeries serie in PlotModel.Series)
            {
                if (i == selectedChannelIndex)
                {
                    FixDivAxisMinMaxScaling yAxis;
                    if (!serie.GetYAxisMinMaxScaling(out yAxis))
                    {
                        break;
                    }
                    minMaxScaling = yAxis;
                    break;
                }
                i++;
            }

            return minMaxScaling;
        }

        #endregion

        #region recorder configuration

        /// <summary>
        /// Takes the first configuration that is neither predefined nor internal, makes it the
        /// active id, saves it and marks it selected. It becomes DataRecorderConfiguration only if
        /// the save succeeds, but it is returned either way.
        /// </summary>
        private DataRecorderConfigurationProxy GetCustomConfiguration()
        {
            DataRecorderConfigurationProxy foundConfiguration = null;

            List<DataRecorderConfigurationProxy> configurationList = new List<DataRecorderConfigurationProxy>();
            if (_dataRecorderManager != null
                && _dataRecorderManager.GetRecorderConfigurations(configurationList))
            {
                foreach (DataRecorderConfigurationProxy configuration in configurationList)
                {
                    if (!configuration.Predefined
                        && !configuration.Internal)
                    {
                        _activeConfigurationUniqueId = configuration.UniqueId;
                        if (_dataRecorderManager.SaveRecorderConfiguration(configuration))
                        {
                            DataRecorderConfiguration = configuration;
                        }
                        configuration.Selected = true;
                        foundConfiguration = configuration;
                        break;
                    }
                }
            }

            return foundConfiguration;
        }

        /// <summary>
        /// Falls back to the manager's custom configuration when no configuration was given, or
        /// when the given one is not connected.
        /// </summary>
        private void InitCustomRecorderConfiguration()
        {
            if ((_dataRecorderConfiguration == null && _dataRecorderCustomConfiguration == null)
                || (_dataRecorderConfiguration != null && !_dataRecorderConfiguration.Connected))
            {
                DataRecorderConfigurationProxy configuration = GetCustomConfiguration();
                if (configuration != null)
                {
                    // The count becomes 1, so InitLabel shows the plain label without a
                    // configuration suffix.
                    _configurationsCount = 1;
                    _dataRecorderConfiguration = configuration;
                    _dataRecorderCustomConfiguration = configuration;
                }
            }
        }

        /// <summary>
        /// Clearing the count and both configurations leaves the panel with no configuration, so
        /// InitLabel and AddPlotModelSeries fall back to their empty behavior.
        /// </summary>
        private void ResetCustomRecorderConfiguration()
        {
            _configurationsCount = 0;
            _dataRecorderConfiguration = null;
            _dataRecorderCustomConfiguration = null;
        }


        /// <summary>
        /// Only works when the panel sits in a PanelContainerViewModel, which has to approve the
        /// configuration change.
        /// </summary>
        private void SwitchConfigurationToCustom()
        {
            PanelContainerViewModel container = Parent as PanelContainerViewModel;
            if (container != null)
            {
                CloneCurrentConfigurationToCustom(container);
                MakeCustomConfigurationPersistent();
                ReinitializePanelView();
            }
        }

        /// <summary>
        /// True only when the panel is maximized, the bound configuration is predefined, and the
        /// manager reports it as changed. The comparison flag returned by the manager must also
        /// come back true.
        /// </summary>
        private bool IsPredefinedConfigurationChanged()
        {
            bool changed = false;

            if (_dataRecorderConfiguration != null
                && _dataRecorderManager != null
                && IsMaximized
                && _dataRecorderConfiguration.Predefined)
            {
                bool compareChannelDecimalPlaces = false;
                if (_dataRecorderManager.IsRecorderConfigurationChanged(
                        _dataRecorderConfiguration.UniqueId,
                        _dataRecorderConfiguration,
                        ref compareChannelDecimalPlaces)
                    && compareChannelDecimalPlaces)
                {
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Hands the active configuration, predefined or custom, to the manager's custom
        /// configuration update.
        /// </summary>
        private void MakeCustomConfigurationPersistent()
        {
            if (_dataRecorderManager != null
                && _dataRecorderConfiguration != null)
            {
                _dataRecorderManager.UpdateCustomRecorderConfiguration(_dataRecorderConfiguration);
            }
        }


        /// <summary>
        /// The container can veto the change. If accepted, the predefined configuration's contents
        /// are copied into the custom one, which then becomes active. The container is told the
        /// previous configuration id.
        /// </summary>
        private void CloneCurrentConfigurationToCustom(PanelContainerViewModel container)
        {
            if (_dataRecorderConfiguration != null)
            {
                string previousConfigUniqueId = _dataRecorderConfiguration.UniqueId;

                bool changingAccepted;
                container.PanelConfigurationChanging(this, previousConfigUniqueId, out changingAccepted);
                if (changingAccepted)
                {
                    if (_dataRecorderCustomConfiguration != null)
                    {
                        _dataRecorderCustomConfiguration.CopyFrom(_dataRecorderConfiguration);
                    }

                    // If no custom configuration exists, this assignment leaves the panel without
                    // an active configuration.
                    _dataRecorderConfiguration = _dataRecorderCustomConfiguration;
                    if (_dataRecorderConfiguration != null)
                    {
                        _activeConfigurationUniqueId = _dataRecorderConfiguration.UniqueId;
                    }

                    container.PanelConfigurationChanged(this, previousConfigUniqueId);
                }
            }
        }

        /// <summary>
        /// Returns the series in configuration channel order. Channels without a matching series
        /// position are skipped.
        /// </summary>
        private IEnumerable<FixDivLineSeries> GetLineSeriesList()
        {
            List<FixDivLineSeries> series = new List<FixDivLineSeries>();

            if (DataRecorderConfiguration != null)
            {
                foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                {
                    uint channelIndex = recorderChannelProxy.ChannelIndex;
                    if (PlotModel.Series.Count > channelIndex)
                    {
                        FixDivLineSeries lineSerie = PlotModel.Series[(int)channelIndex] as FixDivLineSeries;
                        if (lineSerie != null)
                        {
                            series.Add(lineSerie);
                        }
                    }
                }
            }

            return series;
        }

        /// <summary>
        /// The x range is always 0..total time. A total time of 2.5 gives 0..2.5. The unit and
        /// decimal places come from the sampling settings, and the asynchronous time is discarded.
        /// </summary>
        private bool GetXAxisInfos(
            ref double minValue,
            ref double maxValue,
            ref string unit,
            ref uint decimalPlaces)
        {
            bool valid = false;
            double totalTime = 0.0;
            if (DataRecorderConfiguration != null
                && DataRecorderConfiguration.Sampling != null)
            {
                double asyncTime = 0;
                // The references are filled only when GetTotalTime succeeds. Otherwise the
                // caller's defaults remain.
                if (DataRecorderConfiguration.Sampling.GetTotalTime(ref totalTime, ref unit, ref decimalPlaces, ref asyncTime))
                {
                    minValue = 0;
                    maxValue = totalTime;
                    valid = true;
                }
            }

            return valid;
        }

        /// <summary>
        /// Returns false for a null or inactive channel, or when the channel has no active variable
        /// or parameter. Once a parameter is found, the label, number style and data size are
        /// written even if validity later comes back false.
        /// </summary>
        private bool GetYAxisInfos(DataRecorderChannelProxy channel,
                                   ref string recorderVariableLabel,
                                   ref string recorderVariableUnit,
                                   ref uint recorderVariableDecimalPlaces,
                                   ref NumberStyles recorderVariableNumberStyle,
                                   ref uint recorderVariableDataSize,
                                   ref double recorderVariableMinValue,
                                   ref double recorderVariableMaxValue)
        {
            bool valid = false;
            if (channel != null && channel.Active)
            {
                DataRecorderChannelVariableProxy variable = channel.ActiveVariable;
                if (variable != null)
                {
                    CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameter = variable.Parameter;
                    if (parameter != null)
                    {
                        recorderVariableLabel = parameter.Label;
                        recorderVariableNumberStyle = NumberStyles.Float;
                        // Hex values get hexadecimal parsing. Float and every other format stay
                        // with floating-point style.
                        switch (parameter.DefaultValueFormat)
                        {
                            case ValueFormat.Hex:
                                recorderVariableNumberStyle = NumberStyles.HexNumber;
                                break;
                            case ValueFormat.Float:
                                recorderVariableNumberStyle = NumberStyles.Float;
                                break;
                            default:
                                break;
                        }
                        recorderVariableDataSize = parameter.SizeInBytes;
 
                        // Scalar parameters take their unit from the active unit and their range
                        // from the parameter. Struct parameters use their first struct variable
                        // instead.
                        if (parameter.DataType != DataType.Struct)
                        {
                            double yScalingGain = 0;
                            double yScalingOffset = 0;
                            // Validity comes from finding an active unit. The gain and offset it
                            // returns are not used here.
                            valid = parameter.GetActiveUnit(ref yScalingGain, ref yScalingOffset, ref recorderVariableUnit);
                            recorderVariableDecimalPlaces = parameter.DecimalPlaces;
                            // Without a defined range, the y range falls back to 0..0.
                            if (!parameter.GetRange(ref recorderVariableMinValue, ref recorderVariableMaxValue))
                            {
                                recorderVariableMinValue = 0.0;
                                recorderVariableMaxValue = 0.0;
                            }
                        }
                        else
                        {
                            // Only the first struct variable is read, because the loop exits on
                            // both paths. The range still comes from the parent parameter. An
                            // empty struct list leaves valid false.
                            foreach (var structVariable in parameter.StructVariables)
                            {
                                string value = string.Empty;
                                valid = structVariable.GetDefaultValue(ref value, ref recorderVariableUnit, ValueFormat.Default);
                                recorderVariableDecimalPlaces = structVariable.DecimalPlaces;
                                if (parameter.GetRange(ref recorderVariableMinValue, ref recorderVariableMaxValue))
                                {
                                    break;
                                }
                                recorderVariableMinValue = 0.0;
                                recorderVariableMaxValue = 0.0;
                                break;
                            }
                        }
                    }
                }
            }

            return valid;
        }

        #endregion

        #region start/stop

        /// <summary>
        /// Applies pending settings corrections, sets the x range from the total time and clears
        /// the plot before starting. Nothing happens while the recorder is already running.
        /// </summary>
        public bool Start()
        {
            bool start = false;
            if (CanStart())
            {
                UpdateInvalidSettings();
                UpdateTotalTime();
                ResetPlot();
                start = StartDataRecorder();
            }

            return start;
        }

        private bool StartDataRecorder()
        {
            bool started = false;
            // Checks the control state again, because it is read fresh from the manager.
            if (CanStart())
            {
                _dataRecorderManager.SetInhibitTime(50);
                if (DataRecorderConfiguration != null)
                {
                    // The configuration is saved to the manager before the start, so the recording
                    // uses the current settings and acquisition mode.
                    _dataRecorderManager.SaveRecorderConfiguration(DataRecorderConfiguration);
                    _dataRecorderManager.Start(DataRecorderConfiguration.AcquisitionMode);
                    started = true;
                }
            }

            return started;
        }

        /// <summary>
        /// Starting is allowed in every known control state except Running. If the state cannot be
        /// read, starting is refused.
        /// </summary>
        private bool CanStart()
        {
            bool can = false;

            DataRecorderManagerProxy.DataRecorderControlState state;
            if (_dataRecorderManager != null
                && _dataRecorderManager.GetControlState(out state))
            {
                if (state != DataRecorderManagerProxy.DataRecorderControlState.Running)
                {
                    can = true;
                }
            }

            return can;
        }

        /// <summary>
        /// Stopping is allowed only while Running, and only if the state can be read.
        /// </summary>
        private bool CanStop()
        {
            bool can = false;

            DataRecorderManagerProxy.DataRecorderControlState state;
            if (_dataRecorderManager != null
                && _dataRecorderManager.GetControlState(out state))
            {
                if (state == DataRecorderManagerProxy.DataRecorderControlState.Running)
                {
                    can = true;
                }
            }

            return can;
        }

        /// <summary>
        /// Cleanup runs after any stop attempt, even one the manager reports as failed.
        /// </summary>
        public bool Stop()
        {
            bool stop = false;
            if (CanStop())
            {
                stop = StopDataRecorder();
                Cleanup();
            }

            return stop;
        }
 
        private bool StopDataRecorder()
        {
            bool stopped = false;
            if (_dataRecorderManager != null)
            {
                stopped = _dataRecorderManager.Stop();
            }

            return stopped;
        }

        #endregion

        #region settings

        /// <summary>
        /// Without a configuration, the settings view is hidden. Otherwise it is bound to the
        /// configuration.
        /// </summary>
        private void InitSettings()
        {
            if (_dataRecorderConfiguration != null)
            {
                // Unsubscribing first keeps repeated calls from ReinitializePanelView from adding
                // the trigger handler twice.
                SettingsViewModel.TriggerChanged -= OnTriggerChanged;
                SettingsViewModel.TriggerChanged += OnTriggerChanged;
                SettingsViewModel.InitDataRecorderConfiguration(_dataRecorderConfiguration);
            }
            else
            {
                SettingsViewModel.Hide();
            }
        }

        /// <summary>
        /// Undoes InitSettings and drops every channel registration, so a later InitPlotModelSeries
        /// registers them again.
        /// </summary>
        private void ReleaseSettings()
        {
            SettingsViewModel.TriggerChanged -= OnTriggerChanged;
            SettingsViewModel.ResetDataRecorderConfiguration();
            SettingsViewModel.ReleaseAllChannels();
        }

        private void ResetPlotSeries()
        {
            foreach (Series series in PlotModel.Series)
            {
                FixDivLineSeries lineSerie = series as FixDivLineSeries;
                if (lineSerie != null)
                {
                    lineSerie.Reset();
                }
            }
            PlotModel.ResetSerieLegend();
        }

        /// <summary>
        /// Clears the settings and series state and hides the legend. ShowPlot, which runs next in
        /// ReinitializePanelView, shows the legend again if a series is visible.
        /// </summary>
        private void Reset()
        {
            ResetSettings();
            ResetPlotSeries();
            EnableLegend(false);
        }

        private void ResetSettings()
        {
            if (SettingsViewModel != null)
            {
                SettingsViewModel.Reset();
            }
        }

        private void UpdateInvalidSettings()
        {
            if (SettingsViewModel != null)
            {
                SettingsViewModel.UpdateInvalidSettings();
            }
        }

        #endregion

        #region initialization

        /// <summary>
        /// WaitForInit drops the configuration. Ready and Online bind the custom configuration if
        /// needed and rebuild the panel. Offline and any other state change nothing.
        /// </summary>
        private void InitializeByState(DataRecorderManagerProxy.DataRecorderManagerState state, bool resetTrackerVisibility)
        {
            switch (state)
            {
                case DataRecorderManagerProxy.DataRecorderManagerState.WaitForInit:
                    ResetCustomRecorderConfiguration();
                    break;

                case DataRecorderManagerProxy.DataRecorderManagerState.Ready:
                case DataRecorderManagerProxy.DataRecorderManagerState.Online:
                    {
                        InitCustomRecorderConfiguration();
                        // Rebuilds without reloading samples. The tracker's previous visibility is
                        // restored only when resetTrackerVisibility is false.
                        ReinitializePanelView(false, !resetTrackerVisibility);
                        break;
                    }

                case DataRecorderManagerProxy.DataRecorderManagerState.Offline:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The settings view is available only in the Ready and Online manager states.
        /// </summary>
        private void EnableSettingsView(DataRecorderManagerProxy.DataRecorderManagerState state)
        {
            if ((state == DataRecorderManagerProxy.DataRecorderManagerState.Ready)
                 || (state == DataRecorderManagerProxy.DataRecorderManagerState.Online))
            {
                SettingsViewEnabled = true;
            }
            else
            {
                SettingsViewEnabled = false;
            }
        }

        /// <summary>
        /// Forces a full garbage collection of all generations.
        /// </summary>
        private void Cleanup()
        {
            GC.Collect();
        }

        #endregion

        #region tracker

        /// <summary>
        /// The tracker is reset only when it is visible.
        /// </summary>
        private void ResetCursor()
        {
            if (PlotModel.IsTrackerVisible)
            {
                PlotModel.ResetTracker();
            }
        }

        /// <summary>
        /// Saves the current tracker visibility into the reference and hides the tracker. With no
        /// plot model, the reference keeps its incoming value.
        /// </summary>
        private void ResetTrackerVisibility(ref bool isTrackerVisible)
        {
            if (PlotModel != null)
            {
                isTrackerVisible = PlotModel.IsTrackerVisible;
                PlotModel.IsTrackerVisible = false;
            }
        }

        private void RestoreTrackerVisibility(bool isTrackerVisible)
        {
            if (PlotModel != null)
            {
                PlotModel.IsTrackerVisible = isTrackerVisible;
            }
        }

        /// <summary>
        /// Only a visible tracker is moved. Each line series then recomputes its y value at the
        /// tracker position.
        /// </summary>
        private void UpdateTracker()
        {
            if (PlotModel != null && PlotModel.IsTrackerVisible)
            {
                PlotModel.UpdateTracker(true/*updateTrackerPosition*/);

                foreach (Series series in PlotModel.Series)
                {
                    FixDivLineSeries lineSeries = series as FixDivLineSeries;
                    if (lineSeries != null)
                    {
                        lineSeries.UpdateYValuesAtCurrentTrackerPosition();
                    }
                }
            }
        }

        #endregion

        #region trigger

        /// <summary>
        /// Returns false without a manager. Otherwise it returns the manager's result.
        /// </summary>
        public bool ForceTrigger()
        {
            bool forced = false;
            if (_dataRecorderManager != null)
            {
                forced = _dataRecorderManager.ForceTrigger();
            }

            return forced;
        }

        /// <summary>
        /// Colors the trigger tracker for each trigger attribute whose channel is active. When
        /// several are active, the last one in the list decides the color.
        /// </summary>
        private void UpdateTriggerCursorColor()
        {
            if (DataRecorderConfiguration != null)
            {
                DataRecorderTriggerProxy trigger = DataRecorderConfiguration.Trigger;
                if (trigger != null)
                {
                    List<DataRecorderTriggerAttributeProxy> attributes = trigger.Attributes;
                    if (attributes != null)
                    {
                        // The channel index of each attribute selects the color through
                        // GetChartSerieColor. Channel 0 gives DarkRed.
                        foreach (DataRecorderTriggerAttributeProxy attribute in attributes)
                        {
                            int channelIndex = attribute.ChannelIndex;
                            if (IsChannelActive(channelIndex))
                            {
                                PlotModel.SetTrackerColorOfActiveTrigger(GetChartSerieColor(channelIndex));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trigger markers apply only in single-trigger acquisition. The color is reset to black first, so
        /// it stays black when no trigger channel is active. The tracker is then placed at the
        /// preceding time within 0..total time.
        /// </summary>
        private void UpdateTriggerInfo()
        {
            if (DataRecorderConfiguration != null
                && DataRecorderConfiguration.AcquisitionMode == DataRecorderAcquisitionMode.SingleTrigger)
            {
                double horizontalAxisMinValue = 0;
                double horizontalAxisMaxValue = 0;
                string unitXAxis = string.Empty;
                uint decimalPlacesXAxis = 0;
                if (GetXAxisInfos(ref horizontalAxisMinValue, ref horizontalAxisMaxValue, ref unitXAxis, ref decimalPlacesXAxis))
                {
                    PlotModel.SetTrackerColorOfActiveTrigger(CommonNetLib.ChartCtrl.OxyColors.Black);
                    UpdateTriggerCursorColor();
                    PlotModel.SetNewXPositionOfTriggerTracker(PrecedingTime, horizontalAxisMinValue, horizontalAxisMaxValue);
                    UpdateLegendTriggerInfo();
                }
            }
        }

        /// <summary>
        /// Showing the trigger also recomputes its color, position and legend text through
        /// UpdateTriggerInfo. Hiding only clears the flag.
        /// </summary>
        protected virtual void SetTriggerVisibility(bool visible)
        {
            if (visible)
            {
                PlotModel.IsTriggerVisible = true;
                UpdateTriggerInfo();
            }
            else
            {
                PlotModel.IsTriggerVisible = false;
            }
        }

        /// <summary>
        /// Returns the Active flag of the first configured channel with this index, or false when
        /// none matches.
        /// </summary>
        private bool IsChannelActive(int channelIndex)
        {
            bool active = false;

            if (DataRecorderConfiguration != null)
            {
                foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                {
                    if (recorderChannelProxy.ChannelIndex == channelIndex)
                    {
                        active = recorderChannelProxy.Active;
                        break;
                    }
                }
            }

            return active;
        }

        #endregion

        #region channel

        /// <summary>
        /// Returns the first channel with this index, or null when there is no configuration or no
        /// match.
        /// </summary>
        protected DataRecorderChannelProxy GetChannel(uint channelIndex)
        {
            DataRecorderChannelProxy channel = null;

            if (DataRecorderConfiguration != null)
            {
                foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                {
                    if (recorderChannelProxy.ChannelIndex == channelIndex)
                    {
                        channel = recorderChannelProxy;
                        break;
                    }
                }
            }

            return channel;
        }

        /// <summary>
        /// Empty when no series exists at that position. Otherwise the series title, which
        /// InitPlotModelLineSerie sets from the parameter label.
        /// </summary>
        public string GetChannelLabel(uint channelIndex)
        {
            string label = string.Empty;

            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                label = lineSerie.Title;
            }

            return label;
        }

        /// <summary>
        /// Returns true whenever a series exists at that position, whether or not the gain was ever
        /// set. Without one, the outputs stay 0, empty and 0.
        /// </summary>
        public bool GetChannelScalingGain(uint channelIndex, out double selectedScalingGainValue, out string selectedScalingGainUnit, out int selectedScalingGainDecimalPlaces)
        {
            bool changed = false;
            selectedScalingGainValue = 0.0;
            selectedScalingGainUnit = string.Empty;
            selectedScalingGainDecimalPlaces = 0;
            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                lineSerie.GetYAxisScalingGain(out selectedScalingGainValue, out selectedScalingGainUnit);
                lineSerie.GetYAxisDecimalPlaces(out selectedScalingGainDecimalPlaces);
                changed = true;
            }

            return changed;
        }

        public bool GetChannelScalingOffset(uint channelIndex, out double selectedScalingOffsetValue, out string selectedScalingOffsetUnit, out int selectedScalingOffsetDecimalPlaces)
        {
            bool changed = false;
            selectedScalingOffsetValue = 0.0;
            selectedScalingOffsetUnit = string.Empty;
            selectedScalingOffsetDecimalPlaces = 0;
            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                lineSerie.GetYAxisScalingOffset(out selectedScalingOffsetValue, out selectedScalingOffsetUnit);
                lineSerie.GetYAxisDecimalPlaces(out selectedScalingOffsetDecimalPlaces);
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Returns true only when the mode actually changes. Switching autoscaling on recomputes
        /// the y scaling before the axes refresh.
        /// </summary>
        public bool SetSelectedCurveAutoscale(uint channelIndex, bool autoscaling)
        {
            bool changed = false;
            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                if (lineSerie.IsYAxisAutoscaling() != autoscaling)
                {
                    lineSerie.SetYAxisAutoscaling(autoscaling);
                    if (autoscaling)
                    {
                        lineSerie.CalculateYAxisAutoscaling();
                    }
                    RefreshAxis();
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Defaults to autoscaling true when no series exists. The return value reports only
        /// whether the series was found.
        /// </summary>
        public bool GetSelectedCurveAutoscale(uint channelIndex, out bool autoscaling)
        {
            bool changed = false;
            autoscaling = true;
            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                autoscaling = lineSerie.IsYAxisAutoscaling();
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// A NaN gain is always replaced. Otherwise any difference larger than double.Epsilon
        /// counts as a change. Setting 2.0 over 2.0 returns false without a redraw.
        /// </summary>
        public bool SetSelectedCurveGain(uint channelIndex, double newGainValue)
        {
            bool changed = false;
            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                string unit;
                double gainValue;
                lineSerie.GetYAxisScalingGain(out gainValue, out unit);
                // Comparing through IsNaN first is needed, because NaN compares unequal to
                // everything.
                if (double.IsNaN(gainValue)
                    || Math.Abs(newGainValue - gainValue) > double.Epsilon)
                {
                    lineSerie.SetYAxisScalingGain(newGainValue);
                    RefreshCurve();
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Uses the same change test as SetSelectedCurveGain, applied to the offset.
        /// </summary>
        public bool SetSelectedCurveOffset(uint channelIndex, double newOffsetValue)
        {
            bool changed = false;
            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                string unit;
                double offsetValue;
                lineSerie.GetYAxisScalingOffset(out offsetValue, out unit);
                if (double.IsNaN(offsetValue)
                    || Math.Abs(newOffsetValue - offsetValue) > double.Epsilon)
                {
                    lineSerie.SetYAxisScalingOffset(newOffsetValue);
                    RefreshCurve();
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Resets the series to 0..total time. Without valid sampling info, the range is kept.
        /// </summary>
        private void ResetXAxisMinMaxValue(FixDivLineSeries lineSerie)
        {
            double minValue = 0.0;
            double maxValue = 0.0;
            uint decimals = 0;
            string unit = string.Empty;
            if (GetXAxisInfos(ref minValue, ref maxValue, ref unit, ref decimals))
            {
                lineSerie.SetXAxisMinMaxValue(minValue, maxValue);
            }
        }

        /// <summary>
        /// Applies the label, unit, format, size and range when the channel yields valid y info.
        /// Otherwise the series keeps its current values.
        /// </summary>
        private void ResetYAxisMinMaxValue(DataRecorderChannelProxy recorderChannelProxy, FixDivLineSeries lineSerie)
        {
            string label = string.Empty;
            double min = 0.0;
            double max = 0.0;
            NumberStyles style = NumberStyles.Float;
            uint dataSize = 0;
            string unit = string.Empty;
            uint decimals = 3;
            if (GetYAxisInfos(
                    recorderChannelProxy,
                    ref label,
                    ref unit,
                    ref decimals,
                    ref style,
                    ref dataSize,
                    ref min,
                    ref max))
            {
                lineSerie.Title = label;
                lineSerie.SetYAxisUnit(unit);
                lineSerie.SetYAxisDecimalPlaces((int)decimals);
                lineSerie.SetYAxisNumberStyle(style);
                lineSerie.SetYAxisDataSize(dataSize);
                lineSerie.SetYAxisVariableRange(min, max);
            }
        }

        /// <summary>
        /// Zoomed axes are preserved. A channel without an active variable has its series hidden
        /// instead.
        /// </summary>
        private void UpdateChannelMinMaxAxisValues(DataRecorderChannelProxy recorderChannelProxy, FixDivLineSeries lineSerie)
        {
            if (recorderChannelProxy.ActiveVariable != null)
            {
                if (!lineSerie.IsXAxisZoomed)
                {
                    ResetXAxisMinMaxValue(lineSerie);
                }
                if (!lineSerie.IsYAxisZoomed)
                {
                    ResetYAxisMinMaxValue(recorderChannelProxy, lineSerie);
                }
            }
            else
            {
                lineSerie.IsVisible = false;
            }
        }

        /// <summary>
        /// Empties the series, resets its y scaling and hides it. The series object stays in the
        /// plot, so channel positions do not shift.
        /// </summary>
        public void RemoveChannelSeries(uint channelIndex)
        {
            FixDivLineSeries lineSerie = GetLineSerie(channelIndex);
            if (lineSerie != null)
            {
                lineSerie.ClearPoints();
                lineSerie.ResetYAxisScaling();
                OnShowChannel(false, channelIndex);
            }
        }

        /// <summary>
        /// Returns true whenever the series exists, even when its visibility already matched. The
        /// legend, tracker and plot are refreshed in either case.
        /// </summary>
        public bool OnShowChannel(bool show, uint channelIndex)
        {
            bool changed = false;

            FixDivLineSeries lineSerie = GetPlotLineSerie(channelIndex);
            if (lineSerie != null)
            {
                if (lineSerie.IsVisible != show)
                {
                    lineSerie.IsVisible = show;
                }
                // The legend is shown only while at least one series is visible.
                EnableLegend(PlotModel.Series.Any(serie => serie.IsVisible));
                PlotModel.Update(false);
                PlotModel.UpdateTracker(true);
                PlotModel.RefreshPlot(false);
                UpdateLegend();
                changed = true;
            }

            return changed;
        }


        #endregion

        #region zoom/pan

        /// <summary>
        /// Resets every fixed-division axis and redraws, which also reapplies the total-time x
        /// range to unzoomed series.
        /// </summary>
        private void ResetZoom()
        {
            foreach (Axis axis in PlotModel.Axes)
            {
                FixDivLinearAxis fixDivAxis = axis as FixDivLinearAxis;
                if (fixDivAxis != null)
                {
                    fixDivAxis.Reset();
                }
            }
            RefreshPlot();
        }

        #endregion

        #region legend

        /// <summary>
        /// Keeps the plot view model's legend flag and the plot model's fixed-division legend flag
        /// in step. Calling it also creates the plot view model if it does not exist yet.
        /// </summary>
        private void EnableLegend(bool enable)
        {
            if (PlotViewModel != null)
            {
                PlotViewModel.IsLegendVisible = enable;
            }
            if(PlotModel != null)
            {
                PlotModel.IsFixDivLegendVisible = enable;
            }
            if (enable)
            {
                UpdateTotalTime(); // to update the series of fixdiv legend
            }
        }

        private void UpdateLegend()
        {
            PlotViewModel.UpdateLegend();
        }


        /// <summary>
        /// Copies the configuration trigger's active name and mode into the plot's trigger legend.
        /// Without a plot model, trigger info or trigger, nothing happens.
        /// </summary>
        public void UpdateLegendTriggerInfo()
        {
            FixDivTriggerInfo triggerLegend = PlotModel?.TriggerInfo;

            if (triggerLegend != null && DataRecorderConfiguration != null)
            {
                DataRecorderTriggerProxy trigger = DataRecorderConfiguration.Trigger;
                if (trigger != null)
                {
                    triggerLegend.Name = trigger.ActiveTrigger;
                    triggerLegend.Mode = trigger.ActiveTriggerMode;
                }
            }
        }

        #endregion

        #region footer

        private void UpdateFooterButtonStates()
        {
            if (FooterViewModel != null)
            {
                FooterViewModel.UpdateButtonStates();
            }
        }

        #endregion

        #region navigation

        /// <summary>
        /// While the panel is maximized, navigation is disabled regardless of the request. Without
        /// a container or a manager, nothing happens.
        /// </summary>
        private void EnablePanelNavigation(bool enable = true)
        {
            PanelContainerViewModel container = Parent as PanelContainerViewModel;
            if (container != null
                && _dataRecorderManager != null)
            {
                container.EnableNavigation(enable && !IsMaximized);
            }
        }

        #endregion

        #region data recorder

        /// <summary>
        /// Stops the recorder only if it is currently running, so releasing an idle panel sends no
        /// stop.
        /// </summary>
        private void ReleaseDataRecorder()
        {
            if (_dataRecorderManager != null)
            {
                DataRecorderManagerProxy.DataRecorderControlState state;
                _dataRecorderManager.GetControlState(out state);
                if (state == DataRecorderManagerProxy.DataRecorderControlState.Running)
                {
                    _dataRecorderManager.Stop();
                }
            }
        }

        /// <summary>
        /// Unregistering first keeps repeated Show calls from subscribing each handler twice.
        /// </summary>
        private void RegisterDataRecorderEvents()
        {
            UnregisterDataRecorderEvents();
            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.NewSamples += OnDataRecorderManagerNewSamples;
                _dataRecorderManager.ControlStateChange += OnDataRecorderControlStateChange;
                _dataRecorderManager.ManagerStateChange += OnDataRecorderManagerStateChange;
                _dataRecorderManager.ConfigurationChanged += OnDataRecorderManagerConfigurationChanged;
                _dataRecorderManager.SampleAndHoldChange += OnSampleAndHoldChange;
                _dataRecorderManager.ConfigurationImported += OnDataRecorderManagerConfigurationImported;
            }
        }

        /// <summary>
        /// On a successful import, the imported configuration's id is stored before
        /// SetActiveConfiguration, which looks the configuration up by that id. Failed imports are
        /// ignored.
        /// </summary>
        private void OnDataRecorderManagerConfigurationImported(object sender, GenericEventArgs<DataRecorderImportErrorEventArgs> e)
        {
            if (e != null)
            {
                DataRecorderImportErrorEventArgs error = e.Parameter;
                if (error != null
                    && error.ErrorCode == DataRecorderManagerProxy.DataRecorderImportError.Succeeded)
                {
                    _activeConfigurationUniqueId = error.ConfigurationId;
                    SetActiveConfiguration(error.FileName);
                }
            }
        }

        private void UnregisterDataRecorderEvents()
        {
            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.NewSamples -= OnDataRecorderManagerNewSamples;
                _dataRecorderManager.ControlStateChange -= OnDataRecorderControlStateChange;
                _dataRecorderManager.ManagerStateChange -= OnDataRecorderManagerStateChange;
                _dataRecorderManager.ConfigurationChanged -= OnDataRecorderManagerConfigurationChanged;
                _dataRecorderManager.SampleAndHoldChange -= OnSampleAndHoldChange;
                _dataRecorderManager.ConfigurationImported -= OnDataRecorderManagerConfigurationImported;
            }
        }


        #endregion

        #region csv

        /// <summary>
        /// The configuration is saved before the export, so the file reflects current settings.
        /// Scale rows are added only when the manager's export succeeds. Without a manager, the
        /// error stays Undefined.
        /// </summary>
        public void ExportToCsv(string fileName, out DataRecorderManagerProxy.DataRecorderExportError error)
        {
            error = DataRecorderManagerProxy.DataRecorderExportError.Undefined;
            if (_dataRecorderManager != null)
            {
                _dataRecorderManager.SaveRecorderConfiguration(_dataRecorderConfiguration);
                if (_dataRecorderManager.ExportRecorderDataToCsvFile(fileName, _dataRecorderConfiguration, out error))
                {
                    ExportScaleDataToCsv(fileName);
                }
            }
        }

        /// <summary>
        /// The export error is not reported to the user. A cancelled dialog exports nothing.
        /// </summary>
        public void ExportRecordedDataToCsv()
        {
            SaveFileDialog exportFileDialog = new SaveFileDialog { Filter = ".csv files|*.csv" };

            exportFileDialog.Filter = @".csv files|*.csv";
            exportFileDialog.DefaultExt = @".csv";

            bool? result = exportFileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                DataRecorderManagerProxy.DataRecorderExportError error;
                ExportToCsv(exportFileDialog.FileName, out error);
            }
        }

        /// <summary>
        /// Scale rows are computed from the current series and inserted into the file the manager
        /// just wrote.
        /// </summary>
        private void ExportScaleDataToCsv(string fileName)
        {
            List<string> list = GetCsvScaleData();
            InjectScaleDataIntoCsvFile(fileName, list);
        }

        /// <summary>
        /// Channels whose series has no min/max scaling produce no row. The gain and offset fall
        /// back to 0 when no series exists at the channel's position.
        /// </summary>
        private List<string> GetCsvScaleData()
        {
            List<string> list = new List<string>();

            if (DataRecorderConfiguration != null)
            {
                // Each row carries the channel index of an active channel with a scaling object.
                foreach (DataRecorderChannelProxy recorderChannelProxy in DataRecorderConfiguration.Channels)
                {
                    if (recorderChannelProxy.Active)
                    {
                        uint channelIndex = recorderChannelProxy.ChannelIndex;
                        bool autoScaling;
                        GetSelectedCurveAutoscale(channelIndex, out autoScaling);
                        double yAxisScalingGain;
                        double yAxisScalingOffset;
                        FixDivAxisMinMaxScaling yAxisMinMaxScaling;
                        string unit;
                        int decimalPlaces;
                        GetChannelScalingGain(channelIndex, out yAxisScalingGain, out unit, out decimalPlaces);
                        GetChannelScalingOffset(channelIndex, out yAxisScalingOffset, out unit, out decimalPlaces);
                        yAxisMinMaxScaling = GetYAxisMinMaxScaling(channelIndex);
                        if (yAxisMinMaxScaling != null)
                        {
                            double yAxisMinValue = yAxisMinMaxScaling.MinValue;
                            double yAxisMaxValue = yAxisMinMaxScaling.MaxValue;
                            string scalingSetting;
                            if (!double.IsNaN(yAxisScalingGain)
                                && !double.IsNaN(yAxisScalingOffset)
                                && !double.IsNaN(yAxisMinValue)
                                && !double.IsNaN(yAxisMaxValue))
                            {
                                // Row layout is Scale:;channel;autoscale;gain;offset;min;max, with
                                // numbers in N3 of the invariant culture, which ParseCsvScaleItem
                                // reads back whatever the culture. N3 adds group separators, so
                                // 1234.5 becomes "1,234.500". Example of a full row:
                                // "Scale:;0;True;1.000;0.000;-5.000;5.000".
                                scalingSetting = string.Format(CultureInfo.InvariantCulture, "Scale:;{0};{1};{2:N3};{3:N3};{4:N3};{5:N3}", channelIndex, autoScaling,
                                                            yAxisScalingGain, yAxisScalingOffset, yAxisMinValue, yAxisMaxValue);
                            }
                            else
                            {
                                // When any value is NaN, the four numbers are written as 0.00, so
                                // the row keeps the seven fields ParseCsvScaleItem needs.
                                scalingSetting = string.Format("Scale:;{0};{1};0.00;0.00;0.00;0.00", channelIndex, autoScaling);
                            }
                            list.Add(scalingSetting);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Reads the whole file and applies each line starting with "Scale:". A missing file is
        /// skipped. FileShare.ReadWrite lets the file be open elsewhere while it is read.
        /// </summary>
        private void ParseCsvScaleData(string fileName)
        {
            if (File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        // The split is on '\n' only, so Windows line endings leave a trailing
                        // '\r', which TrimCsvData removes.
                        string[] strings = sr.ReadToEnd().Split(new[] { '\n' });
                        foreach (string line in strings)
                        {
                            if (line.StartsWith("Scale:"))
                            {
                                ParseCsvScaleItem(line);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one exported scale row to a channel. Fields are [0]="Scale:", [1]=index,
        /// [2]=autoscale, [3]=gain, [4]=offset, [5]=min and [6]=max. Rows with fewer than 7 fields
        /// are ignored. The numbers are parsed with the invariant culture that GetCsvScaleData
        /// writes; Convert.To* throws on text it cannot read.
        /// </summary>
        private void ParseCsvScaleItem(string csvLine)
        {
            // After trimming, "Scale:;0;True;1.000;0.000;-5.000;5.000" splits into seven fields.
            string[] parameters = TrimCsvData(csvLine).Split(new[] { ';' });
            if (parameters.Length >= 7)
            {
                // Field 1 is the channel index written by GetCsvScaleData.
                uint channelIndex = Convert.ToUInt32(parameters[1]);
                bool autoScaling = Convert.ToBoolean(parameters[2]);
                double yAxisScalingGain = Convert.ToDouble(parameters[3], CultureInfo.InvariantCulture);
                double yAxisScalingOffset = Convert.ToDouble(parameters[4], CultureInfo.InvariantCulture);
                double yAxisMinValue = Convert.ToDouble(parameters[5], CultureInfo.InvariantCulture);
                double yAxisMaxValue = Convert.ToDouble(parameters[6], CultureInfo.InvariantCulture);
                // Autoscaling is set first, then gain and offset, and finally the min/max range.
                // That range is applied to the series at that position in the plot.
                SetSelectedCurveAutoscale(channelIndex, autoScaling);
                SetSelectedCurveGain(channelIndex, yAxisScalingGain);
                SetSelectedCurveOffset(channelIndex, yAxisScalingOffset);
                SetYAxisMinMaxScaling(channelIndex, yAxisMinValue, yAxisMaxValue);
            }
        }

        /// <summary>
        /// Normalizes one line. A line without any semicolon has its commas turned into semicolons.
        /// Then trailing newline, carriage return, semicolon and comma characters are stripped, in
        /// that order.
        /// </summary>
        private string TrimCsvData(string csvLine)
        {
            string trimmed = csvLine;

            if (!string.IsNullOrEmpty(trimmed))
            {
                // "Scale:,0,True,1.000,0.000,-5.000,5.000" becomes
                // "Scale:;0;True;1.000;0.000;-5.000;5.000". A line that already has semicolons
                // keeps its commas, such as the group separator in "1,234.500".
                if (!IsSemikolonSeperator(csvLine))
                {
                    trimmed = ChangeCommaToSemikolon(csvLine);
                }

                // Each TrimEnd removes only its own character. A line ending in ";\r" loses the
                // carriage return and then the semicolon.
                trimmed = trimmed.TrimEnd(new char[] { '\n' });
                trimmed = trimmed.TrimEnd(new char[] { '\r' });
                trimmed = trimmed.TrimEnd(new char[] { ';' });
                trimmed = trimmed.TrimEnd(new char[] { ',' });
            }

            return trimmed;
        }

        private bool IsSemikolonSeperator(string csvLine)
        {
            bool isSemikola = false;

            if (!string.IsNullOrEmpty(csvLine))
            {
                isSemikola = (csvLine.Contains(';'));
            }

            return isSemikola;
        }

        private string ChangeCommaToSemikolon(string csvLine)
        {
            return csvLine.Replace(',', ';');
        }

        /// <summary>
        /// Rewrites the file with the scale rows inserted right after every line starting with
        /// "Sampling period:". Without such a line, the file is written back unchanged.
        /// </summary>
        private void InjectScaleDataIntoCsvFile(string fileName, List<string> lines)
        {
            if (File.Exists(fileName))
            {
                List<string> lineList = new List<string>();
                foreach (string text in File.ReadAllLines(fileName))
                {
                    if (text.StartsWith("Sampling period:"))
                    {
                        lineList.Add(text);
                        lineList.AddRange( lines );
                    }
                    else
                    {
                        lineList.Add( text );
                    }
                }

                File.WriteAllLines( fileName, lineList );
            }
        }

        /// <summary>
        /// Only starts the import in the manager. The configuration and scaling are applied later
        /// by OnDataRecorderManagerConfigurationImported, which is subscribed only while the panel
        /// is shown.
        /// </summary>
        public void ImportRecordedDataFromCsv()
        {
            OpenFileDialog importFileDialog = new OpenFileDialog();

            importFileDialog.Filter = @".csv files|*.csv";
            importFileDialog.DefaultExt = @".csv";

            bool? result = importFileDialog.ShowDialog();
            if ( result.HasValue
                && result.Value )
            {
                if( _dataRecorderManager != null )
                {
                    DataRecorderManagerProxy.DataRecorderImportError error;
                    _dataRecorderManager.ImportRecorderDataFromCsvFile( importFileDialog.FileName, out error );
                }
            }
        }

        #endregion

        #region get samples

        /// <summary>
        /// Fetches every stored sample and redraws. Nothing happens when the manager has none.
        /// </summary>
        private void GetDataRecorderSamples()
        {
            List<DataRecorderChannelSamples> samples = null;
            if (_dataRecorderManager != null
                && _dataRecorderManager.GetSamples(out samples))
            {
                UpdatePlotSeries(samples);
                RefreshPlot();
            }
        }

        #endregion

        #region import

        /// <summary>
        /// Loads the configuration with the stored active id and makes it current. The file's scale
        /// rows are applied to the existing series, and the panel is then rebuilt with the stored
        /// samples reloaded.
        /// </summary>
        private void SetActiveConfiguration(string fileName)
        {
            if (_dataRecorderManager != null)
            {
                DataRecorderConfigurationProxy configuration = null;
                // When the id is unknown to the manager, the panel keeps its current configuration
                // and ignores the file.
                if (_dataRecorderManager.GetRecorderConfiguration(_activeConfigurationUniqueId, ref configuration))
                {
                    DataRecorderConfiguration = configuration;
                    ParseCsvScaleData(fileName);
                    ReinitializePanelView(true/*refreshSamples*/);
                }
            }
        }
        #endregion
    }
}
