using System;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.ContextMenus;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Plot;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses
{
    /// <summary>
    /// View model that controls for a RecorderPanel in CommonNetLib.DashboardFramework.Wizards.RegulationWizard
    /// </summary>
    public class RegulationRecorderPanelViewModel : RecorderPanelViewModel
    {
        /// <summary>
        /// Supplies the verification recorder configuration id and the recorder manager that loads
        /// it; when null the configuration stays empty.
        /// </summary>
        private readonly RegulationTuningManagerProxy _tuningManager;
        /// <summary>
        /// Captured in Initialize so Reinitialize can marshal back to the thread that initialized
        /// the panel; null until then.
        /// </summary>
        private Dispatcher _dispatcher;
        private bool _isEnabled = true;

        /// <summary>
        /// Constructor for RegulationRecorderPanelViewModel
        /// </summary>
        /// <param name="tuningManager"></param>
        /// <param name="dataRecorderManager"></param>
        public RegulationRecorderPanelViewModel(RegulationTuningManagerProxy tuningManager,
            DataRecorderManagerProxy dataRecorderManager) : base(dataRecorderManager)
        {
            _tuningManager = tuningManager;

            // Hooked in the constructor so the first attached context menu already gets the
            // restricted defaults.
            RegisterContextMenuEvent();
        }

        /// <summary>
        /// The tuning system type used to query the recorder configuration.
        /// </summary>
        public TuningSystemTypes SystemType { get; set; }

        /// <summary>
        /// The tuning controller type used to query the recorder configuration.
        /// </summary>
        public TuningControllerTypes ControllerType { get; set; }

        /// <summary>
        /// Recorder is enabled in general if a TestSignalViewModel is available.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }

            protected set { _isEnabled = value; }
        }

        /// <summary>
        /// Changes the default of the context menu attached on this main panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContextMenuAttached(object sender, GenericEventArgs<DataRecorderContextMenu> e)
        {
            var contextMenu = e.Parameter;
            if (contextMenu != null)
            {
                // Start, stop, force trigger and import are switched off because the recording is
                // not meant to be driven from this panel.
                contextMenu.IsStartActive = false;
                contextMenu.IsStopActive = false;
                contextMenu.IsForceTriggerActive = false;
                contextMenu.IsImportActive = false;
            }
        }

        /// <summary>
        /// Is called after creation and registration.
        /// </summary>
        /// <param name="source">source = INavigationElement</param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Taken from the calling thread, so Initialize has to run on the UI thread for later
            // marshaling to reach it.
            _dispatcher = Dispatcher.CurrentDispatcher;

            if (mode == UiElementInitializeMode.Minimized)
            {
                // Only the minimized initialization loads the configuration, and it must be set
                // before base.Initialize builds the panel from it.
                DataRecorderConfiguration = GetRecorderConfiguration();
            }

            return base.Initialize(source, mode);
        }

        private void RegisterContextMenuEvent()
        {
            ContextMenuAttached += OnContextMenuAttached;
        }

        public void Reinitialize()
        {
            // Before Initialize there is no dispatcher, and the call does nothing.
            if (_dispatcher != null)
            {
                // Runs directly on the owning thread; otherwise Invoke blocks the caller until the
                // UI thread has rebuilt the view.
                if (_dispatcher.CheckAccess())
                {
                    ReinitializePanelView(false);
                }
                else
                {
                    _dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { ReinitializePanelView(false); } ));
                }
            }
        }

        public override bool Show()
        {
            // The view is rebuilt before the legend settings are applied, so they act on the
            // current plot model.
            ReinitializePanelView(false);

            InitializeLegend();

            return base.Show();
        }

        private void InitializeLegend()
        {
            if (PlotViewModel != null)
            {
                // Legend entries show variable names without their internal prefix.
                PlotViewModel.SkipInternalPrefixInLegend(true);
                PlotViewModel.SetRecorderPanelFunctionalityLevel(RecorderPanelFunctionalityLevel.Normal);
            }
        }

        /// <summary>
        /// Returns true if there is a need to fix the min max scaling of the graph.
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="scalingUnit"></param>
        /// <returns></returns>
        protected virtual bool GetFixMinMaxScaling(ref double minValue, ref double maxValue, ref string scalingUnit)
        {
            // Default returns no scaling
            return false;
        }

        /// <summary>
        /// Query the unit of the (active) variable of the requested curve.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns>The unit of the (active) variable within the requested curve/channel</returns>
        protected String GetActiveVariableUnit(UInt32 channelIndex)
        {
            var channelConfiguration = GetChannel(channelIndex);
            var unit = string.Empty;
            var minValue = 0.0;
            // The range values are only filled by GetActiveUnit and are discarded here; only the
            // unit is returned.
            var maxValue = 0.0;
            if ((DataRecorderManager != null) && (channelConfiguration != null))
            {
                var variable = channelConfiguration.ActiveVariable;
                if (variable != null)
                {
                    var parameter = variable.Parameter;
                    if (parameter != null)
                    {
                        parameter.GetActiveUnit(ref minValue, ref maxValue, ref unit);
                    }
                }
            }
            // Empty when the manager, channel, active variable or parameter is missing, so such
            // channels only match an empty unit.
            return unit;
        }

        /// <summary>
        /// Gets the configuration with channels of the corresponding default configuration.
        /// Should be called after TestSignalViewModel is set.
        /// </summary>
        /// <returns></returns>
        protected DataRecorderConfigurationProxy GetRecorderConfiguration()
        {
            // A fresh empty configuration is returned when the manager is missing or the id lookup
            // fails, so callers can iterate its channels without a null check.
            var configuration = new DataRecorderConfigurationProxy();

            if (_tuningManager != null)
            {
                var recorderConfigurationId = string.Empty;
                if (_tuningManager.GetControllerVerificationRecorderConfigurationId(TuningSystemTypeConverter.ToInt(SystemType),
                    TuningControllerTypeConverter.ToInt(ControllerType), ref recorderConfigurationId))
                {
                    var dataRecorderManager = _tuningManager.DataRecorderManager;
                    if (dataRecorderManager != null)
                    {
                        dataRecorderManager.GetRecorderConfiguration(recorderConfigurationId, ref configuration);
                    }
                }
            }
            return configuration;
        }

        /// <summary>
        /// Initializes the plot model, it will use the configuration that is set in the RecorderPanelViewModel.
        /// </summary>
        protected override void InitPlotModelSeries()
        {
            base.InitPlotModelSeries(); 
            
            // Scaling is applied after the base class has created the series, because it addresses
            // curves by channel index.
            SetInitialScaling();
        }

        protected virtual void SetInitialScaling()
        {
            var configuration = GetRecorderConfiguration();
            var unit = String.Empty;
            var minValue = 0.0;
            var maxValue = 0.0;
            // With no fixed range from the override, every curve keeps its default scaling.
            if (GetFixMinMaxScaling(ref minValue, ref maxValue, ref unit))
            {
                foreach (var curve in configuration.Channels)
                {
                    // Only curves whose active unit equals the fixed scaling unit are pinned; the
                    // others keep autoscale.
                    if (GetActiveVariableUnit(curve.ChannelIndex) == unit)
                    {
                        // Autoscale is switched off first so the fixed range is not overwritten by
                        // the next autoscale pass.
                        SetSelectedCurveAutoscale(curve.ChannelIndex, false);
                        SetYAxisMinMaxScaling(curve.ChannelIndex, minValue, maxValue);
                    }
                }
            }
        }

        protected override void SetTriggerVisibility(bool visible)
        {
            // The trigger stays hidden whatever visibility is requested.
            PlotModel.IsTriggerVisible = false;
        }
    }
}
