/*
 * Supplies the data the recorder plot legend shows: the series items, plus timebase and trigger
 * info read straight from the FixDiv plot model. The item collection is replaced whenever the plot
 * model reports a change to its SerieLegendItems, and the constructor hooks that event at once. A
 * RecorderPanelMinimized flag, true by default, is set by callers and by the recorder panel's
 * Minimized and Maximized events. Those events also set scale and offset visibility on every
 * current item. Update re-raises change notifications so that bound views read the current values
 * again.
 */
using System;
using System.ComponentModel;

using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Plot.Legend
{
    public class DataRecorderPlotLegendViewModel : DashboardFramework.BaseClasses.UiElement.UiElementViewModel
    {
        #region Fields

        /// <summary>
        /// The plot model for the FixDiv plot.
        /// </summary>
        private readonly FixDivPlotModel _plotModel;

        /// <summary>
        /// Holds all <see cref="FixDivSerieInfo"/> objects of different series in a list like object
        /// displayed in <see cref="DataRecorderPlotLegendView"/>.
        /// </summary>
        private FixDivLegendItems _serieLegendItems;

        /// <summary>
        /// Starts as true, so the legend begins in its slimmer form until a caller or a Maximized
        /// event sets it to false.
        /// </summary>
        private bool _recorderPanelMinimized = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor of the DataRecorderPlotLegendViewModel object.
        /// </summary>
        public DataRecorderPlotLegendViewModel(FixDivPlotModel plotModel, int priority) : base("DataRecorderPlotLegendViewModel", priority)
        {
            _plotModel = plotModel;

            InitEventsObserver();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The plot model for the FixDiv plot.
        /// </summary>
        public FixDivPlotModel PlotModel
        {
            get
            {
                return _plotModel;
            }
        }

        /// <summary>
        /// Holds all <see cref="FixDivSerieInfo"/> objects of different series in a list like object
        /// displayed in <see cref="DataRecorderPlotLegendView"/>.
        /// </summary>
        public FixDivLegendItems SerieLegendItems
        {
            get
            {
                // Created empty on first read, so the getter never returns null, even before the
                // plot model supplies items or after null is assigned.
                return _serieLegendItems ?? (_serieLegendItems = new FixDivLegendItems());
            }
            set
            {
                _serieLegendItems = value;

                OnPropertyChanged("SerieLegendItems");
            }
        }
        
        /// <summary>
        /// Holds <see cref="FixDivTimebaseInfo"/> objects for rendering timebase information in legend.
        /// </summary>
        public FixDivTimebaseInfo TimebaseInfo
        {
            get
            {
                // Read from the plot model on every access, so no copy is kept here; Update
                // re-raises the notification for this property.
                return _plotModel.TimebaseInfo;
            }
        }

        /// <summary>
        /// Holds <see cref="FixDivTriggerInfo"/> objects for rendering trigger information in legend.
        /// </summary>
        public FixDivTriggerInfo TriggerInfo
        {
            get
            {
                return _plotModel.TriggerInfo;
            }
        }

        /// <summary>
        /// If is <c>true</c> legend description is displayed slimmer.
        /// </summary>
        public bool RecorderPanelMinimized
        {
            get
            {
                return _recorderPanelMinimized;
            }
            set
            {
                _recorderPanelMinimized = value;

                OnPropertyChanged("RecorderPanelMinimized");
            }
        }

        #endregion

        #region Methods

        private void OnRecorderPanelMinimized(object sender, EventArgs eventArgs)
        {
            RecorderPanelMinimized = true;
            SetSerieScaleOffsetVisibility(true);
        }

        private void OnRecorderPanelMaximized(object sender, EventArgs eventArgs)
        {
            RecorderPanelMinimized = false;
            SetSerieScaleOffsetVisibility(false);
        }
        
        /// <summary>
        /// The same flag goes to both scale and offset of each item in the current collection. A
        /// collection assigned later keeps whatever settings its own items carry.
        /// </summary>
        private void SetSerieScaleOffsetVisibility(bool visible)
        {
            if (SerieLegendItems != null)
            {
                foreach (var channel in SerieLegendItems)
                {
                    channel.IsOffsetVisible = visible;
                    channel.IsScaleVisible = visible;
                }
            }
        }

        /// <summary>
        /// Marks only the items present now; DataRecorderPlotViewModel calls Update afterwards so
        /// the legend redraws.
        /// </summary>
        public void SkipInternalPrefixInTitle(bool skip)
        {
            if (SerieLegendItems != null)
            {
                foreach (var channel in SerieLegendItems)
                {
                    channel.SkipInternalPrefix = skip;
                }
            }
        }

        private void InitEventsObserver()
        {
            // The panel events are hooked only if the Parent chain already reaches a
            // RecorderPanelViewModel when this runs from the constructor.
            RecorderPanelViewModel recorderPanelViewModel = GetRecorderPanelViewModel();

            if (recorderPanelViewModel != null)
            {
                recorderPanelViewModel.Minimized += OnRecorderPanelMinimized;
                recorderPanelViewModel.Maximized += OnRecorderPanelMaximized;
            }

            //Event for changes of serie legend items
            _plotModel.PropertyChanged += OnPlotModelPropertyChanged;
        }

        /// <summary>
        /// Reacts only to the property name "SerieLegendItems" and takes over the model's
        /// collection through the setter, which notifies the view.
        /// </summary>
        private void OnPlotModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SerieLegendItems":
                    {
                        if (_plotModel != null) SerieLegendItems = _plotModel.SerieLegendItems;
                        break;
                    }
            }
        }

        /// <summary>
        /// The values are left unchanged; raising the three notifications makes bound views fetch
        /// them again.
        /// </summary>
        public void Update()
        {
            OnPropertyChanged("TimebaseInfo");
            OnPropertyChanged("SerieLegendItems");
            OnPropertyChanged("RecorderPanelMinimized");
        }

        /// <summary>
        /// Walks up through Parent and returns the nearest RecorderPanelViewModel ancestor, or null
        /// when there is none.
        /// </summary>
        private RecorderPanelViewModel GetRecorderPanelViewModel()
        {
            RecorderPanelViewModel viewModel = null;

            for (UiElementViewModel vm = Parent; vm != null; vm = vm.Parent)
            {
                if (vm is RecorderPanelViewModel)
                {
                    viewModel = vm as RecorderPanelViewModel;
                    break;
                }
            }

            return viewModel;
        }
        #endregion
    }
}
