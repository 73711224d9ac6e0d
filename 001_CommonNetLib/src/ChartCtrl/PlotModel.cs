// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CommonNetLib.ChartCtrl.Axes;
using HorizontalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
using VerticalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

namespace CommonNetLib.ChartCtrl
{
    /// <summary>
    /// The plot: axes, series, layout (plot area and margins), rendering and legends.
    /// Plain class; a WPF <see cref="Wpf.Plot"/> shows it through <see cref="IPlotControl"/>.
    /// </summary>
    public class PlotModel : INotifyPropertyChanged
    {
        private static readonly OxyColor[] DefaultColorSet =
        {
            OxyColor.FromRgb(0x4E, 0x9A, 0x06), OxyColor.FromRgb(0xC8, 0x8D, 0x00), OxyColor.FromRgb(0xCC, 0x00, 0x00),
            OxyColor.FromRgb(0x20, 0x4A, 0x87), OxyColors.Red, OxyColors.DarkBlue, OxyColors.DarkGreen, OxyColors.DarkViolet
        };

        private readonly object _syncRoot = new object();
        private int _currentColorIndex;
        private bool _isTrackerVisible;

        public PlotModel()
        {
            Axes = new Collection<Axis>();
            Series = new Collection<Series.Series>();
            PlotMargins = new OxyThickness(double.NaN);
            Padding = new OxyThickness(8);
            AxisTierDistance = 4;
            DefaultFont = "Segoe UI";
            DefaultFontSize = 12;
            TextColor = OxyColors.Black;
            LegendPadding = 8;
            LegendSymbolLength = 16;
            LegendSymbolMargin = 4;
            LegendItemSpacing = 24;
            LegendColumnSpacing = 0;
            LegendMargin = 8;
            LegendFontSize = 12;
            LegendFontWeight = 400;
            LegendMaxWidth = double.NaN;
            LegendPlacement = LegendPlacement.Inside;
            LegendPosition = LegendPosition.RightTop;
            LegendOrientation = LegendOrientation.Vertical;
            IsLegendVisible = true;
        }

