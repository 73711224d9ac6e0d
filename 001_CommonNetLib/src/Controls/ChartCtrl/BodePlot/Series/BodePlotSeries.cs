/*
 * Extends a line series with its own X and Y scaling, a dragline tracker readout for the legend,
 * and its own hit testing. Each series keeps one scaling object per axis, whose min/max setters
 * raise paired change events, plus tracker X and Y values in data units. Moving the tracker
 * converts a screen X to a data X and interpolates Y linearly between points. It then writes
 * formatted texts into the series info, raising SerieInfoChanged only when they change, and into
 * the BodePlotModel's FrequencyBaseInfo. Nearest-point search and hit testing measure horizontal
 * screen distance only. Screen conversions work only with a BodeLogarithmicAxis on X and a
 * BodeLinearAxis on Y.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Axes;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Legend;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Manipulators;
using CommonNetLib.Controls.ChartCtrl.BodePlot.PlotModel;

#endregion

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Series
{
    /// <summary>
    /// Derives from LineSeries, so the base class supplies Points, MinX/MaxX, MinY/MaxY,
    /// ActualColor, Title and GetNearestPoint, which the members below read or override.
    /// </summary>
    public class BodePlotSeries : LineSeries
    {
        /// <summary>
        /// Legend data for this series: title, color and Y tracker text. The SerieInfo setter,
        /// UpdateSerieInfo and UpdateLegendYTrackerValue pass this same object in SerieInfoChanged.
        /// </summary>
        private BodeSerieInfo _bodeSerieInfo;
        /// <summary>
        /// X range, unit and decimal places for this series. The Get…Scaling methods hand out Clone
        /// copies, while SetXAxisMinMaxValue and the unit and decimal setters change this object in
        /// place.
        /// </summary>
        private BodeAxisMinMaxScaling _horizontalBodeAxisMinMaxScaling;
        /// <summary>
        /// Tracker position in X data units. OnTrackerMoved and
        /// UpdateYValuesAtCurrentTrackerPosition set it from a screen X;
        /// SetCurrentXValueOfDraglineTracker sets it directly.
        /// </summary>
        private double _horizontalTrackerValue;
        private BodeAxisMinMaxScaling _verticalBodeAxisMinMaxScaling;
        /// <summary>
        /// Y value interpolated at _horizontalTrackerValue. Only the two screen-based tracker
        /// methods recompute it, so setting the X value directly leaves it unchanged.
        /// </summary>
        private double _verticalTrackerValue;

        #region constructor region

        /// <summary>
        /// Creates a new instance of the <see cref="CommonNetLib.Controls.ChartCtrl.BodePlot.Series.BodePlotSeries"/> class.
        /// </summary>
        public BodePlotSeries()
        {
            // Default look is a solid line one pixel thick; the color overload then overrides the
            // thickness with its argument.
            LineStyle = LineStyle.Solid;
            StrokeThickness = 1;
            _horizontalBodeAxisMinMaxScaling = new BodeAxisMinMaxScaling();
            _verticalBodeAxisMinMaxScaling = new BodeAxisMinMaxScaling();
            _horizontalTrackerValue = 0.0d;
            _verticalTrackerValue = 0.0d;

            // The info title is copied from the base Title as it stands at this point. The color
            // starts as white until an overload or UpdateSerieInfo replaces it with the real line
            // color.
            _bodeSerieInfo = new BodeSerieInfo
                                 {
                                     Title = Title,
                                     Color = OxyColors.White
                                 };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonNetLib.Controls.ChartCtrl.BodePlot.Series.BodePlotSeries"/> class.
        /// </summary>
        /// <param name="title">
        /// The series title for the legend.
        /// </param>
        public BodePlotSeries(string title) : this()
        {
            // Runs after the parameterless constructor, so both scaling objects already exist. The
            // chained assignment gives the base Title and the legend title the same string.
            _bodeSerieInfo.Title = Title = title;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonNetLib.Controls.ChartCtrl.BodePlot.Series.BodePlotSeries"/> class.
        /// </summary>
        /// <param name="color">
        /// The line color.
        /// </param>
        /// <param name="strokeThickness">
        /// The stroke thickness.
        /// </param>
        /// <param name="title">
        /// The series title for the legend.
        /// </param>
        public BodePlotSeries(OxyColor color, double strokeThickness = 1, string title = null) : this()
        {
            // Sets both the base Color and the legend color, so the legend matches the line before
            // UpdateSerieInfo runs.
            Color = color;
            StrokeThickness = strokeThickness;
            _bodeSerieInfo.Title = Title = title;
            _bodeSerieInfo.Color = color;
        }

        #endregion //constructor region

        /// <summary>
        /// Screen position of the dragline tracker. Only its X is read, by
        /// UpdateYValuesAtCurrentTrackerPosition.
        /// </summary>
        public ScreenPoint DraglineTrackerPosition { get; set; }

        public BodeSerieInfo SerieInfo
        {
            get { return _bodeSerieInfo; }
            set
            {
                // Raises SerieInfoChanged on every assignment, even when the same instance is
                // assigned again. UpdateSerieInfo, by contrast, raises it only after a real
                // change.
                _bodeSerieInfo = value;
                OnSerieInfoChanged(new GenericEventArgs<BodeSerieInfo>(_bodeSerieInfo));
            }
        }

        /// <summary>
        /// Carries the live _bodeSerieInfo object, so handlers read the current title, color and
        /// tracker text from it.
        /// </summary>
        public event EventHandler<GenericEventArgs<BodeSerieInfo>> SerieInfoChanged;

        /// <summary>
        /// The X min and max events always fire as a pair from SetXAxisMinMaxValue, with min first,
        /// and both carry the same scaling object.
        /// </summary>
        public event EventHandler<GenericEventArgs<BodeAxisMinMaxScaling>> XAxisScalingMinValueChanged;

        public event EventHandler<GenericEventArgs<BodeAxisMinMaxScaling>> XAxisScalingMaxValueChanged;

        public event EventHandler<GenericEventArgs<BodeAxisMinMaxScaling>> YAxisScalingMinValueChanged;
        public event EventHandler<GenericEventArgs<BodeAxisMinMaxScaling>> YAxisScalingMaxValueChanged;

        /// <summary>
        /// Copies the delegate to a local before the null check, so an unsubscribe between the
        /// check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnSerieInfoChanged(GenericEventArgs<BodeSerieInfo> e)
        {
            var handler = SerieInfoChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Each scaling raiser uses the same copy-then-invoke pattern. They are virtual, so a
        /// derived series can intercept them.
        /// </summary>
        protected virtual void OnXAxisScalingMinValueChanged(GenericEventArgs<BodeAxisMinMaxScaling> e)
        {
            var handler = XAxisScalingMinValueChanged;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnXAxisScalingMaxValueChanged(GenericEventArgs<BodeAxisMinMaxScaling> e)
        {
            var handler = XAxisScalingMaxValueChanged;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnYAxisScalingMinValueChanged(GenericEventArgs<BodeAxisMinMaxScaling> e)
        {
            var handler = YAxisScalingMinValueChanged;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnYAxisScalingMaxValueChanged(GenericEventArgs<BodeAxisMinMaxScaling> e)
        {
            var handler = YAxisScalingMaxValueChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Stores a Clone, so later changes to the caller's object do not reach this series. Unlike
        /// SetXAxisMinMaxValue, it raises no event.
        /// </summary>
        private void SetXAxisScaling(BodeAxisMinMaxScaling bodeAxisMinMaxScaling)
        {
            _horizontalBodeAxisMinMaxScaling = (BodeAxisMinMaxScaling) bodeAxisMinMaxScaling.Clone();
        }

        /// <summary>
        /// Liefert die aktuelle Skalierung für die X-Achse
        /// </summary>
        /// <param name="bodeAxisMinMaxScaling">Aktuelle Skalierung der X-Achse</param>
        /// <returns>True, wenn die Skalierung ermittelt werden konnte, ansosten false.</returns>
        public bool GetXAxisScaling(out BodeAxisMinMaxScaling bodeAxisMinMaxScaling)
        {
            // Returns a Clone, so the caller can change the result without touching this series' X
            // scaling.
            bodeAxisMinMaxScaling = (BodeAxisMinMaxScaling) _horizontalBodeAxisMinMaxScaling.Clone();
            return true;
        }

        /// <summary>
        /// Setzt einen neuen minimalen und maximalen Wert für die X-Achse dieser Serie
        /// </summary>
        /// <param name="minValue">Minimaler Wert, der für die X-Achse verwendet werden soll.</param>
        /// <param name="maxValue">Maximaler Wert, der für die X-Achse verwendet werden soll.</param>
        /// <returns>True, bei Erfolg, ansonsten false.</returns>
        public bool SetXAxisMinMaxValue(double minValue, double maxValue)
        {
            // Both bounds are stored without checking that min <= max, and the call always returns
            // true.
            _horizontalBodeAxisMinMaxScaling.MinValue = minValue;
            _horizontalBodeAxisMinMaxScaling.MaxValue = maxValue;

            // The event arguments wrap the scaling field itself rather than a Clone, so handlers
            // see the values just stored.
            OnXAxisScalingMinValueChanged(new GenericEventArgs<BodeAxisMinMaxScaling>(_horizontalBodeAxisMinMaxScaling));
            OnXAxisScalingMaxValueChanged(new GenericEventArgs<BodeAxisMinMaxScaling>(_horizontalBodeAxisMinMaxScaling));

            return true;
        }

        /// <summary>
        /// Liefert den Minimal- und Maximalwert der X-Achse inklusive der Einheit für diese Serie
        /// </summary>
        /// <param name="minValue">Minimalwert, der für die X-Achse dieser Serie verwendet wird.</param>
        /// <param name="maxValue">Maximalwert, der für die X-Achse dieser Serie verwendet wird.</param>
        /// <param name="unit">Die für die X-Achse dieser Serie verwendeten Einheit.</param>
        /// <returns>True bei Erfolg, ansonsten false</returns>
        public bool GetXAxisMinMaxValue(out double minValue, out double maxValue, out string unit)
        {
            // Reads the fields directly and always returns true. Callers such as LimitXAxisValue
            // therefore always clamp to this range.
            minValue = _horizontalBodeAxisMinMaxScaling.MinValue;
            maxValue = _horizontalBodeAxisMinMaxScaling.MaxValue;
            unit = _horizontalBodeAxisMinMaxScaling.Unit;

            return true;
        }

        /// <summary>
        /// The X decimal places control how UpdateLegendXTrackerValue formats the tracker, min and
        /// max texts.
        /// </summary>
        public void GetXAxisDecimalPlaces(out int decimalPlaces)
        {
            decimalPlaces = _horizontalBodeAxisMinMaxScaling.DecimalPlaces;
        }

        /// <summary>
        /// Changes only the stored count and raises no event; the new count appears at the next
        /// legend update.
        /// </summary>
        public void SetXAxisDecimalPlaces(int decimalPlaces)
        {
            _horizontalBodeAxisMinMaxScaling.DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// The unit is appended after a space to the X legend texts; an empty or null unit appends
        /// nothing.
        /// </summary>
        public void SetXAxisUnit(string unit)
        {
            _horizontalBodeAxisMinMaxScaling.Unit = unit;
        }

        public void GetXAxisUnit(out string unit)
        {
            unit = _horizontalBodeAxisMinMaxScaling.Unit;
        }

        /// <summary>
        /// Reports the X range of the data as the base class currently holds it. Unlike
        /// GetSerieYMinMax, it does not call UpdateMaxMin first.
        /// </summary>
        private void GetSerieXMinMax(out double minXValue, out double maxXValue)
        {
            minXValue = MinX;
            maxXValue = MaxX;
        }

        /// <summary>
        /// Clamps first to the configured X range and then to the data range. Example: range
        /// 10..1000, data 20..500, value 5 → 10 → 20.
        /// </summary>
        private void LimitXAxisValue(ref double xAxisValue)
        {
            string unit;
            double minValue, maxValue;
            if (GetXAxisMinMaxValue(out minValue, out maxValue, out unit))
            {
                LimitValue(minValue, maxValue, ref xAxisValue);
            }

            // This clamp runs last and so wins. If the two ranges do not overlap, the result lies
            // in the data range.
            GetSerieXMinMax(out minValue, out maxValue);
            LimitValue(minValue, maxValue, ref xAxisValue);
        }

        /// <summary>
        /// Keeps a private Clone of the given Y scaling, like SetXAxisScaling, and raises no event.
        /// </summary>
        private void SetYAxisScaling(BodeAxisMinMaxScaling bodeAxisMinMaxScaling)
        {
            _verticalBodeAxisMinMaxScaling = (BodeAxisMinMaxScaling) bodeAxisMinMaxScaling.Clone();
        }

        /// <summary>
        /// Unit and decimal places are copied before min and max, so handlers of the Y scaling
        /// events already see the new unit and precision.
        /// </summary>
        public bool SetYAxisMinMaxScaling(BodeAxisMinMaxScaling minMaxScaling)
        {
            _verticalBodeAxisMinMaxScaling.DecimalPlaces = minMaxScaling.DecimalPlaces;
            _verticalBodeAxisMinMaxScaling.Unit = minMaxScaling.Unit;
            // Returns the result of SetYAxisMinMaxValue, which is always true.
            return SetYAxisMinMaxValue(minMaxScaling.MinValue, minMaxScaling.MaxValue);
        }

        /// <summary>
        /// Liefert die aktuelle Skalierung für die Y-Achse
        /// </summary>
        /// <param name="bodeAxisMinMaxScaling">Aktuelle Skalierung der Y-Achse</param>
        public void GetYAxisScaling(out BodeAxisMinMaxScaling bodeAxisMinMaxScaling)
        {
            // Returns a Clone, so the caller's copy stays independent of this series.
            bodeAxisMinMaxScaling = (BodeAxisMinMaxScaling) _verticalBodeAxisMinMaxScaling.Clone();
        }

        /// <summary>
        /// Liefert alle informationen zur Skalierung der Y-Achse, d.h. Minimalwert, Maximalwert, Einheit und 
        /// Anzahl der Stellen nach dem Komma
        /// </summary>
        /// <param name="minMaxScaling">Informationen zur Y-Skalierung</param>
        /// <returns>True falls dieser Call erfolgreich war, ansonsten false</returns>
        public bool GetYAxisMinMaxScaling(out BodeAxisMinMaxScaling minMaxScaling)
        {
            // Builds a new object instead of cloning. Only DecimalPlaces, MinValue, MaxValue and
            // Unit are filled in.
            minMaxScaling = new BodeAxisMinMaxScaling
                                {
                                    DecimalPlaces = _verticalBodeAxisMinMaxScaling.DecimalPlaces
                                };
            double minValue, maxValue;
            string unit;

            // GetYAxisMinMaxValue always returns true, so the fields below are always filled and
            // the method returns true.
            bool result = GetYAxisMinMaxValue(out minValue, out maxValue, out unit);
            if (result == true)
            {
                minMaxScaling.MinValue = minValue;
                minMaxScaling.MaxValue = maxValue;
                minMaxScaling.Unit = unit;
            }

            return result;
        }

        /// <summary>
        /// Setzt einen neuen minimalen und maximalen Wert für die Y-Achse dieser Serie
        /// </summary>
        /// <param name="minValue">Minimaler Wert, der für die Y-Achse verwendet werden soll.</param>
        /// <param name="maxValue">Maximaler Wert, der für die Y-Achse verwendet werden soll.</param>
        /// <returns>True, bei Erfolg, ansonsten false.</returns>
        public bool SetYAxisMinMaxValue(double minValue, double maxValue)
        {
            // As on the X axis, min and max are stored unchecked, then both Y events fire with the
            // live scaling object.
            _verticalBodeAxisMinMaxScaling.MinValue = minValue;
            _verticalBodeAxisMinMaxScaling.MaxValue = maxValue;

            OnYAxisScalingMinValueChanged(new GenericEventArgs<BodeAxisMinMaxScaling>(_verticalBodeAxisMinMaxScaling));
            OnYAxisScalingMaxValueChanged(new GenericEventArgs<BodeAxisMinMaxScaling>(_verticalBodeAxisMinMaxScaling));

            return true;
        }

        /// <summary>
        /// Liefert den Minimal- und Maximalwert der Y-Achse inklusive der Einheit für diese Serie
        /// </summary>
        /// <param name="minValue">Minimalwert, der für die Y-Achse dieser Serie verwendet wird.</param>
        /// <param name="maxValue">Maximalwert, der für die Y-Achse dieser Serie verwendet wird.</param>
        /// <param name="unit">Die für die Y-Achse dieser Serie verwendeten Einheit.</param>
        /// <returns>True bei Erfolg, ansonsten false</returns>
        public bool GetYAxisMinMaxValue(out double minValue, out double maxValue, out string unit)
        {
            // Reads the fields directly and always returns true.
            minValue = _verticalBodeAxisMinMaxScaling.MinValue;
            maxValue = _verticalBodeAxisMinMaxScaling.MaxValue;
            unit = _verticalBodeAxisMinMaxScaling.Unit;

            return true;
        }

        /// <summary>
        /// The Y decimal places feed FormatYAxisValue. Values strictly between -1 and 1 override
        /// them there.
        /// </summary>
        public void SetYAxisDecimalPlaces(int decimalPlaces)
        {
            _verticalBodeAxisMinMaxScaling.DecimalPlaces = decimalPlaces;
        }

        public void GetYAxisDecimalPlaces(out int decimalPlaces)
        {
            decimalPlaces = _verticalBodeAxisMinMaxScaling.DecimalPlaces;
        }

        public void SetYAxisUnit(string unit)
        {
            _verticalBodeAxisMinMaxScaling.Unit = unit;
        }

        public void GetYAxisUnit(out string unit)
        {
            unit = _verticalBodeAxisMinMaxScaling.Unit;
        }

        #region Reihen-Daten modifizieren

        /// <summary>
        /// Synchronized makes calls to this method take a lock on this instance, so concurrent
        /// calls to it run one after another.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool GetYAxisValue(double xAxisValue, ref double yAxisValue)
        {
            bool result = false;
            int nrOfPoints = Points.Count;
            // With no points, the method returns false and leaves yAxisValue as the caller passed
            // it.
            if (nrOfPoints > 0)
            {
                // Clamping changes only the local copy of xAxisValue. The caller's tracker value
                // keeps its unclamped value.
                LimitXAxisValue(ref xAxisValue);

                // Walks adjacent pairs in list order. A single point forms no segment, so the
                // result stays false.
                IDataPoint formerDataPoint = Points[0];
                for (int pointIndex = 1; pointIndex < nrOfPoints; pointIndex++)
                {
                    IDataPoint actualDataPoint = Points[pointIndex];

                    // Both ends are inclusive, so at an X shared by two segments the earlier
                    // segment is used.
                    if (xAxisValue >= formerDataPoint.X && xAxisValue <= actualDataPoint.X)
                    {
                        // Linear interpolation. Example: points (10,0) and (100,-20) at x=55 give
                        // delta = -20·45/90 = -10, so y = -10.
                        double delta = actualDataPoint.Y - formerDataPoint.Y;
                        delta *= xAxisValue - formerDataPoint.X;
                        delta /= actualDataPoint.X - formerDataPoint.X;
                        yAxisValue = formerDataPoint.Y + delta;

                        result = true;
                        break;
                    }

                    formerDataPoint = actualDataPoint;
                }
            }
            return result;
        }

        /// <summary>
        /// Calls UpdateMaxMin before reading MinY/MaxY, so the range reflects the current points.
        /// </summary>
        private void GetSerieYMinMax(out double minValue, out double maxValue)
        {
            UpdateMaxMin();

            minValue = MinY;
            maxValue = MaxY;
        }

        /// <summary>
        /// Formats a Y value with the series' Y decimal places, a zero pattern for NaN, and an
        /// optional unit suffix.
        /// </summary>
        private string FormatYAxisValue(double value, string unit)
        {
            int decimalPlaces;
            GetYAxisDecimalPlaces(out decimalPlaces);

            string formattedValue;
            if (double.IsNaN(value) == false)
            {
                // Values strictly between -1 and 1, other than 0, always get 2 decimals. Example:
                // 0.456 with 0 places gives "0.46" instead of "0".
                if ((value < 1.0d && value > 0.0d) || (value < 0.0d && value > -1.0d))
                {
                    decimalPlaces = 2;
                }

                // The inner Format builds a pattern such as "{0:F3}" for 3 places. The outer call
                // applies it using the current culture's number format.
                formattedValue = String.Format(String.Format("{{0:F{0}}}", decimalPlaces), value);
            }
            else
            {
                // NaN is shown as zeros with the same number of decimals, such as "0.00" for 2
                // places.
                formattedValue = FormatNaNValue(decimalPlaces);
            }

            // The unit is appended after a space only when it is neither null nor empty.
            if (String.IsNullOrEmpty(unit) == false)
            {
                formattedValue = formattedValue + " " + unit;
            }

            return formattedValue;
        }

        #endregion //Reihen-Daten modifizieren

        #region LEGENDE

        /// <summary>
        /// Title and color are synced first, then the X texts are written to the plot model, and
        /// then the Y tracker text to the series info.
        /// </summary>
        public void UpdateLegend()
        {
            UpdateSerieInfo();

            UpdateLegendXTrackerValue();
            UpdateLegendYTrackerValue();
        }

        public void UpdateSerieInfo()
        {
            // Raises SerieInfoChanged only when the title or the actual line color differs from
            // the legend data, so repeated calls stay silent.
            if (
                (StringUtils.AreEqual(_bodeSerieInfo.Title, Title) == false) ||
                (Equals(_bodeSerieInfo.Color, ActualColor) == false))
            {
                _bodeSerieInfo.Title = Title;
                _bodeSerieInfo.Color = ActualColor;
                OnSerieInfoChanged(new GenericEventArgs<BodeSerieInfo>(_bodeSerieInfo));
            }
        }

        /// <summary>
        /// Writes the formatted X tracker value and the X range bounds into the plot model's
        /// FrequencyBaseInfo.
        /// </summary>
        private void UpdateLegendXTrackerValue()
        {
            // Only a BodePlotModel has FrequencyBaseInfo; for any other model the method does
            // nothing.
            var plotModel = PlotModel as BodePlotModel;
            if (plotModel != null)
            {
                double minValue, maxValue, xTrackerValue;
                string unit;
                int decimalPlaces;

                GetXAxisMinMaxValue(out minValue, out maxValue, out unit);
                // This overwrites unit with the same X scaling unit that the previous call
                // returned.
                GetXAxisTrackerValue(out xTrackerValue, out unit);
                GetXAxisDecimalPlaces(out decimalPlaces);

                // Clamps only the local copy for display; _horizontalTrackerValue keeps its
                // unclamped value.
                LimitXAxisValue(ref xTrackerValue);
                string xTrackerValueText = FormatXValue(xTrackerValue, decimalPlaces, unit);
                string minRangeText = FormatXValue(minValue, decimalPlaces, unit);
                string maxRangeText = FormatXValue(maxValue, decimalPlaces, unit);

                // The texts are stored as strings; the min and max texts use the same decimal
                // places and unit as the tracker text.
                plotModel.FrequencyBaseInfo.TrackerName = xTrackerValueText;
                plotModel.FrequencyBaseInfo.MinValue = minRangeText;
                plotModel.FrequencyBaseInfo.MaxValue = maxRangeText;
            }
        }

        /// <summary>
        /// Same formatting as FormatYAxisValue but with the caller's decimal places and without the
        /// 2-decimal rule for small values.
        /// </summary>
        private string FormatXValue(double value, int decimalPlaces, string unit)
        {
            string formattedValue;
            if (double.IsNaN(value) == false)
            {
                formattedValue = String.Format(String.Format("{{0:F{0}}}", decimalPlaces), value);
            }
            else
            {
                formattedValue = FormatNaNValue(decimalPlaces);
            }

            if (String.IsNullOrEmpty(unit) == false)
            {
                formattedValue = formattedValue + " " + unit;
            }

            return formattedValue;
        }

        private void UpdateLegendYTrackerValue()
        {
            var plotModel = PlotModel as BodePlotModel;
            // Does nothing unless the plot model is a BodePlotModel and its FrequencyBaseInfo
            // reports an active tracker.
            if (plotModel != null && plotModel.FrequencyBaseInfo.IsTrackerActive)
            {
                double yTrackerValue;
                string unit;

                GetYAxisTrackerValue(out yTrackerValue, out unit);

                string yTrackerValueText = FormatYAxisValue(yTrackerValue, unit);

                // Compares the texts so that mouse moves which do not change the shown value raise
                // no SerieInfoChanged.
                if (_bodeSerieInfo.TrackerName != yTrackerValueText)
                {
                    _bodeSerieInfo.TrackerName = yTrackerValueText;
                    OnSerieInfoChanged(new GenericEventArgs<BodeSerieInfo>(_bodeSerieInfo));
                }
            }
        }

        #endregion //LEGENDE

        /// <summary>
        /// Diese Funktion wird benutzt, um die aktuell verwendet Position des Y Tracker Sensors
        /// (Dragline Tracker) anzupassen.
        /// </summary>
        /// <param name="screenPoint">Koordinaten des Bildschirm, wo der Tracker gesetzt werden soll.</param>
        public void OnTrackerMoved(ScreenPoint screenPoint)
        {
            // Converts the screen X to data X. The result is 0 when the X axis is not a
            // BodeLogarithmicAxis.
            _horizontalTrackerValue = XScreenToValue(screenPoint.X);
            // Passes the field by ref. GetYAxisValue leaves it untouched on failure, so it is
            // reset to 0 here.
            if (GetYAxisValue(_horizontalTrackerValue, ref _verticalTrackerValue) == false)
            {
                _verticalTrackerValue = 0;
            }

            // The Y text goes to the series info first, then the X texts go to the plot model.
            UpdateLegendYTrackerValue();
            UpdateLegendXTrackerValue();
        }

        /// <summary>
        /// Recomputes the tracker values from DraglineTrackerPosition without touching the legend.
        /// Unlike OnTrackerMoved, it keeps the previous Y when interpolation fails.
        /// </summary>
        public void UpdateYValuesAtCurrentTrackerPosition()
        {
            _horizontalTrackerValue = XScreenToValue(DraglineTrackerPosition.X);

            double yAxisValue = 0.0d;
            if (GetYAxisValue(_horizontalTrackerValue, ref yAxisValue))
            {
                _verticalTrackerValue = yAxisValue;
            }
        }

        public double GetCurrentXValueOfDraglineTracker()
        {
            return _horizontalTrackerValue;
        }

        /// <summary>
        /// Sets only the X value; the Y tracker value is not recomputed until a screen-based
        /// tracker method runs.
        /// </summary>
        public void SetCurrentXValueOfDraglineTracker(double xTrackerValue)
        {
            _horizontalTrackerValue = xTrackerValue;
        }

        /// <summary>
        /// Returns the raw, unclamped tracker X together with the X scaling unit.
        /// </summary>
        public void GetXAxisTrackerValue(out double value, out string unit)
        {
            value = _horizontalTrackerValue;
            unit = _horizontalBodeAxisMinMaxScaling.Unit;
        }

        /// <summary>
        /// Returns the last interpolated Y, which is 0 after a failed OnTrackerMoved, together with
        /// the Y scaling unit.
        /// </summary>
        public void GetYAxisTrackerValue(out double value, out string unit)
        {
            value = _verticalTrackerValue;
            unit = _verticalBodeAxisMinMaxScaling.Unit;
        }

        #region methods of the TrackerManipulator's DataSeries

        /// <summary>
        /// Reports a hit only when the nearest point found is within tolerance of the cursor.
        /// </summary>
        protected internal override HitTestResult HitTest(ScreenPoint point, double tolerance)
        {
            // Calls GetNearestPoint with true first and falls back to false only when that yields
            // null.
            TrackerHitResult result = GetNearestPoint(point, true) ?? GetNearestPoint(point, false);
            if (result != null)
            {
                // The search picks by horizontal distance, but this check uses DistanceTo. A point
                // level with the cursor in X yet far off vertically is therefore rejected.
                if (result.Position.DistanceTo(point) > tolerance)
                {
                    return null;
                }
                return new HitTestResult(result.Position, result.Item, result.Index);
            }
            return null;
        }

        /// <summary>
        /// Returns the valid data point closest to the cursor in screen X, or null when no point
        /// passes IsValidPoint.
        /// </summary>
        protected override TrackerHitResult GetNearestPointInternal(IEnumerable<IDataPoint> points, ScreenPoint point)
        {
            var nearestScreenPoint = default(ScreenPoint);
            IDataPoint item = new DataPoint();
            double dataPointSeriesItemIndex = -1;

            double screenPointDistance = double.MaxValue;
            int i = 0;
            foreach (var dataPoint in points)
            {
                if (IsValidPoint(dataPoint, XAxis, YAxis))
                {
                    var screenPoint = default(ScreenPoint);

                    ValueToScreen(dataPoint.X, dataPoint.Y, ref screenPoint);

                    // Only the horizontal gap counts; the cursor's Y plays no part in choosing the
                    // point.
                    double screenPointDistanceLocal = Math.Abs(screenPoint.X - point.X);

                    // Strict comparison keeps the first point among equally distant ones.
                    if (screenPointDistanceLocal < screenPointDistance)
                    {
                        item = dataPoint;
                        nearestScreenPoint = screenPoint;
                        screenPointDistance = screenPointDistanceLocal;
                        dataPointSeriesItemIndex = i;
                    }

                    i++;
                }
            }

            // A distance still at MaxValue means no valid point was seen.
            if (screenPointDistance < double.MaxValue)
            {
                object seriesItem = GetItem((int) dataPointSeriesItemIndex);
                return new BodeTrackerHitResult(this, item, nearestScreenPoint, seriesItem, -1.0, null)
                           {
                               Index = dataPointSeriesItemIndex,
                               PlotModel = PlotModel
                           };
            }
            return null;
        }

        /// <summary>
        /// Snaps the tracker to where a vertical line at the cursor X crosses a segment. The result
        /// carries a fractional index such as 3.5.
        /// </summary>
        protected override TrackerHitResult GetNearestInterpolatedPointInternal(IList<IDataPoint> dataPoints,
                                                                                ScreenPoint screenPoint)
        {
            BodeTrackerHitResult result = null;
            if (XAxis != null || YAxis != null || dataPoints != null)
            {
                var trackerScreenPoint = default(ScreenPoint);
                var trackerDataPoint = default(DataPoint);

                double dataPointSeriesItemIndex = -1;
                double screenPointDistance = double.MaxValue;
                // Visits each adjacent pair once. Fewer than two points means no iteration and a
                // null result.
                for (int i = 0; i + 1 < dataPoints.Count; i++)
                {
                    IDataPoint dataPointLeft = dataPoints[i];
                    IDataPoint dataPointRight = dataPoints[i + 1];

                    // A segment is used only when both its ends pass IsValidPoint.
                    if ((IsValidPoint(dataPointLeft, XAxis, YAxis) == false) || (IsValidPoint(dataPointRight, XAxis, YAxis) == false))
                    {
                        continue;
                    }

                    ScreenPoint seriesScreenPointLeft, seriesScreenPointRight;
                    double itemIndexOffset = 0.0d;

                    ConvertDataPointToScreenPoint(dataPointLeft, dataPointRight, out seriesScreenPointLeft,
                                                  out seriesScreenPointRight);

                    // screenPointDistance and the tracker points are updated by ref only when this
                    // segment lies closer than every earlier one.
                    if (GetMinimumTrackerSeriesDistanceParameters(screenPoint, seriesScreenPointLeft,
                                                                  seriesScreenPointRight, dataPointLeft, dataPointRight,
                                                                  ref screenPointDistance, ref trackerDataPoint,
                                                                  ref trackerScreenPoint, ref itemIndexOffset))
                    {
                        // Fractional index: segment i plus the offset along it. Example: segment 3
                        // crossed halfway gives 3.5.
                        dataPointSeriesItemIndex = i + itemIndexOffset;
                    }
                }

                if ((screenPointDistance < double.MaxValue) && (dataPointSeriesItemIndex > -1))
                {
                    // The cast truncates, so 3.5 fetches the item at index 3.
                    object seriesItem = GetItem((int) dataPointSeriesItemIndex);

                    // Define tracker output always inside PlotArea
                    if (PlotModel != null)
                    {
                        // A crossing outside the plot area yields null even though a segment
                        // matched.
                        if (PlotModel.PlotArea.Contains(trackerScreenPoint))
                        {
                            result = new BodeTrackerHitResult(this, trackerDataPoint, trackerScreenPoint, seriesItem,
                                                              -1.0, null)
                                         {Index = dataPointSeriesItemIndex, PlotModel = PlotModel};
                            // For 5 points, index 4.0 marks the last point, while 3.9 does not.
                            result.LastPoint = IsLastPoint(dataPoints, dataPointSeriesItemIndex);
                        }
                    }
                }
            }
            return result;
        }

        private bool IsLastPoint(IList<IDataPoint> dataPoints, double dataPointSeriesItemIndex)
        {
            return (dataPoints.Count - 1) == (int) dataPointSeriesItemIndex;
        }

        /// <summary>
        /// Builds a screen point at the cursor X, kept inside the plot area horizontally, at the
        /// screen height of the given last data point. It requires a non-null PlotModel.
        /// </summary>
        private ScreenPoint FindTrackerScreenPointOndLastSampleHold(ScreenPoint screenPoint,
                                                                    DataPoint lastDataPoint)
        {
            var trackerScreenPoint = default(ScreenPoint);
            var lastScreenPoint = default(ScreenPoint);

            ValueToScreen(lastDataPoint.X, lastDataPoint.Y, ref lastScreenPoint);

            double xValue = screenPoint.X;
            // Keeps X between the left and right edges of the plot area.
            LimitValue(PlotModel.PlotArea.Left, PlotModel.PlotArea.Right, ref xValue);

            trackerScreenPoint.X = xValue;
            trackerScreenPoint.Y = lastScreenPoint.Y;

            return trackerScreenPoint;
        }

        #endregion

        /// <summary>
        /// Both points start at default(ScreenPoint). A coordinate stays 0 when its axis is not of
        /// the Bode axis type that ValueToScreen expects.
        /// </summary>
        private void ConvertDataPointToScreenPoint(IDataPoint dataPointLeft, IDataPoint dataPointRight,
                                                   out ScreenPoint screenPointLeft, out ScreenPoint screenPointRight)
        {
            screenPointLeft = default(ScreenPoint);
            screenPointRight = default(ScreenPoint);

            ValueToScreen(dataPointLeft.X, dataPointLeft.Y, ref screenPointLeft);
            ValueToScreen(dataPointRight.X, dataPointRight.Y, ref screenPointRight);
        }

        /// <summary>
        /// Intersects a vertical line at the cursor X with one screen segment. On a new minimum, it
        /// stores the distance, the screen crossing, the interpolated data point and the fraction
        /// along the segment, then returns true.
        /// </summary>
        private bool GetMinimumTrackerSeriesDistanceParameters(ScreenPoint screenPoint,
                                                               ScreenPoint seriesScreenPointLeft,
                                                               ScreenPoint seriesScreenPointRight,
                                                               IDataPoint dataPointLeft, IDataPoint dataPointRight,
                                                               ref double minimumDistance,
                                                               ref DataPoint trackerDataPoint,
                                                               ref ScreenPoint trackerScreenPoint,
                                                               ref double itemIndexOffset)
        {
            bool result = false;
            LineEquation equationTracker;

            // Orders the tracker line's ends by the segment's smaller and larger Y, so it spans
            // the segment's full height.
            if (seriesScreenPointLeft.Y <= seriesScreenPointRight.Y)
            {
                // The 1-pixel padding keeps the two ends distinct when the segment is horizontal;
                // otherwise both would be the same point.
                equationTracker = new LineEquation(new Point(screenPoint.X, seriesScreenPointLeft.Y - 1),
                                                   new Point(screenPoint.X,
                                                             seriesScreenPointRight.Y + 1));
            }
            else
            {
                equationTracker = new LineEquation(new Point(screenPoint.X, seriesScreenPointRight.Y - 1),
                                                   new Point(screenPoint.X,
                                                             seriesScreenPointLeft.Y + 1));
            }

            var equationSeries = new LineEquation(new Point(seriesScreenPointLeft.X, seriesScreenPointLeft.Y),
                                                  new Point(seriesScreenPointRight.X, seriesScreenPointRight.Y));
            // A null intersection is skipped, leaving all ref values unchanged.
            Point? interesectionPoint = equationTracker.GetIntersectionWithLine(equationSeries);
            if (interesectionPoint != null)
            {
                // The intersection is passed through ScreenPointHelper.FindPointOnLine together
                // with the segment ends before the distance is measured.
                ScreenPoint intersectionScreenPoint = ScreenPointHelper.FindPointOnLine(
                    new ScreenPoint(interesectionPoint.Value.X, interesectionPoint.Value.Y),
                    seriesScreenPointLeft, seriesScreenPointRight);

                double distance = Math.Abs(intersectionScreenPoint.X - screenPoint.X);
                if (distance < minimumDistance)
                {
                    // Fraction = screen length from the left end to the crossing / segment length.
                    // Example: ends (100,50) and (200,150) crossed at (150,100) give 70.7/141.4 =
                    // 0.5.
                    var localVector = seriesScreenPointRight - seriesScreenPointLeft;
                    double segmentLength = localVector.Length;
                    // A zero-length segment gets offset 0, which avoids dividing by zero.
                    itemIndexOffset = segmentLength > 0 ? ((intersectionScreenPoint - seriesScreenPointLeft).Length / segmentLength) : 0.0d;

                    // Applies the screen fraction linearly to the data values, so 0.5 gives the
                    // midpoint of the two data points in data units.
                    trackerDataPoint = new DataPoint(
                        dataPointLeft.X + (itemIndexOffset*(dataPointRight.X - dataPointLeft.X)),
                        dataPointLeft.Y + (itemIndexOffset*(dataPointRight.Y - dataPointLeft.Y)));
                    trackerScreenPoint = intersectionScreenPoint;
                    minimumDistance = distance;
                    result = true;
                }
            }

            return result;
        }

        #region ValueTo- und ScreenTo- Methoden

        /// <summary>
        /// Fills X and Y from the series' axes. Each coordinate keeps its incoming value when the
        /// axis type does not match.
        /// </summary>
        public void ValueToScreen(double xValue, double yValue, ref ScreenPoint screenPoint)
        {
            // Passes the ScreenPoint's fields by ref, so the struct passed in is updated in place.
            ValueToScreen(xValue, ref screenPoint.x, XAxis);
            ValueToScreen(yValue, ref screenPoint.y, YAxis);
        }

        private void ValueToScreen(double value, ref double screenPoint, Axis axis)
        {
            // The axis is chosen by comparing references with XAxis and then YAxis. Only a
            // BodeLogarithmicAxis converts on X, and only a BodeLinearAxis on Y.
            if (XAxis == axis)
            {
                var axisLogarithmicAxis = axis as BodeLogarithmicAxis;
                if (axisLogarithmicAxis != null) screenPoint = axisLogarithmicAxis.XValueToScreen(value);
            }
            else if (YAxis == axis)
            {
                var bodeAmplitudeAxis = axis as BodeLinearAxis;
                if (bodeAmplitudeAxis != null) screenPoint = bodeAmplitudeAxis.YValueToScreen(value);
            }
        }

        /// <summary>
        /// Returns 0 when the axis is null or not a BodeLogarithmicAxis.
        /// </summary>
        private double ScreenToXValue(double screenCoord, Axis axis)
        {
            double value = 0.0d;
            var axisLogarithmicAxis = axis as BodeLogarithmicAxis;
            if (axisLogarithmicAxis != null)
            {
                value = axisLogarithmicAxis.XScreenToValue(screenCoord);
            }
            return value;
        }

        /// <summary>
        /// Returns 0 when the axis is null or not a BodeLinearAxis.
        /// </summary>
        private double ScreenToYValue(double screenCoord, Axis axis)
        {
            double value = 0.0d;
            var bodeAmplitudeAxis = axis as BodeLinearAxis;
            if (bodeAmplitudeAxis != null) value = bodeAmplitudeAxis.YScreenToValue(screenCoord);
            return value;
        }

        public double XScreenToValue(double xScreenCoord)
        {
            return ScreenToXValue(xScreenCoord, XAxis);
        }

        public double YScreenToValue(double yScreenCoord)
        {
            return ScreenToYValue(yScreenCoord, YAxis);
        }

        /// <summary>
        /// Maps a value linearly from [minValue, maxValue] onto the axis min/max. Example: 5 in
        /// 0..10 with an axis of 100..200 gives 150.
        /// </summary>
        private double ValueToXAxisValue(double value, double minValue, double maxValue,
                                         BodeLogarithmicAxis axis)
        {
            double axisValue = 0.0d;
            if (axis != null)
            {
                double minAxisValue, maxAxisValue;

                axis.GetMinMax(out minAxisValue, out maxAxisValue);
                // An empty source range would divide by zero, so the value goes to the middle of
                // the axis range instead.
                if (Math.Abs(maxValue - minValue) <= double.Epsilon)
                {
                    axisValue = minAxisValue + (maxAxisValue - minAxisValue)/2.0d;
                }
                else
                {
                    double axVal = value - minValue;
                    axVal *= maxAxisValue - minAxisValue;
                    axVal /= maxValue - minValue;
                    axisValue = minAxisValue + axVal;
                }
            }
            return axisValue;
        }

        /// <summary>
        /// Same linear mapping as ValueToXAxisValue, taking the axis range from a BodeLinearAxis;
        /// it returns 0 for a null axis.
        /// </summary>
        private double ValueToYAxisValue(double value, double minValue, double maxValue, BodeLinearAxis axis)
        {
            double axisValue = 0.0d;
            if (axis != null)
            {
                double minAxisValue, maxAxisValue;

                axis.GetMinMax(out minAxisValue, out maxAxisValue);
                if (Math.Abs(maxValue - minValue) <= double.Epsilon)
                {
                    axisValue = minAxisValue + (maxAxisValue - minAxisValue)/2.0d;
                }
                else
                {
                    double axVal = value - minValue;
                    axVal *= maxAxisValue - minAxisValue;
                    axVal /= maxValue - minValue;
                    axisValue = minAxisValue + axVal;
                }
            }
            return axisValue;
        }

        /// <summary>
        /// Inverse of ValueToXAxisValue. Example: 150 on an axis of 100..200 with a range of 0..10
        /// gives 5.
        /// </summary>
        private double XAxisValueToValue(double axisValue, double minValue, double maxValue,
                                         BodeLogarithmicAxis axis)
        {
            double value = 0.0d;
            if (axis != null)
            {
                double minAxisValue, maxAxisValue;
                axis.GetMinMax(out minAxisValue, out maxAxisValue);
                // An axis range narrower than double.Epsilon yields the middle of [minValue,
                // maxValue] instead of dividing.
                if (Math.Abs(maxAxisValue - minAxisValue) < double.Epsilon)
                {
                    value = minValue + ((maxValue - minValue)/2.0d);
                }
                else
                {
                    double val = axisValue - minAxisValue;
                    val *= maxValue - minValue;
                    val /= maxAxisValue - minAxisValue;
                    value = minValue + val;
                }
            }
            return value;
        }

        /// <summary>
        /// Inverse of ValueToYAxisValue, with the same midpoint fallback for an empty axis range.
        /// </summary>
        private double YAxisValueToValue(double axisValue, double minValue, double maxValue, BodeLinearAxis axis)
        {
            double value = 0.0d;
            if (axis != null)
            {
                double minAxisValue, maxAxisValue;
                axis.GetMinMax(out minAxisValue, out maxAxisValue);
                if (Math.Abs(maxAxisValue - minAxisValue) < double.Epsilon)
                {
                    value = minValue + ((maxValue - minValue)/2.0d);
                }
                else
                {
                    double val = axisValue - minAxisValue;
                    val *= maxValue - minValue;
                    val /= maxAxisValue - minAxisValue;
                    value = minValue + val;
                }
            }
            return value;
        }

        #endregion //ValueTo- und ScreenTo- Methoden

        #region Helper functions

        /// <summary>
        /// Diese Funktion prüft, ob der aktuelle Messwert vorhanden ist.
        /// </summary> <returns>True, falls Messwerte vorhanden sind, ansonsten false.</returns>
        public bool IsEmpty()
        {
            // A null Points collection counts as empty, the same as zero points.
            bool result = true;

            if (Points != null)
            {
                result = Points.Count == 0;
            }

            return result;
        }

        /// <summary>
        /// Rounds to a multiple of 10^places, working on the magnitude. Example: 1234 with 2 places
        /// → 12.34 → 12 → 1200; -1234 → ceiling 13 → -1300.
        /// </summary>
        private double RoundDown(double value, int roundingDecimalPlaces)
        {
            bool isNegativeValue = value < 0;

            value = Math.Abs(value);

            double roundValue = value;
            if (value > Single.MinValue) //-3.402823e+038
            {
                if (roundingDecimalPlaces >= 0)
                {
                    for (int i = 0; i < roundingDecimalPlaces; i++)
                    {
                        roundValue = roundValue/10.0d;
                    }

                    // When the scaled magnitude has no integer part, the original value is
                    // returned unchanged. Example: 12 with 2 places → 0.12 → stays 12.
                    if ((int) roundValue > 0)
                    {
                        roundValue = isNegativeValue ? Math.Ceiling(roundValue) : Math.Floor(roundValue);

                        for (int i = 0; i < roundingDecimalPlaces; i++)
                        {
                            roundValue *= 10.0d;
                        }
                    }
                    else
                    {
                        roundValue = value;
                    }
                }
                else
                {
                    // Negative places scale up instead. Example: 0.456 with -2 places → 45.6 → 45
                    // → 0.45.
                    for (int i = 0; i > roundingDecimalPlaces; i--)
                    {
                        roundValue = roundValue*10.0d;
                    }

                    if ((int) roundValue > 0)
                    {
                        roundValue = isNegativeValue ? Math.Ceiling(roundValue) : Math.Floor(roundValue);

                        for (int i = 0; i > roundingDecimalPlaces; i--)
                        {
                            roundValue /= 10.0d;
                        }
                    }
                    else
                    {
                        roundValue = value;
                    }
                }
            }

            if (isNegativeValue)
            {
                roundValue *= -1;
            }

            return roundValue;
        }

        /// <summary>
        /// Mirror of RoundDown. Ceiling on positive magnitudes and floor on negative ones move the
        /// result toward positive infinity. Example: 1234 with 2 places → 1300; -1234 → -1200.
        /// </summary>
        private double RoundUp(double value, int roundingDecimalPlaces)
        {
            bool isNegativeValue = value < 0;

            value = Math.Abs(value);

            double roundValue = value;
            // Magnitudes at or above Single.MaxValue, including infinity, are returned unchanged.
            if (value < Single.MaxValue) //3.402823e+038
            {
                if (roundingDecimalPlaces >= 0)
                {
                    for (int i = 0; i < roundingDecimalPlaces; i++)
                    {
                        roundValue = roundValue/10.0d;
                    }

                    if ((int) roundValue > 0)
                    {
                        roundValue = isNegativeValue ? Math.Floor(roundValue) : Math.Ceiling(roundValue);

                        for (int i = 0; i < roundingDecimalPlaces; i++)
                        {
                            roundValue *= 10.0d;
                        }
                    }
                    else
                    {
                        roundValue = value;
                    }
                }
                else
                {
                    for (int i = 0; i > roundingDecimalPlaces; i--)
                    {
                        roundValue = roundValue*10.0d;
                    }

                    if ((int) roundValue > 0)
                    {
                        roundValue = isNegativeValue ? Math.Floor(roundValue) : Math.Ceiling(roundValue);

                        for (int i = 0; i > roundingDecimalPlaces; i--)
                        {
                            roundValue /= 10.0d;
                        }
                    }
                    else
                    {
                        roundValue = value;
                    }
                }
            }

            if (isNegativeValue)
            {
                roundValue *= -1;
            }

            return roundValue;
        }

        /// <summary>
        /// Picks a rounding exponent from the size of a value range. The result is kept at or above
        /// -|minimalDecimalPlaces|.
        /// </summary>
        private int GetRoundingDecimalPlaces(double deltaValue, int minimalDecimalPlaces)
        {
            int roundingDecimalPlaces = 0;

            double value = deltaValue;

            // The minimum is used as a negative bound whatever sign the caller passes.
            minimalDecimalPlaces = -1*Math.Abs(minimalDecimalPlaces);

            if (value < Single.MaxValue) //3.402823e+038
            {
                if (Math.Abs(value) >= 1.0d)
                {
                    // Counts the digits before the point minus one. Example: 1234 → 123.4 → 12.34
                    // → 1.234 gives 3, and the final decrement makes 2.
                    while (((int) (value/10.0d) > 0) && (value/10.0d) != value)
                    {
                        roundingDecimalPlaces++;
                        value = value/10.0d;
                    }
                }
                else if (Math.Abs(value) < 1d)
                {
                    // Scales up until a digit reaches the integer part. Example: 0.05 gives -3,
                    // then +1 and -1 leave -3; a minimum of 2 raises it to -2.
                    while (((int) (value/10.0d) == 0) && (value*10.0d) != value)
                    {
                        value = value*10.0d;
                        roundingDecimalPlaces--;
                    }

                    // Immer eine Stelle anhängen wegen Genauigkeitsrisiko am 10er Umbruch
                    roundingDecimalPlaces++;
                }
            }

            //Standard ist, dass immer noch eine Stelle angehängt wird(wegen des Runden-Faktors 4 in PlateModel.cs)
            roundingDecimalPlaces--;

            // Keeps the exponent from going below the negated minimum.
            if (roundingDecimalPlaces < minimalDecimalPlaces)
            {
                roundingDecimalPlaces = minimalDecimalPlaces;
            }

            return roundingDecimalPlaces;
        }

        /// <summary>
        /// Max is checked before min. If min &gt; max, the result ends at min; for example, min 10,
        /// max 5 and value 7 gives 10.
        /// </summary>
        private void LimitValue(double minValue, double maxValue, ref double value)
        {
            if (value > maxValue)
            {
                value = maxValue;
            }

            if (value < minValue)
            {
                value = minValue;
            }
        }

        /// <summary>
        /// Builds the zero pattern shown for NaN: 0 places gives "0", and 2 places gives "0.00".
        /// </summary>
        private string FormatNaNValue(int decimalPlaces)
        {
            string format = "0";
            if (decimalPlaces > 0) format += ".";

            for (int i = 0; i < decimalPlaces; i++)
            {
                format += "0";
            }

            return format;
        }

        #endregion //Helper functions
    }
}
