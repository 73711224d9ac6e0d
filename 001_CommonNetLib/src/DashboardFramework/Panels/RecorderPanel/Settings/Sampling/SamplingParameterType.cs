namespace CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Sampling
{
    /// <summary>
    /// Sampling parameter type definition.
    /// </summary>
    public enum SamplingParameterType
    {
        /// <summary>
        /// Total time type.
        /// </summary>
        TotalTime,

        /// <summary>
        /// Sampling period type.
        /// </summary>
        SamplingPeriod,

        /// <summary>
        /// Max. number of samples type.
        /// </summary>
        MaxNbOfSamples,
    }
}
