using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Wpf;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf
{
    public static class FixDivPngExporter
    {
        /// <summary>
        /// Writes a PNG of the plot to a new or overwritten file; the stream is disposed even if
        /// encoding throws. The resolution in DPI, divided by 96 and at least 1, becomes the scale
        /// of the stream overload.
        /// </summary>
        public static void Export(Plot plot, string fileName, int width, int height, OxyColor background = null, int resolution = 96)
        {
            using (var s = File.Create(fileName))
            {
                Export(plot, s, width, height, background, System.Math.Max(1, resolution / 96));
            }
        }

        /// <summary>
        /// Width, height and background are not used here: image size comes from the plot's actual
        /// size times scale, and the background is always white.
        /// </summary>
        public static void Export(
            Plot plot, Stream stream, int width, int height, OxyColor background = null, int scale = 3)
        {
            RenderTargetBitmap bitmap = ExportToBitmap(plot, scale);

            // We need to use the BitmapFrame class to encode the bitmap
            BitmapFrame bitmapFrame = BitmapFrame.Create(bitmap);

            // Now use the PngBitmapEncoder to encode the bitmap and write it to the specified stream.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(bitmapFrame);
            encoder.Save(stream);
        }

        /// <summary>
        /// With pScale 3, a 200x100 plot gives a 600x300 bitmap at 288 DPI; the raised DPI lets the
        /// plot be drawn in its own units and still fill every pixel.
        /// </summary>
        public static RenderTargetBitmap ExportToBitmap(Plot plot, int pScale)
        {
            // ActualWidth and ActualHeight are zero before layout, so the plot must already be
            // laid out or the bitmap has no size.
            System.Windows.Media.Imaging.RenderTargetBitmap renderTarget = new RenderTargetBitmap(
                System.Convert.ToInt32(plot.ActualWidth)*pScale, System.Convert.ToInt32(plot.ActualHeight)*pScale, 96*pScale, 96*pScale,
                System.Windows.Media.PixelFormats.Pbgra32);

            var visual = new System.Windows.Media.DrawingVisual();

            System.Windows.Media.DrawingContext dc = visual.RenderOpen();
            System.Windows.Media.VisualBrush brush = new System.Windows.Media.VisualBrush(plot);
            // The white fill comes first so transparent parts of the plot end up white instead of
            // transparent in the PNG.
            dc.DrawRectangle(System.Windows.Media.Brushes.White, null, new Rect(0, 0, plot.ActualWidth * pScale, plot.ActualHeight * pScale));
            // This rectangle is in unscaled units, because the DPI of the render target already
            // applies the scale.
            dc.DrawRectangle(brush, null, new Rect(new Point(0, 0),
                new System.Windows.Vector(plot.ActualWidth, plot.ActualHeight)));
            dc.Close();

            // Renders current visual object to the render target.            
            renderTarget.Render(visual);
            return renderTarget;
        }
    }
}
