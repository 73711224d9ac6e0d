using System;
using System.Collections.Generic;
//----------------------------------------------------------------------------
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.MvvmFramework.ViewModels;
//----------------------------------------------------------------------------
namespace CommonNetLib.Controls.ChartCtrl.SequenceRecorderDataAcquisition
{
    /// <summary>
    /// The SequenceRecorderDataAcquisition.
    /// </summary>
    public class SequenceRecorderDataAcquisition : ViewModelBase
    {
        //------------------------------------------------------------------------
        /// <summary>
        /// The plotmodel types.
        /// </summary>
        public enum PlotModelTypes
        {
            /// <summary>
            /// The actual demand plotmodel.
            /// </summary>
            ActualDemandPlotModel,
            /// <summary>
            /// The error plotmodel.
            /// </summary>
            ErrorPlotModel,
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// The axis types.
        /// </summary>
        private enum AxisTypes
        {
            /// <summary>
            /// The x axis.
            /// </summary>
            XAxis,
            /// <summary>
            /// The y axis.
            /// </summary>
            YAxis
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// The plotmodel line types.
        /// </summary>
        private enum PlotModelLineTypes
        {
            /// <summary>
            /// The main line, in case of a plotmodel with multiple lines.
            /// </summary>
            Main,
            /// <summary>
            /// The secondary line, in case of a plotmodel with multiple lines.
            /// </summary>
            Secondary,
        }
        //------------------------------------------------------------------------
        private const int MaxPlotModels = 2;
        /// <summary>
        /// Fraction of the data range added above and below on the y axis, e.g. MinY 0, MaxY 100
        /// gives limits -10 and 110.
        /// </summary>
        private const double VerticalPadding = 0.1;
        /// <summary>
        /// Time window in time-stamp units; points outside it are dropped and the x axis is clamped
        /// to it.
        /// </summary>
        private const int MinChartTime = -5000;
        private const int MaxChartTime = 5000;
        //------------------------------------------------------------------------
        /// <summary>
        /// List of all plotmodels.
        /// </summary>
        private readonly List<SPlotModel> _plotModels = new(MaxPlotModels);
        //------------------------------------------------------------------------
        /// <summary>
        /// List of all colors.
        /// </summary>
        private readonly List<OxyColor> _colors =
        [
            OxyColors.Red,
            OxyColors.Blue
        ];
        //------------------------------------------------------------------------
        /// <summary>
        /// The plotmodel linker.
        /// </summary>
        private readonly PlotModelLinker _plotModelLinker = new();
        //------------------------------------------------------------------------
        public class SAxisSettings
        {
            /// <summary>
            /// The name of the series.
            /// </summary>
            public string _name = string.Empty;
            /// <summary>
            /// The multiplier for the x axis.
            /// </summary>
            public double _multiplierXAxis = 1;
            /// <summary>
            /// The multiplier for the y axis.
            /// </summary>
            public double _multiplierYAxis = 1;
            /// <summary>
            /// The decimal places for the x axis.
            /// </summary>
            public int _decimalPlacesXAxis;
            /// <summary>
            /// The decimal places for the y axis.
            /// </summary>
            public int _decimalPlacesYAxis;
            /// <summary>
            /// The unit for the x axis.
            /// </summary>
            public string _unitXAxis = string.Empty;
            /// <summary>
            /// The unit for the y axis.
            /// </summary>
            public string _unitYAxis = string.Empty;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// A plotmodel, which holds the description, unit names and plotvalues.
        /// </summary>
        public class SPlotModel
        {
            /// <summary>
            /// The name of the plotmodel type.
            /// </summary>
            public string _plotModelTypeName = @"CurrentActualDemandPlotModelType";
            /// <summary>
            /// The description, unit names of the axis.
            /// </summary>
            public List<SAxisSettings> _axisSettings = [];
            /// <summary>
            /// The type of the plotmodel.
            /// </summary>
            public PlotModelTypes _plotModelType;
            /// <summary>
            /// The plotmodel containing the plot values.
            /// </summary>
            public PlotModel? _plotModel;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// The PlotModelDescription for the ActualDemandPlotModel.
        /// </summary>
        public SPlotModel? ActualDemandPlotModelDescription
        {
            // Looked up by type, so at most one description per type is found even if the list
            // held more.
            get => _plotModels.Find(plotModel => plotModel._plotModelType == PlotModelTypes.ActualDemandPlotModel);
            // Assigning one with an existing type replaces it; a null value is not checked and
            // fails in SetPlotModel.
            set => SetPlotModel(value);
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// The ActualDemandPlotModel.
        /// </summary>
        public PlotModel? ActualDemandPlotModel =>
            _plotModels.Find(plotModel => plotModel._plotModelType == PlotModelTypes.ActualDemandPlotModel)?._plotModel;
        //------------------------------------------------------------------------
        /// <summary>
        /// The PlotModelDescription for the ErrorPlotModel.
        /// </summary>
        public SPlotModel? ErrorPlotModelDescription
        {
            get => _plotModels.Find(plotModel => plotModel._plotModelType == PlotModelTypes.ErrorPlotModel);
            set => SetPlotModel(value);
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// The ErrorPlotModel.
        /// </summary>
        public PlotModel? ErrorPlotModel =>
            _plotModels.Find(plotModel => plotModel._plotModelType == PlotModelTypes.ErrorPlotModel)?._plotModel;
        //------------------------------------------------------------------------
        /// <summary>
        /// The plotmodels.
        /// </summary>
        protected List<SPlotModel> PlotModels => _plotModels;
        //------------------------------------------------------------------------
        /// <summary>
        /// Hides all trackers.
        /// </summary>
        private void HideTracker()
        {
            foreach (var plotModel in PlotModels)
            {
                // Every description must already hold a plot model; a null one throws here.
                plotModel._plotModel!.PlotControl?.HideTracker();
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Resets all axes.
        /// </summary>
        private void ResetAxes()
        {
            foreach (var plotModel in PlotModels)
            {
                foreach (var axis in plotModel._plotModel!.Axes)
                {
                    // Resetting the axes clears the set limits so autoscaling takes over again on
                    // the next data.
                    plotModel._plotModel.PlotControl?.Reset(axis);
                }
                //
                if (plotModel._plotModel != null)
                {
                    plotModel._plotModel.Update();
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Removes all points on lineseries.
        /// </summary>
        private void ClearPoints()
        {
            foreach (var plotModel in PlotModels)
            {
                // Remove Points.
                foreach (var series in plotModel._plotModel!.Series)
                {
                    // Only line series hold points here; other series are left as they are.
                    if (series is LineSeries lineSeries)
                    {
                        lineSeries.ClearPoints();
                    }
                }
                //
                if (plotModel._plotModel != null)
                {
                    plotModel._plotModel.Update();
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Sets the margins for the plotmodel.
        /// </summary>
        private void SetMargins(PlotModel plotModel)
        {
            // Set margins to get maximum usage of the plotarea.
            plotModel.Padding = new OxyThickness(0, 0, 0, 0);
            // No outer margins so the two linked charts use their whole area and their x axes line
            // up.
            plotModel.PlotMargins = new OxyThickness(0, 0, 0, 0);
            plotModel.AxisTierDistance = 0;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Creates the axes for the plotmodel.
        /// </summary>
        private void CreateAxes(SPlotModel plotModel)
        {
            // Add axes.
            LinearAxis xAxis = new(AxisPosition.Bottom)
            {
                IntervalLength = 60,
                MinimumPadding = 0,
                MaximumPadding = 0,
                MajorGridlineStyle = LineStyle.DashDot,
                MinorGridlineStyle = LineStyle.None,
                AxisTickToLabelDistance = 2,
                AxisTitleDistance = 1,
                MajorTickSize = 1,
                MinorTickSize = 2,
                Multiplier = plotModel._axisSettings[(int)AxisTypes.XAxis]._multiplierXAxis,
                Unit = plotModel._axisSettings[(int)AxisTypes.XAxis]._unitXAxis,
                StringFormat = @"F" + plotModel._axisSettings[(int)AxisTypes.XAxis]._decimalPlacesXAxis,
            };
            // The x axis must be added first and the y axis second, because scaling reads them
            // back by AxisTypes index 0 and 1.
            plotModel._plotModel!.Axes.Add(xAxis);
            //
            LinearAxis yAxis = new(AxisPosition.Left)
            {
                IntervalLength = 30,
                MinimumPadding = VerticalPadding,
                MaximumPadding = VerticalPadding,
                MajorGridlineStyle = LineStyle.DashDot,
                MinorGridlineStyle = LineStyle.None,
                AxisTickToLabelDistance = 1,
                AxisTitleDistance = 1,
                MajorTickSize = 1,
                MinorTickSize = 2,
                Multiplier = plotModel._axisSettings[0]._multiplierYAxis,
                Unit = plotModel._axisSettings[0]._unitYAxis,
                StringFormat = @"F" + plotModel._axisSettings[0]._decimalPlacesYAxis,
            };
            // The y axis settings come from the first axis settings entry, same as the x axis;
            // further entries only supply series names.
            plotModel._plotModel!.Axes.Add(yAxis);
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Add Series to plotmodel.
        /// </summary>
        private void AddPlotModelSeries(SPlotModel plotModel)
        {
            if (plotModel._plotModel != null)
            {
                switch (plotModel._plotModelType)
                {
                    case PlotModelTypes.ActualDemandPlotModel:
                        // Series order matters: index 0 gets the actual values and index 1 the
                        // demanded values in UpdatePlotData, and the color comes from the line
                        // type.
                        plotModel._plotModel.Series.Add(CreateLineSeries(PlotModelLineTypes.Main));
                        plotModel._plotModel.Series.Add(CreateLineSeries(PlotModelLineTypes.Secondary));

                        break;

                    case PlotModelTypes.ErrorPlotModel:
                        // The error chart has only a main series, at index 0.
                        plotModel._plotModel.Series.Add(CreateLineSeries(PlotModelLineTypes.Main));

                        break;

                    default:
                        break;
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Create a linseries.
        /// </summary>
        private LineSeries CreateLineSeries(PlotModelLineTypes lineType)
        {
            // Line type indexes the color list, so Main is red and Secondary blue; a new line type
            // needs a new color.
            return new AllInOneLineSeries()
            {
                StrokeThickness = 0.5,
                CanTrackerInterpolatePoints = false,
                TrackerKey = $@"Tracker{lineType}",
                Smooth = false,
                Color = _colors[(int)lineType],
                LineStyle = LineStyle.Solid,
                MarkerSize = 0,
                MarkerType = MarkerType.None,
                SampleAndHold = true,
            };
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Sets the names of the series.
        /// </summary>
        private void InitPlotModelSeries(SPlotModel plotModel)
        {
            for (var lineSerieIndex = 0; lineSerieIndex < plotModel._plotModel!.Series.Count; lineSerieIndex++)
            {
                var lineSerie = plotModel._plotModel!.Series[lineSerieIndex] as LineSeries;
                if (lineSerie != null)
                {
                    // Series titles come from the axis settings in the same order, so a
                    // description needs at least one settings entry per series or this throws.
                    lineSerie.Title = plotModel._axisSettings[lineSerieIndex]._name;
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Sets the plotmodel.
        /// </summary>
        private void SetPlotModel(SPlotModel? value)
        {
            // A null value throws here, as the type is read without a check.
            var index = _plotModels.FindIndex(plotModel => plotModel._plotModelType == value!._plotModelType);
            if (index >= 0)
            {
                _plotModels[index] = value!;
            }
            else
            {
                _plotModels.Add(value!);
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Updates the plot point data for the current chart.
        /// </summary>
        private void UpdatePlotData(SPlotModel plotModel, List<int> demandValues, List<int> actualValues, List<int> errorValues, List<int> timeStamps)
        {
            // Only update if there are any new points.
            if (plotModel != null && timeStamps.Count > 0)
            {
                // Update scalings.
                UpdateXScaling(plotModel, timeStamps[0], timeStamps[timeStamps.Count - 1]);
                //
                switch (plotModel._plotModelType)
                {
                    // Both series share one time stamp list; the value lists must be at least as
                    // long as that range of indexes is read.
                    case PlotModelTypes.ActualDemandPlotModel:
                        // Main Series.
                        LineSeries? serie = plotModel._plotModel?.Series[0] as LineSeries;
                        AddPointsToSerie(serie, actualValues, timeStamps);

                        // Second Series.
                        serie = plotModel._plotModel?.Series[1] as LineSeries;
                        AddPointsToSerie(serie, demandValues, timeStamps);

                        break;

                    case PlotModelTypes.ErrorPlotModel:
                        // Main Series.
                        serie = plotModel._plotModel?.Series[0] as LineSeries;
                        AddPointsToSerie(serie, errorValues, timeStamps);

                        break;

                    default:
                        break;
                }
                //
                UpdateYScaling(plotModel);

                if (plotModel._plotModel != null)
                {
                    // True makes the plot recompute its data bounds from the replaced points.
                    plotModel._plotModel.InvalidatePlot(true);
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Converts an array to points and adds them to a Lineserie.
        /// </summary>
        private void AddPointsToSerie(LineSeries? serie, List<int> values, List<int> timeStamps)
        {
            if (serie != null)
            {
                // Add new points.
                List<IDataPoint> points = [];
                // Iterates over the values, so timeStamps must hold at least as many entries as
                // values or this throws.
                for (var value = 0; value < values.Count; value++)
                {
                    // Both limits are exclusive: a time stamp of exactly -5000 or 5000 is dropped.
                    if (timeStamps[value] > MinChartTime && timeStamps[value] < MaxChartTime)
                    {
                        points.Add(new DataPoint(timeStamps[value], values[value]));
                    }
                }

                // Update chart directly.
                serie.ClearPoints();
                // The points list is replaced each time rather than appended, so each call shows
                // only the latest data.
                serie.Points = points;
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Updates the x scaling.
        /// </summary>
        private void UpdateXScaling(SPlotModel plotModel, int minTime, int maxTime)
        {
            Axis axisX = plotModel._plotModel!.Axes[(int)AxisTypes.XAxis];
            // Calculate x scaling.
            var divisor = 1;
            // The loop divides at least once, so the divisor is always at least 10.
            var displayedMin = Math.Abs(minTime) * axisX.Multiplier;
            do
            {
                // Finds the power of ten for the first digit: |minTime| 3456 with multiplier 1
                // gives divisor 1000.
                divisor *= 10;
                displayedMin = displayedMin / 10 ;
            } while (displayedMin >= 10);
            
            // Rounds down to a multiple of the divisor: minTime -3456 with divisor 1000 gives -4000.
            displayedMin = Math.Floor((double)minTime / divisor) * divisor;
            
            // Limited to the lower edge of the time window.
            plotModel._plotModel.Axes[(int)AxisTypes.XAxis].Minimum = displayedMin > MinChartTime ? displayedMin : MinChartTime;
            // The right edge is fixed at the window end while any time is positive, otherwise at
            // 0.
            plotModel._plotModel.Axes[(int)AxisTypes.XAxis].Maximum = maxTime > 0 ? MaxChartTime : 0;
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Updates the y scaling.
        /// </summary>
        private void UpdateYScaling(SPlotModel plotModel)
        {
            // Calculate y scaling.
            LineSeries? serie = plotModel._plotModel!.Series[0] as LineSeries;
            if (serie != null)
            {
                // The y limits follow only series 0, so on the actual/demand chart the demand line
                // can lie outside the view.
                Axis axisY = plotModel._plotModel.Axes[(int)AxisTypes.YAxis];
                // With a flat series delta is 0, giving limits equal to the value and a zero
                // threshold.
                var delta = serie.MaxY - serie.MinY;
                // Calculate padded max and min.
                var paddedMax = serie.MaxY + VerticalPadding * delta;
                var paddedMin = serie.MinY - VerticalPadding * delta;
                // Update axis properties if change is big enough due to performance issue with constant minor scaling changes.
                if (Double.IsNaN(axisY.Maximum) || Math.Abs(paddedMax - axisY.Maximum) > (delta * 0.05))
                {
                    axisY.Maximum = paddedMax;
                }

                if (Double.IsNaN(axisY.Minimum) || Math.Abs(paddedMin - axisY.Minimum) > (delta * 0.05))
                {
                    axisY.Minimum = paddedMin;
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Initialize the chart.
        /// </summary>
        public void InitPlotModels()
        {
            // Each description must already hold a plot model and axis settings before this runs,
            // and it must run only once, as it adds axes and series without removing old ones.
            foreach (var plotModel in PlotModels)
            {
                SetMargins(plotModel._plotModel!);
                //
                CreateAxes(plotModel);
                //
                AddPlotModelSeries(plotModel);
                //
                InitPlotModelSeries(plotModel);

                plotModel._plotModel!.Update();

                // Linking ties both charts together so they move in step.
                _plotModelLinker.AddModel(plotModel._plotModel);
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Updates the current curvedatas.
        /// </summary>
        public void UpdatePlotModels(List<int>? demandValues, List<int>? actualValues, List<int>? errorValues, List<int>? timeStamps)
        {
            // If any of the lists is null, nothing is updated.
            if (demandValues != null && actualValues != null && errorValues != null && timeStamps != null)
            {
                foreach (var plotModel in PlotModels)
                {
                    UpdatePlotData(plotModel, demandValues, actualValues, errorValues, timeStamps);

                    if (plotModel._plotModel != null)
                    {
                        plotModel._plotModel.Update();
                    }
                }
            }
        }
        //------------------------------------------------------------------------
        /// <summary>
        /// Clear the chart.
        /// </summary>
        public void ClearPlotModels()
        {
            // Hide tracker.
            HideTracker();
            // In case of deleting the scaling, otherwise no autoscaling.
            ResetAxes();
            // Remove Points.
            ClearPoints();
        }
        //------------------------------------------------------------------------
    }
}
