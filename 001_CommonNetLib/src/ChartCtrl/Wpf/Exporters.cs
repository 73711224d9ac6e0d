// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CommonNetLib.ChartCtrl.Wpf
{
    public static class PngExporter
    {
        /// <summary>Renders the model into a PNG file of the given size (pixels at 96 dpi scaled by resolution/96).</summary>
        public static void Export(PlotModel model, string fileName, int width, int height, OxyColor background = null, int resolution = 96)
        {
            var canvas = XamlExporter.RenderToCanvas(model, width, height, background);
            var bmp = new RenderTargetBitmap(width * resolution / 96, height * resolution / 96, resolution, resolution, PixelFormats.Pbgra32);
            bmp.Render(canvas);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            using (var s = File.Create(fileName))
            {
                encoder.Save(s);
            }
        }
    }

    public static class XamlExporter
    {
        /// <summary>Renders the model onto a canvas and writes that canvas as XAML.</summary>
        public static void Export(PlotModel model, string fileName, double width, double height, OxyColor background = null)
        {
            var canvas = RenderToCanvas(model, width, height, background);
            using (var w = File.CreateText(fileName))
            {
                XamlWriter.Save(canvas, w);
            }
        }

        internal static Canvas RenderToCanvas(PlotModel model, double width, double height, OxyColor background)
        {
            var canvas = new Canvas { Width = width, Height = height, Background = background?.ToBrush() };
            model.Update();
            model.Render(new CanvasRenderContext(canvas), width, height);
            canvas.Measure(new Size(width, height));
            canvas.Arrange(new Rect(0, 0, width, height));
            canvas.UpdateLayout();
            return canvas;
        }
    }

    /// <summary>
    /// A tracker template for the series with the given tracker key.
    /// </summary>
    public class TrackerDefinition : DependencyObject
    {
        public static readonly DependencyProperty TrackerKeyProperty = DependencyProperty.Register(nameof(TrackerKey), typeof(string), typeof(TrackerDefinition));

        public static readonly DependencyProperty TrackerTemplateProperty = DependencyProperty.Register(nameof(TrackerTemplate), typeof(ControlTemplate), typeof(TrackerDefinition));

        public string TrackerKey
        {
            get { return (string)GetValue(TrackerKeyProperty); }
            set { SetValue(TrackerKeyProperty, value); }
        }

        public ControlTemplate TrackerTemplate
        {
            get { return (ControlTemplate)GetValue(TrackerTemplateProperty); }
            set { SetValue(TrackerTemplateProperty, value); }
        }
    }
}
