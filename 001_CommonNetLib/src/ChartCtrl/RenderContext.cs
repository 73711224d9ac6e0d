// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ChartCtrl.Axes;
using HorizontalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
using VerticalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

namespace CommonNetLib.ChartCtrl
{
    /// <summary>
    /// Drawing surface of a plot (WPF canvas, bitmap, ...).
    /// </summary>
    public interface IRenderContext
    {
        /// <summary>
        /// Draws an open polyline through the points in order, and a null dashArray means a solid
        /// line. CanvasRenderContext draws nothing when the stroke is null or there are fewer than
        /// two points.
        /// </summary>
        void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray = null, OxyPenLineJoin lineJoin = OxyPenLineJoin.Miter);

        /// <summary>
        /// Closes the shape back to the first point. In CanvasRenderContext a null fill leaves the
        /// inside empty, and a null stroke or a thickness of zero or less leaves no outline.
        /// </summary>
        void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness);

        void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness);

        void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness);

        /// <summary>
        /// halign and valign say which side of the measured text box sits at p. rotate is in
        /// degrees and turns the aligned text about p, which is how CanvasRenderContext applies it.
        /// </summary>
        void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign);

        /// <summary>
        /// Returns the unrotated size of the text. AxisRenderer uses it to find the tallest or
        /// widest tick label before it places the title.
        /// </summary>
        OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 400);

        /// <summary>
        /// Later drawing is clipped to the rectangle until ResetClip is called. CanvasRenderContext
        /// only records the rectangle, returns true, and applies it to shapes but not to text.
        /// </summary>
        bool SetClip(OxyRect clippingRect);

        void ResetClip();
    }

    /// <summary>
    /// These helpers use only IRenderContext members, so they work with any implementation of it.
    /// </summary>
    public static class RenderingExtensions
    {
        /// <summary>
        /// Passes the text straight to MeasureText, so it is measured as plain text with no markup
        /// read from it.
        /// </summary>
        public static OxySize MeasureMathText(this IRenderContext rc, string text, string fontFamily, double fontSize, double fontWeight)
        {
            return rc.MeasureText(text, fontFamily, fontSize, fontWeight);
        }

        public static void DrawClippedText(this IRenderContext rc, OxyRect clippingRect, ScreenPoint p, string text, OxyColor fill, string fontFamily = null,
            double fontSize = 10, double fontWeight = 400, double rotate = 0, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment verticalAlignment = VerticalAlignment.Top)
        {
            // Only the anchor point is tested. Text anchored inside the rectangle is drawn whole
            // even where it spills past the edge, and text anchored outside is dropped completely.
            if (clippingRect.Contains(p))
            {
                rc.DrawText(p, text, fill, fontFamily, fontSize, fontWeight, rotate, horizontalAlignment, verticalAlignment);
            }
        }

        /// <summary>Draws the segments (pairs of points) clipped to the rectangle.</summary>
        public static void DrawClippedLineSegments(this IRenderContext rc, IList<ScreenPoint> points, OxyRect clippingRect, OxyColor stroke,
            double strokeThickness, LineStyle lineStyle, OxyPenLineJoin lineJoin, bool aliased)
        {
            // Points are read as separate pairs (0-1, 2-3, …), so with an odd count the last point
            // has no partner and is not drawn. Each pair is clipped on its own with a minimum
            // distance of zero, so both ends of every visible pair are kept.
            for (int i = 0; i + 1 < points.Count; i += 2)
            {
                LineRenderingHelper.DrawClippedLine(rc, new[] { points[i], points[i + 1] }, clippingRect, 0, stroke, strokeThickness, lineStyle.GetDashArray(), lineJoin);
            }
        }

        /// <summary>Draws a marker at each point inside the clipping rectangle.</summary>
        public static void DrawMarkers(this IRenderContext rc, IList<ScreenPoint> markerPoints, OxyRect clippingRect, MarkerType markerType,
            IList<ScreenPoint> markerOutline, IList<double> markerSize, OxyColor markerFill, OxyColor markerStroke, double markerStrokeThickness)
        {
            int i = 0;
            foreach (var p in markerPoints)
            {
                // markerSize is indexed by point. When it is shorter than the point list, its last
                // entry is reused, so sizes [3,5] over four points give 3,5,5,5. i also advances
                // for skipped points, so each size stays with its own point.
                double size = markerSize[Math.Min(i++, markerSize.Count - 1)];
                if (!clippingRect.Contains(p) || markerType == MarkerType.None)
                {
                    continue;
                }

                // size is a half-width, and the box is centred on p. Size 3 at (10,20) gives a 6
                // by 6 box with its top-left corner at (7,17).
                var box = new OxyRect(p.X - size, p.Y - size, size * 2, size * 2);
                switch (markerType)
                {
                    case MarkerType.Circle:
                        rc.DrawEllipse(box, markerFill, markerStroke, markerStrokeThickness);
                        break;
                    case MarkerType.Square:
                        rc.DrawRectangle(box, markerFill, markerStroke, markerStrokeThickness);
                        break;
                    // These three types share one drawing: a horizontal and a vertical stroke
                    // through p, each 2*size long. The strokes use markerStroke, or markerFill
                    // when no stroke colour is set.
                    case MarkerType.Cross:
                    case MarkerType.Plus:
                    case MarkerType.Star:
                        rc.DrawLine(new[] { new ScreenPoint(p.X - size, p.Y), new ScreenPoint(p.X + size, p.Y) }, markerStroke ?? markerFill, markerStrokeThickness);
                        rc.DrawLine(new[] { new ScreenPoint(p.X, p.Y - size), new ScreenPoint(p.X, p.Y + size) }, markerStroke ?? markerFill, markerStrokeThickness);
                        break;
                    default:
                        // Diamond and Triangle use built-in unit outlines, and every other type
                        // uses the caller's markerOutline (an empty polygon when that is null).
                        // Each outline coordinate is scaled by size and moved to p, so the
                        // diamond's (1,0) at size 3 around (10,20) lands at (13,20). On the Y-down
                        // canvas, the triangle's (0,-1) apex sits above its base.
                        var outline = markerType == MarkerType.Diamond
                            ? new[] { new ScreenPoint(0, -1), new ScreenPoint(1, 0), new ScreenPoint(0, 1), new ScreenPoint(-1, 0) }
                            : markerType == MarkerType.Triangle
                                ? new[] { new ScreenPoint(-1, 1), new ScreenPoint(1, 1), new ScreenPoint(0, -1) }
                                : markerOutline?.ToArray() ?? new ScreenPoint[0];
                        rc.DrawPolygon(outline.Select(o => new ScreenPoint(p.X + o.X * size, p.Y + o.Y * size)).ToList(), markerFill, markerStroke, markerStrokeThickness);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Clips and thins polylines. LineSeries uses this class for its lines and RenderingExtensions
    /// for separate segments.
    /// </summary>
    public static class LineRenderingHelper
    {
        /// <summary>
        /// Draws the polyline clipped to the rectangle (Liang-Barsky per segment), dropping points
        /// closer than the square root of minDistSquared to the last point kept; each visible
        /// stretch keeps its first and last point.
        /// </summary>
        public static void DrawClippedLine(IRenderContext rc, IList<ScreenPoint> points, OxyRect clippingRect, double minDistSquared,
            OxyColor stroke, double strokeThickness, double[] dashArray, OxyPenLineJoin lineJoin)
        {
            // run holds the points of the visible stretch being built. end holds the clipped end
            // of the most recent visible segment, which Flush adds if thinning dropped it.
            var run = new List<ScreenPoint>();
            var end = default(ScreenPoint);
            for (int i = 0; i + 1 < points.Count; i++)
            {
                ScreenPoint a = points[i], b = points[i + 1];
                // ClipSegment rewrites a and b to the visible part of the segment. A segment that
                // is wholly outside ends the current stretch, which leaves a gap where the line
                // leaves the rectangle.
                if (!ClipSegment(clippingRect, ref a, ref b))
                {
                    Flush(rc, run, end, stroke, strokeThickness, dashArray, lineJoin);
                    continue;
                }

                // The stretch goes on where this segment starts at the (clipped) end of the previous one.
                if (run.Count == 0 || end.DistanceToSquared(a) > 1e-12)
                {
                    // A new stretch begins here: the previous one is drawn first, then the clipped
                    // entry point becomes the first point. The 1e-12 squared tolerance absorbs
                    // rounding between a clipped end and the next unclipped start.
                    Flush(rc, run, end, stroke, strokeThickness, dashArray, lineJoin);
                    run.Add(a);
                }

                // Thinning keeps b only if it lies at least sqrt(minDistSquared) from the last
                // kept point. With minDistSquared 4 and points (0,0),(1,0),(2,0),(3,0), (1,0) is
                // dropped, (2,0) is kept and (3,0) is dropped. Flush then adds (3,0) back as the
                // end, giving [(0,0),(2,0),(3,0)].
                if (run[run.Count - 1].DistanceToSquared(b) >= minDistSquared)
                {
                    run.Add(b);
                }

                // end takes every clipped b, kept or dropped, so the next segment is matched
                // against it and Flush can close the stretch at its true end.
                end = b;
            }

            // Draws the stretch that is still open after the last segment.
            Flush(rc, run, end, stroke, strokeThickness, dashArray, lineJoin);
        }

        /// <summary>
        /// Draws one stretch and then empties run for reuse. The recorded end is added unless it
        /// equals the last kept point, so thinning never shortens the line. A stretch of one point,
        /// a null stroke or a thickness of zero or less draws nothing, but run is still cleared.
        /// run.ToList() passes DrawLine a separate list because run is cleared right afterwards.
        /// </summary>
        private static void Flush(IRenderContext rc, List<ScreenPoint> run, ScreenPoint end, OxyColor stroke, double thickness, double[] dashArray, OxyPenLineJoin lineJoin)
        {
            if (run.Count > 0 && run[run.Count - 1].DistanceToSquared(end) > 0)
            {
                run.Add(end);
            }

            if (run.Count > 1 && stroke != null && thickness > 0)
            {
                rc.DrawLine(run.ToList(), stroke, thickness, dashArray, lineJoin);
            }

            run.Clear();
        }

        /// <summary>
        /// Liang-Barsky method: the segment is a + t*(b-a) for t from 0 to 1. For each edge, p[i]
        /// is how fast the point moves outward and q[i] is how far inside it starts. Edges with
        /// p&lt;0 are entered and raise t0, and edges with p&gt;0 are left and lower t1. Example: x
        /// range 0..10, a=(-5,5), b=(5,5). At the left edge p=-10 and q=-5, so t=0.5 and a moves to
        /// (0,5). At the right edge t=1.5, so t1 stays 1.
        /// </summary>
        internal static bool ClipSegment(OxyRect r, ref ScreenPoint a, ref ScreenPoint b)
        {
            double t0 = 0, t1 = 1, dx = b.X - a.X, dy = b.Y - a.Y;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { a.X - r.Left, r.Right - a.X, a.Y - r.Top, r.Bottom - a.Y };
            for (int i = 0; i < 4; i++)
            {
                // A segment parallel to this edge never crosses it. It is wholly outside when q<0,
                // and otherwise this edge sets no limit.
                if (Math.Abs(p[i]) < double.Epsilon)
                {
                    if (q[i] < 0)
                    {
                        return false;
                    }

                    continue;
                }

                double t = q[i] / p[i];
                if (p[i] < 0)
                {
                    t0 = Math.Max(t0, t);
                }
                else
                {
                    t1 = Math.Min(t1, t);
                }
            }

            // When the latest entry comes after the earliest exit, no part of the segment is
            // inside the rectangle.
            if (t0 > t1)
            {
                return false;
            }

            // Both new ends are computed from the original start, so a is saved before it is
            // overwritten. Otherwise b would be computed from the already-moved a.
            var a0 = a;
            a = new ScreenPoint(a0.X + t0 * dx, a0.Y + t0 * dy);
            b = new ScreenPoint(a0.X + t1 * dx, a0.Y + t1 * dy);
            return true;
        }
    }
}

namespace CommonNetLib.ChartCtrl.Axes
{
    /// <summary>
    /// Draws an axis: grid lines in pass 0; axis line, ticks, labels and title in pass 1.
    /// </summary>
    public class AxisRenderer
    {
        public AxisRenderer(IRenderContext rc, PlotModel plot)
        {
            RenderContext = rc;
            Plot = plot;
        }

        protected IRenderContext RenderContext { get; }

        protected PlotModel Plot { get; }

        /// <summary>
        /// Pass 0 draws the minor grid and then the major grid, so major lines lie over minor ones.
        /// Any other pass value draws the axis line, the ticks, the labels and the title.
        /// </summary>
        public virtual void Render(Axis axis, int pass)
        {
            IList<double> labels, majors, minors;
            axis.GetTickValues(out labels, out majors, out minors);
            var area = Plot.PlotArea;
            var rc = RenderContext;
            bool horizontal = axis.IsHorizontal();
            if (pass == 0)
            {
                DrawGrid(axis, minors, axis.MinorGridlineStyle, axis.MinorGridlineColor, axis.MinorGridlineThickness);
                DrawGrid(axis, majors, axis.MajorGridlineStyle, axis.MajorGridlineColor, axis.MajorGridlineThickness);
                return;
            }

            // sign points away from the plot area: -1 for Top and Left, +1 for Bottom and Right. a
            // is the position of the axis line. It starts at the matching plot-area edge and is
            // pushed outward by PositionTierShift. A horizontal axis that is not at Top uses the
            // bottom edge, and a vertical axis that is not at Right uses the left edge. Example: a
            // Left axis with area.Left 50 and a shift of 30 gives a = 20.
            double sign = axis.Position == AxisPosition.Top || axis.Position == AxisPosition.Left ? -1 : 1;
            double a = (horizontal
                ? (axis.Position == AxisPosition.Top ? area.Top : area.Bottom)
                : (axis.Position == AxisPosition.Right ? area.Right : area.Left)) + sign * axis.PositionTierShift;
            // Tick lengths in pixels on each side of the axis line. Outside puts the whole
            // MajorTickSize outward, Inside puts it all inward, and Crossing splits it 3:1.
            // MajorTickSize 8 with Crossing gives 6 out and 2 in. None gives 0 on both sides.
            double outside = axis.TickStyle == TickStyle.Outside ? axis.MajorTickSize : axis.TickStyle == TickStyle.Crossing ? axis.MajorTickSize * 0.75 : 0;
            double inside = axis.TickStyle == TickStyle.Inside ? axis.MajorTickSize : axis.TickStyle == TickStyle.Crossing ? axis.MajorTickSize * 0.25 : 0;
            rc.DrawLine(horizontal
                ? new[] { new ScreenPoint(area.Left, a), new ScreenPoint(area.Right, a) }
                : new[] { new ScreenPoint(a, area.Top), new ScreenPoint(a, area.Bottom) }, axis.TicklineColor, 1);
            // Largest label extent across the axis: height for a horizontal axis, width for a
            // vertical one. The labels are measured before the title is placed, so the title can
            // sit beyond them.
            double maxLabel = 0;
            foreach (var v in majors)
            {
                // Ticks are drawn only for the major values. Labels use their own list of values.
                double s = axis.Transform(v);
                if (axis.TickStyle != TickStyle.None)
                {
                    rc.DrawLine(horizontal
                        ? new[] { new ScreenPoint(s, a - sign * inside), new ScreenPoint(s, a + sign * outside) }
                        : new[] { new ScreenPoint(a - sign * inside, s), new ScreenPoint(a + sign * outside, s) }, axis.TicklineColor, 1);
                }
            }

            foreach (var v in labels)
            {
                double s = axis.Transform(v);
                string text = axis.FormatValue(v);
                var size = rc.MeasureText(text, axis.ActualFont, axis.ActualFontSize, axis.ActualFontWeight);
                maxLabel = Math.Max(maxLabel, horizontal ? size.Height : size.Width);
                // Labels start past the outward part of the tick plus AxisTickToLabelDistance.
                // Their alignment puts their near edge toward the axis, so a Left axis
                // right-aligns its labels and a Top axis bottom-aligns them at d.
                double d = a + sign * (outside + axis.AxisTickToLabelDistance);
                rc.DrawText(horizontal ? new ScreenPoint(s, d) : new ScreenPoint(d, s), text, axis.TextColor, axis.ActualFont, axis.ActualFontSize,
                    axis.ActualFontWeight, 0,
                    horizontal ? HorizontalAlignment.Center : sign < 0 ? HorizontalAlignment.Right : HorizontalAlignment.Left,
                    horizontal ? (sign < 0 ? VerticalAlignment.Bottom : VerticalAlignment.Top) : VerticalAlignment.Middle);
            }

            if (!string.IsNullOrEmpty(axis.ActualTitle))
            {
                // The title sits past the widest label plus AxisTitleDistance and is centred along
                // the plot area. On a vertical axis it is rotated -90 degrees, so it reads from
                // bottom to top.
                double d = a + sign * (outside + axis.AxisTickToLabelDistance + maxLabel + axis.AxisTitleDistance);
                var mid = horizontal ? new ScreenPoint((area.Left + area.Right) / 2, d) : new ScreenPoint(d, (area.Top + area.Bottom) / 2);
                rc.DrawText(mid, axis.ActualTitle, axis.TextColor, axis.ActualFont, axis.ActualFontSize, axis.ActualFontWeight, horizontal ? 0 : -90,
                    HorizontalAlignment.Center, sign < 0 ? VerticalAlignment.Bottom : VerticalAlignment.Top);
            }
        }

        /// <summary>
        /// Each value gets a line across the whole plot area at its screen position. A None style
        /// or a thickness of zero or less draws nothing.
        /// </summary>
        protected void DrawGrid(Axis axis, IList<double> values, LineStyle style, OxyColor color, double thickness)
        {
            if (style == LineStyle.None || thickness <= 0)
            {
                return;
            }

            var area = Plot.PlotArea;
            foreach (var v in values)
            {
                double s = axis.Transform(v);
                RenderContext.DrawLine(axis.IsHorizontal()
                    ? new[] { new ScreenPoint(s, area.Top), new ScreenPoint(s, area.Bottom) }
                    : new[] { new ScreenPoint(area.Left, s), new ScreenPoint(area.Right, s) }, color, thickness, style.GetDashArray());
            }
        }
    }
}
