namespace CommonNetLib.DashboardFramework.Controls.ParameterFilter
{
    /// <summary>
    /// Event status.
    /// </summary>
    public enum ParameterFilterEventStatus
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined,

        /// <summary>
        /// Current parameter modified.
        /// </summary>
        CurrentModified,

        /// <summary>
        /// Filter selection changed.
        /// </summary>
        SelectionChanged,
    }
}
