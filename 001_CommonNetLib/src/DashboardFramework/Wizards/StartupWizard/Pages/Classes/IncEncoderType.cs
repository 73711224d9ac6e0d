namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Incremental encoder types.
    /// </summary>
    public enum IncEncoderType
    {
        /// <summary>
        /// Undefined is pinned to 0 so a default value selects no setting.
        /// </summary>
        Undefined = 0,
        Index,
        Polarity,
    }
}