        public PlotModel(string title, string subtitle = null) : this()
        {
            Title = title;
            Subtitle = subtitle;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised with the tracker hit (null when it is hidden) whenever the plot control shows or hides the tracker.</summary>
        public event EventHandler<TrackerEventArgs> TrackerChanged;

        /// <summary>Raised after each render.</summary>
        public event EventHandler RenderingFinished;

        public Collection<Axis> Axes { get; private set; }

        public Collection<Series.Series> Series { get; private set; }

        public IPlotControl PlotControl { get; private set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public CultureInfo Culture { get; set; }

        public CultureInfo ActualCulture { get { return Culture ?? CultureInfo.CurrentCulture; } }

        public string DefaultFont { get; set; }

        public double DefaultFontSize { get; set; }

        public OxyColor TextColor { get; set; }

        public OxyColor Background { get; set; }

        public OxyColor PlotAreaBackground { get; set; }

        public OxyColor PlotAreaBorderColor { get; set; }

        public double PlotAreaBorderThickness { get; set; } = 1;

        public IList<OxyColor> DefaultColors { get; set; } = DefaultColorSet;

        public OxyThickness Padding { get; set; }

        /// <summary>Margins around the plot area; NaN sides are taken from the axes.</summary>
        public OxyThickness PlotMargins { get; set; }

        public OxyThickness ActualPlotMargins { get; private set; }

        public double AxisTierDistance { get; set; }

        public double Width { get; private set; }

        public double Height { get; private set; }

        public OxyRect PlotArea { get; private set; }

        public OxyRect PlotAndAxisArea { get; private set; }

        public OxyRect LegendArea { get; private set; }

        public Axis DefaultXAxis { get; private set; }

        public Axis DefaultYAxis { get; private set; }

        public bool IsTrackerVisible
        {
            get { return _isTrackerVisible; }
            set
            {
                _isTrackerVisible = value;
                OnPropertyChanged(nameof(IsTrackerVisible));
            }
        }

        public bool IsLegendVisible { get; set; }

        public double LegendPadding { get; set; }

        public double LegendMaxWidth { get; set; }

        public string LegendFont { get; set; }

        public double LegendFontSize { get; set; }

        public double LegendFontWeight { get; set; }

        public double LegendSymbolLength { get; set; }

        public double LegendSymbolMargin { get; set; }

        public double LegendItemSpacing { get; set; }

        public double LegendColumnSpacing { get; set; }

        public double LegendMargin { get; set; }

        public string LegendTitle { get; set; }

        public OxyColor LegendBackground { get; set; }

        public OxyColor LegendBorder { get; set; }

        public OxyColor LegendTextColor { get; set; }

        public LegendPlacement LegendPlacement { get; set; }

        public LegendPosition LegendPosition { get; set; }

        public LegendOrientation LegendOrientation { get; set; }

        public LegendItemOrder LegendItemOrder { get; set; }

        public HorizontalAlignment LegendItemAlignment { get; set; }

        internal IEnumerable<Series.Series> VisibleSeries
        {
            get { return Series.Where(s => s.IsVisible); }
        }

        public void AttachPlotControl(IPlotControl plotControl)
        {
            PlotControl = plotControl;
        }

        /// <summary>Refreshes the plot through its control (no control: updates the model).</summary>
        public void RefreshPlot(bool updateData = true)
        {
            InvalidatePlot(updateData);
        }

        public void InvalidatePlot(bool updateData)
        {
            if (PlotControl != null)
            {
                PlotControl.InvalidatePlot(updateData);
            }
            else
            {
                Update(updateData);
            }
        }

        /// <summary>
        /// Updates the model: series data, default axes, series and axis ranges, default colours.
        /// </summary>
        public virtual void Update(bool updateData = true)
        {
            lock (_syncRoot)
            {
                if (updateData)
                {
                    foreach (var s in Series)
                    {
                        s.UpdateData();
                    }
                }

                foreach (var a in Axes)
                {
                    a.PlotModel = this;
                }

                foreach (var s in Series)
                {
                    s.PlotModel = this;
                }

                EnsureDefaultAxes();
                foreach (var s in VisibleSeries)
                {
                    s.EnsureAxes();
                }

                UpdateMaxMin();
                foreach (var a in Axes)
                {
                    a.UpdateFromSeries(VisibleSeries.ToList());
                }

                _currentColorIndex = 0;
                foreach (var s in Series)
                {
                    s.SetDefaultValues(this);
                }
            }
        }

        public Axis GetAxisOrDefault(string key, Axis defaultAxis)
        {
            return key == null ? defaultAxis : Axes.FirstOrDefault(a => a.Key == key) ?? defaultAxis;
        }

        /// <summary>The axes whose screen span holds the point (defaults where none).</summary>
        public void GetAxesFromPoint(ScreenPoint pt, out Axis xaxis, out Axis yaxis)
        {
            xaxis = Axes.FirstOrDefault(a => a.IsHorizontal() && pt.X >= a.ScreenMin.X && pt.X <= a.ScreenMax.X) ?? DefaultXAxis;
            yaxis = Axes.FirstOrDefault(a => a.IsVertical() && pt.Y >= a.ScreenMin.Y && pt.Y <= a.ScreenMax.Y) ?? DefaultYAxis;
        }

        public OxyColor GetDefaultColor()
        {
            return DefaultColors[_currentColorIndex++ % DefaultColors.Count];
        }

        public LineStyle GetDefaultLineStyle()
        {
            return LineStyle.Solid;
        }

        public void UpdateAxisTransforms()
        {
            foreach (var a in Axes)
            {
                a.UpdateTransform(PlotArea);
            }
        }

        /// <summary>The model's turn at a mouse press on its control, before the control's manipulators; this model takes none.</summary>
        public virtual void HandleMouseDown(object sender, OxyMouseEventArgs e)
        {
        }

        /// <summary>The model's turn at a mouse move on its control, before the control's manipulators; this model takes none.</summary>
        public virtual void HandleMouseMove(object sender, OxyMouseEventArgs e)
        {
        }

        /// <summary>Lays out and draws the plot into a render context of the given size.</summary>
        public void Render(IRenderContext rc, double width, double height)
        {
            lock (_syncRoot)
            {
                if (width <= 0 || height <= 0)
                {
                    return;
                }

                Width = width;
                Height = height;
                UpdatePlotArea(rc);
                UpdateAxisTransforms();
                foreach (var a in Axes)
                {
                    a.UpdateIntervals(PlotArea);
                }

                if (Background != null)
                {
                    rc.DrawRectangle(new OxyRect(0, 0, width, height), Background, null, 0);
                }

                if (PlotAreaBackground != null)
                {
                    rc.DrawRectangle(PlotArea, PlotAreaBackground, null, 0);
                }

                RenderAxes(rc, AxisLayer.BelowSeries);
                foreach (var s in VisibleSeries)
                {
                    if (s is Series.XYAxisSeries xy && (xy.XAxis == null || xy.YAxis == null))
                    {
                        continue;
                    }

                    rc.SetClip(PlotArea);
                    s.Render(rc, this);
                    rc.ResetClip();
                }

                if (PlotAreaBorderColor != null && PlotAreaBorderThickness > 0)
                {
                    rc.DrawRectangle(PlotArea, null, PlotAreaBorderColor, PlotAreaBorderThickness);
                }

                if (IsLegendVisible)
                {
                    RenderLegends(rc, LegendArea);
                }

                RenderAxes(rc, AxisLayer.AboveSeries);
            }

            RenderingFinished?.Invoke(this, EventArgs.Empty);
        }

        private void RenderAxes(IRenderContext rc, AxisLayer layer)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var a in Axes.Where(a => a.IsAxisVisible))
                {
                    if ((layer == AxisLayer.BelowSeries) == (pass == 0))
                    {
                        a.Render(rc, this, layer, pass);
                    }
                }
            }
        }

