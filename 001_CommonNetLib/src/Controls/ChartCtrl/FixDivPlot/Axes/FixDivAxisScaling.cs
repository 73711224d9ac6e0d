/*
 * Holds the settings that scale one fixed-division chart axis: the base keeps the auto-scaling
 * flag, unit, decimal places, parse style and data size, while the two subclasses add either a
 * min/max range or a gain/offset pair.
 */
using System;
using System.Globalization;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes
{
    public class FixDivAxisScaling : ICloneable
    {
        public FixDivAxisScaling()
        {
            AutoScaling = false;

            DecimalPlaces = 0;
            // Float accepts surrounding whitespace, a leading sign, a decimal point and an
            // exponent, but not group separators.
            Style = NumberStyles.Float;
        }

        public bool AutoScaling { get; set; }
        public string Unit { get; set; }

        // 小数点以下の有効桁数
        public int DecimalPlaces { get; set; }

        // 数値に変換可能であるかをチェックするためのスタイル
        public System.Globalization.NumberStyles Style { get; set; }

        public uint DataSize { get; set; }

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone keeps the runtime type, so cloning a subclass also copies its range
            // or gain/offset values.
            return this.MemberwiseClone();
        }

        #endregion
    }

    public class FixDivAxisMinMaxScaling : FixDivAxisScaling
    {
        public FixDivAxisMinMaxScaling()
            : base()
        {
            this.MinValue = 0;
            this.MaxValue = 0;
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }

    public class FixDivAxisGainOffsetScaling : FixDivAxisScaling
    {
        public FixDivAxisGainOffsetScaling()
            : base()
        {
            this.Gain = 0;
            this.Offset = 0;
        }

        public double Gain { get; set; }
        public double Offset { get; set; }
    }
}
