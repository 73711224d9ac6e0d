namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Type of commutation sensor.
    /// </summary>
    public enum CommutationSensorType
    {
        /// <summary>
        /// Absolute sensor.
        /// </summary>
        SensorAbsolute,

        /// <summary>
        /// Relative sensor.
        /// </summary>
        SensorRelative,
    }
}
