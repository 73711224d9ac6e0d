using System;
using System.Collections.Generic;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Render;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes
{
    /// <summary>
    /// Represents a linear axis divided into a fixed number of divisions.
    /// </summary>
    public class FixDivLinearAxis : Axis
    {
        /// <summary>
        /// Fields tied to tick layout: _firstTickValue, _tickIncrement and _decCount are recomputed
        /// from the range and _autoTicks. _unzoomMin and _unzoomMax hold the range last set through
        /// SetMinMax, which UndoZoom passes back to the series.
        /// </summary>
        private double _firstTickValue;
        private double _tickIncrement;
        private double _zoomLimit;
        private int _decCount;
        private int _numberOfDivs;
        private double _unzoomMin;
        private double _unzoomMax;
        
        private bool _autoTicks;
        private bool _discrete;
        /// <summary>
        /// Rebuilt from the series passed to UpdateFromSeries and read without a lock. The tracker
        /// queries below look only at this list.
        /// </summary>
        private readonly List<FixDivLineSeries> _relatedVisibleSeries = new List<FixDivLineSeries>();
        /// <summary>
        /// Every FixDivLineSeries of the plot model. SetZoomMinMax and UndoZoom read it under a
        /// lock on the list itself, and the rebuild takes the same lock.
        /// </summary>
        private readonly List<FixDivLineSeries> _relatedAllSeries = new List<FixDivLineSeries>();
        private FixDivPlotModel _fixDivPlotModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixDivLinearAxis"/> class.
        /// </summary>
        /// <param name="plotModel">The chart ploteModel.</param>
        public FixDivLinearAxis(FixDivPlotModel plotModel)
        {
            this.RenderLabels = false;
            this.MajorTickSize = 4;
            this.MajorGridlineStyle = LineStyle.Dot;
            this.Padding = new OxyThickness();

            this.FractionUnit = 1;
            this.FractionUnitSymbol = null;
            this.FormatAsFractions = false;
            this.TickStyle = TickStyle.None;

            // The field is assigned here, but the tracker methods look up the model through
            // PlotModel.
            this._fixDivPlotModel = plotModel;

            this._tickIncrement = 1.0;
            this._firstTickValue = 0;
            this._decCount = 0;
            this._numberOfDivs = 1;
            // The fields are set before InitTickIncrements runs, because it derives the range from
            // _numberOfDivs. With one division the axis starts at 0..1 with increment 1 and no
            // decimals.
            this._zoomLimit = AbsoluteMaximum;
            this.InitTickIncrements();
        }

        public FixDivLinearAxis(FixDivPlotModel plotModel, AxisPosition pos, string title):this(plotModel)
        {
            Position = pos;
            Title = title;
        }

        /// <summary>
        /// Chains through the overloads below, so their bodies run first. The minor tick and pan
        /// settings here are applied last.
        /// </summary>
        public FixDivLinearAxis(FixDivPlotModel plotModel, AxisPosition pos, double minimum = double.NaN, double maximum = double.NaN, string title = null)
            :this(plotModel, pos, minimum, maximum, double.NaN, double.NaN, title)
        {
            ShowMinorTicks = false;
            MinorGridlineThickness = 0;
            IsPanEnabled = false;
        }

        /// <summary>
        /// Minimum and Maximum are assigned directly rather than through SetMinMax. _unzoomMin and
        /// _unzoomMax keep the 0..divisions range from construction.
        /// </summary>
        public FixDivLinearAxis(FixDivPlotModel plotModel, AxisPosition pos, double minimum, double maximum, double majorStep, double minorStep, string title = null)
            : this(plotModel, pos, title)
        {
            Minimum = minimum;
            Maximum = maximum;
            MajorStep = majorStep;
            MinorStep = minorStep;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to render the labels of the axis.
        /// </summary>
        /// <value><c>true</c> if the labels should be rendered, else <c>false</c>.</value>
        public bool RenderLabels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to format the values of the axis as fractions.
        /// </summary>
        /// <value><c>true</c> if the values should be formatted as fractions; otherwise, <c>false</c> .</value>
        public bool FormatAsFractions { get; set; }

        /// <summary>
        /// Gets or sets the fraction unit.
        /// </summary>
        /// <value>The fraction unit.</value>
        /// <remarks>
        /// If you specify <c>FractionUnit=Math.PI</c> and <c>FractionUnitSymbol=" π"</c>,
        /// then the actualMaximum 6.28 of the axis will be formatted as "2 π" instead of "6.28".
        /// if you specify <c>FractionUnit=2. * Math.PI</c> and <c>FractionUnitSymbol=" Tau"</c>,
        /// then the actualMaximum 6.28 of the axis will be formatted as "Tau" instead of "6.28".
        /// </remarks>
        public double FractionUnit { get; set; }

        /// <summary>
        /// Gets or sets the fraction unit symbol.
        /// </summary>
        /// <value>The fraction unit symbol.</value>
        public string FractionUnitSymbol { get; set; }

        /// <summary>
        /// Gets or sets the plotting area padding.
        /// </summary>
        public OxyThickness Padding { get; set; }

        /// <summary>
        /// The double value formatted as a string.
        /// </summary>
        /// <param name="x">The value to format as a string.</param>
        /// <returns>A string representing the double value.</returns>
        public override string FormatValue(double x)
        {
            // Format as fraction if requested
            if (this.FormatAsFractions)
            {
                // 1.0E-6 is the tolerance handed to the fraction formatter.
                return FractionHelper.ConvertToFractionString(x, FractionUnit, FractionUnitSymbol, 1.0E-6, this.ActualCulture);
            }
            return base.FormatValue(x);

        }

        public override bool IsXyAxis()
        {
            return true;
        }

        internal override void UpdateFromSeries(IEnumerable<CommonNetLib.ChartCtrl.Series.Series> series)
        {
            //update related series (that have axes)
            _relatedVisibleSeries.Clear();
            foreach (CommonNetLib.ChartCtrl.Series.Series s in series)
            {
                // Series of other types are ignored, so a plot with no FixDivLineSeries leaves
                // both lists empty. All zoom and tracker calls then do nothing.
                FixDivLineSeries ser = s as FixDivLineSeries;
                if (ser != null)
                {
                    _relatedVisibleSeries.Add(ser);
                }
            }
            //update related all series available in plot model (lock these series during this process)
            lock (_relatedAllSeries)
            {
                _relatedAllSeries.Clear();
                // Without a plot model the all-series list stays empty, and SetZoomMinMax and
                // UndoZoom reach no series.
                if (PlotModel != null)
                {
                    foreach (CommonNetLib.ChartCtrl.Series.Series s in PlotModel.Series)
                    {
                        FixDivLineSeries ser = s as FixDivLineSeries;
                        if (ser != null)
                        {
                            _relatedAllSeries.Add(ser);
                        }

                    }
                }
            }
        }

        public override void Render(IRenderContext rc, CommonNetLib.ChartCtrl.PlotModel model, AxisLayer axisLayer, int pass)
        {
            var renderer = new FixDivHorizontalAndVerticalAxisRenderer(rc, model);
            renderer.Render(this, pass);
        }

        public override OxySize Measure(IRenderContext rc)
        {
            double axisMinVal = this.ActualMinimum;
            double axisMaxVal = this.ActualMaximum;

            // The major step is one division of the current range. For example, -5..5 with 10
            // divisions gives 1. A zero division count makes this double division yield Infinity
            // or NaN, not an exception.
            this.ActualMajorStep = Math.Abs(axisMaxVal - axisMinVal) / _numberOfDivs;

            return InternalMeasure(rc);
        }

        public virtual OxySize InternalMeasure(IRenderContext rc)
        {
            IList<double> majorTickValues;
            IList<double> minorTickValues;
            IList<double> veryMinorTickValues;
            // Arguments are out parameters in the order the base method declares. Label sizes
            // below are taken from the first list.
            this.GetTickValues(out veryMinorTickValues, out majorTickValues, out minorTickValues);

            var maximumTextSize = new OxySize();
            var maximumTicklabelSize = new OxySize();

            // When labels are off, both sizes stay zero, so only tick size and tick-to-label
            // distance add to the size.
            if (this.RenderLabels)
            {
                foreach (double val in veryMinorTickValues)
                {
                    string s = this.FormatValue(val);
                    OxySize size = rc.MeasureText(s, this.ActualFont, this.ActualFontSize, this.ActualFontWeight);

                    if (size.Width > maximumTextSize.Width)
                    {
                        maximumTextSize.Width = size.Width;
                    }

                    if (size.Height > maximumTextSize.Height)
                    {
                        maximumTextSize.Height = size.Height;
                    }
                }

                // This holds the title size, not a tick label size. Its height decides whether
                // title space is reserved.
                maximumTicklabelSize = rc.MeasureText(this.ActualTitle, this.ActualFont, this.ActualFontSize, this.ActualFontWeight);
            }

            double width = 0, height = 0;
            if (IsHorizontal())
            {
                height = 0.0;

                switch (this.TickStyle)
                {
                    case TickStyle.Outside:
                        height += this.MajorTickSize;
                        break;
                    case TickStyle.Crossing:
                        // A crossing tick takes three quarters of its length outside the axis
                        // line.
                        height += this.MajorTickSize*0.75;
                        break;
                }

                height += this.AxisTickToLabelDistance;
                height += maximumTextSize.Height;

                if (maximumTicklabelSize.Height > 0)
                {
                    height += this.AxisTitleDistance;
                    height += maximumTicklabelSize.Height;
                }
            }
            else
            {
                width = 0.0;

                switch (this.TickStyle)
                {
                    case TickStyle.Outside:
                        width += this.MajorTickSize;
                        break;
                    case TickStyle.Crossing:
                        width += this.MajorTickSize*0.75;
                        break;
                }

                width += this.AxisTickToLabelDistance;;
                width += maximumTextSize.Width;

                if (maximumTicklabelSize.Height > 0)
                {
                    width += this.AxisTitleDistance;
                    // On a vertical axis the title's height, not its width, adds to the axis
                    // width.
                    width += maximumTicklabelSize.Height;
                }
            }

            return new OxySize(width, height);
        }

        /// <summary>
        /// Resets the axis.
        /// </summary>
        public override void Reset()
        {
            // The series are restored to the unzoomed range before the base reset runs.
            this.UndoZoom();
            base.Reset();
        }

        public void SetZoomMinMax(double minimum, double maximum)
        {
            // The axis's own Minimum and Maximum are not changed here. Each series receives the
            // requested range together with this axis.
            if (!IsZoomEnabled)
            {
                return;
            }
            // An axis whose range has collapsed to one value passes no zoom on.
            if (Math.Abs(Minimum - Maximum) > Double.Epsilon)
            {
                // Written as a negated comparison so that a NaN bound fails it too, like a
                // reversed range.
                if (!(maximum >= minimum))
                {
                    return;
                }
                lock (_relatedAllSeries)
                {
                    //loop in all series of the plot
                    foreach (FixDivLineSeries s in _relatedAllSeries)
                    {
                        s.SetZoomMinMax(minimum, maximum, this);
                    }
                }
            }
        }

        public void SetNewTriggerTrackerPositionWithinZoomRange()
        {
            ScreenPoint updatedTriggerPosition = new ScreenPoint();
            // The model is updated only when some visible series has its tracker to the right of
            // its zoom offset. Otherwise the tracker stays where it was.
            if (GetCurrentMousePositionOfTriggerTrackerWithinZoomRange(ref updatedTriggerPosition))
            {
                FixDivPlotModel fixDivPlotModel = PlotModel as FixDivPlotModel;
                if (fixDivPlotModel != null)
                {
                    fixDivPlotModel.SetNewTriggerTrackerPosition(updatedTriggerPosition);
                }
            }
        }

        public void SetNewTrackerPositionWithinZoomRange()
        {
            ScreenPoint updatedMousePosition = new ScreenPoint();
            if (GetCurrentMousePositionOfTrackerWithinZoomRange(ref updatedMousePosition))
            {
                FixDivPlotModel fixDivPlotModel = PlotModel as FixDivPlotModel;
                if (fixDivPlotModel != null)
                {
                    fixDivPlotModel.SetNewTrackerPosition(updatedMousePosition);
                }
            }
        }

        /// <summary>
        /// Undo the zoom.
        /// </summary>
        public virtual void UndoZoom()
        {
            if (!IsZoomEnabled)
            {
                return;
            }
            lock (_relatedAllSeries)
            {
                //loop in all series of the plot
                foreach (FixDivLineSeries s in _relatedAllSeries)
                {
                    // The range passed is the one stored by SetMinMax, not the current Minimum and
                    // Maximum.
                    s.UndoZoom(_unzoomMin, _unzoomMax, this);
                }
            }
            //update tracker position because may be out of zoom range at at least one of the series
            SetNewTrackerPositionWithinZoomRange();

            //update trigger tracker position because may be out of zoom range at at least one of the series
            SetNewTriggerTrackerPositionWithinZoomRange();
        }

        /// <summary>
        /// Check if tick val is a label position on axis
        /// </summary>
        /// <param name="tickVal"></param>
        /// <returns></returns>
        protected virtual bool IsLabelOnAxis(double tickVal)
        {
            return false;
        }

        internal override void UpdateTransform(OxyRect bounds)
        {
            // Only top and bottom padding shrink the bounds; left and right padding are not
            // applied. The base transform sees the reduced rectangle.
            bounds.Height -= Padding.Bottom + Padding.Top;
            bounds.Top += Padding.Top;
            base.UpdateTransform(bounds);
        }

        /// <summary>
        /// Sets the range of the axis.
        /// </summary>
        /// <param name="minimum">The new minimum.</param>
        /// <param name="maximum">The new maximum.</param>
        private void SetMinMax(double minimum, double maximum)
        {
            // Storing the unzoomed range here is what lets UndoZoom return to it.
            Minimum = _unzoomMin = minimum;
            Maximum = _unzoomMax = maximum;
        }

        //function used to set the initial Ticks value, the number of decimal and the minimum value of axe
        private void InitTickIncrements()
        {
            // Each division spans one unit, so 10 divisions give 0..10 with ticks every 1.
            double maxMinusMin = _numberOfDivs;
            this.SetMinMax(0, maxMinusMin);
            SetTickIncrement(false, 1);
        }

        private void SetTickIncrement(bool autoTicks, double newIncrement)
        {
            // With autoTicks set, the increment and decimals are left as they were until
            // RefreshTickIncrement runs.
            this._autoTicks = autoTicks;
            if (!this._autoTicks)
            {
                _tickIncrement = newIncrement;
                // Decimals follow the increment's leading digit. For example, 0.25 gives
                // floor(-0.60) = -1, so 1 decimal, and 0.05 gives -2, so 2 decimals. Increments of
                // 1 or more give 0.
                var tempIntPos = (int) Math.Floor(Math.Log10(_tickIncrement));
                int decimals = 0;
                if (tempIntPos < 0)
                {
                    decimals = (int)Math.Abs(tempIntPos * 1.0); //*1.0 because may be a float
                }
                SetDecimals(decimals);
            }
        }

        private double GetFirstTickValue()
        {
            double retValue = _firstTickValue;

            if (_discrete)
            {
                // A discrete axis starts one increment earlier so that the cell before the first
                // tick is also covered.
                retValue = _firstTickValue - _tickIncrement;
            }

            return retValue;
        }

        //function used to find the next tick if exist
        private bool GetNextTickValue(double currentTick, ref double nextTick)
        {
            // A zero increment would repeat the same tick forever, so iteration stops at once.
            if (Math.Abs(this._tickIncrement) < double.Epsilon)
            {
                return false;
            }

            nextTick = currentTick + _tickIncrement;
            // A tick equal to Maximum is still produced.
            if (nextTick <= Maximum)
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Function used to return minimum and maxmum value of the axe
        /// </summary>
        /// <param name="minimum"></param>
        /// <param name="maximum"></param>
        public void GetMinMax(out double minimum, out double maximum)
        {
            minimum = this.Minimum;
            maximum = this.Maximum;
        }

        //function used to return the lenght of the axe in pixel
        private double GetAxisLength()
        {
            // Measured along X only, whatever the orientation. GetAxisHeight measures along Y.
            return Math.Abs(this.ScreenMax.X - this.ScreenMin.X) * 1.0; //*1.0 because may be a float
        }

        //function used to return the height of the axe in pixel
        private double GetAxisHeight()
        {
            return Math.Abs(this.ScreenMax.Y - this.ScreenMin.Y) * 1.0; //*1.0 because may be a float
        }

        /// <summary>
        /// function used to convert a horizontal position on the screen to an axis value
        /// Screeen is the control
        /// </summary>
        /// <param name="screenVal">A position on the screen (pixel)</param>
        /// <returns></returns>
        public double XScreenToValue(double screenVal)
        {
            // A collapsed range maps every position to Minimum and avoids dividing by zero.
            if (Math.Abs(this.Maximum - this.Minimum) < double.Epsilon)
            {
                return this.Minimum;
            }

            double pos;

            // This is the inverse of XValueToScreenStandard, apart from its floor. For example,
            // ScreenMin.X 50, ScreenMax.X 450, range 0..10 and screen 150 give 100 / 400 * 10 + 0
            // = 2.5.
            var xmin = this.ScreenMin.X;
            var xmax = this.ScreenMax.X;

            if (!IsHorizontal())
            {
                if (this.IsReversed)
                {
                    pos = screenVal - xmax;
                }
                else
                {
                    pos = xmin - screenVal;
                }
            }
            else
            {
                if (!IsReversed)
                {
                    pos = screenVal - xmin;
                }
                else
                {
                    pos = xmax - screenVal;
                }
            }

            double screenTotalAxisLength_X = GetAxisLength();

            // A zero-length axis gives Minimum instead of a division by zero.
            if (screenTotalAxisLength_X > 0)
            {
                return pos * 1.0 //*1.0 because may be a float
                       /
                       screenTotalAxisLength_X * (Maximum - Minimum)
                       +
                       Minimum;
            }
            else
            {
                return Minimum;
            }
        }


        /// <summary>
        /// this fonction convert a vertical position on the screen to an axis value
        /// Screeen is the control
        /// </summary>
        /// <param name="screenVal"></param>
        /// <returns></returns>
        public double YScreenToValue(double screenVal)
        {
            if (Math.Abs(this.Maximum - this.Minimum)< double.Epsilon)
            {
                return this.Minimum;
            }

            double pos;

            // Named the other way round from the screen fields: ymin holds ScreenMax.Y. This
            // matches YValueToScreenStandard, which places Minimum at ScreenMax.Y.
            double ymin = this.ScreenMax.Y;
            double ymax = this.ScreenMin.Y;

            if (!this.IsHorizontal())
            {
                if (this.IsReversed)
                {
                    pos = screenVal - ymax;
                }
                else
                {
                    pos = ymin - screenVal;
                }
            }
            else
            {
                if (!this.IsReversed)
                {
                    pos = screenVal - ymin;
                }
                else
                {
                    pos = ymax - screenVal;
                }
            }

            double screenTotalAxisLength_y = this.GetAxisHeight();
            // A zero-height axis gives 0, not Minimum.
            if (screenTotalAxisLength_y > 0)
            {
                return pos * 1.0 //*1.0 because may be a float
                       /
                       screenTotalAxisLength_y * (Maximum - Minimum)
                       +
                       Minimum;
            }
            else
            {
                return 0;
            }
        }

        private double XValueToScreenDiscrete(double horizontalValue)
        {
            // The nudge keeps a value stored just below a multiple, such as 2.9999999999999 with
            // increment 1, in the cell it belongs to.
            double offset = 1e-10;
            if (horizontalValue < 0)
            {
                offset = -0.0000000001;
            }
            // The cast truncates toward zero, then the value moves to the cell centre. With
            // increment 1, 3.7 gives 3.5, and -0.3 also gives 0.5 because it truncates to 0.
            horizontalValue = ((int)((horizontalValue + offset)/_tickIncrement))*_tickIncrement;
            horizontalValue += _tickIncrement/2.0;
            return XValueToScreenStandard(horizontalValue);
        }

        private double YValueToScreenDiscrete(double verticalValue)
        {
            double offset = 1e-10;
            if (verticalValue < 0)
            {
                offset = -0.0000000001;
            }
            // Same snapping as XValueToScreenDiscrete: truncate to a multiple of the increment,
            // then take the cell centre.
            verticalValue = ((int)((verticalValue + offset)/_tickIncrement))*_tickIncrement;
            verticalValue += _tickIncrement/2.0;
            return YValueToScreenStandard(verticalValue);
        }

        /// <summary>
        /// Function used to calculate the positon of axe tick (tickVal has not to be either ActualMinimum or ActualMaximum (but but MinorStep)
        /// </summary>
        /// <param name="tickVal"></param>
        /// <returns></returns>
        private double GetTickPos(double tickVal)
        {
            // Always converts along X.
            return XValueToScreenStandard(tickVal);
        }

        /// <summary>
        /// function used to set the 'perfect' Ticks value depending of the actualMaximum and 
        /// actualMinimum value... (tickIncrement = 1 * (10element(n)), 5 * (10element(n), 2 * (10element(n))
        /// </summary>
        private void RefreshTickIncrement()
        {
            if (!this._autoTicks)
            {
                return;
            }

            // A collapsed range sets the increment to 0, which makes GetNextTickValue stop
            // immediately.
            if (Math.Abs(Maximum - Minimum) < double.Epsilon)
            {
                _tickIncrement = 0.0;
                return;
            }

            // The increment depends only on orientation, never on the range. Horizontal gives
            // 10^floor(log10 100) = 100, so an increment of 500. Vertical gives 10^floor(log10 5)
            // = 1, so an increment of 5. Decimals always end at 0.
            double idealTickSize = (IsHorizontal() ? 100 : 5);
            double scalingFactor = Math.Pow(10.0, Math.Floor(Math.Log10(idealTickSize))); //eg. idealTickSize = 7 -> scalingFactor = 1
            int tempIntPos = (int)Math.Floor(Math.Log10(scalingFactor));
            int decimals = 0;
            if (tempIntPos < 0)
            {
                decimals = (int)Math.Abs(tempIntPos * 1.0); //*1.0 because may be a float
            }
            //scalingFactor = 1 
            //then tickincrement = 5
            _tickIncrement = (5.0) * scalingFactor;

            this.SetDecimals(decimals);
        }

        private void RefreshFirstTick()
        {
            // Finds the smallest multiple of the increment not below Minimum. A zero increment
            // falls through and uses Minimum itself.
            if (Math.Abs(this._tickIncrement)> double.Epsilon)
            {
                if (Math.Abs(Minimum) < double.Epsilon)
                {
                    this._firstTickValue = 0.0;
                    return;
                }

                if (this.Minimum > 0.0)
                {
                    // Minimum 7 with increment 5 truncates to 5, which is below 7, so the first
                    // tick steps up to 10.
                    _firstTickValue = ((((int)(Minimum / _tickIncrement))) * _tickIncrement);
                    while (_firstTickValue < Minimum)
                    {
                        _firstTickValue += _tickIncrement;
                    }
                    return;
                }

                // Minimum -7 with increment 5 truncates to -5, which is above -7, so it steps down
                // to -10. It does not equal -7, so it moves back up to -5. Minimum -10 stays -10.
                _firstTickValue = ((((int)(Minimum / _tickIncrement))) * _tickIncrement);
                while (_firstTickValue > Minimum)
                {
                    _firstTickValue -= _tickIncrement;
                }

                if (Math.Abs(_firstTickValue - Minimum) > double.Epsilon)
                {
                    _firstTickValue += _tickIncrement;
                }

                return;
            }

            _firstTickValue = Minimum;
        }

        //function used to change the number of decimal in axe
        private void SetDecimals(int decimals)
        {
            this._decCount = decimals;
        }

        /// <summary>
        /// Function used to return the number of Div
        /// </summary>
        /// <returns></returns>
        public int GetNbOfDivs()
        {
            return _numberOfDivs;
        }

        /// <summary>
        /// Function used to set the number of div on the axe
        /// </summary>
        /// <param name="numberOfDivs"></param>
        public void SetNbOfDivs(int numberOfDivs)
        {
            // The count is not checked. Calling this resets the range to 0..count, the increment
            // to 1 and the unzoomed range, discarding any earlier Minimum and Maximum.
            this._numberOfDivs = numberOfDivs;
            InitTickIncrements();
        }

        //return true in case where at least one of the x tracker is out of the zoom range
        public bool AtLeastOneLineTrackerXPositionIsOutOfZoomRangeOnTheLeft()
        {
            bool isOutOfRange = false;

            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                // Stops at the first visible series whose tracker lies left of its zoom offset.
                // The unit out value is overwritten and not used.
                if ((fixDivLineSeries != null) && (fixDivLineSeries.IsVisible))
                {
                    double trackerValue;
                    string trackerXUnit;
                    fixDivLineSeries.GetXAxisTrackerValue(out trackerValue, out trackerXUnit);
                    double zoomFirstValue;
                    fixDivLineSeries.GetXAxisScalingOffset(out zoomFirstValue, out trackerXUnit);//scaling - offset
                    if (trackerValue < zoomFirstValue)
                    {
                        isOutOfRange = true;
                        break;
                    }
                }
            }
            return isOutOfRange;
        }

        //return true in case where at least one of the x tracker is out of the zoom range
        public bool AtLeastOneLineTrackerXPositionIsOutOfZoomRangeOnTheRight()
        {
            bool isOutOfRange = false;

            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                if (fixDivLineSeries.IsVisible)
                {
                    double trackerValue;
                    string trackerXUnit;
                    fixDivLineSeries.GetXAxisTrackerValue(out trackerValue, out trackerXUnit);
                    double zoomFirstValue;
                    fixDivLineSeries.GetXAxisScalingOffset(out zoomFirstValue, out trackerXUnit); //scaling - offset
                    double zoomGain;
                    fixDivLineSeries.GetXAxisScalingGain(out zoomGain, out trackerXUnit); //scaling - gain
                    // The right edge is taken as the offset plus ten gains. With offset -5 and
                    // gain 1, a tracker at 6 is out of range.
                    if (trackerValue > zoomFirstValue + 10.0 * zoomGain)
                    {
                        isOutOfRange = true;
                        break;
                    }
                }
            }
            return isOutOfRange;
        }

        public bool TriggerTrackerPositionIsOutOfZoomRange()
        {
            bool isOutOfRange = false;

            // Only the first series in the list is examined, because the loop always breaks. Both
            // bounds count as out of range here, unlike the strict tests above. An empty list
            // gives false.
            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                double trackerValue = fixDivLineSeries.GetCurrentXValueOfTriggerTracker();

                double zoomFirstValue;
                string trackerXUnit;
                fixDivLineSeries.GetXAxisScalingOffset(out zoomFirstValue, out trackerXUnit);
                if (trackerValue <= zoomFirstValue)
                {
                    isOutOfRange = true;
                    break;
                }

                double zoomGain;
                fixDivLineSeries.GetXAxisScalingGain(out zoomGain, out trackerXUnit);
                if (trackerValue >= zoomFirstValue + 10.0 * zoomGain)
                {
                    isOutOfRange = true;
                }
                break;
            }
            return isOutOfRange;
        }

        public bool GetCurrentMousePositionOfTrackerWithinZoomRange(ref ScreenPoint mousePosition)
        {
            bool return_IsChanged = false;

            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                double trackerValue;
                string trackerXUnit;
                fixDivLineSeries.GetXAxisTrackerValue(out trackerValue, out trackerXUnit);

                double zoomFirstValue;
                fixDivLineSeries.GetXAxisScalingOffset(out zoomFirstValue, out trackerXUnit); //scaling - offset
                // Only the left bound is tested. mousePosition is left untouched when no series
                // qualifies.
                if (trackerValue > zoomFirstValue)
                {
                    // The tracker's X is converted with a Y value of 0.
                    fixDivLineSeries.ValueToScreen(trackerValue, 0, ref mousePosition);
                    return_IsChanged = true;
                    break;
                }
            }
            return return_IsChanged;
        }

        public bool GetCurrentMousePositionOfTriggerTrackerWithinZoomRange(ref ScreenPoint mousePosition)
        {
            bool return_IsChanged = false;

            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                //Get trigger tracker position in X
                double trackerValue = fixDivLineSeries.GetCurrentXValueOfTriggerTracker();
                double zoomFirstValue;
                string trackerXUnit;
                fixDivLineSeries.GetXAxisScalingOffset(out zoomFirstValue, out trackerXUnit); //scaling - offset
                // Same rule as the tracker: the first series whose trigger lies right of its
                // offset sets the position.
                if (trackerValue > zoomFirstValue)
                {
                    fixDivLineSeries.ValueToScreen(trackerValue, 0, ref mousePosition);
                    return_IsChanged = true;
                    break;
                }
            }
            return return_IsChanged;
        }

        //return true in case where at least one of the x tracker are updated
        public bool UpdateDraglineTrackerXyPosition(ref ScreenPoint position)
        {
            bool return_IsChanged = false;

            // Uses only the first visible series. The result is true whenever the list is not
            // empty.
            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                double trackerValueInvariantToZoom = fixDivLineSeries.GetCurrentXValueOfDraglineTracker();
                fixDivLineSeries.ValueToScreen(trackerValueInvariantToZoom, 0, ref position);
                return_IsChanged = true;
                break;
            }
            return return_IsChanged;
        }

        //return true in case where at least one of the x tracker are updated
        public bool UpdateTriggerTrackerPosition(ref ScreenPoint mousePosition)
        {
            bool return_IsChanged = false;

            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                double triggerTrackerValueInvariantToZoom = fixDivLineSeries.GetCurrentXValueOfTriggerTracker();
                fixDivLineSeries.ValueToScreen(triggerTrackerValueInvariantToZoom, 0, ref mousePosition);
                return_IsChanged = true;
                break;
            }
            return return_IsChanged;
        }

        public bool GetDraglineTrackerXValue(ref double horizontalTrackerValue)
        {
            bool return_IsChanged = false;

            // Stays 0 and returns false when there are no visible series.
            horizontalTrackerValue = 0;
            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                horizontalTrackerValue = fixDivLineSeries.GetCurrentXValueOfDraglineTracker();
                return_IsChanged = true;
                break;
            }
            return return_IsChanged;
        }

        //return true in case where at least one of the x tracker are updated
        public bool UpdateXValueOfCurrentTrackerPosition()
        {
            bool returnIsChanged = false;

            // Unlike the methods above, this updates every visible series.
            foreach (FixDivLineSeries fixDivLineSeries in this._relatedVisibleSeries)
            {
                fixDivLineSeries.UpdateYValuesAtCurrentTrackerPosition();
                returnIsChanged = true;
            }
            return returnIsChanged;
        }

        /// <summary>
        /// Method used to convert a horizontal value to a position in the screen
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double XValueToScreen(double value)
        {
            double retScreenPosition;

            // A collapsed range puts every value at the middle of the axis rather than dividing by
            // zero.
            if (Math.Abs(Maximum - Minimum) < double.Epsilon)
            {
                //eg set the axis at central position (instead of the exact position 0 as with standard axe)
                double axisLength = Math.Abs((ScreenMax.X - ScreenMin.X) / 2.0);
                if (IsHorizontal())
                {
                    retScreenPosition = ScreenMin.X + axisLength;
                }
                else
                {
                    retScreenPosition = ScreenMin.X - axisLength;
                }
            }
            else
            {
                // A discrete axis places values at the centre of their tick cell.
                if (!_discrete)
                {
                    retScreenPosition = XValueToScreenStandard(value);
                }
                else
                {
                    retScreenPosition = XValueToScreenDiscrete(value);
                }
            }

            return retScreenPosition;
        }

        /// <summary>
        /// Method used to convert a vertical value to a position in the screen
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double YValueToScreen(double value)
        {
            double retScreenPosition;

            if (Math.Abs(Maximum - Minimum) < double.Epsilon)
            {
                double axisLength = Math.Abs((ScreenMin.Y - ScreenMax.Y) / 2.0);
                if (IsHorizontal())
                {
                    retScreenPosition = ScreenMax.Y + axisLength;
                }
                else
                {
                    retScreenPosition = ScreenMax.Y - axisLength;
                }
            }
            else
            {
                if (!_discrete)
                {
                    retScreenPosition = YValueToScreenStandard(value);
                }
                else
                {
                    retScreenPosition = YValueToScreenDiscrete(value);
                }
            }

            return retScreenPosition;
        }

        /// <summary>
        /// Method used to convert a horizontal value to a position in the screen
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double XValueToScreenStandard(double value)
        {
            double retScreenPosition;
            // Floored to whole pixels. For example, range 0..10, length 400 and value 2.5 give an
            // offset of 100. Callers must ensure Maximum differs from Minimum; XValueToScreen
            // checks this, but this method does not.
            double offset = Math.Floor((value - Minimum) * GetAxisLength() / (Maximum - Minimum));

            if (IsHorizontal())
            {
                if (!IsReversed)
                {
                    retScreenPosition = ScreenMin.X + offset;
                }
                else
                {
                    retScreenPosition = ScreenMax.X - offset;
                }
            }
            else
            {
                if (!this.IsReversed)
                {
                    // A vertical axis runs leftward from ScreenMin.X, matching the sign used in
                    // XScreenToValue.
                    retScreenPosition = ScreenMin.X - offset;
                }
                else
                {
                    retScreenPosition = ScreenMax.X + offset;
                }
            }

            return retScreenPosition;
        }


        /// <summary>
        /// Method used to convert a vertical value to a position in the screen
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double YValueToScreenStandard(double value)
        {
            double retScreenPosition;
            // Same floor and range requirement as XValueToScreenStandard. Minimum maps to
            // ScreenMax.Y when the axis is not reversed.
            double offset = Math.Floor((value - Minimum) * GetAxisHeight() / (Maximum - Minimum));
            if (!IsVertical())
            {
                if (!this.IsReversed)
                {
                    retScreenPosition = ScreenMax.Y + offset;
                }
                else
                {
                    retScreenPosition = ScreenMin.Y - offset;
                }
            }
            else
            {
                if (!IsReversed)
                {
                    retScreenPosition = ScreenMax.Y - offset;
                }
                else
                {
                    retScreenPosition = ScreenMin.Y + offset;
                }
            }
            return retScreenPosition;
        }
    }
}
