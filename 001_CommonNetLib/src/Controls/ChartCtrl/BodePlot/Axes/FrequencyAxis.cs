/*
 * Presets a logarithmic axis for frequency in hertz along the bottom, with dotted major and minor
 * gridlines, outside tick marks and super-exponential label formatting.
 */
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class FrequencyAxis : BodeLogarithmicAxis
    {
        public FrequencyAxis()
        {
            this.Position = AxisPosition.Bottom;
            this.Title = "Frequency (Hz)";
            this.MajorGridlineStyle = LineStyle.Dot;
            this.MinorGridlineStyle = LineStyle.Dot;
            this.TickStyle = TickStyle.Outside;

            this.UseSuperExponentialFormat = true;
        }
    }
}
