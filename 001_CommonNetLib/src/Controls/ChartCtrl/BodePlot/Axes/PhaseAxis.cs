/*
 * Presets a left-side linear axis for phase in degrees. The styling matches the magnitude axis
 * exactly: dotted gridlines, outside ticks and fraction-formatted labels.
 */
using System.Windows.Threading;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class PhaseAxis : BodeLinearAxis
    {
        public PhaseAxis()
        {
            this.Position = AxisPosition.Left;
            this.Title = "Phase (deg)";
            this.MajorGridlineStyle = LineStyle.Dot;
            this.MinorGridlineStyle = LineStyle.Dot;
            this.TickStyle = TickStyle.Outside;

            this.FormatAsFractions = true;
        }
    }
}
