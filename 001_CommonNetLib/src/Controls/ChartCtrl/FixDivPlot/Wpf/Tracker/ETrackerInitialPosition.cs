namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Wpf.Tracker
{
    /// <summary>
    /// Tracker value initial position.
    /// </summary>
    public enum ETrackerInitialPosition
    {
        /// <summary>
        /// Side of the plot where the tracker value is shown first; Left is the default.
        /// </summary>
        Left,
        Right,
    }
}
