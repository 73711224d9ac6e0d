// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.ChartCtrl.Series
{
    /// <summary>
    /// Base of the series. Title and IsVisible raise PropertyChanged (the legends follow them).
    /// </summary>
    public abstract class Series : INotifyPropertyChanged
    {
        private string _title;
        private bool _isVisible = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged is raised on every set, even when the value does not change.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public PlotModel PlotModel { get; internal set; }

        public string TrackerKey { get; set; }

        public string TrackerFormatString { get; set; }

        public string Font { get; set; }

        /// <summary>
        /// NaN means no size is set. ActualFontSize then falls back to the plot's DefaultFontSize,
        /// or to 12 when there is no plot.
        /// </summary>
        public double FontSize { get; set; } = double.NaN;

        public double FontWeight { get; set; } = 400;

        public OxyColor TextColor { get; set; }

        /// <summary>
        /// Uses the series font, then the plot's default font, then Segoe UI.
        /// </summary>
        public string ActualFont { get { return Font ?? PlotModel?.DefaultFont ?? "Segoe UI"; } }

        public double ActualFontSize { get { return !double.IsNaN(FontSize) ? FontSize : PlotModel?.DefaultFontSize ?? 12; } }

        public double ActualFontWeight { get { return FontWeight; } }

        /// <summary>
        /// Uses the series colour, then the plot's text colour, then black.
        /// </summary>
        public OxyColor ActualTextColor { get { return TextColor ?? PlotModel?.TextColor ?? OxyColors.Black; } }

        public CultureInfo ActualCulture { get { return PlotModel?.ActualCulture ?? CultureInfo.CurrentCulture; } }

        public abstract TrackerHitResult GetNearestPoint(ScreenPoint point, bool interpolate);

        public abstract void Render(IRenderContext rc, PlotModel model);

        public abstract void RenderLegend(IRenderContext rc, OxyRect legendBox);

        /// <summary>
        /// A null result means the point hits nothing. Derived series can override this.
        /// </summary>
        protected internal virtual HitTestResult HitTest(ScreenPoint point, double tolerance)
        {
            return null;
        }

        protected internal abstract void SetDefaultValues(PlotModel model);

        /// <summary>
        /// UpdateData, UpdateMaxMin, UpdateAxisMaxMin and EnsureAxes do nothing here. XYAxisSeries
        /// and DataPointSeries supply the versions they need.
        /// </summary>
        protected internal virtual void UpdateData()
        {
        }

        protected internal virtual void UpdateMaxMin()
        {
        }

        protected internal virtual void UpdateAxisMaxMin()
        {
        }

        protected internal virtual void EnsureAxes()
        {
        }

        /// <summary>The colour to draw with (no selection support: the colour itself).</summary>
        protected OxyColor GetSelectableColor(OxyColor color)
        {
            return color;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call means a change with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A series on an X and a Y axis, with its data range.
    /// </summary>
    public abstract class XYAxisSeries : Series
    {
        protected XYAxisSeries()
        {
            // NaN marks the data range as empty until InternalUpdateMaxMin finds a valid point.
            MinX = MinY = MaxX = MaxY = double.NaN;
        }

        public string XAxisKey { get; set; }

        public string YAxisKey { get; set; }

        public Axis XAxis { get; set; }

        public Axis YAxis { get; set; }

        public double MinX { get; protected set; }

        public double MaxX { get; protected set; }

        public double MinY { get; protected set; }

        public double MaxY { get; protected set; }

        public OxyRect GetScreenRectangle()
        {
            return GetClippingRect();
        }

        /// <summary>The rectangle spanned by the two axes.</summary>
        protected OxyRect GetClippingRect()
        {
            // ScreenMin and ScreenMax can come in either order, for example when larger values sit
            // higher on screen. Min and max put them in order so the rectangle has a non-negative
            // size. A Y axis with ScreenMin.Y 400 and ScreenMax.Y 50 gives top 50 and height 350.
            double minX = Math.Min(XAxis.ScreenMin.X, XAxis.ScreenMax.X);
            double minY = Math.Min(YAxis.ScreenMin.Y, YAxis.ScreenMax.Y);
            double maxX = Math.Max(XAxis.ScreenMin.X, XAxis.ScreenMax.X);
            double maxY = Math.Max(YAxis.ScreenMin.Y, YAxis.ScreenMax.Y);
            return new OxyRect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Looks up each axis by its key and falls back to the plot's default axis. PlotModel must
        /// be set before this is called.
        /// </summary>
        protected internal override void EnsureAxes()
        {
            XAxis = PlotModel.GetAxisOrDefault(XAxisKey, PlotModel.DefaultXAxis);
            YAxis = PlotModel.GetAxisOrDefault(YAxisKey, PlotModel.DefaultYAxis);
        }

        /// <summary>
        /// Widens both axes to cover this series' data range. Run UpdateMaxMin first so the range
        /// is current.
        /// </summary>
        protected internal override void UpdateAxisMaxMin()
        {
            XAxis.Include(MinX);
            XAxis.Include(MaxX);
            YAxis.Include(MinY);
            YAxis.Include(MaxY);
        }

        protected void VerifyAxes()
        {
            if (XAxis == null || YAxis == null)
            {
                throw new InvalidOperationException("Axis not defined.");
            }
        }

        /// <summary>
        /// Both coordinates must be finite, and each axis that is given must accept its value. A
        /// null axis skips its check.
        /// </summary>
        public bool IsValidPoint(IDataPoint pt, Axis xaxis, Axis yaxis)
        {
            return !double.IsNaN(pt.X) && !double.IsInfinity(pt.X) && !double.IsNaN(pt.Y) && !double.IsInfinity(pt.Y)
                   && (xaxis == null || xaxis.IsValidValue(pt.X)) && (yaxis == null || yaxis.IsValidValue(pt.Y));
        }

        protected void InternalUpdateMaxMin(IList<IDataPoint> points)
        {
            // The range is reset first, so a null list, an empty list or a list with no valid
            // point leaves all four bounds NaN. Points (1,5), (NaN,2), (3,-1) give MinX 1, MaxX 3,
            // MinY -1 and MaxY 5.
            MinX = MinY = MaxX = MaxY = double.NaN;
            if (points == null)
            {
                return;
            }

            foreach (var pt in points)
            {
                if (!IsValidPoint(pt, XAxis, YAxis))
                {
                    continue;
                }

                // The NaN test lets the first valid point set each bound, and later points only
                // widen it.
                MinX = double.IsNaN(MinX) ? pt.X : Math.Min(MinX, pt.X);
                MaxX = double.IsNaN(MaxX) ? pt.X : Math.Max(MaxX, pt.X);
                MinY = double.IsNaN(MinY) ? pt.Y : Math.Min(MinY, pt.Y);
                MaxY = double.IsNaN(MaxY) ? pt.Y : Math.Max(MaxY, pt.Y);
            }
        }

        /// <summary>The valid point nearest to the screen point (Euclidean screen distance).</summary>
        protected virtual TrackerHitResult GetNearestPointInternal(IEnumerable<IDataPoint> points, ScreenPoint point)
        {
            var spn = default(ScreenPoint);
            IDataPoint dpn = null;
            double index = -1, minimumDistance = double.MaxValue;
            // i counts every point, valid or not, so index stays the point's position in the list
            // and GetItem returns the matching point. The strict < keeps the first of two points
            // at the same distance. The result is null when no point is valid.
            int i = 0;
            foreach (var p in points)
            {
                if (IsValidPoint(p, XAxis, YAxis))
                {
                    var sp = XAxis.Transform(p.X, p.Y, YAxis);
                    double d2 = sp.DistanceToSquared(point);
                    if (d2 < minimumDistance)
                    {
                        dpn = p;
                        spn = sp;
                        minimumDistance = d2;
                        index = i;
                    }
                }

                i++;
            }

            return dpn == null ? null : new TrackerHitResult(this, dpn, spn, GetItem((int)index), index) { PlotModel = PlotModel };
        }

        /// <summary>The point on the polyline nearest to the screen point, with X and Y interpolated.</summary>
        protected virtual TrackerHitResult GetNearestInterpolatedPointInternal(IList<IDataPoint> points, ScreenPoint point)
        {
            if (XAxis == null || YAxis == null || points == null)
            {
                return null;
            }

            var spn = default(ScreenPoint);
            var dpn = default(DataPoint);
            double index = -1, minimumDistance = double.MaxValue;
            // A segment counts only when both its ends are valid, so an invalid point removes the
            // two segments that touch it.
            for (int i = 0; i + 1 < points.Count; i++)
            {
                var p1 = points[i];
                var p2 = points[i + 1];
                if (!IsValidPoint(p1, XAxis, YAxis) || !IsValidPoint(p2, XAxis, YAxis))
                {
                    continue;
                }

                var sp1 = XAxis.Transform(p1.X, p1.Y, YAxis);
                var sp2 = XAxis.Transform(p2.X, p2.Y, YAxis);
                var sp = ScreenPointHelper.FindPointOnLine(point, sp1, sp2);
                double d2 = sp.DistanceToSquared(point);
                if (d2 < minimumDistance)
                {
                    double segmentLength = sp1.DistanceTo(sp2);
                    // u is the screen-space fraction of the way along the segment, and it is
                    // applied to data X and Y. A nearest point halfway along gives u 0.5 and the
                    // data midpoint. A zero-length segment gives u 0. index = i + u is fractional,
                    // and (int)index truncates it back to the segment's start point for GetItem.
                    double u = segmentLength > 0 ? sp1.DistanceTo(sp) / segmentLength : 0;
                    dpn = new DataPoint(p1.X + u * (p2.X - p1.X), p1.Y + u * (p2.Y - p1.Y));
                    spn = sp;
                    minimumDistance = d2;
                    index = i + u;
                }
            }

            // index stays -1 when no segment qualifies, for example when there are fewer than two
            // points.
            return index < 0 ? null : new TrackerHitResult(this, dpn, spn, GetItem((int)index), index) { PlotModel = PlotModel };
        }

        protected virtual object GetItem(int i)
        {
            return null;
        }
    }

    /// <summary>
    /// A series of data points.
    /// </summary>
    public abstract class DataPointSeries : XYAxisSeries
    {
        /// <summary>Taken while the points are changed or read as a whole.</summary>
        protected readonly object _pointsLock = new object();

        /// <summary>
        /// The getter returns this list itself, so callers change the series' points directly.
        /// </summary>
        private IList<IDataPoint> _points = new List<IDataPoint>();

        protected DataPointSeries()
        {
            CanTrackerInterpolatePoints = true;
        }

        public IList<IDataPoint> Points
        {
            get { return _points; }
            set { _points = value; }
        }

        public bool CanTrackerInterpolatePoints { get; set; }

        /// <summary>Whether the line is drawn as a canonical spline through the points.</summary>
        public bool Smooth { get; set; }

        public void AddPoint(IDataPoint point)
        {
            lock (_pointsLock)
            {
                _points.Add(point);
            }
        }

        /// <summary>
        /// Clearing and adding happen under one lock, so a reader holding the same lock sees the
        /// old set or the new set but never a partly replaced one.
        /// </summary>
        public void AddPoints(IEnumerable<IDataPoint> points, bool clearFirst = false)
        {
            lock (_pointsLock)
            {
                if (clearFirst)
                {
                    _points.Clear();
                }

                foreach (var point in points)
                {
                    _points.Add(point);
                }
            }
        }

        public void ClearPoints()
        {
            lock (_pointsLock)
            {
                _points.Clear();
            }
        }

        public override TrackerHitResult GetNearestPoint(ScreenPoint point, bool interpolate)
        {
            // When interpolation is requested but turned off, the result is null. There is no
            // fallback to the nearest point.
            if (interpolate && !CanTrackerInterpolatePoints)
            {
                return null;
            }

            return interpolate ? GetNearestInterpolatedPointInternal(Points, point) : GetNearestPointInternal(Points, point);
        }

        protected override object GetItem(int i)
        {
            // Out-of-range indices, including the -1 for no hit, return null.
            return i >= 0 && i < Points.Count ? Points[i] : null;
        }

        protected internal override void UpdateMaxMin()
        {
            lock (_pointsLock)
            {
                InternalUpdateMaxMin(Points);
            }
        }
    }
}
