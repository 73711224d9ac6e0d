namespace CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation
{
    /// <summary>
    /// Defines the vertical alignment for elements relative to a reference point.
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// Placed above the reference point.
        /// </summary>
        Top = -1,

        /// <summary>
        /// Centered on the reference point.
        /// </summary>
        Middle = 0,

        /// <summary>
        /// Placed below the reference point.
        /// </summary>
        Bottom = 1
    }
}
