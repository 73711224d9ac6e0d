// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CommonNetLib.ChartCtrl.Axes
{
    /// <summary>
    /// Position decides the orientation: Bottom and Top are horizontal, Left and Right vertical,
    /// and None is neither, so UpdateTransform maps a None axis along the vertical side like Left
    /// and Right.
    /// </summary>
    public enum AxisPosition
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Measure reserves the full MajorTickSize for Outside, three quarters of it for Crossing and
    /// no room for Inside or None.
    /// </summary>
    public enum TickStyle
    {
        Crossing,
        Inside,
        Outside,
        None
    }

    public enum AxisLayer
    {
        BelowSeries,
        AboveSeries
    }

    /// <summary>
    /// Of the shown axis methods, Zoom raises Zoom and Reset raises Reset.
    /// </summary>
    public enum AxisChangeTypes
    {
        Zoom,
        Pan,
        Reset,
        PanZoom
    }

    public class AxisChangedEventArgs : EventArgs
    {
        public AxisChangedEventArgs(AxisChangeTypes changeType)
        {
            ChangeType = changeType;
        }

        public AxisChangeTypes ChangeType { get; private set; }
    }

    /// <summary>
    /// Base of the axes: range (set, from the series or zoomed), the linear screen transform and the tick values.
    /// </summary>
    public abstract class Axis
    {
        /// <summary>
        /// Screen coordinate = (PreTransform(value) - offset) * scale; both are set by
        /// UpdateTransform, and until its first call offset 0 and scale 1 give the identity
        /// mapping.
        /// </summary>
        protected double offset;
        protected double scale = 1;

        protected Axis()
        {
            Position = AxisPosition.Left;
            // NaN means not set: NaN Minimum/Maximum take the range from the data, and NaN view
            // bounds mean not zoomed.
            Minimum = Maximum = double.NaN;
            ViewMinimum = ViewMaximum = double.NaN;
            // The bounds are compared strictly in IsValidValue, so double.MinValue and
            // double.MaxValue themselves are not valid values.
            AbsoluteMinimum = double.MinValue;
            AbsoluteMaximum = double.MaxValue;
            // Padding is a fraction of the data range added on each side, e.g. data 10..110 gives
            // an actual range of 9..111.
            MinimumPadding = MaximumPadding = 0.01;
            // NaN steps are computed by UpdateIntervals from the plot size and IntervalLength.
            MajorStep = MinorStep = double.NaN;
            // About one major interval per 60 screen units of axis length.
            IntervalLength = 60;
            MajorTickSize = 7;
            MinorTickSize = 4;
            TickStyle = TickStyle.Outside;
            MajorGridlineStyle = MinorGridlineStyle = LineStyle.None;
            MajorGridlineThickness = 1;
            MinorGridlineThickness = 1;
            MajorGridlineColor = OxyColor.FromArgb(0x40, 0, 0, 0);
            MinorGridlineColor = OxyColor.FromArgb(0x20, 0, 0, 0);
            TicklineColor = TextColor = OxyColors.Black;
            AxisTickToLabelDistance = 4;
            AxisTitleDistance = 4;
            ShowMinorTicks = true;
            IsZoomEnabled = IsPanEnabled = true;
            Multiplier = 1;
            FontWeight = 400;
            // Stays NaN until Include receives a valid value.
            DataMinimum = DataMaximum = double.NaN;
        }

        /// <summary>
        /// Raised after the actual range has been recomputed, so handlers see the new ActualMinimum
        /// and ActualMaximum.
        /// </summary>
        public event EventHandler<AxisChangedEventArgs> AxisChanged;

        public PlotModel PlotModel { get; internal set; }

        public AxisPosition Position { get; set; }

        public string Key { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Unit shown with the values (tracker texts); with <see cref="Multiplier"/> the factor from data to shown value.
        /// </summary>
        public string Unit { get; set; }

        public double Multiplier { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public double AbsoluteMinimum { get; set; }

        public double AbsoluteMaximum { get; set; }

        public double MinimumPadding { get; set; }

        public double MaximumPadding { get; set; }

        public double ActualMinimum { get; protected set; }

        public double ActualMaximum { get; protected set; }

        /// <summary>
        /// Grown by Include and cleared to NaN by ResetDataMaxMin.
        /// </summary>
        public double DataMinimum { get; protected internal set; }

        public double DataMaximum { get; protected internal set; }

        /// <summary>
        /// Set by Zoom and cleared by Reset; when set it takes precedence over Minimum.
        /// </summary>
        protected double ViewMinimum { get; set; }

        protected double ViewMaximum { get; set; }

        /// <summary>Whether a zoom or pan range is set (cleared by <see cref="Reset"/>).</summary>
        public bool IsZoomed
        {
            get { return !double.IsNaN(ViewMinimum) || !double.IsNaN(ViewMaximum); }
        }

        public double MajorStep { get; set; }

        public double MinorStep { get; set; }

        public double ActualMajorStep { get; protected set; }

        public double ActualMinorStep { get; protected set; }

        public double IntervalLength { get; set; }

        public bool IsReversed { get; set; }

        public bool IsAxisVisible { get; set; } = true;

        public bool IsZoomEnabled { get; set; }

        public bool IsPanEnabled { get; set; }

        /// <summary>Distance of the axis line from the plot area edge: the room the axes before it on the same side take.</summary>
        internal double PositionTierShift { get; set; }

        public ScreenPoint ScreenMin { get; protected set; }

        public ScreenPoint ScreenMax { get; protected set; }

        public TickStyle TickStyle { get; set; }

        public double MajorTickSize { get; set; }

        public double MinorTickSize { get; set; }

        public bool ShowMinorTicks { get; set; }

        public LineStyle MajorGridlineStyle { get; set; }

        public LineStyle MinorGridlineStyle { get; set; }

        public double MajorGridlineThickness { get; set; }

        public double MinorGridlineThickness { get; set; }

        public OxyColor MajorGridlineColor { get; set; }

        public OxyColor MinorGridlineColor { get; set; }

        public OxyColor TicklineColor { get; set; }

        public OxyColor TextColor { get; set; }

        public double AxisTickToLabelDistance { get; set; }

        public double AxisTitleDistance { get; set; }

        public string StringFormat { get; set; }

        public string Font { get; set; }

        /// <summary>
        /// NaN means use the plot model's default size, or 12 without a model.
        /// </summary>
        public double FontSize { get; set; } = double.NaN;

        public double FontWeight { get; set; }

        /// <summary>
        /// Falls back from the axis font to the model's default font, then to Segoe UI.
        /// </summary>
        public string ActualFont { get { return Font ?? PlotModel?.DefaultFont ?? "Segoe UI"; } }

        public double ActualFontSize { get { return !double.IsNaN(FontSize) ? FontSize : PlotModel?.DefaultFontSize ?? 12; } }

        public double ActualFontWeight { get { return FontWeight; } }

        public string ActualTitle
        {
            // Appends the unit only when both are non-empty, e.g. Title "Speed" and Unit "km/h"
            // give "Speed [km/h]"; otherwise Title is returned unchanged.
            get { return string.IsNullOrEmpty(Unit) || string.IsNullOrEmpty(Title) ? Title : Title + " [" + Unit + "]"; }
        }

        public CultureInfo ActualCulture { get { return PlotModel?.ActualCulture ?? CultureInfo.CurrentCulture; } }

        public bool IsHorizontal()
        {
            return Position == AxisPosition.Bottom || Position == AxisPosition.Top;
        }

        public bool IsVertical()
        {
            return Position == AxisPosition.Left || Position == AxisPosition.Right;
        }

        public virtual bool IsXyAxis()
        {
            return true;
        }

        public virtual bool IsValidValue(double value)
        {
            // Include skips any value failing this test, so NaN, infinities and values outside the
            // absolute bounds never widen the data range.
            return !double.IsNaN(value) && !double.IsInfinity(value) && value < AbsoluteMaximum && value > AbsoluteMinimum;
        }

        public virtual string FormatValue(double x)
        {
            // Without a StringFormat, "g6" keeps six significant digits, e.g. 1234567 is shown as
            // 1.23457E+06.
            return x.ToString(StringFormat ?? "g6", ActualCulture);
        }

        /// <summary>Screen coordinate of a value.</summary>
        public virtual double Transform(double x)
        {
            return (PreTransform(x) - offset) * scale;
        }

        public virtual double InverseTransform(double sx)
        {
            // Undoes Transform: divides by scale, adds offset, then maps back from the
            // pre-transformed space.
            return PostInverseTransform(sx / scale + offset);
        }

        /// <summary>Screen point of a data point, this axis being the X axis.</summary>
        public ScreenPoint Transform(double x, double y, Axis yaxis)
        {
            return new ScreenPoint(Transform(x), yaxis.Transform(y));
        }

        public DataPoint InverseTransform(double sx, double sy, Axis yaxis)
        {
            // Without a Y axis the Y value of the result is 0.
            return new DataPoint(InverseTransform(sx), yaxis != null ? yaxis.InverseTransform(sy) : 0);
        }

        /// <summary>
        /// Identity for linear axes; LogarithmicAxis uses the natural log here, so the screen
        /// mapping is linear in log space.
        /// </summary>
        internal virtual double PreTransform(double x)
        {
            return x;
        }

        internal virtual double PostInverseTransform(double x)
        {
            return x;
        }

        /// <summary>Sets the transform so that the actual range fills the axis side of the bounds.</summary>
        internal virtual void UpdateTransform(OxyRect bounds)
        {
            ScreenMin = new ScreenPoint(bounds.Left, bounds.Top);
            ScreenMax = new ScreenPoint(bounds.Right, bounds.Bottom);
            // a0 is where ActualMinimum lands: the left edge horizontally, the bottom edge
            // vertically, since screen Y grows downward.
            double a0 = IsHorizontal() ? bounds.Left : bounds.Bottom;
            double a1 = IsHorizontal() ? bounds.Right : bounds.Top;
            // Reversal swaps the ends, so the minimum lands at the right or top edge.
            if (IsReversed)
            {
                var t = a0;
                a0 = a1;
                a1 = t;
            }

            double max = PreTransform(ActualMaximum), min = PreTransform(ActualMinimum);
            double da = a0 - a1;
            // Solves (min - offset) * scale = a0 and (max - offset) * scale = a1; e.g. Left 50,
            // Right 450, range 0..100 gives offset -12.5 and scale 4, so 0 maps to 50 and 100 to
            // 450. A zero-size side gives offset 0.
            offset = Math.Abs(da) > double.Epsilon ? a0 / da * max - a1 / da * min : 0;
            double range = max - min;
            // Vertical example: Top 10, Bottom 210, range 0..100 gives offset 105 and scale -2, so
            // 0 maps to 210 and 100 to 10. A zero range falls back to scale 1.
            scale = Math.Abs(range) > double.Epsilon ? (a1 - a0) / range : 1;
        }

        internal virtual void ResetDataMaxMin()
        {
            DataMinimum = DataMaximum = double.NaN;
        }

        internal void Include(double value)
        {
            if (!IsValidValue(value))
            {
                return;
            }

            // The first valid value sets both ends; later values only widen them.
            DataMinimum = double.IsNaN(DataMinimum) ? value : Math.Min(DataMinimum, value);
            DataMaximum = double.IsNaN(DataMaximum) ? value : Math.Max(DataMaximum, value);
        }

        /// <summary>Actual range: the zoomed range, else Minimum/Maximum, else the data range with padding.</summary>
        internal virtual void UpdateActualMaxMin()
        {
            // Precedence is zoom range, then explicit Minimum/Maximum, then the padded data range.
            ActualMaximum = !double.IsNaN(ViewMaximum) ? ViewMaximum : !double.IsNaN(Maximum) ? Maximum : CalculateActualMaximum();
            ActualMinimum = !double.IsNaN(ViewMinimum) ? ViewMinimum : !double.IsNaN(Minimum) ? Minimum : CalculateActualMinimum();
            ActualMaximum = Math.Min(ActualMaximum, AbsoluteMaximum);
            ActualMinimum = Math.Max(ActualMinimum, AbsoluteMinimum);
            // Keeps the range non-empty, e.g. Minimum = Maximum = 5 becomes 5..6.
            if (ActualMaximum <= ActualMinimum)
            {
                ActualMaximum = ActualMinimum + 1;
            }
        }

        protected virtual double CalculateActualMaximum()
        {
            // With no data the default range is 0..100, since CalculateActualMinimum then returns
            // 0.
            if (double.IsNaN(DataMaximum))
            {
                return 100;
            }

            double range = DataMaximum - (double.IsNaN(DataMinimum) ? DataMaximum : DataMinimum);
            // A single data value gets one unit of room each side, e.g. 5 gives 4..6, instead of a
            // zero-width range.
            return Math.Abs(range) < double.Epsilon ? DataMaximum + 1 : DataMaximum + range * MaximumPadding;
        }

        protected virtual double CalculateActualMinimum()
        {
            if (double.IsNaN(DataMinimum))
            {
                return 0;
            }

            double range = (double.IsNaN(DataMaximum) ? DataMinimum : DataMaximum) - DataMinimum;
            return Math.Abs(range) < double.Epsilon ? DataMinimum - 1 : DataMinimum - range * MinimumPadding;
        }

        internal virtual void UpdateIntervals(OxyRect plotArea)
        {
            double length = IsHorizontal() ? plotArea.Width : plotArea.Height;
            ActualMajorStep = !double.IsNaN(MajorStep) ? MajorStep : CalculateActualInterval(length, IntervalLength);
            // Without an explicit MinorStep there are five minor intervals per major one, e.g. a
            // major step of 20 gives 4.
            ActualMinorStep = !double.IsNaN(MinorStep) ? MinorStep : ActualMajorStep / 5;
        }

        /// <summary>A "nice" step (1, 2, 5 times a power of ten) that puts about one tick every <paramref name="maxIntervalSize"/> units.</summary>
        protected virtual double CalculateActualInterval(double availableSize, double maxIntervalSize)
        {
            double range = Math.Abs(ActualMaximum - ActualMinimum);
            // At least one interval, so a very short axis still gets a step covering the whole
            // range.
            double maxIntervals = Math.Max(availableSize / maxIntervalSize, 1);
            // Starts at the power of ten just below the raw step, then tries 1, 2, 5 and 10 times
            // it; e.g. range 100 on 400 pixels with IntervalLength 60 allows 6.67 intervals, the
            // raw step 15 gives 10, 10 intervals are too many, and 20 (5 intervals) is returned.
            double interval = Math.Pow(10, Math.Floor(Math.Log10(range / maxIntervals)));
            foreach (var f in new[] { 1.0, 2, 5, 10 })
            {
                if (range / (interval * f) <= maxIntervals)
                {
                    return interval * f;
                }
            }

            return interval * 10;
        }

        internal virtual void UpdateFromSeries(IEnumerable<Series.Series> series)
        {
        }

        public virtual void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
        {
            majorTickValues = CreateTickValues(ActualMinimum, ActualMaximum, ActualMajorStep);
            minorTickValues = CreateTickValues(ActualMinimum, ActualMaximum, ActualMinorStep);
            majorLabelValues = majorTickValues;
        }

        protected static IList<double> CreateTickValues(double min, double max, double step)
        {
            var values = new List<double>();
            // Returns no ticks when the step is not positive (including NaN), is infinite, or
            // would produce more than 1000 ticks.
            if (!(step > 0) || double.IsInfinity(step) || (max - min) / step > 1000)
            {
                return values;
            }

            // The first multiple of step at or above min; rounding the quotient to 9 digits keeps
            // float noise such as 2.0000000001 from pushing it a whole step up. E.g. min 3, max
            // 17, step 5 gives 5, 10, 15.
            double first = Math.Ceiling(Math.Round(min / step, 9)) * step;
            for (int i = 0; first + i * step <= max + step * 1e-9; i++)
            {
                // Rounding to 14 decimals removes accumulated error such as 0.30000000000000004;
                // the loop bound admits a last tick that falls just past max through rounding.
                values.Add(Math.Round(first + i * step, 14));
            }

            return values;
        }

        /// <summary>
        /// Returns the thickness the axis needs outside the plot area: a height for horizontal
        /// axes, a width for vertical ones, the other dimension 0. E.g. Outside ticks of 7,
        /// distance 4, labels 16 high and no title give 27.
        /// </summary>
        public virtual OxySize Measure(IRenderContext rc)
        {
            IList<double> labels, majors, minors;
            GetTickValues(out labels, out majors, out minors);
            var max = new OxySize();
            foreach (var v in labels)
            {
                var s = rc.MeasureText(FormatValue(v), ActualFont, ActualFontSize, ActualFontWeight);
                max = new OxySize(Math.Max(max.Width, s.Width), Math.Max(max.Height, s.Height));
            }

            var title = string.IsNullOrEmpty(ActualTitle) ? new OxySize() : rc.MeasureText(ActualTitle, ActualFont, ActualFontSize, ActualFontWeight);
            double tick = TickStyle == TickStyle.Outside ? MajorTickSize : TickStyle == TickStyle.Crossing ? MajorTickSize * 0.75 : 0;
            double extra = title.Height > 0 ? AxisTitleDistance + title.Height : 0;
            return IsHorizontal()
                ? new OxySize(0, tick + AxisTickToLabelDistance + max.Height + extra)
                : new OxySize(tick + AxisTickToLabelDistance + max.Width + extra, 0);
        }

        /// <summary>Draws grid lines (pass 0) and ticks, labels and title (pass 1).</summary>
        public virtual void Render(IRenderContext rc, PlotModel model, AxisLayer axisLayer, int pass)
        {
            // The same AxisRenderer code handles both passes; the pass number selects what it
            // draws.
            new AxisRenderer(rc, model).Render(this, pass);
        }

        /// <summary>
        /// Bounds may come in either order and are clamped to the absolute limits; with zoom
        /// disabled nothing changes and no event is raised.
        /// </summary>
        public virtual void Zoom(double newMinimum, double newMaximum)
        {
            if (!IsZoomEnabled)
            {
                return;
            }

            ViewMinimum = Math.Max(Math.Min(newMinimum, newMaximum), AbsoluteMinimum);
            ViewMaximum = Math.Min(Math.Max(newMinimum, newMaximum), AbsoluteMaximum);
            UpdateActualMaxMin();
            OnAxisChanged(new AxisChangedEventArgs(AxisChangeTypes.Zoom));
        }

        /// <summary>Drops the zoom/pan range.</summary>
        public virtual void Reset()
        {
            // Clearing the view bounds lets UpdateActualMaxMin fall back to Minimum/Maximum or the
            // data range.
            ViewMinimum = ViewMaximum = double.NaN;
            UpdateActualMaxMin();
            OnAxisChanged(new AxisChangedEventArgs(AxisChangeTypes.Reset));
        }

        protected virtual void OnAxisChanged(AxisChangedEventArgs args)
        {
            AxisChanged?.Invoke(this, args);
        }
    }

    public class LinearAxis : Axis
    {
        public LinearAxis()
        {
            FractionUnit = 1;
        }

        public LinearAxis(AxisPosition position) : this()
        {
            Position = position;
        }

        public bool FormatAsFractions { get; set; }

        public double FractionUnit { get; set; }

        public string FractionUnitSymbol { get; set; }

        public override string FormatValue(double x)
        {
            // Fractions use a tolerance of 1e-6 when matching a value to a fraction of
            // FractionUnit.
            return FormatAsFractions
                ? FractionHelper.ConvertToFractionString(x, FractionUnit, FractionUnitSymbol, 1e-6, ActualCulture)
                : base.FormatValue(x);
        }
    }

    public class LogarithmicAxis : Axis
    {
        public LogarithmicAxis()
        {
            Base = 10;
            // Together with the positive check in IsValidValue, zero and negative data never enter
            // the data range.
            AbsoluteMinimum = double.Epsilon;
        }

        public double Base { get; set; }

        public bool UseSuperExponentialFormat { get; set; }

        public override bool IsValidValue(double value)
        {
            return value > 0 && base.IsValidValue(value);
        }

        internal override double PreTransform(double x)
        {
            // The log base cancels in the linear screen mapping, so the natural log serves any
            // Base.
            return Math.Log(x);
        }

        internal override double PostInverseTransform(double x)
        {
            return Math.Exp(x);
        }

        protected override double CalculateActualMaximum()
        {
            // Rounds outward to whole powers of Base without padding, e.g. data 3..450 with base
            // 10 gives 1..1000.
            return double.IsNaN(DataMaximum) ? 100 : Math.Pow(Base, Math.Ceiling(Math.Log(DataMaximum, Base)));
        }

        protected override double CalculateActualMinimum()
        {
            return double.IsNaN(DataMinimum) ? 1 : Math.Pow(Base, Math.Floor(Math.Log(DataMinimum, Base)));
        }

        internal override void UpdateIntervals(OxyRect plotArea)
        {
            ActualMajorStep = Base;
            ActualMinorStep = 1;
        }

        /// <summary>Major ticks at the powers of the base, minor ticks at their integer multiples.</summary>
        public override void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
        {
            var majors = new List<double>();
            var minors = new List<double>();
            // Without a positive, non-empty range both lists stay empty.
            if (ActualMinimum > 0 && ActualMaximum > ActualMinimum)
            {
                // Steps through powers of Base from the one at or below the minimum; the 1e-9
                // factors let a power that equals an end despite rounding still count.
                for (double d = Math.Pow(Base, Math.Floor(Math.Log(ActualMinimum, Base))); d <= ActualMaximum * (1 + 1e-9); d *= Base)
                {
                    if (d >= ActualMinimum * (1 - 1e-9))
                    {
                        majors.Add(d);
                    }

                    // Minor ticks are the multiples 1..Base-1 of each power, so they include the
                    // major values; e.g. range 1..1000 gives majors 1, 10, 100, 1000 and minors
                    // 1..9, 10..90, 100..900 and 1000.
                    for (int i = 1; i < Base; i++)
                    {
                        if (d * i >= ActualMinimum && d * i <= ActualMaximum)
                        {
                            minors.Add(d * i);
                        }
                    }
                }
            }

            majorLabelValues = majorTickValues = majors;
            minorTickValues = minors;
        }

        public override string FormatValue(double x)
        {
            if (UseSuperExponentialFormat && x > 0)
            {
                var exp = Math.Log10(x);
                // Only exact powers of ten with an exponent of at least 3 in magnitude are
                // shortened, e.g. 1000 becomes "10^3" while 100 uses the normal format.
                if (Math.Abs(exp - Math.Round(exp)) < 1e-9 && Math.Abs(exp) >= 3)
                {
                    return "10^" + Math.Round(exp).ToString(CultureInfo.InvariantCulture);
                }
            }

            return base.FormatValue(x);
        }

        public override void Zoom(double newMinimum, double newMaximum)
        {
            // Keeps the minimum positive so the log transform stays defined.
            base.Zoom(Math.Max(newMinimum, double.Epsilon), newMaximum);
        }
    }
}