        /// <summary>Plot area = size minus padding, margins (measured from the axes where not set) and an outside legend.</summary>
        private void UpdatePlotArea(IRenderContext rc)
        {
            var m = PlotMargins;
            double left = m.Left, top = m.Top, right = m.Right, bottom = m.Bottom;
            double x0 = Padding.Left, y0 = Padding.Top;
            double w = Math.Max(0, Width - Padding.Left - Padding.Right);
            double h = Math.Max(0, Height - Padding.Top - Padding.Bottom);
            if (double.IsNaN(left) || double.IsNaN(top) || double.IsNaN(right) || double.IsNaN(bottom))
            {
                double l = 0, t = 0, r = 0, b = 0;
                foreach (var a in Axes.Where(a => a.IsAxisVisible))
                {
                    // Measured with the ticks of the whole area: the plot area's are as many or fewer, their labels no wider.
                    a.UpdateIntervals(new OxyRect(x0, y0, w, h));
                    // Drawn outside the axes already on its side.
                    a.PositionTierShift = a.Position == AxisPosition.Left ? l : a.Position == AxisPosition.Right ? r : a.Position == AxisPosition.Top ? t : b;
                    var size = a.Measure(rc);
                    switch (a.Position)
                    {
                        case AxisPosition.Left: l += size.Width + AxisTierDistance; break;
                        case AxisPosition.Right: r += size.Width + AxisTierDistance; break;
                        case AxisPosition.Top: t += size.Height + AxisTierDistance; break;
                        case AxisPosition.Bottom: b += size.Height + AxisTierDistance; break;
                    }
                }

                left = double.IsNaN(left) ? l : left;
                top = double.IsNaN(top) ? t : top;
                right = double.IsNaN(right) ? r : right;
                bottom = double.IsNaN(bottom) ? b : bottom;
            }

            ActualPlotMargins = new OxyThickness(left, top, right, bottom);
            PlotAndAxisArea = new OxyRect(x0, y0, w, h);

            var legendSize = IsLegendVisible ? MeasureLegends(rc, new OxySize(w, h)) : new OxySize();
            if (LegendPlacement == LegendPlacement.Outside)
            {
                switch (LegendPosition)
                {
                    case LegendPosition.LeftTop:
                    case LegendPosition.LeftMiddle:
                    case LegendPosition.LeftBottom:
                        left += legendSize.Width + LegendMargin;
                        break;
                    case LegendPosition.RightTop:
                    case LegendPosition.RightMiddle:
                    case LegendPosition.RightBottom:
                        right += legendSize.Width + LegendMargin;
                        break;
                    case LegendPosition.TopLeft:
                    case LegendPosition.TopCenter:
                    case LegendPosition.TopRight:
                        top += legendSize.Height + LegendMargin;
                        break;
                    default:
                        bottom += legendSize.Height + LegendMargin;
                        break;
                }
            }

            PlotArea = new OxyRect(x0 + left, y0 + top, Math.Max(0, w - left - right), Math.Max(0, h - top - bottom));
            LegendArea = GetLegendRectangle(legendSize);
        }

