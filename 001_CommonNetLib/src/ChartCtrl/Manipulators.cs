// Stands in for the chart library (an OxyPlot of about 2013 with the company's extensions) that the chart code
// is written against and that is not available: only the types and members that code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.Common;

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

    /// <summary>
    /// The draggable tracker of a plot: at its position it takes the point of the first visible series of
    /// type <typeparamref name="TSeries"/> (interpolated unless switched off) and those of the other series
    /// as dependencies, and shows them through the plot's tracker.
    /// </summary>
    public class DraglineTrackerManipulator<TSeries> : ManipulatorBase where TSeries : Series.Series
    {
        private ScreenPoint _position;

        public DraglineTrackerManipulator(IPlotControl plotControl, int sampleCount) : base(plotControl)
        {
            SampleCount = sampleCount;
            InterpolateXPosition = true;
        }

        public event EventHandler<GenericEventArgs<ScreenPoint>> PositionChanged;

        public ScreenPoint Position
        {
            get { return _position; }
            set
            {
                _position = value;
                PositionChanged?.Invoke(this, new GenericEventArgs<ScreenPoint>(value));
            }
        }

        /// <summary>Whether the tracker is being dragged.</summary>
        public bool Active { get; set; }

        public int SampleCount { get; set; }

        public bool InterpolateXPosition { get; set; }

        public override void Started(ManipulationEventArgs e)
        {
            base.Started(e);
            Delta(e);
        }

        public override void Delta(ManipulationEventArgs e)
        {
            base.Delta(e);
            var model = PlotControl.ActualModel;
            if (model == null)
            {
                return;
            }

            var hits = new List<TrackerHitResult>();
            foreach (var series in model.Series.OfType<TSeries>().Where(s => s.IsVisible))
            {
                var hit = (InterpolateXPosition ? series.GetNearestPoint(e.CurrentPosition, true) : null) ?? series.GetNearestPoint(e.CurrentPosition, false);
                if (hit != null)
                {
                    hits.Add(hit);
                }
            }

            var hitResult = hits.FirstOrDefault() as DraglineTrackerHitResult;
            if (hitResult == null)
            {
                return;
            }

            hitResult.Dependencies = hits.Skip(1).ToList();
            Position = e.CurrentPosition;
            PlotControl.ShowTracker(hitResult);
        }

        public override void Completed(ManipulationEventArgs e)
        {
            base.Completed(e);
            PlotControl.HideTracker();
        }
    }

    /// <summary>
    /// The hit a draggable tracker shows: the point of its first series and, as dependencies, those of the others.
    /// </summary>
    public class DraglineTrackerHitResult : TrackerHitResult
    {
        public DraglineTrackerHitResult(Series.Series series, IDataPoint dp, ScreenPoint sp, object item = null, double index = -1, string text = null)
            : base(series, dp, sp, item, index, text)
        {
            Dependencies = new List<TrackerHitResult>();
        }

        /// <summary>The hits of the other series at the same tracker position.</summary>
        public List<TrackerHitResult> Dependencies { get; set; }

        /// <summary>Whether the hit lies on the last point of the series.</summary>
        public bool LastPoint { get; set; }
    }
}
