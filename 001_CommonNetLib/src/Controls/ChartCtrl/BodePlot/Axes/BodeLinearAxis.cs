/*
 * Wraps the linear axis with Y-named public conversions between screen coordinates and data
 * values, and reports the axis's actual range, by delegating to the base Transform,
 * InverseTransform and ActualMinimum/ActualMaximum.
 */
using System.Windows.Threading;
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class BodeLinearAxis : LinearAxis
    {
        public void GetMinMax(out double minimum, out double maximum)
        {
            minimum = this.ActualMinimum;
            maximum = this.ActualMaximum;
        }

        public double YScreenToValue(double screenValue)
        {
            return InverseTransform(screenValue);
        }

        public double YValueToScreen(double value)
        {
            return Transform(value);
        }
    }
}