        private OxyRect GetLegendRectangle(OxySize size)
        {
            var area = LegendPlacement == LegendPlacement.Outside ? PlotAndAxisArea : PlotArea;
            double left, top;
            switch (LegendPosition)
            {
                case LegendPosition.TopLeft:
                case LegendPosition.BottomLeft:
                case LegendPosition.LeftTop:
                case LegendPosition.LeftMiddle:
                case LegendPosition.LeftBottom:
                    left = area.Left;
                    break;
                case LegendPosition.TopCenter:
                case LegendPosition.BottomCenter:
                    left = area.Left + (area.Width - size.Width) / 2;
                    break;
                default:
                    left = area.Right - size.Width;
                    break;
            }

            switch (LegendPosition)
            {
                case LegendPosition.TopLeft:
                case LegendPosition.TopCenter:
                case LegendPosition.TopRight:
                case LegendPosition.LeftTop:
                case LegendPosition.RightTop:
                    top = area.Top;
                    break;
                case LegendPosition.LeftMiddle:
                case LegendPosition.RightMiddle:
                    top = area.Top + (area.Height - size.Height) / 2;
                    break;
                default:
                    top = area.Bottom - size.Height;
                    break;
            }

            return new OxyRect(left, top, size.Width, size.Height);
        }

        protected virtual void RenderLegends(IRenderContext rc, OxyRect rect)
        {
            RenderOrMeasureLegends(rc, rect);
        }

        protected virtual OxySize MeasureLegends(IRenderContext rc, OxySize availableSize)
        {
            return RenderOrMeasureLegends(rc, new OxyRect(0, 0, availableSize.Width, availableSize.Height), true);
        }

        /// <summary>
        /// One legend item per titled visible series (symbol, then title), stacked vertically or
        /// side by side; returns the size taken.
        /// </summary>
        protected virtual OxySize RenderOrMeasureLegends(IRenderContext rc, OxyRect rect, bool measureOnly = false)
        {
            var items = VisibleSeries.Where(s => !string.IsNullOrEmpty(s.Title)).ToList();
            if (LegendItemOrder == LegendItemOrder.Reverse)
            {
                items.Reverse();
            }

            if (items.Count == 0)
            {
                return new OxySize();
            }

            string font = LegendFont ?? DefaultFont;
            double x = rect.Left + LegendPadding, y = rect.Top + LegendPadding, width = 0, height = 0;
            if (!string.IsNullOrEmpty(LegendTitle))
            {
                var ts = rc.MeasureText(LegendTitle, font, LegendFontSize, 700);
                if (!measureOnly)
                {
                    rc.DrawText(new ScreenPoint(x, y), LegendTitle, LegendTextColor ?? TextColor, font, LegendFontSize, 700, 0, HorizontalAlignment.Left, VerticalAlignment.Top);
                }

                y += ts.Height;
                width = ts.Width;
                height = ts.Height;
            }

            foreach (var s in items)
            {
                var ts = rc.MeasureText(s.Title, font, LegendFontSize, LegendFontWeight);
                double itemWidth = LegendSymbolLength + LegendSymbolMargin + ts.Width;
                if (!measureOnly)
                {
                    s.RenderLegend(rc, new OxyRect(x, y, LegendSymbolLength, ts.Height));
                    rc.DrawText(new ScreenPoint(x + LegendSymbolLength + LegendSymbolMargin, y), s.Title, LegendTextColor ?? TextColor, font, LegendFontSize, LegendFontWeight, 0, HorizontalAlignment.Left, VerticalAlignment.Top);
                }

                if (LegendOrientation == LegendOrientation.Horizontal)
                {
                    x += itemWidth + LegendItemSpacing;
                    width = Math.Max(width, x - rect.Left - LegendItemSpacing - LegendPadding);
                    height = Math.Max(height, y - rect.Top - LegendPadding + ts.Height);
                }
                else
                {
                    y += ts.Height;
                    width = Math.Max(width, itemWidth);
                    height = y - rect.Top - LegendPadding;
                }
            }

            var size = new OxySize(width + 2 * LegendPadding, height + 2 * LegendPadding);
            if (!double.IsNaN(LegendMaxWidth) && size.Width > LegendMaxWidth)
            {
                size.Width = LegendMaxWidth;
            }

            return size;
        }

