using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ChartCtrl;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators
{
    /// <summary>
    /// The draggable tracker of a fixed-division plot: at its position it takes the point of the first
    /// visible series (interpolated unless switched off) and those of the other series as dependencies,
    /// and shows them through the plot's tracker.
    /// </summary>
    public class FixDivTrackerManipulator : ManipulatorBase
    {
        private ScreenPoint _position;

        public FixDivTrackerManipulator(IPlotControl plotControl, int sampleCount) : base(plotControl)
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

        public bool SampleHold
        {
            get { return (PlotControl.ActualModel as FixDivPlotModel)?.UseSampleHold ?? false; }
        }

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
            foreach (var series in model.Series.OfType<FixDivLineSeries>().Where(s => s.IsVisible))
            {
                var hit = (InterpolateXPosition ? series.GetNearestPoint(e.CurrentPosition, true) : null) ?? series.GetNearestPoint(e.CurrentPosition, false);
                if (hit != null)
                {
                    hits.Add(hit);
                }
            }

            var hitResult = hits.FirstOrDefault() as FixDivTrackerHitResult;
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
    /// The trigger marker: shows the plot's trigger at the first visible series' point nearest to its position.
    /// </summary>
    public class FixDivTriggerManipulator : ManipulatorBase
    {
        public FixDivTriggerManipulator(IPlotControl plotControl, int sampleCount) : base(plotControl)
        {
            SampleCount = sampleCount;
        }

        public ScreenPoint Position { get; set; }

        public int SampleCount { get; set; }

        public override void Started(ManipulationEventArgs e)
        {
            base.Started(e);
            Delta(e);
        }

        public override void Delta(ManipulationEventArgs e)
        {
            base.Delta(e);
            Position = e.CurrentPosition;
            var series = PlotControl.ActualModel?.Series.OfType<FixDivLineSeries>().FirstOrDefault(s => s.IsVisible);
            var hit = series?.GetNearestPoint(e.CurrentPosition, false);
            if (hit != null)
            {
                PlotControl.ShowTrigger(hit);
            }
        }

        public override void Completed(ManipulationEventArgs e)
        {
            base.Completed(e);
            PlotControl.HideTrigger();
        }
    }

    public class FixDivTrackerHitResult : TrackerHitResult
    {
        public FixDivTrackerHitResult(CommonNetLib.ChartCtrl.Series.Series series, IDataPoint dp, ScreenPoint sp, object item = null, double index = -1, string text = null)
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
