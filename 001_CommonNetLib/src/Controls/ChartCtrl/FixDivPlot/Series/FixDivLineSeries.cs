namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using global::CommonNetLib.ChartCtrl;
    using global::CommonNetLib.ChartCtrl.Axes;
    using global::CommonNetLib.ChartCtrl.Series;
    using global::CommonNetLib.Common;
    using global::CommonNetLib.Common.Rounders;
    using global::CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
    using global::CommonNetLib.Controls.ChartCtrl.FixDivPlot.Legend;
    using global::CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators;
    using global::CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
    using global::CommonNetLib.Controls.ChartCtrl.OxyPlot;
    using global::CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation;

    using HorizontalAlignment = global::CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
    using VerticalAlignment = global::CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

    #endregion

    /// <summary>
    /// Provides a line series that takes an offset and scaling and automaticly revert this to a value.
    /// </summary>
    public class FixDivLineSeries : DataPointSeries
    {
        #region Static Fields

        /// <summary>
        /// Divisor for the spline tolerance in ResetSmoothedPoints.
        /// </summary>
        private const double ToleranceDivisor = 200;

        #endregion

        #region Fields

        /// <summary>
        /// Whether the offset of the serie snaps to the other series.
        /// </summary>
        private readonly bool _snappingMode;

        /// <summary>
        /// SerieInfo of the current serie.
        /// </summary>
        private FixDivSerieInfo _fixDivSerieInfo;

        /// <summary>
        /// The default color of the series.
        /// </summary>
        private OxyColor _defaultColor;

        /// <summary>
        ///  The smoothed points.
        /// </summary>
        private IList<IDataPoint> _smoothedPoints;

        /// <summary>
        /// The fixDiv axis gain and offset scaling property of the series.
        /// </summary>
        private FixDivAxisGainOffsetScaling _horizontalFixDivAxisGainOffsetScaling;

        /// <summary>
        /// The fixDiv axis gain and offset scaling property of the series.
        /// </summary>
        private FixDivAxisGainOffsetScaling _verticalFixDivAxisGainOffsetScaling;

        /// <summary>
        /// The fixDiv axis gain and offset scaling property of the series temporarily stored for the unzoom operation.
        /// </summary>
        private FixDivAxisGainOffsetScaling _unzoomXFixDivAxisGainOffsetScaling;

        /// <summary>
        /// The fixDiv axis gain and offset scaling property of the series temporarily stored for the unzoom operation.
        /// </summary>
        private FixDivAxisGainOffsetScaling _unzoomYFixDivAxisGainOffsetScaling;

        /// <summary>
        /// The auto-scaled minimum value of the vertical axis.
        /// </summary>
        private double _verticalAxisVariableMinValue;

        /// <summary>
        /// The auto-scaled maximum value of the vertical axis.
        /// </summary>
        private double _verticalAxisVariableMaxValue;

        /// <summary>
        /// In sample-hold mode each sample's Y is held until the next sample's X, and the last
        /// sample is held for a stretch after it. The flag affects drawing, value lookup and the
        /// tracker.
        /// </summary>
        private bool _sampleHold;

        /// <summary>
        /// The horizontal axis needs to be unzoomed for the first time.
        /// </summary>
        private bool _horizontalAxisZoomed;

        /// <summary>
        /// The vertical axis needs to be unzoomed for the first time.
        /// </summary>
        private bool _verticalAxisZoomed;

        /// <summary>
        /// The current x axis value of the draglinetracker.
        /// </summary>
        private double _horizontalTrackerValue;

        /// <summary>
        /// The current y axis value of the draglinetracker.
        /// </summary>
        private double _verticalTrackerValue;

        /// <summary>
        /// The current x axis value of the triggerTracker.
        /// </summary>
        private double _triggerTrackerValue;

        private double _xGain;
        private double _yGain;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FixDivLineSeries"/> class.
        /// </summary>
        public FixDivLineSeries()
        {
            // Used both for resampling before smoothing and, squared (25), as the minimum segment
            // length when drawing the clipped line.
            this.MinimumSegmentLength = 5;
            this.StrokeThickness = 5;
            this.LineJoin = OxyPenLineJoin.Bevel;
            this.LineStyle = LineStyle.Solid;

            this.MarkerSize = 6;
            this.MarkerStrokeThickness = 1;
            this.CanTrackerInterpolatePoints = true;
            this.LabelMargin = 6;

            this._sampleHold = false;
            this._horizontalAxisZoomed = false;
            this._verticalAxisZoomed = false;

            this._horizontalFixDivAxisGainOffsetScaling = new FixDivAxisGainOffsetScaling { AutoScaling = true };
            this._verticalFixDivAxisGainOffsetScaling = new FixDivAxisGainOffsetScaling { AutoScaling = true };
            this._snappingMode = true;
            this.IsSnapped = false;

            this._verticalAxisVariableMinValue = 0;
            this._verticalAxisVariableMaxValue = 0;

            this._horizontalTrackerValue = 0d;
            this._verticalTrackerValue = 0d;

            this._unzoomXFixDivAxisGainOffsetScaling = new FixDivAxisGainOffsetScaling();
            this._unzoomYFixDivAxisGainOffsetScaling = new FixDivAxisGainOffsetScaling();

            // Title is taken from the base default here, and the titled constructors overwrite it.
            // Color stays white until UpdateSerieInfo or the colour constructor sets it.
            this._fixDivSerieInfo = new FixDivSerieInfo 
                                       {
                                           Title = this.Title,
                                           Color = OxyColors.White
                                       };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixDivLineSeries"/> class.
        /// </summary>
        /// <param name="title">
        /// Title of the series.
        /// </param>
        public FixDivLineSeries(string title)
            : this()
        {
            this.Title = title;
            this._fixDivSerieInfo.Title = title;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixDivLineSeries"/> class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="strokeThickness">Thickness of the stroke.</param>
        /// <param name="title">Title of the series.</param>
        public FixDivLineSeries(OxyColor color, double strokeThickness = 1, string title = null)
            : this()
        {
            this.Color = color;
            this.StrokeThickness = strokeThickness;
            this.BrokenLineThickness = 0;
            this.Title = title;
            this._fixDivSerieInfo.Title = title;
            this._fixDivSerieInfo.Color = color;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the drag line tracker position.
        /// </summary>
        public ScreenPoint DraglineTrackerPosition { get; set; }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        public OxyColor Color { get; set; }

        /// <summary>
        /// Gets or sets the color of the broken line.
        /// When the Y coordinate is <code>Double.NaN</code>, a broken line will be rendered.
        /// </summary>
        /// <value>The color of the broken line.</value>
        public OxyColor BrokenLineColor { get; set; }

        /// <summary>
        /// Gets or sets the line style of the broken line.
        /// </summary>
        public LineStyle BrokenLineStyle { get; set; }

        /// <summary>
        /// Gets or sets the broken line thickness beyond min and max  X value.
        /// By default equal to zero (and so not visible).
        /// </summary>
        public double BrokenLineThickness { get; set; }

        /// <summary>
        /// Gets or sets the dash array for the line.
        /// </summary>
        /// <value>The dash array.</value>
        public double[] Dashes { get; set; }

        /// <summary>
        /// Gets or sets the format string for the point labels.
        /// </summary>
        /// <value>The format string for the text.</value>
        public string LabelFormatString { get; set; }

        /// <summary>
        /// Gets or sets the label margin.
        /// </summary>
        public double LabelMargin { get; set; }

        /// <summary>
        /// Gets or sets the line join.
        /// </summary>
        /// <value>The line join.</value>
        public OxyPenLineJoin LineJoin { get; set; }

        /// <summary>
        /// Gets or sets the line style.
        /// </summary>
        /// <value>The line style.</value>
        public LineStyle LineStyle { get; set; }

        /// <summary>
        /// Gets or sets LineLegendPosition.
        /// </summary>
        /// <value>The position of the legend on the line. None means that the legend will be placed in the legend box.</value>
        public LineLegendPosition LineLegendPosition { get; set; }

        /// <summary>
        /// Gets or sets the marker fill color.
        /// </summary>
        public OxyColor MarkerFill { get; set; }

        /// <summary>
        /// Gets or sets the marker outline.
        /// </summary>
        public ScreenPoint[] MarkerOutline { get; set; }

        /// <summary>
        /// Gets or sets the size of the marker.
        /// </summary>
        public double MarkerSize { get; set; }

        /// <summary>
        /// Gets or sets the marker stroke color.
        /// </summary>
        public OxyColor MarkerStroke { get; set; }

        /// <summary>
        /// Gets or sets the marker outline thickness.
        /// </summary>
        public double MarkerStrokeThickness { get; set; }

        /// <summary>
        /// Gets or sets the type of marker.
        /// </summary>
        public MarkerType MarkerType { get; set; }

        /// <summary>
        /// Gets or sets the minimum length of the segment.
        /// </summary>
        /// <value>The minimum length of the segment.</value>
        public double MinimumSegmentLength { get; set; }

        /// <summary>
        /// Gets or sets the stroke thickness.
        /// </summary>        
        public double StrokeThickness { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the hold function of the serie has to be calculated or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the hold function of the serie has to be calculated; otherwise, <c>false</c>.
        /// </value>
        public bool SampleHold
        {
            get
            {
                return this._sampleHold;
            }

            set
            {
                this._sampleHold = value;
            }
        }

        /// <summary>
        /// Gets or sets the serieInfo of current serie.
        /// </summary>
        public FixDivSerieInfo SerieInfo
        {
            get
            {
                return this._fixDivSerieInfo;
            }

            set
            {
                if (this._fixDivSerieInfo != value)
                {
                    this._fixDivSerieInfo = value;
                    // Raised only when the assigned object differs according to the != operator.
                    this.OnSerieInfoChanged(new GenericEventArgs<FixDivSerieInfo>(this._fixDivSerieInfo));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is X axes zoomed].
        /// </summary>
        /// <value><c>true</c> if [is x axes zoomed]; otherwise, <c>false</c>.</value>
        public bool IsXAxisZoomed
        {
            get
            {
                return this._horizontalAxisZoomed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is Y axes zoomed].
        /// </summary>
        /// <value><c>true</c> if [is y axes zoomed]; otherwise, <c>false</c>.</value>
        public bool IsYAxisZoomed
        {
            get
            {
                return this._verticalAxisZoomed;
            }
        }

        private bool SnappingMode
        {
            get
            {
                return this._snappingMode;
            }
        }

        public bool IsSnapped { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the color of the actual.
        /// </summary>
        /// <value>The color of the actual.</value>
        protected OxyColor ActualColor
        {
            get
            {
                // Color takes precedence. The default colour is stored by SetDefaultValues, and
                // only when Color is null.
                return this.Color ?? this._defaultColor;
            }
        }

        /// <summary>
        /// Gets the actual line style.
        /// </summary>
        /// <value>The actual line style.</value>
        protected LineStyle ActualLineStyle
        {
            get
            {
                return this.LineStyle == LineStyle.Undefined ? LineStyle.Solid : this.LineStyle;
            }
        }

        /// <summary>
        /// Gets the smoothed points.
        /// </summary>
        /// <value>The smoothed points.</value>
        protected IList<IDataPoint> SmoothedPoints
        {
            get
            {
                return this._smoothedPoints;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when serieInfo changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<FixDivSerieInfo>> SerieInfoChanged;

        /// <summary>
        /// Occurs when x axis offset changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> XAxisScalingOffsetChanged;

        /// <summary>
        /// Occurs when x axis gain changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> XAxisScalingGainChanged;

        /// <summary>
        /// Occurs when y axis offset changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> YAxisScalingOffsetChanged;

        /// <summary>
        /// Occurs when y axis gain changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> YAxisScalingGainChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Raises the <see cref="E:SerieInfoChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="GenericEventArgs"/> instance containing the event data.</param>
        protected virtual void OnSerieInfoChanged(GenericEventArgs<FixDivSerieInfo> e)
        {
            EventHandler<GenericEventArgs<FixDivSerieInfo>> handler = this.SerieInfoChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:XAxisScalingOffsetChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="GenericEventArgs{X}" /> instance containing the event data.
        /// </param>
        protected virtual void OnXAxisScalingOffsetChanged(GenericEventArgs<FixDivAxisGainOffsetScaling> e)
        {
            EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> handler = this.XAxisScalingOffsetChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:XAxisScalingGainChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="GenericEventArgs{X}" /> instance containing the event data.
        /// </param>
        protected virtual void OnXAxisScalingGainChanged(GenericEventArgs<FixDivAxisGainOffsetScaling> e)
        {
            EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> handler = this.XAxisScalingGainChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:YAxisScalingOffsetChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="GenericEventArgs{X}" /> instance containing the event data.
        /// </param>
        protected virtual void OnYAxisScalingOffsetChanged(GenericEventArgs<FixDivAxisGainOffsetScaling> e)
        {
            EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> handler = this.YAxisScalingOffsetChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:YAxisScalingGainChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="GenericEventArgs{X}" /> instance containing the event data.
        /// </param>
        protected virtual void OnYAxisScalingGainChanged(GenericEventArgs<FixDivAxisGainOffsetScaling> e)
        {
            EventHandler<GenericEventArgs<FixDivAxisGainOffsetScaling>> handler = this.YAxisScalingGainChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Adds the fixDiv point. Hereby the IsSnapped flag is set to false to recalculation of the mutual alignment. Use the normal AddPoint function without axis offset adaption 
        /// so we avoid recalculation of axis offset.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        public void AddFixDivPoint(IDataPoint point)
        {
            this.IsSnapped = false;
            base.AddPoint(point);
        }

        /// <summary>
        /// Adds the fixDiv points. Hereby the IsSnapped flag is set to false to recalculation of the mutual alignment. Use the normal AddPoint function without axis offset adaption so we avoid recalculation of axis offset
        /// </summary>
        /// <param name="points">
        /// The points.
        /// </param>
        /// <param name="clearFirst">Whether the existing points are cleared first.</param>
        public void AddFixDivPoints(List<IDataPoint> points, bool clearFirst = true)
        {
            this.IsSnapped = false;            
            base.AddPoints(points, clearFirst);
        }

        /// <summary>
        /// SetS auto-scaling of the fixDiv series on the given x axis.
        /// </summary>
        /// <param name="xFixDivAxisGainOffsetScaling">The x fix div gain offset scaling.</param>
        private void SetXAxisScaling(FixDivAxisGainOffsetScaling xFixDivAxisGainOffsetScaling)
        {
            this._horizontalFixDivAxisGainOffsetScaling = (FixDivAxisGainOffsetScaling)xFixDivAxisGainOffsetScaling.Clone();
        }

        /// <summary>
        /// Gets the x axis offset of the fixDiv series.
        /// </summary>        
        /// <param name="fixDivAxisGainOffsetScaling">The fix div axis gain offset scaling.</param>
        /// <returns>True if x axis offset could be determinate; otherwise false</returns>
        public bool GetXAxisScaling(out FixDivAxisGainOffsetScaling fixDivAxisGainOffsetScaling)
        {
            fixDivAxisGainOffsetScaling = (FixDivAxisGainOffsetScaling)this._horizontalFixDivAxisGainOffsetScaling.Clone();
            return true;
        }

        /// <summary>
        /// Sets the fixDiv axis min max property of the fixDiv series.
        /// </summary>
        /// <param name="minMaxScaling">The fixDiv axis min max property.</param>
        /// <returns>True if fixDiv axis min max property could be determinate; otherwise false</returns>
        private bool SetXAxisMinMaxScaling(FixDivAxisMinMaxScaling minMaxScaling)
        {
            this._horizontalFixDivAxisGainOffsetScaling.AutoScaling = minMaxScaling.AutoScaling;
            this._horizontalFixDivAxisGainOffsetScaling.DecimalPlaces = minMaxScaling.DecimalPlaces;
            this._horizontalFixDivAxisGainOffsetScaling.Unit = minMaxScaling.Unit;

            return this.SetXAxisMinMaxValue(minMaxScaling.MinValue, minMaxScaling.MaxValue);
        }

        /// <summary>
        /// Gets the fixDiv axis min max property of the fixDiv series.
        /// </summary>
        /// <param name="minMaxScaling">The fixDiv axis min max property.</param>
        /// <returns>True if fixDiv axis min max property could be determinate; otherwise false</returns>        
        private bool GetXAxisMinMaxScaling(ref FixDivAxisMinMaxScaling minMaxScaling)
        {
            minMaxScaling.AutoScaling = this._horizontalFixDivAxisGainOffsetScaling.AutoScaling;
            minMaxScaling.DecimalPlaces = this._horizontalFixDivAxisGainOffsetScaling.DecimalPlaces;

			double minValue;
			double maxValue;
			string unit;
            var isScalingAvailable = this.GetXAxisMinMaxValue(out minValue, out maxValue, out unit);
            if (isScalingAvailable)
            {
                minMaxScaling.MinValue = minValue;
                minMaxScaling.MaxValue = maxValue;
                minMaxScaling.Unit = unit;
            }

            return isScalingAvailable;
        }

        /// <summary>
        /// Sets the x axis offset of the fixDiv series.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        private void SetXAxisScalingOffset(double offset)
        {
            this._horizontalFixDivAxisGainOffsetScaling.Offset = offset;
            this.OnXAxisScalingOffsetChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._horizontalFixDivAxisGainOffsetScaling));
        }

        /// <summary>
        /// Gets the x axis offset of the fixDiv series.
        /// </summary>
        /// <param name="offset">The offset of the x axes.</param>
        /// <param name="unit">The unit of the x axes.</param>
        public void GetXAxisScalingOffset(out double offset, out string unit)
        {
            offset = this._horizontalFixDivAxisGainOffsetScaling.Offset;
            unit = this._horizontalFixDivAxisGainOffsetScaling.Unit;
        }

        /// <summary>
        /// Sets the axis min max value of the fixDiv series.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <returns>True if x min max value could be determinate; otherwise false</returns>
        public bool SetXAxisMinMaxValue(double minValue, double maxValue)
        {
            var xAxisMinMaxValueSet = false;
            if (this.XAxis != null)
            {
                var fixDivLinearAxis = this.XAxis as FixDivLinearAxis;
                if (fixDivLinearAxis != null)
                {
                    // Nothing is changed and false is returned unless the X axis is a
                    // FixDivLinearAxis with at least one division.
                    var divCount = fixDivLinearAxis.GetNbOfDivs();
                    if (divCount > 0)
                    {
                        // On X the offset is the left edge of the range, unlike Y, where it is the
                        // negated centre. For example, 0..10 on 10 divisions gives offset 0 and
                        // gain 1 per division.
                        this._horizontalFixDivAxisGainOffsetScaling.Offset = minValue;
                        this._horizontalFixDivAxisGainOffsetScaling.Gain = (maxValue - this._horizontalFixDivAxisGainOffsetScaling.Offset) / divCount;
                        this.OnXAxisScalingOffsetChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._horizontalFixDivAxisGainOffsetScaling));
                        this.OnXAxisScalingGainChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._horizontalFixDivAxisGainOffsetScaling));
                        xAxisMinMaxValueSet = true;
                    }
                }
            }

            return xAxisMinMaxValueSet;
        }

        /// <summary>
        /// Gets the x min max value of the fixDiv series.
        /// </summary>
        /// <param name="minValue">minimum value.</param>
        /// <param name="maxValue">maximum value.</param>
        /// <param name="unit">Unit of the axis.</param>
        /// <returns>True if x min max value could be determinate; otherwise false</returns>
        public bool GetXAxisMinMaxValue(out double minValue, out double maxValue, out string unit)
        {
            var xAxisMinMaxValueRetrieved = false;

            minValue = 0;
            maxValue = 0;
            unit = string.Empty;
            if (this.XAxis != null)
            {
                var fixDivLinearAxis = this.XAxis as FixDivLinearAxis;
                if (fixDivLinearAxis != null)
                {
                    var divCount = fixDivLinearAxis.GetNbOfDivs();
                    if (divCount > 0)
                    {
                        minValue = this._horizontalFixDivAxisGainOffsetScaling.Offset;
                        // Inverse of SetXAxisMinMaxValue: offset 2, gain 0.5 and 8 divisions give
                        // the range 2..6.
                        maxValue = this._horizontalFixDivAxisGainOffsetScaling.Offset + (this._horizontalFixDivAxisGainOffsetScaling.Gain * divCount);
                        unit = this._horizontalFixDivAxisGainOffsetScaling.Unit;
                        xAxisMinMaxValueRetrieved = true;
                    }
                }
            }

            return xAxisMinMaxValueRetrieved;
        }

        /// <summary>
        /// Gets the x axis decimal places.
        /// </summary>
        /// <param name="decimalPlaces">The decimal places.</param>
        public void GetXAxisDecimalPlaces(out int decimalPlaces)
        {
            decimalPlaces = this._horizontalFixDivAxisGainOffsetScaling.DecimalPlaces;
        }

        /// <summary>
        /// Sets the x axis decimal places.
        /// </summary>
        /// <param name="decimalPlaces">The decimal places.</param>
        public void SetXAxisDecimalPlaces(int decimalPlaces)
        {
            this._horizontalFixDivAxisGainOffsetScaling.DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// Sets the x axis unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        public void SetXAxisUnit(string unit)
        {
            this._horizontalFixDivAxisGainOffsetScaling.Unit = unit;
        }

        /// <summary>
        /// Gets the x axis unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        public void GetXAxisUnit(out string unit)
        {
            unit = this._horizontalFixDivAxisGainOffsetScaling.Unit;
        }

        /// <summary>
        /// Sets the x axis scaling gain.
        /// </summary>
        /// <param name="gain">
        /// The gain.
        /// </param>
        private void SetXAxisScalingGain(double gain)
        {
            this._horizontalFixDivAxisGainOffsetScaling.Gain = gain;
            this.OnXAxisScalingGainChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._horizontalFixDivAxisGainOffsetScaling));
        }

        /// <summary>
        /// Gets the x axis scaling gain.
        /// </summary>
        /// <param name="gain">
        /// The gain.
        /// </param>
        /// <param name="unit">The unit per division.</param>
        public void GetXAxisScalingGain(out double gain, out string unit)
        {
            gain = this._horizontalFixDivAxisGainOffsetScaling.Gain;
            if (!string.IsNullOrEmpty(this._horizontalFixDivAxisGainOffsetScaling.Unit))
            {
                unit = this._horizontalFixDivAxisGainOffsetScaling.Unit + "/div";
                return;
            }

            unit = string.Empty;
        }
        
        /// <summary>
        /// Gets the serie x min max.
        /// </summary>
        /// <param name="minXValue">The min X value.</param>
        /// <param name="maxXValue">The max X value.</param>
        private void GetSerieXMinMax(out double minXValue, out double maxXValue)
        {
            // Uses MinX/MaxX as last computed. Unlike GetSerieYMinMax, it does not call
            // UpdateMaxMin first.
            minXValue = this.MinX; 
            maxXValue = this.MaxX; 
        }

        /// <summary>
        /// Limits the x axis value.
        /// </summary>
        /// <param name="xAxisValue">The value.</param>
        private void LimitXAxisValue(ref double xAxisValue)
        {
            string unit;
            double minXAxisValue;
			double maxXAxisValue;
            if (this.GetXAxisMinMaxValue(out minXAxisValue, out maxXAxisValue, out unit))
            {
				// First clamps to the visible axis range, then, outside sample-hold mode, to the
				// data range. For example, with axis 0..10 and data 2..8, X = 12 becomes 10 and
				// then 8.
				this.LimitValue(minXAxisValue, maxXAxisValue, ref xAxisValue);
            }

            // In sample-hold mode the data-range clamp is skipped, so an X past the last sample
            // stays reachable for the hold of the last sample.
            if (!this._sampleHold)
            {
                this.GetSerieXMinMax(out minXAxisValue, out maxXAxisValue);
                this.LimitValue(minXAxisValue, maxXAxisValue, ref xAxisValue);
            }
        }

        /// <summary>
        /// SetS auto-scaling of the fixDiv series on the given y axis.
        /// </summary>
        /// <param name="yFixDivAxisGainOffsetScaling">The y fix div gain auto offset scaling.</param>
        private void SetYAxisScaling(FixDivAxisGainOffsetScaling yFixDivAxisGainOffsetScaling)
        {
            this._verticalFixDivAxisGainOffsetScaling = (FixDivAxisGainOffsetScaling)yFixDivAxisGainOffsetScaling.Clone();
        }

        /// <summary>
        /// Resets the auto-scaling of the fixDiv line series.
        /// </summary>
        public void ResetYAxisScaling()
        {
            // Gain 0 collapses the Y range to the single value −offset. With offset 0 as well,
            // every value is drawn at the middle of the axis.
            this.SetYAxisScalingGain(0);           
            this.SetYAxisScalingOffset(0);
        }

        /// <summary>
        /// Sets the y axis min max property of the fixDiv series.
        /// </summary>
        /// <param name="minMaxScaling">The fixDiv axis min max property.</param>
        /// <returns>True if fixDiv axis min max value could be determinate; otherwise false</returns>        
        public bool SetYAxisMinMaxScaling(FixDivAxisMinMaxScaling minMaxScaling)
        {
            this._verticalFixDivAxisGainOffsetScaling.AutoScaling = minMaxScaling.AutoScaling;
            this._verticalFixDivAxisGainOffsetScaling.DecimalPlaces = minMaxScaling.DecimalPlaces;
            this._verticalFixDivAxisGainOffsetScaling.Unit = minMaxScaling.Unit;

            return this.SetYAxisMinMaxValue(minMaxScaling.MinValue, minMaxScaling.MaxValue);
        }

        /// <summary>
        /// Gets the fixDiv axis gain and offset property of the fixDiv series.
        /// </summary>
        /// <param name="yFixDivAxisGainOffsetScaling">The fixDiv axis gain and offset property.</param>
        public void GetYAxisScaling(out FixDivAxisGainOffsetScaling yFixDivAxisGainOffsetScaling)
        {
            yFixDivAxisGainOffsetScaling = (FixDivAxisGainOffsetScaling)this._verticalFixDivAxisGainOffsetScaling.Clone();
        }

        /// <summary>
        /// Gets the min max of the  fixDiv axis.
        /// </summary>
        /// <param name="minMaxScaling">The fixDiv axis min max property.</param>
        /// <returns>True if fixDiv axis value could be determinate; otherwise false</returns>
        public bool GetYAxisMinMaxScaling(out FixDivAxisMinMaxScaling minMaxScaling)
        {
            NumberStyles style;
            this.GetYAxisNumberStyle(out style);
            minMaxScaling = new FixDivAxisMinMaxScaling
                                {
                                    AutoScaling = this._verticalFixDivAxisGainOffsetScaling.AutoScaling,
                                    DecimalPlaces = this._verticalFixDivAxisGainOffsetScaling.DecimalPlaces,
                                    Style = style
                                };

			double minValue;
			double maxValue;
			string unit;
            // Min, max and unit stay at their defaults when no FixDivLinearAxis with divisions is
            // attached. AutoScaling, DecimalPlaces and Style are filled in regardless.
            var isSuccessGetMinMax = this.GetYAxisMinMaxValue(out minValue, out maxValue, out unit);
            if (isSuccessGetMinMax)
            {
                minMaxScaling.MinValue = minValue;
                minMaxScaling.MaxValue = maxValue;
                minMaxScaling.Unit = unit;
            }

            return isSuccessGetMinMax;
        }

        /// <summary>
        /// Sets the min max of the  fixDiv axis.        
        /// </summary>
        /// <param name="minValue">Minimum of the y axes.</param>
        /// <param name="maxValue">Maximum of the y axes.</param>
        /// <returns>True if fixDiv axis min max value could be determinate; otherwise false</returns>        
        private bool SetYAxisMinMaxValue(double minValue, double maxValue)
        {
            var yAxisMinMaxValueSet = false;

            if (this.YAxis != null)
            {
                var fixDivLinearAxis = this.YAxis as FixDivLinearAxis;
                if (fixDivLinearAxis != null)
                {
                    var divCount = fixDivLinearAxis.GetNbOfDivs();
                    if (divCount > 0)
                    {
                        var delta = maxValue - minValue;
                        // The Y offset is the negated centre of the range, not its minimum. For
                        // example, −2..6 on 8 divisions gives delta 8, offset 2 − 4 = −2 and gain
                        // 1 per division. GetYAxisMinMaxValue inverts this.
                        this._verticalFixDivAxisGainOffsetScaling.Offset = -minValue - delta / 2d;
                        this._verticalFixDivAxisGainOffsetScaling.Gain = delta / divCount;
                        this.OnYAxisScalingOffsetChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._verticalFixDivAxisGainOffsetScaling));
                        this.OnYAxisScalingGainChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._verticalFixDivAxisGainOffsetScaling));
                        yAxisMinMaxValueSet = true;
                    }
                }
            }

            return yAxisMinMaxValueSet;
        }

        /// <summary>
        /// Gets the min max of the  fixDiv axis.        
        /// </summary>
        /// <param name="minValue">Minimum of the y axes.</param>
        /// <param name="maxValue">Maximum of the y axes.</param>
        /// <param name="unit">Unit of the y axes.</param>
        /// <returns>True if fixDiv axis min max value could be determinate; otherwise false</returns>        
        private bool GetYAxisMinMaxValue(out double minValue, out double maxValue, out string unit)
        {
            var yAxisMinMaxValueRetrieved = false;
            minValue = 0;
            maxValue = 0;
            unit = string.Empty;

            if (this.YAxis != null)
            {
                var fixDivLinearAxis = this.YAxis as FixDivLinearAxis;
                if (fixDivLinearAxis != null)
                {
                    var divCount = fixDivLinearAxis.GetNbOfDivs();
                    if (divCount > 0)
                    {
                        // Inverse of SetYAxisMinMaxValue: gain 1, offset −2 and 8 divisions give
                        // delta 8, so min is 2 − 4 = −2 and max is 2 + 4 = 6. With gain 0 both
                        // ends equal −offset.
                        var delta = this._verticalFixDivAxisGainOffsetScaling.Gain * divCount;
                        minValue = -this._verticalFixDivAxisGainOffsetScaling.Offset - (delta / 2d);
                        maxValue = -this._verticalFixDivAxisGainOffsetScaling.Offset + (delta / 2d);
                        unit = this._verticalFixDivAxisGainOffsetScaling.Unit;
                        yAxisMinMaxValueRetrieved = true;
                    }
                }
            }

            return yAxisMinMaxValueRetrieved;
        }

        /// <summary>
        /// Sets the y axis decimal places.
        /// </summary>
        /// <param name="decimalPlaces">The decimal places.</param>
        public void SetYAxisDecimalPlaces(int decimalPlaces)
        {
            this._verticalFixDivAxisGainOffsetScaling.DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// Gets the y axis decimal places.
        /// </summary>
        /// <param name="decimalPlaces">The decimal places.</param>
        public void GetYAxisDecimalPlaces(out int decimalPlaces)
        {
            decimalPlaces = this._verticalFixDivAxisGainOffsetScaling.DecimalPlaces;
        }

        /// <summary>
        /// Sets the auto-scaled ranges in case there are no manual settings.
        /// </summary>
        /// <param name="minValue">Minimum value of the y axes.</param>
        /// <param name="maxValue">Maximum value of the y axes.</param>
        public void SetYAxisVariableRange(double minValue, double maxValue)
        {
            this._verticalAxisVariableMinValue = minValue;
            this._verticalAxisVariableMaxValue = maxValue;

			// The tracker is refreshed only when both coordinates of its screen position are
			// non-zero; a coordinate of exactly 0 is treated as not placed.
			if (Math.Abs(this.DraglineTrackerPosition.X) > double.Epsilon)
			{
				if (Math.Abs(this.DraglineTrackerPosition.Y) > double.Epsilon)
				{
					this.OnTrackerMoved(this.DraglineTrackerPosition);
				}
			}
		}

        /// <summary>
        /// Gets the auto-scaled ranges in case there are no manual settings.
        /// </summary>
        /// <param name="minValue">Minimum value of the y axes.</param>
        /// <param name="maxValue">Maximum value of the y axes.</param>
        public void GetYAxisVariableRange(out double minValue, out double maxValue)
        {
            minValue = this._verticalAxisVariableMinValue;
            maxValue = this._verticalAxisVariableMaxValue;
        }

        /// <summary>
        /// Sets the y axis scaling gain.
        /// </summary>
        /// <param name="gain">
        /// The gain.
        /// </param>
        public void SetYAxisScalingGain(double gain)
        {
            this._verticalFixDivAxisGainOffsetScaling.Gain = gain;
            this.UpdateLegendYScaleValue();
            this.OnYAxisScalingGainChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._verticalFixDivAxisGainOffsetScaling));
        }

        private double CalculateOffsetWithConstanDivPosition(double oldGain, double oldOffset, double newGain)
        {
            var newOffset = oldOffset;
            
            if (oldGain > 0.0 && newGain > 0.0)
            {
                newOffset = (oldOffset / oldGain) * newGain;
            }

            return newOffset;
        }

        /// <summary>
        /// Gets the y axis scaling gain.
        /// </summary>
        /// <param name="gain">
        /// The gain.
        /// </param>
        /// <param name="unit">The unit per division.</param>
        public void GetYAxisScalingGain(out double gain, out string unit)
        {
            gain = this._verticalFixDivAxisGainOffsetScaling.Gain;
            if (!string.IsNullOrEmpty(this._verticalFixDivAxisGainOffsetScaling.Unit))
            {
                unit = this._verticalFixDivAxisGainOffsetScaling.Unit + "/div";
                return;
            }

            // Unlike the X version, which returns an empty unit, the Y unit is never empty. With
            // no unit set it is "/div", so the scale readout shows, for example, "1.00 /div".
            unit = "/div";
        }

        /// <summary>
        /// Sets the y axis scaling offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        public void SetYAxisScalingOffset(double offset)
        {
            this._verticalFixDivAxisGainOffsetScaling.Offset = offset;
            this.UpdateLegendYOffsetValue();
            this.OnYAxisScalingOffsetChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._verticalFixDivAxisGainOffsetScaling));
        }

        /// <summary>
        /// Gets the y axis scaling offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        /// <param name="unit">The unit.</param>
        public void GetYAxisScalingOffset(out double offset, out string unit)
        {
            offset = this._verticalFixDivAxisGainOffsetScaling.Offset;
            unit = this._verticalFixDivAxisGainOffsetScaling.Unit;
        }

        /// <summary>
        /// Gets the y axis data size.
        /// </summary>
        /// <param name="dataSize">
        /// The data size in bytes.
        /// </param>
        public void GetYAxisDataSize(out uint dataSize)
        {
            dataSize = this._verticalFixDivAxisGainOffsetScaling.DataSize;
        }

        /// <summary>
        /// Sets the y axis data size.
        /// </summary>
        /// <param name="dataSize">
        /// The data size.
        /// </param>
        public void SetYAxisDataSize(uint dataSize)
        {
            this._verticalFixDivAxisGainOffsetScaling.DataSize = dataSize;
        }

        /// <summary>
        /// Sets the y axis number style.
        /// </summary>
        /// <param name="style">
        /// The style.
        /// </param>
        public void SetYAxisNumberStyle(NumberStyles style)
        {
            this._verticalFixDivAxisGainOffsetScaling.Style = style;
        }

        /// <summary>
        /// Gets the y axis number style.
        /// </summary>
        /// <param name="style">
        /// The style.
        /// </param>
        public void GetYAxisNumberStyle(out NumberStyles style)
        {
            style = this._verticalFixDivAxisGainOffsetScaling.Style;
        }

        /// <summary>
        /// Sets the y axis unit.
        /// </summary>
        /// <param name="unit">
        /// The unit.
        /// </param>
        public void SetYAxisUnit(string unit)
        {
            this._verticalFixDivAxisGainOffsetScaling.Unit = unit;
        }

        /// <summary>
        /// Gets the y axis unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        public void GetYAxisUnit(out string unit)
        {
            unit = this._verticalFixDivAxisGainOffsetScaling.Unit;
        }

        
        /// <summary>
        ///  Get the y axis value.
        /// </summary>
        /// <param name="xAxisValue">The xAxis Value.</param>
        /// <param name="yAxisValue">The yAxis number.</param>
        /// <returns>True if scaling is available; otherwise false</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool GetYAxisValue(double xAxisValue, ref double yAxisValue)
        {
            // Returns false when there are no points or no segment holds xAxisValue. In that case
            // yAxisValue keeps its incoming value, except in sample-hold mode, where the
            // last-sample check sets it to 0.
            bool isScalingAvailable = false;
            int pointCount = this.Points.Count;

            // Protect agains plot with no points.
            if (pointCount > 0)
            {
                // Restrict xAxisValue to minimum and maximum of x-range
                // This avoids hanging-off horizontal line in case of zooming
                this.LimitXAxisValue(ref xAxisValue);

                IDataPoint dataPoint1 = this.Points[0];
                for (int i = 1; i < pointCount; i++)
                {
                    IDataPoint dataPoint2 = this.Points[i];
                    // Points must be in ascending X, because the first pair that brackets
                    // xAxisValue is used. A value equal to a shared X matches the earlier pair. So
                    // in sample-hold mode, X = 1 with points (0, 1), (1, 5) returns 1, not 5.
                    if (xAxisValue >= dataPoint1.X && xAxisValue <= dataPoint2.X)
                    {
                        if (this._sampleHold)
                        {
                            yAxisValue = dataPoint1.Y;
                            isScalingAvailable = true;
                            break;
                        }

                        // Linear interpolation: between (0, 0) and (2, 4), X = 1 gives 2. If two
                        // neighbours share the same X and xAxisValue equals it, the division is
                        // 0/0 and the result is NaN.
                        var deltaY = dataPoint2.Y - dataPoint1.Y;
                        deltaY *= xAxisValue - dataPoint1.X;
                        deltaY /= dataPoint2.X - dataPoint1.X;
                        yAxisValue = dataPoint1.Y + deltaY;
                        isScalingAvailable = true;
                        break;
                    }

                    dataPoint1 = dataPoint2;
                }

                // hold sample
                if ((!isScalingAvailable) && (this._sampleHold))
                {
                    // Reached for X past the last sample. LimitXAxisValue does not clamp to the
                    // data range in sample-hold mode, so such an X can get here.
                    isScalingAvailable = this.CheckHoldOfLastSample(xAxisValue, out yAxisValue);
                }
            }

            return isScalingAvailable;
        }

        /// <summary>
        /// Gets the serie y min max.
        /// </summary>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        private void GetSerieYMinMax(out double minValue, out double maxValue)
        {
            // Refreshes MinY/MaxY, and with Smooth the spline points, before reading them.
            this.UpdateMaxMin();
            minValue = this.MinY;
            maxValue = this.MaxY;
        }

        /// <summary>
        /// Format and scales the value and appends the given unit
        /// </summary>
        /// <param name="value">value to format and scale</param>
        /// <param name="unit">unit to append at the end</param>
        /// <param name="useNumberStyle">Boolean determining whether the number style needs to be honored and need</param>
        /// <returns>String representation of the value in primaire format with appended unit.</returns>
        private string FormatYAxisValue(double value, string unit, bool useNumberStyle = true)
        {
            int decimalPlaces;
            this.GetYAxisDecimalPlaces(out decimalPlaces);

            NumberStyles style;
            this.GetYAxisNumberStyle(out style);

            uint dataSize;
            this.GetYAxisDataSize(out dataSize);

            string strValue;
            if (!double.IsNaN(value))
            {
                // Values strictly between −1 and 1, other than 0, always get 2 decimals,
                // overriding the setting in both directions: 0.5 with 4 decimals shows as 0.50.
                if ((value < 1.0 && value > 0.0) || (value < 0.0 && value > -1.0))
                {
                    decimalPlaces = 2;
                }

                // The number of hex digits is twice DataSize, and the value is cast to long,
                // dropping the fraction, so DataSize 2 and 255.7 give 0x00FF. Negative values give
                // the 16-digit two's complement, for example −1 gives 0xFFFFFFFFFFFFFFFF. Decimal
                // places play no part here.
                if ((style == NumberStyles.HexNumber) && useNumberStyle)
                {
                    // Value will be presented as hexadecimal.
                    strValue = string.Format(string.Format("0x{{0:X{0}}}", 2 * dataSize), (long)value);
                }
                else
                {
                    // The inner Format builds the pattern, so 3 decimals gives {0:F3}. The value
                    // is formatted with the current culture.
                    strValue = string.Format(string.Format("{{0:F{0}}}", decimalPlaces), value);
                }

            }
            else
            {
                strValue = this.FormatNaNValue(decimalPlaces);
            }

            if (!string.IsNullOrEmpty(unit))
            {
                strValue = strValue + " " + unit;
            }

            return strValue;
        }

        /// <summary>
        /// Refreshes the auto axes.
        /// </summary>
        /// <param name="forceRefresh">if set to <c>true</c> [force refresh].</param>
        public void RefreshAutoAxes(bool forceRefresh)
        {
            if (this.IsXAxisAutoscaling())
            {
                this.CalculateXAxisAutoscaling();
            }

            if (this.IsYAxisAutoscaling())
            {
                this.CalculateYAxisAutoscaling();
            }

            var fixDivPlotModel = this.PlotModel as FixDivPlotModel;
            if ((fixDivPlotModel != null) && (fixDivPlotModel.TimebaseInfo.IsTrackerActive))
            {
                double yAxisValue = 0;
                // The scaling may just have changed, so the tracker's Y is looked up again at the
                // same X. On failure the previous Y is kept.
                if (this.GetYAxisValue(this._horizontalTrackerValue, ref yAxisValue))
                {
                    this._verticalTrackerValue = yAxisValue;
                }
            }
        }

        /// <summary>
        /// Sets the x axis autoscaling to true or false
        /// </summary>
        /// <param name="enabled">true or false</param>
        public void SetXAxisAutoscaling(bool enabled)
        {
            this._horizontalFixDivAxisGainOffsetScaling.AutoScaling = enabled;
        }

        /// <summary>
        /// Sets the y axis autoscaling to true or false
        /// </summary>
        /// <param name="enabled">true or false</param>
        public void SetYAxisAutoscaling(bool enabled)
        {
            this._verticalFixDivAxisGainOffsetScaling.AutoScaling = enabled;
        }

        /// <summary>
        /// Whether x axis autoscaling is enabled or not.
        /// </summary>
        /// <returns>True if x axis autoscaling is enabled; otherwise false.</returns>
        public bool IsXAxisAutoscaling()
        {
            return this._horizontalFixDivAxisGainOffsetScaling.AutoScaling;
        }

        /// <summary>
        /// Whether y axis autoscaling is enabled or not.
        /// </summary>
        /// <returns>True if y axis autoscaling is enabled; otherwise false</returns>
        public bool IsYAxisAutoscaling()
        {
            return this._verticalFixDivAxisGainOffsetScaling.AutoScaling;
        }

        /// <summary>
        /// Calculates the x axis autoscaling.
        /// </summary>
        /// <returns>True if success; otherwise false</returns>
        public bool CalculateXAxisAutoscaling()
        {
            var calculateXAxisPerformed = false;

            if (this.XAxis != null)
            {
                var fixDivLinearAxis = this.XAxis as FixDivLinearAxis;
                // Auto-scaling leaves a zoomed axis untouched; the same rule applies to Y.
                if ((fixDivLinearAxis != null) && (!fixDivLinearAxis.IsZoomed))
                {
                    fixDivLinearAxis.GetNbOfDivs();
                    double minValue, maxValue;
                    this.GetSerieXMinMax(out minValue, out maxValue);
                    this.CalculateXAxisAutoscaling(minValue, maxValue);
                    calculateXAxisPerformed = true;
                }
            }

            return calculateXAxisPerformed;
        }

        /// <summary>
        /// Calculates the y axis autoscaling.
        /// </summary>
        /// <returns>True if success; otherwise false</returns>
        public bool CalculateYAxisAutoscaling()
        {
            var calculateYAxisPerformed = false;

            if (this.YAxis != null)
            {
                FixDivLinearAxis fixDivLinearAxis;
                if (((fixDivLinearAxis = this.YAxis as FixDivLinearAxis) != null) && (!fixDivLinearAxis.IsZoomed))
                {
                    double minValue, maxValue;
                    this.GetSerieYMinMax(out minValue, out maxValue);
                    // Pads the Y range by 5% of its span on each side, so data 0..100 becomes
                    // −5..105.
                    var fullRangeDelta = (maxValue - minValue) * 0.05f;
                    minValue -= fullRangeDelta;
                    maxValue += fullRangeDelta;
                    this.CalculateYAxisAutoscaling(minValue, maxValue);
                    calculateYAxisPerformed = true;
                }
            }

            return calculateYAxisPerformed;
        }

        /// <summary>
        /// Calculate axis auto-scaling of the fixDiv scaled series.
        /// </summary>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        private void CalculateXAxisAutoscaling(double minValue, double maxValue)
        {
            if (this.SetXAxisMinMaxValue(minValue, maxValue))
            {
                // Gain is rounded up and offset is rounded down. The change events were already
                // raised inside SetXAxisMinMaxValue, so their handlers see the unrounded values.
                this.RoundScaling(ref this._horizontalFixDivAxisGainOffsetScaling);
            }
        }

        /// <summary>
        /// Calculate axis auto-scaling of the fixDiv scaled series.
        /// </summary>
        /// <param name="minValue">The min value.</param>
        /// <param name="maxValue">The max value.</param>
        private void CalculateYAxisAutoscaling(double minValue, double maxValue)
        {
            if (this.YAxis != null)
            {
                FixDivLinearAxis fixDivLinearAxis;
                // NaN bounds leave the scaling unchanged and raise no event.
                if (((fixDivLinearAxis = this.YAxis as FixDivLinearAxis) != null) && (!double.IsNaN(minValue)) && (!double.IsNaN(maxValue)))
                {
                    var divCount = fixDivLinearAxis.GetNbOfDivs();
                    if (divCount > 0)
                    {
                        var delta = maxValue - minValue;
                        // Only the gain is rounded. The offset is the negated centre of the padded
                        // range, so the rounded-up gain widens the view evenly around that centre
                        // before any snapping.
                        var gain = delta / divCount;
                        var offset = -minValue - delta / 2d;
                        this._verticalFixDivAxisGainOffsetScaling.Gain = this.RoundGainToDiscreteValues(gain);
                        if (this.SnappingMode)
                        {
                            // The offset may be moved to line up with other series;
                            // FixDivLineSeriesSnapping determines the final value.
                            this._verticalFixDivAxisGainOffsetScaling.Offset = this.SnapOffsetToOtherSeries(offset);
                        }
                        else
                        {
                            this._verticalFixDivAxisGainOffsetScaling.Offset = offset;
                        }

                        // Gain is announced before offset here, whereas SetYAxisMinMaxValue
                        // announces the offset first.
                        this.OnYAxisScalingGainChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._verticalFixDivAxisGainOffsetScaling));
                        this.OnYAxisScalingOffsetChanged(new GenericEventArgs<FixDivAxisGainOffsetScaling>(this._verticalFixDivAxisGainOffsetScaling));
                    }
                }
            }
        }

        private double RoundGainToDiscreteValues(double gain)
        {
            var roundGain = new DiscreteValueRounder();

            return roundGain.RoundUp(gain);
        }

        private double SnapOffsetToOtherSeries(double offset)
        {
            var fixDivLineSeriesIteratorSnappingOffset = new FixDivLineSeriesSnapping
                                                      {
                                                          PlotModel = this.PlotModel,
                                                          Series = this,
                                                          YAxis = this.YAxis as FixDivLinearAxis
                                                      };

            return fixDivLineSeriesIteratorSnappingOffset.SnapOffsetToOtherSeries(offset);
        }

        /// <summary>
        /// Sets the x and y axis minMax for zooming purpose.
        /// </summary>
        /// <param name="axisMinValue">The X or Y axis minimum value.</param>
        /// <param name="axisMaxValue">The X or Y axis maximum value.</param>
        /// <param name="axis">The X or Y axis to adjust.</param>
        /// <returns>True if success; otherwise false</returns>
        public bool SetZoomMinMax(double axisMinValue, double axisMaxValue, FixDivLinearAxis axis)
        {
            var setMinMaxZoomAxis = false;
            if (axis != null)
            {
                double minValue;
                double maxValue;
                string unit;

                if (axis.IsHorizontal())
                {
                    // The pre-zoom scaling is saved only on the first zoom, so after several
                    // nested zooms UndoZoom returns to the unzoomed view in one step.
                    if (!this._horizontalAxisZoomed)
                    {
                        this._unzoomXFixDivAxisGainOffsetScaling = (FixDivAxisGainOffsetScaling)this._horizontalFixDivAxisGainOffsetScaling.Clone();
                        this._horizontalAxisZoomed = true;
                    }

                    // Bounds arrive in axis units and are converted with the current, possibly
                    // already zoomed, range, so each zoom narrows the previous one. For example,
                    // values 0..10 on an axis 0..10 zoomed to axis 2..4 give values 2..4.
                    if (this.GetXAxisMinMaxValue(out minValue, out maxValue, out unit))
                    {
                        // The zoomed flag is already set at this point, so AxisValueToValue pins
                        // axis values below the axis minimum during this first conversion. On Y,
                        // values above the maximum are pinned instead.
                        var minAxisValue = this.AxisValueToValue(axisMinValue, minValue, maxValue, axis);
                        var maxAxisValue = this.AxisValueToValue(axisMaxValue, minValue, maxValue, axis);
                        setMinMaxZoomAxis = this.SetXAxisMinMaxValue(minAxisValue, maxAxisValue);
                    }
                }
                else
                {
                    if (!this._verticalAxisZoomed)
                    {
                        this._unzoomYFixDivAxisGainOffsetScaling = (FixDivAxisGainOffsetScaling)this._verticalFixDivAxisGainOffsetScaling.Clone();
                        this._verticalAxisZoomed = true;
                    }

                    if (this.GetYAxisMinMaxValue(out minValue, out maxValue, out unit))
                    {
                        var minAxisValue = this.AxisValueToValue(axisMinValue, minValue, maxValue, axis);
                        var maxAxisValue = this.AxisValueToValue(axisMaxValue, minValue, maxValue, axis);
                        setMinMaxZoomAxis = this.SetYAxisMinMaxValue(minAxisValue, maxAxisValue);
                    }
                }
            }

            return setMinMaxZoomAxis;
        }

        /// <summary>
        /// Undoes the x or y axis zoom.
        /// </summary>
        /// <param name="axisMinValue">The X or Y axis minimum value.</param>
        /// <param name="axisMaxValue">The X or Y axis maximum value.</param>
        /// <param name="axis">The X or Y axis to adjust.</param>
        /// <returns>True if success; otherwise false</returns>
        public bool UndoZoom(double axisMinValue, double axisMaxValue, FixDivLinearAxis axis)
        {
            var undoZoom = false;
            if (axis != null)
            {
                if (axis.IsHorizontal())
                {
                    if (this._horizontalAxisZoomed)
                    {
                        // Only gain and offset are restored; unit, decimal places and the
                        // auto-scaling flag keep their current values. The setters raise the
                        // change events, and on Y they also refresh the legend readouts.
                        this.SetXAxisScalingGain(this._unzoomXFixDivAxisGainOffsetScaling.Gain);
                        this.SetXAxisScalingOffset(this._unzoomXFixDivAxisGainOffsetScaling.Offset);
                        this._horizontalAxisZoomed = false;
                        undoZoom = true;
                    }
                }
                else
                {
                    if (this._verticalAxisZoomed)
                    {
                        this.SetYAxisScalingGain(this._unzoomYFixDivAxisGainOffsetScaling.Gain);
                        this.SetYAxisScalingOffset(this._unzoomYFixDivAxisGainOffsetScaling.Offset);
                        this._verticalAxisZoomed = false;
                        undoZoom = true;
                    }
                }
            }

            return undoZoom;
        }

        /// <summary>
        /// Updates the legend.
        /// </summary>
        public void UpdateLegend()
        {
            // Each step raises SerieInfoChanged only when its own field changed, so one call can
            // raise the event several times.
            this.UpdateSerieInfo();
            this.UpdateLegendYScaleValue();
            this.UpdateLegendYOffsetValue();
            this.UpdateLegendXScaleValue();
            this.UpdateLegendXOffsetValue();
            this.UpdateLegendXTrackerValue();
            this.UpdateLegendYTrackerValue();
        }

        /// <summary>
        /// Updates the serie info.
        /// </summary>
        public void UpdateSerieInfo()
        {
            var serieInfo = new FixDivSerieInfo
                                {
                                    Title = this.Title,
                                    SkipInternalPrefix = this._fixDivSerieInfo.SkipInternalPrefix,
                                    Color = this.ActualColor
                                };

            // Only Title and Color are copied back. The existing SerieInfo object is updated in
            // place, so anything holding that reference sees the change.
            if (!this._fixDivSerieInfo.Equals(serieInfo))
            {
                this._fixDivSerieInfo.Title = serieInfo.Title;
                this._fixDivSerieInfo.Color = serieInfo.Color;
                this.OnSerieInfoChanged(new GenericEventArgs<FixDivSerieInfo>(this._fixDivSerieInfo));
            }
        }

        /// <summary>
        /// Updates the legend x tracker value.
        /// </summary>
        private void UpdateLegendXTrackerValue()
        {
            double xTrackerValue;
            string unit;

            // With the tracker inactive the text stays empty, which clears the readout.
            var trackerValue = string.Empty;
            var fixDivPlotModel = this.PlotModel as FixDivPlotModel;
            if ((fixDivPlotModel != null) && (fixDivPlotModel.TimebaseInfo.IsTrackerActive))
            {
                this.GetXAxisTrackerValue(out xTrackerValue, out unit);
                // Clamped the same way as value lookups, so the X readout matches the X used for
                // the Y value.
                this.LimitXAxisValue(ref xTrackerValue);

                int decimalPlaces;
                this.GetXAxisDecimalPlaces(out decimalPlaces);                

                if (!double.IsNaN(xTrackerValue))
                {
                    trackerValue = string.Format(string.Format("{{0:F{0}}}", decimalPlaces), xTrackerValue);
                }
                else
                {
                    trackerValue = this.FormatNaNValue(decimalPlaces);
                }

                if (!string.IsNullOrEmpty(unit))
                {
                    trackerValue = trackerValue + " " + unit;
                }
            }

            // X readouts go to the plot model's TimebaseInfo rather than to this series' info.
            // Every series on the same model writes these fields, so the last one to update wins.
            var fixDivTimebaseSerie = this.PlotModel as FixDivPlotModel;
            if (fixDivTimebaseSerie != null)
            {
                fixDivTimebaseSerie.TimebaseInfo.TrackerName = trackerValue;
            }
        }

        /// <summary>
        /// Updates the legend y tracker value.
        /// </summary>
        private void UpdateLegendYTrackerValue()
        {
            var trackerValue = string.Empty;

            var fixDivPlotModel = this.PlotModel as FixDivPlotModel;
            if ((fixDivPlotModel != null) && (fixDivPlotModel.TimebaseInfo.IsTrackerActive))
            {
                double yTrackerValue;
                string unit;
                this.GetYAxisTrackerValue(out yTrackerValue, out unit);

                trackerValue = this.FormatYAxisValue(yTrackerValue, unit);
            }

            // The change event is raised only when the text actually changes, so repeated legend
            // renders raise nothing.
            if (this._fixDivSerieInfo.TrackerName != trackerValue)
            {
                this._fixDivSerieInfo.TrackerName = trackerValue;
                this.OnSerieInfoChanged(new GenericEventArgs<FixDivSerieInfo>(this._fixDivSerieInfo));
            }            
        }

        /// <summary>
        /// Updates the x scale value.
        /// </summary>
        private void UpdateLegendXScaleValue()
        {
            double gainValue;
            string unit;
            this.GetXAxisScalingGain(out gainValue, out unit);

            int decimalPlaces;
            this.GetXAxisDecimalPlaces(out decimalPlaces);
            
            var strValue = !double.IsNaN(gainValue) ? string.Format(string.Format("{{0:F{0}}}", decimalPlaces), gainValue) : this.FormatNaNValue(decimalPlaces);

            if (!string.IsNullOrEmpty(unit))
            {
                strValue = strValue + " " + unit;
            }
            
            var fixDivTimebaseSerie = this.PlotModel as FixDivPlotModel;
            if (fixDivTimebaseSerie != null)
            {
                fixDivTimebaseSerie.TimebaseInfo.Scale = strValue;
            }
        }

        /// <summary>
        /// Updates the y scale value.
        /// </summary>
        private void UpdateLegendYScaleValue()
        {
            double gainValue;
            string unit;
            this.GetYAxisScalingGain(out gainValue, out unit);

            // Value will always be presented as decimal number.
            var strValue = this.FormatYAxisValue(gainValue, unit, false);
            if (this._fixDivSerieInfo.Scale != strValue)
            {
                this._fixDivSerieInfo.Scale = strValue;
                this.OnSerieInfoChanged(new GenericEventArgs<FixDivSerieInfo>(this._fixDivSerieInfo));
            }            
        }

        /// <summary>
        /// Updates the x offset value.
        /// </summary>
        private void UpdateLegendXOffsetValue()
        {
            double offsetValue;
            string unit;
            this.GetXAxisScalingOffset(out offsetValue, out unit);

            int decimalPlaces;
            this.GetXAxisDecimalPlaces(out decimalPlaces);

            var strValue = !double.IsNaN(offsetValue) ? string.Format(string.Format("{{0:F{0}}}", decimalPlaces), offsetValue) : this.FormatNaNValue(decimalPlaces);

            if (!string.IsNullOrEmpty(unit))
            {
                strValue = strValue + " " + unit;
            }

            var fixDivTimebaseSerie = this.PlotModel as FixDivPlotModel;
            if (fixDivTimebaseSerie != null)
            {
                fixDivTimebaseSerie.TimebaseInfo.Offset = strValue;
            }
        }

        /// <summary>
        /// Updates the y offset value.
        /// </summary>
        private void UpdateLegendYOffsetValue()
        {
            double offsetValue;
            string unit;
            this.GetYAxisScalingOffset(out offsetValue, out unit);

            // Value will always be presented as decimal number.
            var strValue = this.FormatYAxisValue(offsetValue, unit, false);
            if (this._fixDivSerieInfo.Offset != strValue)
            {
                this._fixDivSerieInfo.Offset = strValue;
                this.OnSerieInfoChanged(new GenericEventArgs<FixDivSerieInfo>(this._fixDivSerieInfo));
            }            
        }

        /// <summary>
        /// Raises tracker moved event.
        /// </summary>
        /// <param name="screenPoint">The tracker screen coordinates.</param>
        public void OnTrackerMoved(ScreenPoint screenPoint)
        {
            this._horizontalTrackerValue = this.XScreenToValue(screenPoint.X);

            // If no segment holds the X, the Y readout falls back to 0.
            if (!this.GetYAxisValue(this._horizontalTrackerValue, ref this._verticalTrackerValue))
            {
                this._verticalTrackerValue = 0;
            }

            this.UpdateLegendYTrackerValue();
            this.UpdateLegendXTrackerValue();
        }

        /// <summary>
        /// Updates the y axis value with the current x axis tracker value.
        /// </summary>
        public void UpdateYValuesAtCurrentTrackerPosition()
        {
            this._horizontalTrackerValue = this.XScreenToValue(this.DraglineTrackerPosition.X);
            double yValue = 0;
            // Unlike OnTrackerMoved, a failed lookup keeps the previous Y instead of resetting it
            // to 0, and the legend is not updated here.
            if (this.GetYAxisValue(this._horizontalTrackerValue, ref yValue))
            {
                this._verticalTrackerValue = yValue;
            }            
        }

        /// <summary>
        /// Gets the current x axis value of the draglinetracker.
        /// </summary>
        /// <returns>The current double value of the draglinetracker.</returns>
        public double GetCurrentXValueOfDraglineTracker()
        {
            return this._horizontalTrackerValue;
        }

        /// <summary>
        /// Sets the current x axis value of the draglinetracker.
        /// </summary>
        /// <param name="xTrackerValue">The current double value of the draglinetracker.</param>
        public void SetCurrentXValueOfDraglineTracker(double xTrackerValue)
        {
            this._horizontalTrackerValue = xTrackerValue;
        }

        /// <summary>
        /// Gets the current x axis value of the triggerTracker.
        /// </summary>
        /// <returns>The current double value of the triggerTracker.</returns>
        public double GetCurrentXValueOfTriggerTracker()
        {
            return this._triggerTrackerValue;
        }

        /// <summary>
        /// Sets the current x axis value of the triggerTracker.
        /// </summary>
        /// <param name="triggerTrackerValue">The current double value of the triggerTracker.</param>
        public void SetCurrentXValueOfTriggerTracker(double triggerTrackerValue)
        {
            this._triggerTrackerValue = triggerTrackerValue;
        }

        /// <summary>
        /// Gets the X axis tracker value.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="unit">
        /// The unit.
        /// </param>
        public void GetXAxisTrackerValue(out double value, out string unit)
        {
            value = this._horizontalTrackerValue;
            unit = this._horizontalFixDivAxisGainOffsetScaling.Unit;
        }

        /// <summary>
        /// Gets the Y axis tracker value.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="unit">
        /// The unit.
        /// </param>
        public void GetYAxisTrackerValue(out double value, out string unit)
        {
            value = this._verticalTrackerValue;
            unit = this._verticalFixDivAxisGainOffsetScaling.Unit;
        }

        /// <summary>
        /// Return the point on the serie corresponding to the point <paramref name="point"/>.
        /// </summary>
        /// <param name="point">
        /// The point in screen coordinates.
        /// </param>
        /// <param name="tolerance">
        /// The hit test tolerance.
        /// </param>
        /// <returns>
        /// A <see cref="HitTestResult"/> of the position on the series nearest to the point.
        /// </returns>
        protected internal override HitTestResult HitTest(ScreenPoint point, double tolerance)
        {
            // The interpolated hit is tried first, and the nearest actual point only when that
            // finds nothing. Either result is dropped if it lies farther than tolerance from the
            // pointer.
            var result = this.GetNearestPoint(point, true) ?? this.GetNearestPoint(point, false);
            if (result != null)
            {
                if (result.Position.DistanceTo(point) > tolerance)
                {
                    return null;
                }

                return new HitTestResult(result.Position, result.Item, result.Index);
            }

            return null;
        }

        /// <summary>
        /// Returns the nearest point in the given list of points.
        /// </summary>
        /// <param name="points">
        /// The points.
        /// </param>
        /// <param name="point">
        /// The reference point (screen coordinates).
        /// </param>
        /// <returns>
        /// A <see cref="TrackerHitResult"/>.
        /// </returns>
        protected override TrackerHitResult GetNearestPointInternal(IEnumerable<IDataPoint> points, ScreenPoint point)
        {
            var startPoint = new ScreenPoint();
            IDataPoint resultPoint = default(DataPoint);
            double curPointDeltaY = -1;
            double bestPointDeltaX = double.MaxValue;

            var index = 0;
            foreach (var dataPoint in points)
            {
                if (this.IsValidPoint(dataPoint, this.XAxis, this.YAxis))
                {
                    ScreenPoint screenPoint = default(ScreenPoint);
                    this.ValueToScreen(dataPoint.X, dataPoint.Y, ref screenPoint);

                    // Only horizontal distance counts, so the point nearest in X wins whatever its
                    // Y. On a tie the first point is kept.
                    var deltaX = Math.Abs(screenPoint.X - point.X);
                    if (deltaX < bestPointDeltaX)
                    {
                        resultPoint = dataPoint;
                        startPoint = screenPoint;
                        bestPointDeltaX = deltaX;
                        // curPointDeltaY holds the index, counted among valid points only, of the
                        // best match rather than a distance.
                        curPointDeltaY = index;
                    }

                    index++;
                }
            }

            if (bestPointDeltaX < double.MaxValue)
            {
               object item = this.GetItem((int)curPointDeltaY);
                return new FixDivTrackerHitResult(this, resultPoint, startPoint, item, -1, null)
                           {
                               Index = curPointDeltaY,                              
                               PlotModel = this.PlotModel
                           };
            }

            return null;
        }

        /// <summary>
        /// Returns the nearest interpolated point in the given list of points.
        /// </summary>
        /// <param name="dataPoints">
        /// The points.
        /// </param>
        /// <param name="screenPoint">
        /// The reference point (screen coordinates).
        /// </param>
        /// <returns>
        /// A <see cref="TrackerHitResult"/>.
        /// </returns>
        protected override TrackerHitResult GetNearestInterpolatedPointInternal(IList<IDataPoint> dataPoints, ScreenPoint screenPoint)
        {
            FixDivTrackerHitResult trackerHitResult = null;
            if (this.XAxis != null && this.YAxis != null && dataPoints != null)
            {
                ScreenPoint trackerScreenPoint = default(ScreenPoint);

                DataPoint trackerDataPoint = default(DataPoint);

                double itemIndex = -1;
                double minimumDeltaX = double.MaxValue;
                // Each neighbouring pair forms a segment. A segment is skipped if either end is
                // invalid, so gaps in the data split the search.
                for (int i = 0; i + 1 < dataPoints.Count; i++)
                {
                    IDataPoint dataPointLeft = dataPoints[i];
                    IDataPoint dataPointRight = dataPoints[i + 1];

                    if (this.IsValidPoint(dataPointLeft, this.XAxis, this.YAxis) && this.IsValidPoint(dataPointRight, this.XAxis, this.YAxis))
                    {
                        ScreenPoint seriesScreenPointLeft;
                        ScreenPoint seriesScreenPointRight;
                        double itemIndexOffset = 0;

                        this.ConvertDataPointToScreenPoint(dataPointLeft, dataPointRight, out seriesScreenPointLeft, out seriesScreenPointRight);

                        if (this.GetMinimumTrackerSeriesDistanceParameters(screenPoint, seriesScreenPointLeft, seriesScreenPointRight, dataPointLeft, dataPointRight, ref minimumDeltaX, ref trackerDataPoint, ref trackerScreenPoint, ref itemIndexOffset))
                        {
                            itemIndex = i + itemIndexOffset;
                        }
                    }
                }

                if (minimumDeltaX < double.MaxValue  && itemIndex > -1)
                {
                    var item = this.GetItem((int)itemIndex);

					if (this.PlotModel != null)
					{
						// The (int) cast truncates, so this holds only when the hit lies exactly
						// on the right end of the last segment, index n−1. In that case the marker
						// is placed at the pointer X, limited to the plot area, on the last
						// sample's Y, following the hold past the last sample.
						if (this._sampleHold && (dataPoints.Count - 1 == (int)itemIndex))
						{
							trackerScreenPoint = this.FindTrackerScreenPointOndLastSampleHold(screenPoint, trackerDataPoint);
						}

						// A hit outside the plot area yields no result, even if a segment was
						// matched.
						if (this.PlotModel.PlotArea.Contains(trackerScreenPoint))
						{
							trackerHitResult = new FixDivTrackerHitResult(this, trackerDataPoint, trackerScreenPoint, item, -1, null)
							{
								Index = itemIndex,
								PlotModel = this.PlotModel
							};

							trackerHitResult.LastPoint = this.IsLastPoint(dataPoints, itemIndex);
						}
					}
                }
            }

            return trackerHitResult;
        }
        
        /// <summary>
        /// Determines whether this instance is last point.
        /// </summary>
        /// <param name="dataPoints">The fixDivPoints.</param>
        /// <param name="dataPointSeriesItemIndex">The series item index.</param>
        /// <returns>
        ///   <c>true</c> if the specified fixDivPoint is last point; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLastPoint(IList<IDataPoint> dataPoints, double dataPointSeriesItemIndex)
        {
            // The (int) cast truncates, so 3.7 counts as point 3; only an index of exactly n−1
            // marks the last point.
            return dataPoints.Count - 1 == (int)dataPointSeriesItemIndex;
        }

        /// <summary>
        /// Finds the tracker screen point on the end of the last sample.
        /// </summary>
        /// <param name="screenPoint">The screen point.</param>
        /// <param name="lastDataPoint">The last fixDivPoint.</param>
        /// <returns>
        /// The screenPoint of the arrow.
        /// </returns>
        private ScreenPoint FindTrackerScreenPointOndLastSampleHold(ScreenPoint screenPoint, DataPoint lastDataPoint)
        {
            ScreenPoint resultTrackerScreenPoint = default(ScreenPoint);
            ScreenPoint lastScreenPoint = default(ScreenPoint);
            this.ValueToScreen(lastDataPoint.X, lastDataPoint.Y, ref lastScreenPoint);

            var xPosition = screenPoint.X;
			// Keeps the marker horizontally inside the plot area.
			this.LimitValue(this.PlotModel.PlotArea.Left, this.PlotModel.PlotArea.Right, ref xPosition);
            resultTrackerScreenPoint.X = xPosition;
            resultTrackerScreenPoint.Y = lastScreenPoint.Y;

            return resultTrackerScreenPoint;
        }

		/// <summary>
		/// Converts the data points to screen points.
		/// </summary>
		/// <param name="dataPointLeft">The left data point.</param>
		/// <param name="dataPointRight">The right data point.</param>
		/// <param name="screenPointLeft">The left screen point.</param>
		/// <param name="screenPointRight">The right screen point.</param>
		private void ConvertDataPointToScreenPoint(IDataPoint dataPointLeft, IDataPoint dataPointRight, out ScreenPoint screenPointLeft, out ScreenPoint screenPointRight)
		{
            screenPointLeft = default(ScreenPoint);
			screenPointRight = default(ScreenPoint);
			if (!this.SampleHold)
			{
				this.ValueToScreen(dataPointLeft.X, dataPointLeft.Y, ref screenPointLeft);
				this.ValueToScreen(dataPointRight.X, dataPointRight.Y, ref screenPointRight);
			}
			else
			{
				this.ValueToScreen(dataPointLeft.X, dataPointLeft.Y, ref screenPointLeft);
				// In sample-hold mode the segment is flat at the left sample's Y, so the right end
				// uses the left Y as well.
				this.ValueToScreen(dataPointRight.X, dataPointLeft.Y, ref screenPointRight);
			}
		}

        /// <summary>
        /// Gets the minimum tracker series distance parameters.
        /// </summary>
        /// <param name="screenPoint">The tracker screen point.</param>
        /// <param name="seriesScreenPointLeft">The left series screen point.</param>
        /// <param name="seriesScreenPointRight">The right series screen point.</param>
        /// <param name="dataPointLeft">The left data point.</param>
        /// <param name="dataPointRight">The right data point.</param>
        /// <param name="minimumDistance">The minimum distance so far.</param>
        /// <param name="trackerDataPoint">The tracker data point.</param>
        /// <param name="trackerScreenPoint">The tracker screen point.</param>
        /// <param name="itemIndexOffset">The item index offset.</param>
        /// <returns>bool</returns>
        private bool GetMinimumTrackerSeriesDistanceParameters(ScreenPoint screenPoint, ScreenPoint seriesScreenPointLeft, ScreenPoint seriesScreenPointRight, IDataPoint dataPointLeft, IDataPoint dataPointRight, ref double minimumDistance, ref DataPoint trackerDataPoint, ref ScreenPoint trackerScreenPoint, ref double itemIndexOffset)
        {
            var hasMinimumDistance = false;
            LineEquation trackerLine;

            // from tracker point to -1 pixel above series line
            if (seriesScreenPointLeft.Y <= seriesScreenPointRight.Y)
            {
                // Screen Y grows downward, so the smaller Y is the upper end. The vertical probe
                // through the pointer X runs from one pixel above the upper endpoint to one pixel
                // below the lower one. In sample-hold mode every segment is flat, so both
                // endpoints share Y; without this margin the probe would have zero length.
                trackerLine = new LineEquation(new Point(screenPoint.X, seriesScreenPointLeft.Y - 1), new Point(screenPoint.X, seriesScreenPointRight.Y + 1));
            }
            else
            {
                trackerLine = new LineEquation(new Point(screenPoint.X, seriesScreenPointRight.Y - 1), new Point(screenPoint.X, seriesScreenPointLeft.Y + 1));
            }

            var seriesLine = new LineEquation(new Point(seriesScreenPointLeft.X, seriesScreenPointLeft.Y), new Point(seriesScreenPointRight.X, seriesScreenPointRight.Y));
            var pointOnSeriesLine = trackerLine.GetIntersectionWithLine(seriesLine);

            // no intersection; do nothing
            if (pointOnSeriesLine.HasValue)
            {
                var seriesPoint = CommonNetLib.ChartCtrl.ScreenPointHelper.FindPointOnLine(new ScreenPoint(pointOnSeriesLine.Value.X, pointOnSeriesLine.Value.Y), seriesScreenPointLeft, seriesScreenPointRight);

                // determine distance between screenPoint and point on series
                var tempDistance = Math.Abs(seriesPoint.X - screenPoint.X);
                // Only horizontal distance is compared. minimumDistance carries over from earlier
                // segments, so the segment whose hit lies closest in X wins. On a tie the earlier
                // segment is kept.
                if (tempDistance < minimumDistance)
                {
                    // determine relative hit position between left and right dataPoint on series
                    var tempMarkerDistance = (seriesScreenPointRight - seriesScreenPointLeft).Length;
                    // Fraction of the way along the segment: 0 at the left point and 1 at the
                    // right. For example, a hit 30 px along a 120 px segment gives 0.25. A
                    // zero-length segment gives 0. The caller adds this to the segment index, so
                    // 2.25 means a quarter of the way from point 2 to point 3, and X and Y of the
                    // data point are interpolated with the same fraction.
                    itemIndexOffset = tempMarkerDistance > 0 ? (seriesPoint - seriesScreenPointLeft).Length / tempMarkerDistance : 0;

                    // determine corresponding tracker fixDivPoint
                    trackerDataPoint = new DataPoint(
                                           dataPointLeft.X + (itemIndexOffset * (dataPointRight.X - dataPointLeft.X)), 
                                           dataPointLeft.Y + (itemIndexOffset * (dataPointRight.Y - dataPointLeft.Y)));

                    // determine screen point on series line
                    trackerScreenPoint = seriesPoint;
                    minimumDistance = tempDistance;
                    hasMinimumDistance = true;
                }
            }

            return hasMinimumDistance;
        }

        /// <summary>
        /// Adds the hold points.
        /// </summary>
        /// <param name="pointsToRender">The points to render.</param>
        private void AddSampleHoldPoints(IList<ScreenPoint> pointsToRender)
        {
            var itemIndex = 0;
            var itemsInserted = 0;
            // Iterates a copy because the list itself grows as corners are inserted. The caller's
            // list is changed in place. When Smooth is off, RenderPoints later hands that same
            // list to DrawMarkers, so the corners get markers as well.
            var snapshotPointsToRender = new ScreenPoint[pointsToRender.Count];
            pointsToRender.CopyTo(snapshotPointsToRender, 0);
            var numberOfPointsToRender = snapshotPointsToRender.Length;
            ScreenPoint previousPointToRender = default(ScreenPoint);
            foreach (var pointToRender in snapshotPointsToRender)
            {
                if (itemIndex > 0)
                {
                    // Inserts a corner at the current point's X and the previous point's Y, so the
                    // line runs flat and then steps. For example, (0,10),(5,20),(9,15) becomes
                    // (0,10),(5,10),(5,20),(9,20),(9,15). itemIndex + itemsInserted is where the
                    // current point now sits in the growing list.
                    pointsToRender.Insert(itemIndex + itemsInserted, new ScreenPoint(pointToRender.X, previousPointToRender.Y));
                    itemsInserted++;
                }

                previousPointToRender = pointToRender;
                itemIndex++;
            }

            this.AddHoldToLastSample(pointsToRender, previousPointToRender, numberOfPointsToRender);
        }

        /// <summary>
        /// Adds the hold to last sample.
        /// </summary>
        /// <param name="pointsToRender">The points to render.</param>
        /// <param name="previousPointToRender">The previous point to render.</param>
        /// <param name="pointCount">The point count.</param>
        private void AddHoldToLastSample(IList<ScreenPoint> pointsToRender, ScreenPoint previousPointToRender, int pointCount)
        {
            // Ends the held last sample at screen X·n/(n−1). For example, with 5 samples and the
            // last at x = 400 the hold ends at 500. pointCount must be the count before the
            // corners were inserted, which is why the snapshot length is passed in and not the
            // list's current count.
            pointsToRender.Add(new ScreenPoint((previousPointToRender.X * pointCount) / (pointCount - 1), previousPointToRender.Y));
        }

        /// <summary>
        /// Check hold of last sample.
        /// </summary>
        /// <param name="xAxisValue">The x axis value.</param>
        /// <param name="yAxisValue">The y axis value.</param>
        /// <returns><c>true</c> if success; otherwise, <c>false</c>.</returns>
        private bool CheckHoldOfLastSample(double xAxisValue, out double yAxisValue)
        {
            var checkHold = false;
            var lastPoint = this.Points[this.Points.Count - 1];
            yAxisValue = 0;
            // The hold of the last sample is taken to end at (lastX − firstX)·n/(n−1). For
            // example, samples at X = 0, 1, 2, 3 give 3·4/3 = 4, so any X from 3 to 4 returns the
            // last Y. With a single point this is 0/0, which is NaN, so the range check fails and
            // false is returned.
            var endSample = ((lastPoint.X - this.Points[0].X) * this.Points.Count) / (this.Points.Count - 1);
            if (xAxisValue >= lastPoint.X && xAxisValue <= endSample)
            {
                yAxisValue = lastPoint.Y;
                checkHold = true;
            }

            return checkHold;
        }

        /// <summary>
        /// Converts a data point to a screen point on the current serie.
        /// </summary>
        /// <param name="xValue">The x-coordinate of the data point.</param>
        /// <param name="yValue">The y-coordinate of the data point.</param>
        /// <param name="screenPoint">The screen point.</param>
        public void ValueToScreen(double xValue, double yValue, ref ScreenPoint screenPoint)
        {
            double minXValue, maxXValue;
            string unit;
            // Each coordinate is converted only when its axis has usable scaling; otherwise it
            // keeps the value the caller passed in.
            if (this.GetXAxisMinMaxValue(out minXValue, out maxXValue, out unit))
            {
                this.ValueToScreen(xValue, ref screenPoint.x, minXValue, maxXValue, this.XAxis);
            }

            double minYValue, maxYValue;
            if (this.GetYAxisMinMaxValue(out minYValue, out maxYValue, out unit))
            {
                this.ValueToScreen(yValue, ref screenPoint.y, minYValue, maxYValue, this.YAxis);
            }
        }

        /// <summary>
        /// Converts a Value to a screen coordinate on the current serie.
        /// </summary>
        /// <param name="value">Value for which the screen coordinate must be returned.</param>
        /// <param name="screenPoint">The screen coordinates.</param>
        /// <param name="minValue">Axis minimum value.</param>
        /// <param name="maxValue">Axis maximum value.</param>
        /// <param name="chartAxis">The current chart serie X or Y axis.</param>
        private void ValueToScreen(double value, ref double screenPoint, double minValue, double maxValue, Axis chartAxis)
        {
            var linearAxis = chartAxis as FixDivLinearAxis;
            if (linearAxis != null)
            {
                var fixDivLinearAxis = linearAxis;
                var axisValue = this.ValueToAxisValue(linearAxis, value, minValue, maxValue, fixDivLinearAxis);
                if (this.XAxis == linearAxis)
                {
                    // XValueToScreen is used for the series' X axis and YValueToScreen for its Y
                    // axis. Any other axis leaves screenPoint unchanged.
                    screenPoint = fixDivLinearAxis.XValueToScreen(axisValue);
                }
                else if (this.YAxis == linearAxis)
                {
                    screenPoint = fixDivLinearAxis.YValueToScreen(axisValue);                    
                }
            }
        }

        private double ScreenToXValue(double screenCoord, double minValue, double maxValue, Axis chartAxis)
        {
            var serieValue = 0.0;
            FixDivLinearAxis linearAxis;
            if ((linearAxis = chartAxis as FixDivLinearAxis) != null)
            {
                var fixDivLinearAxis = linearAxis;
                var axisValue = fixDivLinearAxis.XScreenToValue(screenCoord);
                serieValue = this.AxisValueToValue(axisValue, minValue, maxValue, fixDivLinearAxis);
            }

            return serieValue;
        }

        private double ScreenToYValue(double screenCoord, double minValue, double maxValue, Axis chartAxis)
        {
            var serieValue = 0.0;
            FixDivLinearAxis linearAxis;
            if ((linearAxis = chartAxis as FixDivLinearAxis) != null)
            {
                var fixDivLinearAxis = linearAxis;
                var axisValue = fixDivLinearAxis.YScreenToValue(screenCoord);
                serieValue = this.AxisValueToValue(axisValue, minValue, maxValue, fixDivLinearAxis);
            }

            return serieValue;
        }

        /// <summary>
        /// Converts the x axis screen coordinate to a serie value.
        /// </summary>
        /// <param name="xScreenCoord">The x screen coordinate.</param>
        /// <returns>A double serie value.</returns>
        public double XScreenToValue(double xScreenCoord)
        {
            var value = 0.0;
            
            string unit;
            double xMinValue, xMaxValue;
            // Returns 0 when the X axis is not a FixDivLinearAxis with divisions.
            if (this.GetXAxisMinMaxValue(out xMinValue, out xMaxValue, out unit))
            {
                value = this.ScreenToXValue(xScreenCoord, xMinValue, xMaxValue, this.XAxis); 
            }

            return value;
        }

        /// <summary>
        /// Converts the y axis screen coordinate to a serie value.
        /// </summary>
        /// <param name="yScreenCoord">The y axis screen coordinate.</param>
        /// <returns>A double serie value.</returns>
        public double YScreenToValue(double yScreenCoord)
        {            
            var value = 0.0;

            string unit;
            double yMinValue, yMaxValue;
            if (this.GetYAxisMinMaxValue(out yMinValue, out yMaxValue, out unit))
            {
                value = this.ScreenToYValue(yScreenCoord, yMinValue, yMaxValue, this.YAxis);
            }

            return value;
        }

        /// <summary>
        /// Converts the given serie value to a axis value.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="value">The value.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <param name="chartAxis">The chart axis.</param>
        /// <returns>The axis value of the given gain and offset.</returns>
        private double ValueToAxisValue(Axis axis, double value, double minValue, double maxValue, FixDivLinearAxis chartAxis)
        {
            var axisValue = 0.0;
            if (chartAxis != null)
            {
                double axisMinValue, axisMaxValue;
                chartAxis.GetMinMax(out axisMinValue, out axisMaxValue);

                // A zero-width value range, such as gain 0 after ResetYAxisScaling, maps every
                // value to the middle of the axis instead of dividing by zero.
                if (Math.Abs(maxValue - minValue) <= Double.Epsilon)
                {
                    axisValue = axisMinValue + (axisMaxValue - axisMinValue) / 2;
                }
                else
                {
                    // While zoomed, X values left of the range are pinned to its minimum and Y
                    // values above the range are pinned to its maximum. Other out-of-range values
                    // are mapped linearly beyond the axis ends.
                    if ((axis == this.XAxis) && (this.IsXAxisZoomed) && (value < minValue))
                    {
                        value = minValue;
                    }

                    if ((axis == this.YAxis) && (this.IsYAxisZoomed) && (value > maxValue))
                    {
                        value = maxValue;
                    }

                    // Linear map of [minValue, maxValue] onto the axis range. With values 0..10 on
                    // an axis 0..8, value 5 gives 4 and value 12 gives 9.6.
                    var relativeValue = value - minValue;
                    relativeValue *= axisMaxValue - axisMinValue;
                    relativeValue /= maxValue - minValue;
                    axisValue = axisMinValue + relativeValue;

                    if (axis == this.XAxis)
                    {
                        if (Math.Abs(this._xGain - this._horizontalFixDivAxisGainOffsetScaling.Gain) > Double.Epsilon)
                        { 
                            this._xGain = this._horizontalFixDivAxisGainOffsetScaling.Gain;
                        }
                    }
                    else if ((axis == this.YAxis) && 
                    (Math.Abs(this._yGain - this._verticalFixDivAxisGainOffsetScaling.Gain) > Double.Epsilon))
                    {
                        this._yGain = this._verticalFixDivAxisGainOffsetScaling.Gain;
                    }
                    
                }
            }

            return axisValue;
        }

        /// <summary>
        /// Converted the given axis value to a serie value.
        /// </summary>
        /// <param name="axisValue">The axis value</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value</param>
        /// <param name="axis">The axis.</param>
        /// <returns>The serie value of the given gain and offset.</returns>
        private double AxisValueToValue(double axisValue, double minValue, double maxValue, FixDivLinearAxis axis)
        {
            var serieValue = 0.0;
            if (axis != null)
            {
                double axisMinValue, axisMaxValue;
                axis.GetMinMax(out axisMinValue, out axisMaxValue);
                
                // A zero-width axis returns the middle of the value range.
                if (Math.Abs(axisMaxValue - axisMinValue) < double.Epsilon)
                {
                    serieValue = minValue + (maxValue - minValue) / 2;
                }
                else
                {
                    if ((axis == this.XAxis) && (this.IsXAxisZoomed) && (axisValue < axisMinValue))
                    {
                        axisValue = axisMinValue;
                    }

                    if ((axis == this.YAxis) && (this.IsYAxisZoomed) && (axisValue > axisMaxValue))
                    {
                        axisValue = axisMaxValue;
                    }

                    // Inverse of ValueToAxisValue, but the result is always clamped to [minValue,
                    // maxValue]. With values 0..10 on an axis 0..8, axis value 4 gives 5, and 9
                    // gives 11.25, which is clamped to 10.
                    var relativeDelta = axisValue - axisMinValue;
                    relativeDelta *= maxValue - minValue;
                    relativeDelta /= axisMaxValue - axisMinValue;

                    serieValue = minValue + relativeDelta;
                    if (serieValue > maxValue)
                    {
                        serieValue = maxValue;
                    }
                    else if (serieValue < minValue)
                    {
                        serieValue = minValue;
                    }
                }
            }

            return serieValue;
        }

        public override void Render(IRenderContext rc, PlotModel model)
        {
            var actualCount = this.Points.Count;

            // For an empty series nothing happens, not even axis verification.
            if (actualCount == 0)
            {
                return;
            }

            this.VerifyAxes();

            var clippingRect = this.GetClippingRect();
            List<ScreenPoint> pointsToRender = new List<ScreenPoint>();
            List<ScreenPoint> brokenLinesToRender = new List<ScreenPoint>();
            ScreenPoint previousSeriesPoint = default(ScreenPoint);
            bool isPreviousSeriesPointUndefined = false;

            var renderBrokenLines = this.BrokenLineThickness > 0 && this.BrokenLineStyle != LineStyle.None;

            // Points is enumerated while holding _pointsLock. After the loop only the screen-point
            // copies are used.
            lock (this._pointsLock)
            {
                // Transform all points to screen coordinates
                foreach (var dataPoint in this.Points)
                {
                    // An invalid point ends the current run. The run is drawn at once and a gap is
                    // marked, so the line is never drawn across the invalid point.
                    if (!this.IsValidPoint(dataPoint, this.XAxis, this.YAxis))
                    {
                        this.RenderPoints(rc, clippingRect, pointsToRender);
                        pointsToRender.Clear();
                        isPreviousSeriesPointUndefined = true;
                        continue;
                    }

                    // Transform gives the plain axis position as a fallback. ValueToScreen then
                    // overwrites each coordinate with the gain/offset mapping when that axis is a
                    // FixDivLinearAxis with at least one division.
                    var screenPoint = this.XAxis.Transform(dataPoint.X, dataPoint.Y, this.YAxis);
                    this.ValueToScreen(dataPoint.X, dataPoint.Y, ref screenPoint);
					pointsToRender.Add(screenPoint);

                    if (renderBrokenLines)
                    {
                        // The broken-line segment joins the last valid point before the gap to the
                        // first valid point after it.
                        if (isPreviousSeriesPointUndefined)
                        {
                            brokenLinesToRender.Add(previousSeriesPoint);
                            brokenLinesToRender.Add(screenPoint);
                            isPreviousSeriesPointUndefined = false;
                        }

                        previousSeriesPoint = screenPoint;
                    }
                }
            }

            // Render the line
            this.RenderPoints(rc, clippingRect, pointsToRender);

            // Draw broken lines if defined and there are any
            if (renderBrokenLines)
            {
                rc.DrawClippedLineSegments(brokenLinesToRender, clippingRect, this.BrokenLineColor, this.BrokenLineThickness, this.BrokenLineStyle, this.LineJoin, false);
            }

            if (this.LabelFormatString != null)
            {
                this.RenderPointLabels(rc, clippingRect);
            }
        }

        public override void RenderLegend(IRenderContext rc, OxyRect legendBox)
        {
            // Nothing is drawn into legendBox. Each legend render pushes the readouts into
            // SerieInfo and into the plot model's TimebaseInfo.
            this.UpdateLegend();
        }

        /// <summary>
        /// Sets the default values.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        protected internal override void SetDefaultValues(PlotModel model)
        {
            // Defaults apply only when no Color is set: the model's default line style replaces
            // Undefined, the default colour is stored for ActualColor, and MarkerFill takes that
            // colour if unset.
            if (this.Color == null)
            {
                if (this.LineStyle == LineStyle.Undefined)
                {
                    this.LineStyle = model.GetDefaultLineStyle();
                }

                this._defaultColor = model.GetDefaultColor();

                if (this.MarkerFill == null)
                {
                    this.MarkerFill = this._defaultColor;
                }
            }
        }

        /// <summary>
        /// Updates the maximum and minimum values.
        /// </summary>
        protected internal override void UpdateMaxMin()
        {
            if (this.Smooth)
            {
                // interpolated points might exceed the min/max of the original points, so include these extra points
                base.UpdateMaxMin();
                // base.UpdateMaxMin must run first, because ResetSmoothedPoints reads MinX..MaxY
                // for its tolerance. The spline can overshoot the sample extremes, so its points
                // can widen the range.
                this.ResetSmoothedPoints();
                foreach (var pt in this.SmoothedPoints)
                {
                    this.MinX = Math.Min(this.MinX, pt.X);
                    this.MinY = Math.Min(this.MinY, pt.Y);
                    this.MaxX = Math.Max(this.MaxX, pt.X);
                    this.MaxY = Math.Max(this.MaxY, pt.Y);
                }
            }
            else
            {
                base.UpdateMaxMin();
            }
        }

        /// <summary>
        /// Renders the legend on the line.
        /// </summary>
        /// <param name="rc">
        /// The render context.
        /// </param>
        /// <param name="clippingRect">
        /// The clipping rectangle.
        /// </param>
        protected void RenderLegendOnLine(IRenderContext rc, OxyRect clippingRect)
        {
        }

        /// <summary>
        /// Renders the serie points data.
        /// </summary>
        /// <param name="rc">
        /// The render context.
        /// </param>
        /// <param name="clippingRect">
        /// The clipping rectangle.
        /// </param>
        /// <param name="pointsToRender">
        /// The points to render.
        /// </param>
        protected void RenderPoints(IRenderContext rc, OxyRect clippingRect, IList<ScreenPoint> pointsToRender)
        {
            IList<ScreenPoint> renderPoints = pointsToRender;

            if (this.Smooth)
            {
                // The spline is built on points resampled to MinimumSegmentLength. Markers are
                // still drawn at the original points.
                renderPoints = CanonicalSplineHelper.CreateSpline(renderPoints.ResamplePoints(this.MinimumSegmentLength), 0.5, null, false, 0.25);
            }

            // Render the line
            if (this.StrokeThickness > 0 && this.ActualLineStyle != LineStyle.None)
            {
                this.RenderSmoothedLine(rc, clippingRect, renderPoints);
            }

            // render markers over the line
            if (this.MarkerType != MarkerType.None)
            {
                rc.DrawMarkers(pointsToRender, clippingRect, this.MarkerType, this.MarkerOutline, new[] { this.MarkerSize }, this.MarkerFill, this.MarkerStroke, this.MarkerStrokeThickness);
            }
        }

        /// <summary>
        /// Renders the smoothed line.
        /// </summary>
        /// <param name="rc">
        /// The rendering context.
        /// </param>
        /// <param name="clippingRect">
        /// The clipping rect.
        /// </param>
        /// <param name="pointsToRender">
        /// The points to render.
        /// </param>
        protected virtual void RenderSmoothedLine(IRenderContext rc, OxyRect clippingRect, IList<ScreenPoint> pointsToRender)
        {
            // Corners are added here, after any smoothing in RenderPoints. With Smooth on they are
            // therefore placed between spline points rather than between samples.
            if (this._sampleHold)
            {
                this.AddSampleHoldPoints(pointsToRender);
            }

            // Render the line
            LineRenderingHelper.DrawClippedLine(
                    rc,
                    pointsToRender,
                    clippingRect,
                    this.MinimumSegmentLength * this.MinimumSegmentLength,
                    this.GetSelectableColor(this.ActualColor),
                    this.StrokeThickness,
                    this.ActualLineStyle.GetDashArray(),
                    this.LineJoin);
        }

        /// <summary>
        /// Renders the point labels.
        /// </summary>
        /// <param name="rc">
        /// The render context.
        /// </param>
        /// <param name="clippingRect">
        /// The clipping rectangle.
        /// </param>
        protected void RenderPointLabels(IRenderContext rc, OxyRect clippingRect)
        {
            var index = -1;

            foreach (var dataPoint in this.Points)
            {
                index++;
                if (!this.IsValidPoint(dataPoint, this.XAxis, this.YAxis))
                {
                    continue;
                }

                var pt = this.XAxis.Transform(dataPoint.X, dataPoint.Y, this.YAxis);
                pt.Y -= this.LabelMargin;
                if (!clippingRect.Contains(pt))
                {
                    continue;
                }

                var item = this.GetItem(index);
                var text = StringHelper.Format(this.ActualCulture, this.LabelFormatString, item, dataPoint.X, dataPoint.Y);

                rc.DrawClippedText(clippingRect, pt, text, this.ActualTextColor, this.ActualFont, this.ActualFontSize, this.ActualFontWeight, 0, HorizontalAlignment.Center, VerticalAlignment.Bottom);
            }
        }

        protected void ResetSmoothedPoints()
        {
            // The tolerance is the larger of the X and Y spans divided by ToleranceDivisor; X
            // 0..1000 and Y −5..5 give 1000/200 = 5.
            var minimumTolerance = Math.Abs(Math.Max(this.MaxX - this.MinX, this.MaxY - this.MinY) / ToleranceDivisor);
            this._smoothedPoints = CanonicalSplineHelper.CreateSpline(this.Points, 0.5, null, false, minimumTolerance);
        }

        /// <summary>
        /// Reset the serie.
        /// </summary>
        public void Reset()
        {
            this.Title = string.Empty;
            this.IsVisible = false;
            this.ClearSerieInfo();
        }

        /// <summary>
        /// Round offset and gain according to the decimal places.
        /// </summary>
        /// <param name="gainOffsetScaling">The offset and gain.</param>
        private void RoundScaling(ref FixDivAxisGainOffsetScaling gainOffsetScaling)
        {
            // Both values are rounded at the digit chosen from the gain. For example, gain 123.4
            // with 2 decimal places gives digit 1 (tens), so the gain becomes 130 and an offset of
            // 47.5 becomes 40.
            var decimalPlaces = this.GetRoundingDecimalPlaces(gainOffsetScaling.Gain, gainOffsetScaling.DecimalPlaces);
            gainOffsetScaling.Gain = this.RoundUp(gainOffsetScaling.Gain, decimalPlaces);
            gainOffsetScaling.Offset = this.RoundDown(gainOffsetScaling.Offset, decimalPlaces);
        }

        /// <summary>
        /// Round down value according to the given roundingDecimalPlaces value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="roundingDecimalPlaces">The decimal places.</param>
        /// <returns>The rounded value.</returns>
        private double RoundDown(double value, int roundingDecimalPlaces)
        {
            var originalIsNegative = value < 0;   // If number is negative -> will be floored/ceiled in oposite direction.
            value = Math.Abs(value);
            var roundedValue = value;

            if (value > (float.MinValue + Double.Epsilon))
            {
                if (roundingDecimalPlaces >= 0)
                {
                    for (int i = 0; i < roundingDecimalPlaces; i++)
                    {
                        roundedValue = roundedValue / 10d;
                    }

                    // Values smaller than one unit of the chosen digit, such as 0.4 at digit 0 or
                    // 0.004 at digit −2, are returned unrounded.
                    if ((int)roundedValue > 0)
                    {
                        // Rounding is applied to the absolute value and negated afterwards, so the
                        // net effect is toward negative infinity: at digit 0, 12.3 gives 12 and
                        // −12.3 gives −13.
                        roundedValue = originalIsNegative ? Math.Ceiling(roundedValue) : Math.Floor(roundedValue);

                        for (int i = 0; i < roundingDecimalPlaces; i++)
                        {
                            roundedValue = roundedValue * 10d;
                        }
                    }
                    else
                    {
                        roundedValue = value;
                    }
                }
                else
                {
                    // A negative digit rounds after the decimal point: 0.0123 at −2 is scaled to
                    // 1.23, rounded, and scaled back, giving 0.01 here and 0.02 in RoundUp.
                    for (int i = 0; i > roundingDecimalPlaces; i--)
                    {
                        roundedValue = roundedValue * 10d;
                    }

                    if ((int)roundedValue > 0)
                    {
                        roundedValue = originalIsNegative ? Math.Ceiling(roundedValue) : Math.Floor(roundedValue);

                        for (int i = 0; i > roundingDecimalPlaces; i--)
                        {
                            roundedValue = roundedValue / 10d;
                        }
                    }
                    else
                    {
                        // Return original value to avoid calculation rest
                        roundedValue = value;
                    }
                }
            }
                        
            if (originalIsNegative)
            {
                roundedValue = roundedValue * -1d;
            }

            return roundedValue;
        }

        /// <summary>
        /// Round up value according to the given roundingDecimalPlaces value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="roundingDecimalPlaces">The decimal places.</param>
        /// <returns>The rounded value.</returns>
        private double RoundUp(double value, int roundingDecimalPlaces)
        {
            var originalIsNegative = value < 0;   // If number is negative -> will be floored/ceiled in opposite direction.
            value = Math.Abs(value);
            var roundedValue = value;

            // Values at or beyond float.MaxValue are returned unrounded.
            if (value < (float.MaxValue - Double.Epsilon))
            {
                if (roundingDecimalPlaces >= 0)
                {
                    for (int i = 0; i < roundingDecimalPlaces; i++)
                    {
                        roundedValue = roundedValue / 10d;
                    }

                    if ((int)roundedValue > 0)
                    {
                        // The net effect is toward positive infinity: at digit 0, 12.3 gives 13
                        // and −12.3 gives −12. The small-value rule of RoundDown applies here too.
                        roundedValue = originalIsNegative ? Math.Floor(roundedValue) : Math.Ceiling(roundedValue);

                        for (int i = 0; i < roundingDecimalPlaces; i++)
                        {
                            roundedValue = roundedValue * 10d;
                        }
                    }
                    else
                    {
                        roundedValue = value;
                    }
                }
                else
                {
                    for (int i = 0; i > roundingDecimalPlaces; i--)
                    {
                        roundedValue = roundedValue * 10d;
                    }

                    if ((int)roundedValue > 0)
                    {
                        roundedValue = originalIsNegative ? Math.Floor(roundedValue) : Math.Ceiling(roundedValue);

                        for (int i = 0; i > roundingDecimalPlaces; i--)
                        {
                            roundedValue = roundedValue / 10d;
                        }
                    }
                    else
                    {
                        // Return original value to avoid calculation rest
                        roundedValue = value;
                    }
                }
            }
            
            if (originalIsNegative)
            {
                roundedValue = roundedValue * -1d;
            }

            return roundedValue;
        }

        /// <summary>
        /// Gets the rounding decimal places.
        /// </summary>
        /// <param name="deltaValue">The delta value.</param>
        /// <param name="minimalDecimalPlaces">The minimal decimal places.</param>
        /// <returns>The number of decimal places to round to.</returns>
        private int GetRoundingDecimalPlaces(double deltaValue, int minimalDecimalPlaces)
        {
            // Returns the power of ten to round at, leaving about two significant digits of
            // deltaValue: 37 gives 0, 123.4 gives 1 (tens), and 0.0123 gives −3 (thousandths). The
            // result is never below −|minimalDecimalPlaces|, so with 2 decimal places 0.0123 is
            // rounded at −2 instead.
            var roundingDecimalPlaces = 0;
            var workingValue = deltaValue;
            minimalDecimalPlaces = -1 * Math.Abs(minimalDecimalPlaces);   

            if (workingValue < (float.MaxValue - Double.Epsilon))
            {
                if (Math.Abs(workingValue) >= 1)
                {
                    while ((int)(workingValue / 10) > 0 && (workingValue / 10) != workingValue)
                    {
                        roundingDecimalPlaces++;
                        workingValue = workingValue / 10;
                    }
                }
                else if (Math.Abs(workingValue) < 1)
                {
                    // The second condition ends the loop for 0, because 0 times 10 is still 0. A
                    // zero delta therefore yields 0.
                    while ((int)(workingValue / 10) == 0 && (workingValue * 10 != workingValue))
                    {
                        workingValue = workingValue * 10;
                        roundingDecimalPlaces--;
                    }

                    roundingDecimalPlaces++;
                }
            }
            
            roundingDecimalPlaces--;
            if (roundingDecimalPlaces < minimalDecimalPlaces)
            {
                roundingDecimalPlaces = minimalDecimalPlaces;
            }

            return roundingDecimalPlaces;
        }

        private void LimitValue(double minValue, double maxValue, ref double value)
        {
            // If minValue is greater than maxValue, the second check wins and the result is
            // minValue.
            if (value > maxValue)
            {
                value = maxValue;
            }
            
            if (value < minValue)
            {
                value = minValue;
            }
        }

        private string FormatNaNValue(int decimalPlaces)
        {
            // Zero followed by decimalPlaces zeros after the point: 3 gives 0.000, and 0 or less
            // gives 0. The point is always '.', whatever the culture.
            var notANumber = "0";

            if (decimalPlaces > 0)
            {
                notANumber += ".";
            }

            for (var i = 0; i < decimalPlaces; i++)
            {
                notANumber += "0";
            }

            return notANumber;
        }

        private void ClearSerieInfo()
        {
            this.SerieInfo.Title = string.Empty;
        }

        #endregion
    }
}