        internal void OnTrackerChanged(TrackerHitResult result)
        {
            TrackerChanged?.Invoke(this, new TrackerEventArgs { HitResult = result });
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The first horizontal and vertical axes are the defaults; missing ones are added as linear axes.</summary>
        private void EnsureDefaultAxes()
        {
            DefaultXAxis = Axes.FirstOrDefault(a => a.IsHorizontal() && a.IsXyAxis());
            DefaultYAxis = Axes.FirstOrDefault(a => a.IsVertical() && a.IsXyAxis());
            if (DefaultXAxis == null && Series.Count > 0)
            {
                Axes.Add(DefaultXAxis = new LinearAxis(AxisPosition.Bottom) { PlotModel = this });
            }

            if (DefaultYAxis == null && Series.Count > 0)
            {
                Axes.Add(DefaultYAxis = new LinearAxis(AxisPosition.Left) { PlotModel = this });
            }
        }

        private void UpdateMaxMin()
        {
            foreach (var a in Axes)
            {
                a.ResetDataMaxMin();
            }

            foreach (var s in VisibleSeries)
            {
                s.UpdateMaxMin();
                if (s is Series.XYAxisSeries xy && xy.XAxis != null && xy.YAxis != null)
                {
                    s.UpdateAxisMaxMin();
                }
            }

            foreach (var a in Axes)
            {
                a.UpdateActualMaxMin();
            }
        }
    }

    public class HitTestResult
    {
        public HitTestResult(ScreenPoint nearestHitPoint, object item = null, double index = 0)
        {
            NearestHitPoint = nearestHitPoint;
            Item = item;
            Index = index;
        }

        public ScreenPoint NearestHitPoint { get; set; }

        public object Item { get; set; }

        public double Index { get; set; }
    }

    /// <summary>
    /// The point a tracker shows: series, data point, screen position, item and axes (settable, the tracker texts use their unit and multiplier).
    /// </summary>
    public class TrackerHitResult
    {
        public TrackerHitResult(Series.Series series, IDataPoint dp, ScreenPoint sp, object item = null, double index = -1, string text = null)
        {
            Series = series;
            DataPoint = dp;
            Position = sp;
            Item = item;
            Index = index;
            Text = text;
            var xy = series as Series.XYAxisSeries;
            if (xy != null)
            {
                XAxis = xy.XAxis;
                YAxis = xy.YAxis;
            }
        }

        public Series.Series Series { get; set; }

        public IDataPoint DataPoint { get; set; }

        public ScreenPoint Position { get; set; }

        public object Item { get; set; }

        public double Index { get; set; }

        public string Text { get; set; }

        public PlotModel PlotModel { get; set; }

        public Axis XAxis { get; set; }

        public Axis YAxis { get; set; }

        public override string ToString()
        {
            return Text ?? (DataPoint == null ? string.Empty :
                StringHelper.Format(Series?.ActualCulture ?? CultureInfo.CurrentCulture, Series?.TrackerFormatString ?? "{0}\n{1}: {2}\n{3}: {4}",
                    Item, Series?.Title, XAxis?.Title ?? "X", XAxis != null ? XAxis.FormatValue(DataPoint.X) : DataPoint.X.ToString(CultureInfo.CurrentCulture),
                    YAxis?.Title ?? "Y", YAxis != null ? YAxis.FormatValue(DataPoint.Y) : DataPoint.Y.ToString(CultureInfo.CurrentCulture)));
        }
    }

    public class TrackerEventArgs : EventArgs
    {
        public TrackerHitResult HitResult { get; set; }
    }

    public class ManipulationEventArgs : EventArgs
    {
        public ManipulationEventArgs(ScreenPoint currentPosition)
        {
            CurrentPosition = currentPosition;
        }

        public ScreenPoint CurrentPosition { get; private set; }
    }

    /// <summary>
    /// A mouse event the control hands to its model first; the control stops where the model sets Handled.
    /// </summary>
    public class OxyMouseEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    /// <summary>
    /// What the model and the manipulators need of the control that shows a plot.
    /// </summary>
    public interface IPlotControl
    {
        PlotModel ActualModel { get; }

        void InvalidatePlot(bool updateData = true);

        void RefreshPlot(bool updateData = true);

        void Zoom(Axis axis, double p1, double p2);

        void Reset(Axis axis);

        void ShowTracker(TrackerHitResult trackerHitResult);

        void HideTracker();

        void ResetTracker();

        void UpdateTracker(bool forceUpdate = false);

        void SetNewTrackerPosition(ScreenPoint position);

        void ShowTrigger(TrackerHitResult trackerHitResult);

        void HideTrigger();

        void UpdateTrigger(bool forceUpdate = false);

        void ShowZoomRectangle(OxyRect rectangle);

        void HideZoomRectangle();
    }
}
