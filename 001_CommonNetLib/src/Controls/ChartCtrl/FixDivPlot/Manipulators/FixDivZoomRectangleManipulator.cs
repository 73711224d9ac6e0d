/*
 * Turns a user-drawn zoom rectangle into new limits on fixed-division axes, then moves or hides
 * the trackers to fit the new range. When zooming finishes, the rectangle's screen edges are
 * converted to values on whichever of the X and Y axes are fixed-division axes. Only the X axis is
 * then used to decide where the line tracker goes and whether the trigger marker stays visible.
 * Line tracker updates go through the owning fixed-division plot, so they do nothing when the
 * control is of another type.
 */
using CommonNetLib.ChartCtrl;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators
{
    /// <summary>
    /// Zooms the fixed division axes to the rectangle drawn by the user.
    /// </summary>
    public class FixDivZoomRectangleManipulator : ZoomRectangleManipulator
    {
        /// <summary>
        /// Holds the plot control cast to the fixed-division plot. It is null when another control
        /// type is passed, and each tracker helper checks for that.
        /// </summary>
        private readonly FixDivPlot.Wpf.FixDivPlot _fixDivPlot;

        private FixDivPlot.Wpf.FixDivPlot FixDivPlot
        {
            get { return _fixDivPlot; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixDivZoomRectangleManipulator" /> class.
        /// </summary>
        /// <param name="plotControl">The plot control.</param>
        public FixDivZoomRectangleManipulator(IPlotControl plotControl)
            : base(plotControl)
        {
            _fixDivPlot = plotControl as FixDivPlot.Wpf.FixDivPlot;
        }

        /// <summary>
        /// If the axis reports the trigger marker outside the zoomed range, it is hidden through
        /// the plot control; otherwise the axis moves it inside the range.
        /// </summary>
        private void CheckIfTriggerTrackerPositionIsOutOfZoomRangeAndSetNewPosition(FixDivLinearAxis axis)
        {
            if (axis != null)
            {
                if (axis.TriggerTrackerPositionIsOutOfZoomRange())
                {
                    PlotControl.HideTrigger();
                }
                else
                {
                    axis.SetNewTriggerTrackerPositionWithinZoomRange();
                }
            }
        }

        private void CheckIfLineTrackerXPositionIsOutOfZoomRangeAndSetNewPosition(FixDivLinearAxis axis)
        {
            if (axis != null)
            {
                // The left side is tested first, so if trackers fall outside on both sides the
                // tracker is reinitialised at the left. The existing tracker is updated in place
                // only when neither side is out.
                if (LineTrackerXPositionIsOutOfZoomRangeOnTheLeft(axis))
                {
                    SetDefaultTrackerXPositionWithinZoomRangeOnTheLeft();
                }
                else if (LineTrackerXPositionIsOutOfZoomRangeOnTheRight(axis))
                {
                    SetDefaultTrackerXPositionWithinZoomRangeOnTheRight();
                }
                else
                {
                    SetNewTrackerPositionWithinZoomRange();
                }
            }
        }

        private void SetNewTrackerPositionWithinZoomRange()
        {
            if (FixDivPlot != null)
            {
                FixDivPlot.UpdateTracker(true);
            }
        }

        private void SetDefaultTrackerXPositionWithinZoomRangeOnTheLeft()
        {
            if (FixDivPlot != null)
            {
                FixDivPlot.InitTracker(true, CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Tracker.ETrackerInitialPosition.Left);
            }
        }

        private void SetDefaultTrackerXPositionWithinZoomRangeOnTheRight()
        {
            if (FixDivPlot != null)
            {
                FixDivPlot.InitTracker(true, CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Tracker.ETrackerInitialPosition.Right);
            }
        }

        private bool LineTrackerXPositionIsOutOfZoomRangeOnTheLeft(FixDivLinearAxis axis)
        {
            return axis.AtLeastOneLineTrackerXPositionIsOutOfZoomRangeOnTheLeft();
        }

        private bool LineTrackerXPositionIsOutOfZoomRangeOnTheRight(FixDivLinearAxis axis)
        {
            return axis.AtLeastOneLineTrackerXPositionIsOutOfZoomRangeOnTheRight();
        }

        /// <summary>
        /// Called when zooming is completed.
        /// </summary>
        /// <param name="e">The ManipulationEventArgs.</param>
        public override void Completed(ManipulationEventArgs e)
        {
            // Rectangles of 10 screen units or less in either direction are ignored, so a click or
            // tiny drag does not zoom.
            if (ZoomRectangle.Width > 10 && ZoomRectangle.Height > 10)
            {
                var x1 = XAxis as FixDivLinearAxis;
                if (x1 != null)
                {
                    FixDivLinearAxis xAxis = x1;
                    double x0, x2;
                    // On a reversed axis, values run the other way across the screen, so the edges
                    // feeding the two arguments are swapped. This keeps the pair in axis order
                    // rather than screen order.
                    if (xAxis.IsReversed)
                    {
                        x0 = xAxis.XScreenToValue(ZoomRectangle.Left);
                        x2 = xAxis.XScreenToValue(ZoomRectangle.Right);
                      }
                    else {
                        x2 = xAxis.XScreenToValue(ZoomRectangle.Left);
                        x0 = xAxis.XScreenToValue(ZoomRectangle.Right);
                    }
                    xAxis.SetZoomMinMax(x2, x0);
                }
                var y1 = YAxis as FixDivLinearAxis;
                if (y1 != null)
                {
                    FixDivLinearAxis yAxis = y1;
                    double x0, x2;
                    // Same as for X, with the screen Bottom taking the role of Left, because
                    // screen Y grows downward.
                    if (yAxis.IsReversed)
                    {
                        x0 = yAxis.YScreenToValue(ZoomRectangle.Bottom);
                        x2 = yAxis.YScreenToValue(ZoomRectangle.Top);
                    }
                    else
                    {
                        x2 = yAxis.YScreenToValue(ZoomRectangle.Bottom);
                        x0 = yAxis.YScreenToValue(ZoomRectangle.Top);
                    }
                    yAxis.SetZoomMinMax(x2, x0);
                }
                // Trackers are corrected only from the X axis, and only after both axes have their
                // new limits.
                if (x1 != null)
                {
                    CheckIfLineTrackerXPositionIsOutOfZoomRangeAndSetNewPosition(x1);
                    CheckIfTriggerTrackerPositionIsOutOfZoomRangeAndSetNewPosition(x1);
                }
            }
            // Runs on every completion, including ignored small rectangles.
            base.Completed(e);
        }
    }
}
