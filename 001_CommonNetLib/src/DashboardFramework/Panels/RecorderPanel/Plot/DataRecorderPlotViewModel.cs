using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Plot.Legend;

namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Plot
{
    /// <summary>
    /// Wraps a required FixDiv plot model and owns a lazily created legend view model that follows
    /// this element's Show and Hide.
    /// </summary>
    public class DataRecorderPlotViewModel : DashboardFramework.BaseClasses.UiElement.UiElementViewModel
    {
        #region Fields

        /// <summary>
        /// The plot model for the FixDiv plot.
        /// </summary>
        private readonly FixDivPlotModel _plotModel;

        /// <summary>
        /// The legend view model. It displays plot legend with trigger, timebase, serie title etc. information.
        /// </summary>
        private DataRecorderPlotLegendViewModel _legendViewModel;

        /// <summary>
        /// True if legend is displayed.
        /// </summary>
        private bool _isLegendVisible;

        /// <summary>
        /// The functionality level of the recorder panel.
        /// It has impact to style rendering.
        /// </summary>
        private RecorderPanelFunctionalityLevel _functionalityLevel = RecorderPanelFunctionalityLevel.Maximal;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor of the DataRecorderPlotViewModel object.
        /// </summary>
        /// <exception cref="System.Exception">
        /// If <paramref name="plotModel"/> is null.
        /// </exception>
        /// <param name="plotModel">The plot model for the FixDiv plot.</param>
        public DataRecorderPlotViewModel(FixDivPlotModel plotModel, int priority)
            : base("DataRecorderPlotViewModel", priority)
        {
            if (plotModel == null)
            {
                throw new System.Exception("PlotModel not initialized!");
            }

            _plotModel = plotModel;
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
        /// Creates the legend view model. It displays plot legend with trigger, timebase, serie title etc. information.
        /// </summary>
        private DataRecorderPlotLegendViewModel CreateDataRecorderPlotLegendViewModel()
        {
            // The legend gets a priority one higher than the plot.
            var vm = new DataRecorderPlotLegendViewModel(_plotModel, Priority + 1);
            vm.InitParent(this, false);
            return vm;
        }

        /// <summary>
        /// The legend view model. It displays plot legend with trigger, timebase, serie title etc. information.
        /// </summary>
        public DataRecorderPlotLegendViewModel LegendViewModel
        {
            get
            {
                // Created on first access, so LegendViewModel is never null and the null checks on
                // it never take effect.
                return _legendViewModel ?? (_legendViewModel = CreateDataRecorderPlotLegendViewModel());
            }
        }

        /// <summary>
        /// If is <c>true</c> plot legend is displayed above plot area. Otherwise not. 
        /// Default value is <c>false</c>.
        /// </summary>
        public bool IsLegendVisible
        {
            get
            {
                return _isLegendVisible;
            }
            set
            {
                _isLegendVisible = value;

                OnPropertyChanged("IsLegendVisible");
            }
        }
        
        /// <summary>
        /// The functionality level of the recorder panel. Default value is <see cref="RecorderPanelFunctionalityLevel.Maximal"/>.
        /// </summary>
        public RecorderPanelFunctionalityLevel FunctionalityLevel
        {
            get
            {
                return _functionalityLevel; 
            }
            set
            {
                _functionalityLevel = value;

                OnPropertyChanged("FunctionalityLevel");
            }
        }

        /// <summary>
        /// Setter for <see cref="FunctionalityLevel"/>. 
        /// </summary>
        public void SetRecorderPanelFunctionalityLevel(RecorderPanelFunctionalityLevel level)
        {
            //set the level and update the legend
            FunctionalityLevel = level;
            UpdateLegend();
        }

        public void SkipInternalPrefixInLegend(bool skip)
        {
            LegendViewModel?.SkipInternalPrefixInTitle(skip);
            LegendViewModel?.Update();
        }

        /// <summary>
        /// Minimal hides scale and offset in the legend. Data and Maximal show them. The plot is
        /// always refreshed, even when the legend is unchanged.
        /// </summary>
        public void UpdateLegend()
        {
            if (LegendViewModel != null)
            {
                switch (FunctionalityLevel)
                {
                    case RecorderPanelFunctionalityLevel.Minimal:
                        {
                            //set scale and offset invisible to optimize space, only show color and title of each serie
                            if (LegendViewModel != null) 
                                LegendViewModel.RecorderPanelMinimized = true;
                            break;
                        }
                    case RecorderPanelFunctionalityLevel.Normal:
                    case RecorderPanelFunctionalityLevel.Maximal:
                        {
                            //show everything in legend, color + title + scale + offset
                            if (LegendViewModel != null) 
                                LegendViewModel.RecorderPanelMinimized = false;
                            break;
                        }
                }
                LegendViewModel.Update();
            }
            
            //FunctionalityLevel changed, thus visibiltity of vertical axes and labels may have changed.
            //Refresh Plot, so the change is visible.
            PlotModel?.RefreshPlot(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Show and Hide first pass through to the legend; accessing LegendViewModel here creates
        /// it if needed.
        /// </summary>
        public override bool Show()
        {
            //Mvvm pattern implementation for legend view.
            LegendViewModel.Show();

            return base.Show();
        }

        public override bool Hide()
        {
            //Mvvm pattern implementation for legend view.
            LegendViewModel.Hide();

            return base.Hide();
        }

        #endregion
    }
}
