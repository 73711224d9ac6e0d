/*
 * Rounds a value up or down to a step of the 1, 2, 5 series in its decade. Each direction handles
 * a negative value by negating it, rounding the other way and negating back, so RoundUp(-3) is
 * -RoundDown(3) = -2.
 */
using System;
using System.Linq;

namespace CommonNetLib.Common.Rounders
{
    /// <summary>
    /// Rounds to the discrete steps 1, 2, 5 of each decade (..., 0.5, 1, 2, 5, 10, 20, ...);
    /// negative values mirror the positive ones and 0 stays 0.
    /// </summary>
    public class DiscreteValueRounder
    {
        /// <summary>
        /// Lets a mantissa that lands a hair off a step after the floating point division still
        /// count as that step.
        /// </summary>
        private const double Tolerance = 1e-9;
        private static readonly double[] Steps = { 1, 2, 5, 10 };

        public double RoundUp(double value)
        {
            if (value < 0)
            {
                return -RoundDown(-value);
            }

            if (value == 0)
            {
                return 0;
            }

            double decade = Math.Pow(10, Math.Floor(Math.Log10(value)));
            double mantissa = value / decade;
            // Example: 340 gives decade 100 and mantissa 3.4, so RoundUp picks step 5 and returns
            // 500, while RoundDown picks step 2 and returns 200.
            return decade * Steps.First(step => step >= mantissa - Tolerance);
        }

        public double RoundDown(double value)
        {
            if (value < 0)
            {
                return -RoundUp(-value);
            }

            if (value == 0)
            {
                return 0;
            }

            double decade = Math.Pow(10, Math.Floor(Math.Log10(value)));
            double mantissa = value / decade;
            return decade * Steps.Last(step => step <= mantissa + Tolerance);
        }
    }
}
