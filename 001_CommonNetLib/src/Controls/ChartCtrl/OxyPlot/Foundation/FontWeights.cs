namespace CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation
{
    /// <summary>
    /// Font weights.
    /// </summary>
    public static class FontWeights
    {
        /// <summary>
        /// Bold weight.
        /// </summary>
        public const double Bold = 700.0;

        /// <summary>
        /// Normal weight.
        /// </summary>
        public const double Normal = 400.0;
    }
}
