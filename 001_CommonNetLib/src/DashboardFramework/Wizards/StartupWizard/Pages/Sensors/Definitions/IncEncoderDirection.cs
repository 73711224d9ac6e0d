namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions
{
    /// <summary>
    /// Values of the incremental encoder direction variable.
    /// </summary>
    public enum IncEncoderDirection
    {
        Forwards = 0,
        Backwards = 1,
    }
}
