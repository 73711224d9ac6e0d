namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Hall sensor type.
    /// </summary>
    public enum HallSensorType
    {
        /// <summary>
        /// Undefined is pinned to 0 so a default value selects no setting.
        /// </summary>
        Undefined = 0,
        Polarity,
    }
}
