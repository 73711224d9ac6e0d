/*
 * Presets a left-side linear axis for magnitude in decibels, with dotted major and minor
 * gridlines, outside tick marks and labels formatted as fractions.
 */
using System.Windows.Threading;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class MagnitudeAxis : BodeLinearAxis
    {
        public MagnitudeAxis()
        {
            this.Position = AxisPosition.Left;
            this.Title = "Magnitude (dB)";
            this.MajorGridlineStyle = LineStyle.Dot;
            this.MinorGridlineStyle = LineStyle.Dot;
            this.TickStyle = TickStyle.Outside;

            this.FormatAsFractions = true;
        }
    }
}
