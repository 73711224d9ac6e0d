/*
 * Extends the plot model with state that the Bode legend and tracker share: frequency info, legend
 * visibility and tracker position, each raising a property change on set. TrackerMoved and
 * TrackerVisibilityChanged fire only when OnTrackerMoved or OnTrackerVisibilityChanged is called,
 * so setting TrackerPosition alone raises neither. The built-in legend is suppressed.
 */
using System;
using System.Linq;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Common;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Legend;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.PlotModel
{
    /// <summary>
    /// Plot model of a Bode chart: the frequency legend, whether the Bode legend (and so the tracker)
    /// is shown, and the stored tracker position.
    /// </summary>
    public class BodePlotModel : CommonNetLib.ChartCtrl.PlotModel
    {
        private BodeFrequencyBaseInfo _frequencyBaseInfo;
        private bool _isBodeLegendVisible;
        private ScreenPoint _trackerPosition;

        public event EventHandler TrackerMoved;

        public event EventHandler<GenericEventArgs<bool>> TrackerVisibilityChanged;

        public BodeFrequencyBaseInfo FrequencyBaseInfo
        {
            // Created on first read; after null is set, the next read creates a fresh instance, so
            // the getter never returns null.
            get { return _frequencyBaseInfo ?? (_frequencyBaseInfo = new BodeFrequencyBaseInfo()); }
            set
            {
                _frequencyBaseInfo = value;
                OnPropertyChanged(nameof(FrequencyBaseInfo));
            }
        }

        public bool IsBodeLegendVisible
        {
            get { return _isBodeLegendVisible; }
            set
            {
                _isBodeLegendVisible = value;
                OnPropertyChanged(nameof(IsBodeLegendVisible));
            }
        }

        public ScreenPoint TrackerPosition
        {
            get { return _trackerPosition; }
            set
            {
                // Each of these setters notifies even when the value is unchanged.
                _trackerPosition = value;
                OnPropertyChanged(nameof(TrackerPosition));
            }
        }

        /// <summary>True when no series holds a point.</summary>
        public bool IsEmpty()
        {
            // Only DataPointSeries count; a plot with no such series, or whose such series hold no
            // points, is empty.
            return !Series.OfType<DataPointSeries>().Any(s => s.Points.Count > 0);
        }

        /// <summary>Draws no built-in legend: the Bode plot shows its own.</summary>
        protected override OxySize RenderOrMeasureLegends(IRenderContext rc, OxyRect rect, bool measureOnly = false)
        {
            // Reporting an empty size in both the measuring and the rendering call draws nothing.
            return OxySize.Empty;
        }

        public void OnTrackerMoved()
        {
            TrackerMoved?.Invoke(this, EventArgs.Empty);
        }

        public void OnTrackerVisibilityChanged(bool isTrackerVisible)
        {
            TrackerVisibilityChanged?.Invoke(this, new GenericEventArgs<bool>(isTrackerVisible));
        }
    }
}
