/*
 * Wraps the logarithmic axis with X-named conversions and its actual range. Both the public
 * value-to-screen call and the overridden pre-transform return 0 for zero or negative input
 * instead of handing it to the logarithmic transform.
 */
using CommonNetLib.ChartCtrl.Axes;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class BodeLogarithmicAxis : LogarithmicAxis
    {
        public void GetMinMax(out double minimum, out double maximum)
        {
            minimum = this.ActualMinimum;
            maximum = this.ActualMaximum;
        }

        public double XScreenToValue(double screenValue)
        {
            return InverseTransform(screenValue);
        }

        public double XValueToScreen(double value)
        {
            var actualValue = 0.0;

            // Values at or below zero have no logarithm, so 0 is returned instead of a screen
            // coordinate.
            if (value > 0.0)
            {
                actualValue = Transform(value);
            }

            return actualValue;
        }

        /// <summary>
        /// The switch has only a default branch, so every axis position gets the same guard: a
        /// non-positive x yields 0 and never reaches base.PreTransform.
        /// </summary>
        internal override double PreTransform(double x)
        {
            double value = 0;
            switch (this.Position)
            {
                default:
                    if (x > 0)
                        value = base.PreTransform(x);
                    break;
            }

            return value;
        }
    }
}
