namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Gear miscellaneous configuration type.
    /// </summary>
    public enum GearMiscConfigurationType
    {
        /// <summary>
        /// Direction.
        /// </summary>
        Direction
    }
}
