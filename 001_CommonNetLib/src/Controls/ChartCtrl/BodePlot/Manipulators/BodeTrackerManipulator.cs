/*
 * Binds the generic drag-line tracker and its hit result to Bode series. Both classes only pass
 * their arguments to their bases, so all tracking and hit behaviour comes from the drag-line
 * types.
 */
using CommonNetLib.ChartCtrl;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Series;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Manipulators
{
    /// <summary>
    /// The draggable tracker of a Bode plot, over its Bode series.
    /// </summary>
    public class BodeTrackerManipulator : DraglineTrackerManipulator<BodePlotSeries>
    {
        public BodeTrackerManipulator(IPlotControl plotControl, int sampleCount) : base(plotControl, sampleCount)
        {
        }
    }

    public class BodeTrackerHitResult : DraglineTrackerHitResult
    {
        public BodeTrackerHitResult(CommonNetLib.ChartCtrl.Series.Series series, IDataPoint dp, ScreenPoint sp, object item = null, double index = -1, string text = null)
            : base(series, dp, sp, item, index, text)
        {
        }
    }
}
