/*
 * Manipulator types for a fixed-division plot: a drag-line tracker that also reports whether the
 * plot uses sample-and-hold, a trigger marker that follows the pointer, and a hit result type. The
 * trigger manipulator uses the first visible FixDivLineSeries. On start and on each move, it asks
 * that series for the point nearest the pointer and shows the trigger there. It hides the trigger
 * when the drag completes.
 */
using System.Linq;
using CommonNetLib.ChartCtrl;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators
{
    /// <summary>
    /// The draggable tracker of a fixed-division plot, over its fixed-division series.
    /// </summary>
    public class FixDivTrackerManipulator : DraglineTrackerManipulator<FixDivLineSeries>
    {
        public FixDivTrackerManipulator(IPlotControl plotControl, int sampleCount) : base(plotControl, sampleCount)
        {
        }

        public bool SampleHold
        {
            // False when there is no model or the model is not a FixDivPlotModel.
            get { return (PlotControl.ActualModel as FixDivPlotModel)?.UseSampleHold ?? false; }
        }
    }

    /// <summary>
    /// The trigger marker: shows the plot's trigger at the first visible series' point nearest to its position.
    /// </summary>
    public class FixDivTriggerManipulator : ManipulatorBase
    {
        public FixDivTriggerManipulator(IPlotControl plotControl, int sampleCount) : base(plotControl)
        {
        }

        public ScreenPoint Position { get; set; }

        public override void Started(ManipulationEventArgs e)
        {
            base.Started(e);
            // Started reuses Delta, so pressing shows the trigger at once without waiting for a
            // move.
            Delta(e);
        }

        public override void Delta(ManipulationEventArgs e)
        {
            base.Delta(e);
            Position = e.CurrentPosition;
            var series = PlotControl.ActualModel?.Series.OfType<FixDivLineSeries>().FirstOrDefault(s => s.IsVisible);
            var hit = series?.GetNearestPoint(e.CurrentPosition, false);
            // With no visible series or no nearest point, Position still updates but the trigger
            // is left as it was.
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

    public class FixDivTrackerHitResult : DraglineTrackerHitResult
    {
        public FixDivTrackerHitResult(CommonNetLib.ChartCtrl.Series.Series series, IDataPoint dp, ScreenPoint sp, object item = null, double index = -1, string text = null)
            : base(series, dp, sp, item, index, text)
        {
        }
    }
}
