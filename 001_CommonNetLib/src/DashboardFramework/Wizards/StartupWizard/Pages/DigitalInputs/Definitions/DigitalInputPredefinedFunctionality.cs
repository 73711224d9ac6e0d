namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Definitions
{
    /// <summary>
    /// Digital input predefined functionality.
    /// </summary>
    public enum DigitalInputPredefinedFunctionality
    {
        /// <summary>
        /// Only two values exist: 26 and 255 (0xFF) for no functionality.
        /// </summary>
        TouchProbe = 26,
        None = 0xFF,
    }
}
