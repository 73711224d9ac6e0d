// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using HorizontalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
using VerticalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

namespace CommonNetLib.ChartCtrl.Wpf
{
    /// <summary>
    /// Renders onto a WPF canvas with plain shapes and text blocks.
    /// </summary>
    public class CanvasRenderContext : IRenderContext
    {
        /// <summary>
        /// Every drawing call adds a new element to this canvas. Nothing in this class removes
        /// elements.
        /// </summary>
        private readonly Canvas _canvas;
        /// <summary>
        /// Null means no clipping. The rectangle applies to shapes added after SetClip, not to
        /// elements already on the canvas.
        /// </summary>
        private Rect? _clip;

        public CanvasRenderContext(Canvas canvas)
        {
            _canvas = canvas;
        }

        public void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray = null, OxyPenLineJoin lineJoin = OxyPenLineJoin.Miter)
        {
            if (stroke == null || points.Count < 2)
            {
                return;
            }

            var line = new Polyline { Points = new PointCollection(points.Select(p => p.ToPoint())) };
            SetStroke(line, stroke, thickness, dashArray);
            // Any join other than Round or Bevel becomes Miter.
            line.StrokeLineJoin = lineJoin == OxyPenLineJoin.Round ? PenLineJoin.Round : lineJoin == OxyPenLineJoin.Bevel ? PenLineJoin.Bevel : PenLineJoin.Miter;
            Add(line);
        }

        public void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness)
        {
            var polygon = new Polygon { Points = new PointCollection(points.Select(p => p.ToPoint())), Fill = fill?.ToBrush() };
            SetStroke(polygon, stroke, thickness, null);
            Add(polygon);
        }

        public void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness)
        {
            // Place sizes the shape and positions it with Canvas.Left and Canvas.Top, so the shape
            // is drawn in its own local coordinates.
            Add(Place(new Rectangle { Fill = fill?.ToBrush() }, rect, stroke, thickness));
        }

        public void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness)
        {
            Add(Place(new Ellipse { Fill = fill?.ToBrush() }, rect, stroke, thickness));
        }

        public void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate,
            HorizontalAlignment halign, VerticalAlignment valign)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // The weight is clamped to 1..999, the range FromOpenTypeWeight accepts. 400 gives
            // normal weight, and 1200 becomes 999.
            var tb = new TextBlock
            {
                Text = text,
                Foreground = (fill ?? OxyColors.Black).ToBrush(),
                FontSize = fontSize,
                FontWeight = System.Windows.FontWeight.FromOpenTypeWeight((int)Math.Max(1, Math.Min(999, fontWeight)))
            };
            if (fontFamily != null)
            {
                tb.FontFamily = new FontFamily(fontFamily);
            }

            // The measured size is used for the alignment shift. Transforms apply in order: shift
            // for alignment, rotate about the origin, then move to p, so the anchor stays at p
            // whatever the rotation. Center alignment with width 40 shifts the text 20 to the left
            // before rotating.
            var size = MeasureText(text, fontFamily, fontSize, fontWeight);
            double dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
            double dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;
            var transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(dx, dy));
            transform.Children.Add(new RotateTransform(rotate));
            transform.Children.Add(new TranslateTransform(p.X, p.Y));
            tb.RenderTransform = transform;
            Add(tb);
        }

        public OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 400)
        {
            // Empty or null text measures 0 by 0 without building a FormattedText.
            if (string.IsNullOrEmpty(text))
            {
                return new OxySize();
            }

            var ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily(fontFamily ?? "Segoe UI"), FontStyles.Normal,
                    System.Windows.FontWeight.FromOpenTypeWeight((int)Math.Max(1, Math.Min(999, fontWeight))), FontStretches.Normal),
                fontSize, Brushes.Black, 1.0);
            return new OxySize(ft.Width, ft.Height);
        }

        public bool SetClip(OxyRect clippingRect)
        {
            // Only stores the rectangle. Add applies it to each shape it adds from now on.
            _clip = new Rect(clippingRect.Left, clippingRect.Top, clippingRect.Width, clippingRect.Height);
            return true;
        }

        public void ResetClip()
        {
            _clip = null;
        }

        private static void SetStroke(Shape shape, OxyColor stroke, double thickness, double[] dashArray)
        {
            if (stroke == null || thickness <= 0)
            {
                return;
            }

            shape.Stroke = stroke.ToBrush();
            shape.StrokeThickness = thickness;
            if (dashArray != null)
            {
                shape.StrokeDashArray = new DoubleCollection(dashArray);
            }
        }

        private static Shape Place(Shape shape, OxyRect rect, OxyColor stroke, double thickness)
        {
            shape.Width = rect.Width;
            shape.Height = rect.Height;
            Canvas.SetLeft(shape, rect.Left);
            Canvas.SetTop(shape, rect.Top);
            SetStroke(shape, stroke, thickness, null);
            return shape;
        }

        private void Add(UIElement element)
        {
            if (_clip.HasValue && !(element is TextBlock))
            {
                // The clip is given in canvas coordinates; a placed shape gets it shifted to its own.
                var r = _clip.Value;
                // Canvas.GetLeft and GetTop return NaN for elements that were never positioned,
                // such as polylines and polygons that use absolute points, so those take the clip
                // unshifted. Example: clip (0,0,100,100) on a rectangle placed at (30,40) becomes
                // (-30,-40,100,100) in the rectangle's own coordinates.
                double l = Canvas.GetLeft(element), t = Canvas.GetTop(element);
                r.Offset(double.IsNaN(l) ? 0 : -l, double.IsNaN(t) ? 0 : -t);
                element.Clip = new RectangleGeometry(r);
            }

            _canvas.Children.Add(element);
        }
    }

    public static class ConverterExtensions
    {
        public static Color ToColor(this OxyColor c)
        {
            // A null colour converts to transparent, so ToBrush gives a transparent brush rather
            // than failing.
            return c == null ? Colors.Transparent : Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Brush ToBrush(this OxyColor c)
        {
            // Each call builds a new brush.
            return new SolidColorBrush(c.ToColor());
        }

        /// <summary>The colour of a solid brush (other brushes: null).</summary>
        public static OxyColor ToOxyColor(this Brush brush)
        {
            var scb = brush as SolidColorBrush;
            return scb == null ? null : OxyColor.FromArgb(scb.Color.A, scb.Color.R, scb.Color.G, scb.Color.B);
        }

        public static ScreenPoint ToScreenPoint(this Point pt)
        {
            return new ScreenPoint(pt.X, pt.Y);
        }

        public static Point ToPoint(this ScreenPoint pt)
        {
            return new Point(pt.X, pt.Y);
        }
    }
}
