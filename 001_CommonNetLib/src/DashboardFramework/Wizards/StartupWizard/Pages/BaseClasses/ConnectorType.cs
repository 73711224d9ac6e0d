namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses
{
    /// <summary>
    /// Connector types.
    /// </summary>
    public enum ConnectorType
    {
        /// <summary>
        /// Power stage connector X4.
        /// </summary>
        X4,

        /// <summary>
        /// Power stage connector X5.
        /// </summary>
        X5,

        /// <summary>
        /// Power stage connector X6.
        /// </summary>
        X6,

        /// <summary>
        /// Sensorless motor type.
        /// </summary>
        Sensorless,
    }
}
