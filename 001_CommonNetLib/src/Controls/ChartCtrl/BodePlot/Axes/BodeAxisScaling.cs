/*
 * Holds formatting settings for an axis value: a unit string, decimal places (0 by default), a
 * number style (Float by default) and a data size.
 */
using System;
using System.Globalization;

namespace CommonNetLib.Controls.ChartCtrl.BodePlot.Axes
{
    public class BodeAxisScaling : ICloneable
    {
        public BodeAxisScaling()
        {
            this.DecimalPlaces = 0;
            this.Style = System.Globalization.NumberStyles.Float;
        }


        public string Unit { get; set; }
        public Int32 DecimalPlaces { get; set; }
        public NumberStyles Style { get; set; }
        public UInt32 DataSize { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, but every property is a value type or an immutable
        /// string, so the copy shares no mutable state with the original.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
