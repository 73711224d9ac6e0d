// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System.Collections.Generic;

namespace CommonNetLib.ChartCtrl.Series
{
    /// <summary>
    /// A polyline through the data points, optionally smoothed, with markers.
    /// </summary>
    public class LineSeries : DataPointSeries
    {
        /// <summary>
        /// Palette colour that SetDefaultValues stores only when Color is null. ActualColor falls
        /// back to it.
        /// </summary>
        private OxyColor _defaultColor;

        /// <summary>
        /// LineStyle starts as Undefined, so SetDefaultValues can take the plot's default style.
        /// ActualLineStyle draws Undefined as Solid.
        /// </summary>
        public LineSeries()
        {
            StrokeThickness = 2;
            LineJoin = OxyPenLineJoin.Bevel;
            LineStyle = LineStyle.Undefined;
            MarkerSize = 3;
            MarkerStrokeThickness = 1;
            MinimumSegmentLength = 2;
        }

        public OxyColor Color { get; set; }

        public OxyColor ActualColor
        {
            get { return Color ?? _defaultColor; }
        }

        public double StrokeThickness { get; set; }

        public LineStyle LineStyle { get; set; }

        public LineStyle ActualLineStyle
        {
            get { return LineStyle != LineStyle.Undefined ? LineStyle : LineStyle.Solid; }
        }

        public double[] Dashes { get; set; }

        public OxyPenLineJoin LineJoin { get; set; }

        public MarkerType MarkerType { get; set; }

        public double MarkerSize { get; set; }

        public OxyColor MarkerFill { get; set; }

        public OxyColor MarkerStroke { get; set; }

        public double MarkerStrokeThickness { get; set; }

        public ScreenPoint[] MarkerOutline { get; set; }

        /// <summary>
        /// Measured in pixels. It is the resampling distance when smoothing, and its square is the
        /// thinning distance passed to DrawClippedLine.
        /// </summary>
        public double MinimumSegmentLength { get; set; }

        public override void Render(IRenderContext rc, PlotModel model)
        {
            // An empty series returns before VerifyAxes, so it draws nothing even when no axes are
            // set.
            if (Points.Count == 0)
            {
                return;
            }

            VerifyAxes();
            var clippingRect = GetClippingRect();
            // runs starts with one list, so the first valid point has a place to go. Each invalid
            // point opens a new list. Valid, NaN, valid gives two runs of one point each: each run
            // gets its marker but no line, because a stretch needs two points. Several invalid
            // points in a row leave empty runs, which RenderLine skips.
            var runs = new List<List<ScreenPoint>> { new List<ScreenPoint>() };
            lock (_pointsLock)
            {
                // An invalid point breaks the line.
                foreach (var point in Points)
                {
                    if (IsValidPoint(point, XAxis, YAxis))
                    {
                        runs[runs.Count - 1].Add(XAxis.Transform(point.X, point.Y, YAxis));
                    }
                    else
                    {
                        runs.Add(new List<ScreenPoint>());
                    }
                }
            }

            foreach (var run in runs)
            {
                RenderLine(rc, clippingRect, run);
            }
        }

        protected virtual void RenderLine(IRenderContext rc, OxyRect clippingRect, IList<ScreenPoint> points)
        {
            if (points.Count == 0)
            {
                return;
            }

            // Smoothing changes only the drawn line, because the markers below still use the
            // original points.
            var linePoints = Smooth ? CanonicalSplineHelper.CreateSpline(points.ResamplePoints(MinimumSegmentLength), 0.5, null, false, 0.25) : points;
            if (StrokeThickness > 0 && ActualLineStyle != LineStyle.None)
            {
                LineRenderingHelper.DrawClippedLine(rc, linePoints, clippingRect, MinimumSegmentLength * MinimumSegmentLength,
                    GetSelectableColor(ActualColor), StrokeThickness, Dashes ?? ActualLineStyle.GetDashArray(), LineJoin);
            }

            if (MarkerType != MarkerType.None)
            {
                // Markers sit on the original, unsmoothed points and all share one size. Their
                // fill falls back to the line colour, while the stroke is used as it is set.
                rc.DrawMarkers(points, clippingRect, MarkerType, MarkerOutline, new[] { MarkerSize }, MarkerFill ?? ActualColor, MarkerStroke, MarkerStrokeThickness);
            }
        }

        /// <summary>A short line in the middle of the legend box.</summary>
        public override void RenderLegend(IRenderContext rc, OxyRect legendBox)
        {
            // The legend line uses ActualLineStyle's dash pattern, so a custom Dashes array does
            // not appear in it.
            double y = (legendBox.Top + legendBox.Bottom) / 2;
            rc.DrawLine(new[] { new ScreenPoint(legendBox.Left, y), new ScreenPoint(legendBox.Right, y) }, GetSelectableColor(ActualColor),
                StrokeThickness, ActualLineStyle.GetDashArray(), LineJoin);
        }

        /// <summary>
        /// Does nothing when Color is set. A series with its own colour therefore keeps LineStyle
        /// Undefined, which is drawn Solid, instead of taking the plot's default style.
        /// </summary>
        protected internal override void SetDefaultValues(PlotModel model)
        {
            if (Color == null)
            {
                if (LineStyle == LineStyle.Undefined)
                {
                    LineStyle = model.GetDefaultLineStyle();
                }

                _defaultColor = model.GetDefaultColor();
            }
        }
    }
}
