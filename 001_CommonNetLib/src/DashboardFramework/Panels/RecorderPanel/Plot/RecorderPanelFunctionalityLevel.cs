namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Plot
{
    /// <summary>
    /// Recorder panel functionality level.
    /// </summary>
    public enum RecorderPanelFunctionalityLevel
    {
        /// <summary>
        /// Undefined is the default value; the other levels rise from Minimal to Maximal.
        /// </summary>
        Undefined,
        Minimal,
        Normal,
        Maximal,
    }
}
