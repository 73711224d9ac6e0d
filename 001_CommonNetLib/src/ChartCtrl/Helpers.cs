// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommonNetLib.ChartCtrl
{
    /// <summary>
    /// A screen vector (difference of two screen points).
    /// </summary>
    public struct ScreenVector
    {
        public ScreenVector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y); }
        }
    }

    public static class ScreenPointHelper
    {
        internal static global::OxyPlot.ScreenPoint ToOxyPlot(this ScreenPoint p)
        {
            return new global::OxyPlot.ScreenPoint(p.X, p.Y);
        }

        internal static ScreenPoint FromOxyPlot(this global::OxyPlot.ScreenPoint p)
        {
            return new ScreenPoint(p.X, p.Y);
        }

        /// <summary>The point of the segment p1-p2 nearest to p.</summary>
        public static ScreenPoint FindPointOnLine(ScreenPoint p, ScreenPoint p1, ScreenPoint p2)
        {
            return global::OxyPlot.ScreenPointHelper.FindPointOnLine(p.ToOxyPlot(), p1.ToOxyPlot(), p2.ToOxyPlot()).FromOxyPlot();
        }

        /// <summary>Drops points closer than minimumDistance to the last kept point.</summary>
        public static IList<ScreenPoint> ResamplePoints(this IList<ScreenPoint> allPoints, double minimumDistance)
        {
            return global::OxyPlot.ScreenPointHelper.ResamplePoints(allPoints.Select(p => p.ToOxyPlot()).ToList(), minimumDistance)
                .Select(p => p.FromOxyPlot()).ToList();
        }
    }

    /// <summary>Canonical (cardinal) spline through points; hands on to OxyPlot.Core (one tension for all points).</summary>
    public static class CanonicalSplineHelper
    {
        public static List<ScreenPoint> CreateSpline(IList<ScreenPoint> points, double tension, IList<double> tensions, bool isClosed, double tolerance)
        {
            return new global::OxyPlot.CanonicalSpline(tension).CreateSpline(points.Select(p => p.ToOxyPlot()).ToList(), isClosed, tolerance)
                .Select(p => p.FromOxyPlot()).ToList();
        }

        public static List<IDataPoint> CreateSpline(IList<IDataPoint> points, double tension, IList<double> tensions, bool isClosed, double tolerance)
        {
            var list = points.Select(p => new global::OxyPlot.DataPoint(p.X, p.Y)).ToList();
            return new global::OxyPlot.CanonicalSpline(tension).CreateSpline(list, isClosed, tolerance)
                .Select(p => (IDataPoint)new DataPoint(p.X, p.Y)).ToList();
        }
    }

    public static class StringHelper
    {
        /// <summary>Formats with {0}, {1}... for the values and {Property} for the properties of item.</summary>
        public static string Format(IFormatProvider provider, string formatString, object item, params object[] values)
        {
            return global::OxyPlot.StringHelper.Format(provider, formatString, item, values);
        }
    }

    public static class FractionHelper
    {
        /// <summary>Formats a value as a fraction of a unit, e.g. 3π/4.</summary>
        public static string ConvertToFractionString(double value, double unit = 1, string unitSymbol = null, double eps = 1e-6, IFormatProvider formatProvider = null)
        {
            return global::OxyPlot.FractionHelper.ConvertToFractionString(value, unit, unitSymbol, eps, formatProvider, null);
        }
    }

    /// <summary>
    /// A straight line through two points, for intersections.
    /// </summary>
    public class LineEquation
    {
        public LineEquation(Point start, Point end)
        {
            Start = start;
            End = end;
        }

        public Point Start { get; }

        public Point End { get; }

        /// <summary>The intersection of the two segments, or null where they do not cross.</summary>
        public Point? GetIntersectionWithLine(LineEquation other)
        {
            double r1x = End.X - Start.X, r1y = End.Y - Start.Y;
            double r2x = other.End.X - other.Start.X, r2y = other.End.Y - other.Start.Y;
            double denominator = r1x * r2y - r1y * r2x;
            if (Math.Abs(denominator) < double.Epsilon)
            {
                return null;
            }

            double qx = other.Start.X - Start.X, qy = other.Start.Y - Start.Y;
            double t = (qx * r2y - qy * r2x) / denominator;
            double u = (qx * r1y - qy * r1x) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
            {
                return null;
            }

            return new Point(Start.X + t * r1x, Start.Y + t * r1y);
        }
    }

    public static class StringUtils
    {
        /// <summary>Ordinal comparison; null and empty count as equal.</summary>
        public static bool AreEqual(string a, string b)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.Ordinal);
        }
    }
}
