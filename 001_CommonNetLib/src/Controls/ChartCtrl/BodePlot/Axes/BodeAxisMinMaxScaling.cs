/*
 * Adds a minimum and maximum value to the axis scaling settings; the constructor sets both to
 * zero.
 */
using System;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class BodeAxisMinMaxScaling : BodeAxisScaling
    {
        public BodeAxisMinMaxScaling()
        {
            this.MinValue = 0;
            this.MaxValue = 0;
        }

        public Double MinValue { get; set; }
        public Double MaxValue { get; set; }

    }
}
