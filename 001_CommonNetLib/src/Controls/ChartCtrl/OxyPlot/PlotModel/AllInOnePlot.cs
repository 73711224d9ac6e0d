using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Wpf;
using System.Windows.Input;

namespace CommonNetLib.Controls.ChartCtrl.OxyPlot.PlotModel
{
    /// <summary>
    /// A plot whose left button shows one tracker for all series at once, and which follows the
    /// tracker of linked plots.
    /// </summary>
    public class AllInOnePlot : Plot
    {
        protected override ManipulatorBase CreateManipulator(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
            {
                return new AllInOneTrackerManipulator(this);
            }

            return base.CreateManipulator(e);
        }

        /// <summary>Shows the tracker of a linked plot at the same X, or hides it with the other.</summary>
        public void LinkedTrackerChanged(TrackerEventArgs e)
        {
            var source = e.HitResult;
            if (source == null || ActualModel == null)
            {
                HideTracker();
                return;
            }

            var manipulator = new AllInOneTrackerManipulator(this);
            var x = ActualModel.DefaultXAxis != null && source.DataPoint != null ? ActualModel.DefaultXAxis.Transform(source.DataPoint.X) : source.Position.X;
            var position = new ScreenPoint(x, ActualModel.PlotArea.Top + ActualModel.PlotArea.Height / 2);
            manipulator.Started(new ManipulationEventArgs(position));
        }
    }
}
