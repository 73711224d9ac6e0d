namespace CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation
{
    /// <summary>
    /// Defines the horizontal alignment for elements relative to a reference point.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Placed to the left of the reference point.
        /// </summary>
        Left = -1,

        /// <summary>
        /// Centered on the reference point
        /// </summary>
        Center = 0,

        /// <summary>
        /// Placed to the right of the reference point.
        /// </summary>
        Right = 1
    }
}
