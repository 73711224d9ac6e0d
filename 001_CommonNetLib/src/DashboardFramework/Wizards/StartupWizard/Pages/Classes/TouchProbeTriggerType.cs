namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Trigger type for touch probe edges.
    /// </summary>
    public enum TouchProbeTriggerType
    {
        /// <summary>
        /// No edge.
        /// </summary>
        NoEdge,

        /// <summary>
        /// Positive edge.
        /// </summary>
        PositiveEdge,

        /// <summary>
        /// Negative edge.
        /// </summary>
        NegativeEdge,

        /// <summary>
        /// Both edges.
        /// </summary>
        BothEdges,
    }
}
