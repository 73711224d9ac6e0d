// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.ChartCtrl
{
    /// <summary>
    /// A mouse manipulation of a plot: Started on press, Delta on move, Completed on release.
    /// </summary>
    public abstract class ManipulatorBase
    {
        protected ManipulatorBase(IPlotControl plotControl)
        {
            PlotControl = plotControl;
        }

        public IPlotControl PlotControl { get; private set; }

        public ScreenPoint StartPosition { get; protected set; }

        public Axis XAxis { get; protected set; }

        public Axis YAxis { get; protected set; }

        /// <summary>Takes the axes under the start position.</summary>
        public virtual void Started(ManipulationEventArgs e)
        {
            StartPosition = e.CurrentPosition;
            if (PlotControl?.ActualModel != null)
            {
                Axis xaxis, yaxis;
                PlotControl.ActualModel.GetAxesFromPoint(e.CurrentPosition, out xaxis, out yaxis);
                XAxis = xaxis;
                YAxis = yaxis;
            }
        }

        public virtual void Delta(ManipulationEventArgs e)
        {
        }

        public virtual void Completed(ManipulationEventArgs e)
        {
        }

        protected DataPoint InverseTransform(double x, double y)
        {
            if (XAxis != null)
            {
                return XAxis.InverseTransform(x, y, YAxis);
            }

            return YAxis != null ? new DataPoint(0, YAxis.InverseTransform(y)) : new DataPoint();
        }
    }

    /// <summary>
    /// Drags a rectangle and zooms both axes to it (a side of 10 pixels or less zooms nothing).
    /// </summary>
    public class ZoomRectangleManipulator : ManipulatorBase
    {
        private bool _isXAxisEnabled;
        private bool _isYAxisEnabled;

        public ZoomRectangleManipulator(IPlotControl plotControl) : base(plotControl)
        {
        }

        public OxyRect ZoomRectangle { get; protected set; }

        public override void Started(ManipulationEventArgs e)
        {
            base.Started(e);
            _isXAxisEnabled = XAxis != null && XAxis.IsZoomEnabled;
            _isYAxisEnabled = YAxis != null && YAxis.IsZoomEnabled;
            ZoomRectangle = new OxyRect(StartPosition.X, StartPosition.Y, 0, 0);
            if (_isXAxisEnabled || _isYAxisEnabled)
            {
                PlotControl.ShowZoomRectangle(ZoomRectangle);
            }
        }

        public override void Delta(ManipulationEventArgs e)
        {
            base.Delta(e);
            if (!_isXAxisEnabled && !_isYAxisEnabled)
            {
                return;
            }

            var area = PlotControl.ActualModel.PlotArea;
            double x = Math.Min(StartPosition.X, e.CurrentPosition.X), w = Math.Abs(StartPosition.X - e.CurrentPosition.X);
            double y = Math.Min(StartPosition.Y, e.CurrentPosition.Y), h = Math.Abs(StartPosition.Y - e.CurrentPosition.Y);
            if (!_isXAxisEnabled)
            {
                x = area.Left;
                w = area.Width;
            }

            if (!_isYAxisEnabled)
            {
                y = area.Top;
                h = area.Height;
            }

            // Clipped to the plot area.
            double right = Math.Min(x + w, area.Right), bottom = Math.Min(y + h, area.Bottom);
            x = Math.Max(x, area.Left);
            y = Math.Max(y, area.Top);
            ZoomRectangle = new OxyRect(x, y, Math.Max(0, right - x), Math.Max(0, bottom - y));
            PlotControl.ShowZoomRectangle(ZoomRectangle);
        }

        public override void Completed(ManipulationEventArgs e)
        {
            base.Completed(e);
            PlotControl.HideZoomRectangle();
            if (ZoomRectangle.Width > 10 && ZoomRectangle.Height > 10)
            {
                var p0 = InverseTransform(ZoomRectangle.Left, ZoomRectangle.Top);
                var p1 = InverseTransform(ZoomRectangle.Right, ZoomRectangle.Bottom);
                if (_isXAxisEnabled)
                {
                    PlotControl.Zoom(XAxis, p0.X, p1.X);
                }

                if (_isYAxisEnabled)
                {
                    PlotControl.Zoom(YAxis, p0.Y, p1.Y);
                }

                PlotControl.InvalidatePlot();
            }
        }
    }

    /// <summary>
    /// Resets the axes under the start position.
    /// </summary>
    public class ResetManipulator : ManipulatorBase
    {
        public ResetManipulator(IPlotControl plotControl) : base(plotControl)
        {
        }

        public override void Started(ManipulationEventArgs e)
        {
            base.Started(e);
            if (XAxis != null)
            {
                PlotControl.Reset(XAxis);
            }

            if (YAxis != null)
            {
                PlotControl.Reset(YAxis);
            }

            PlotControl.InvalidatePlot();
        }
    }
}
