namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions
{
    /// <summary>
    /// Firmware revision of the SSI absolute encoder support, as the device infos report it.
    /// </summary>
    public enum SsiEncoderRevision
    {
        Rev1 = 1,
        Rev2 = 2,
    }
}
