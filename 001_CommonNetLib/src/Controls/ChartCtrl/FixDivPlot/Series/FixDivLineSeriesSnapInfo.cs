/*
 * Snap window of one series: its axis centre and allowed distances above and below.
 */
namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series
{
    public class FixDivLineSeriesSnapInfo
    {
        public double Offset { get; set; }
        public double SnapPositiveDistance { get; set; }
        public double SnapNegativeDistance { get; set; }
    }
}
