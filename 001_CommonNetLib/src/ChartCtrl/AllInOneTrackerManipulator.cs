using System.Collections.ObjectModel;
using System.Linq;
using CommonNetLib.ChartCtrl.Series;

namespace CommonNetLib.ChartCtrl
{
    /// <summary>
    /// Provides manipulation that snaps to Tracker <see cref="DataPoint"/> instances.
    /// </summary>
    public class AllInOneTrackerManipulator : ManipulatorBase
    {
        /// <summary>
        /// The current series.
        /// </summary>
        private Collection<Series.Series> currentSeries;

        /// <summary>
        /// Initializes a new instance of the <see cref="AllInOneTrackerManipulator"/> class.
        /// </summary>
        /// <param name="plotControl">
        /// The plot control.
        /// </param>
        public AllInOneTrackerManipulator(IPlotControl plotControl)
            : base(plotControl)
        {
        }


        /// <summary>
        /// Gets the current screen position.
        /// </summary>
        public ScreenPoint CurrentPosition { get; private set; }

        /// <summary>
        /// Gets the current tracker hit result.
        /// </summary>
        public AllInOneTrackerHitResult CurrentTrackerHitResult { get; private set; }


        /// <summary>
        /// Gets the tracker hit at the specified point.
        /// </summary>
        /// <param name="s">
        /// The series.
        /// </param>
        /// <param name="point">
        /// The screen point.
        /// </param>
        /// <returns>
        /// The TrackerHitResult.
        /// </returns>
        private static AllInOneTrackerHitResult GetNearestHit(Collection<Series.Series> s, ScreenPoint point)
        {
            // Builds one result from the nearest point of every series. Series without a hit are
            // left out of both Series and DataPoints, so the two stay in the same order.
            if (s == null)
            {
                return null;
            }

            var areResultsAvailable = false;
            var hitResult = new AllInOneTrackerHitResult(new Collection<Series.Series>(), null, point, null);
            foreach (var series in s)
            {
                var hit = series.GetNearestPoint(point, false);
                if (hit != null)
                {
                    hitResult.Series.Add(series);
                    hitResult.DataPoints.Add(hit.DataPoint);
                    areResultsAvailable = true;
                }
            }
            if (areResultsAvailable)
            {
                // The base DataPoint is set to the first series' hit so that code reading only the
                // single point still gets a position.
                hitResult.DataPoint = hitResult.DataPoints[0];
                return hitResult;
            }

            // Null when no series had a hit, which leaves the tracker as it is.
            return null;
        }

        /// <summary>
        /// The tracker manipulate completed.
        /// </summary>
        /// <param name="e">
        /// The <see cref="ManipulationEventArgs"/> instance containing the event data.
        /// </param>
        public override void Completed(ManipulationEventArgs e)
        {
            // A null currentSeries means no tracking was started, so there is no tracker to hide.
            base.Completed(e);
            if (currentSeries == null)
            {
                return;
            }

            currentSeries = null;
            PlotControl.HideTracker();
        }

        /// <summary>
        /// The tracker manipulate delta.
        /// </summary>
        /// <param name="e">
        /// The <see cref="ManipulationEventArgs"/> instance containing the event data.
        /// </param>
        public override void Delta(ManipulationEventArgs e)
        {
            base.Delta(e);
            if (currentSeries == null)
            {
                return;
            }

            var plotArea = PlotControl.ActualModel.PlotArea;
            // Movement outside the plot area keeps the last tracker shown instead of snapping to
            // edge points.
            if (!plotArea.Contains(e.CurrentPosition.X, e.CurrentPosition.Y))
            {
                return;
            }

            CurrentTrackerHitResult = GetNearestHit(currentSeries, e.CurrentPosition);
            if (CurrentTrackerHitResult != null)
            {
                CurrentPosition = e.CurrentPosition;
                // The axes are attached here because the hit result formats its text with their
                // multiplier and unit.
                CurrentTrackerHitResult.XAxis = XAxis;
                CurrentTrackerHitResult.YAxis = YAxis;
                CurrentTrackerHitResult.PlotModel = PlotControl.ActualModel;
                PlotControl.ShowTracker(CurrentTrackerHitResult);
            }
        }

        /// <summary>
        /// The tracker manipulate started.
        /// </summary>
        /// <param name="e">
        /// The <see cref="ManipulationEventArgs"/> instance containing the event data.
        /// </param>
        public override void Started(ManipulationEventArgs e)
        {
            base.Started(e);
            // Tracks every series of the model, not only the one under the cursor.
            currentSeries = PlotControl.ActualModel.Series;

            // Shows the tracker right away at the press position, without waiting for the first
            // move.
            this.Delta(e);
        }
    }
}
