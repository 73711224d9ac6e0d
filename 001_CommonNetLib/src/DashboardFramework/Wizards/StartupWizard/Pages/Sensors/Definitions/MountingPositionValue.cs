namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions
{
    /// <summary>
    /// Mounting position values.
    /// </summary>
    public enum MountingPositionValue
    {
        /// <summary>
        /// OnMotorShaft is 0, so a default value means on the motor shaft.
        /// </summary>
        OnMotorShaft,
        OnGear,
    }
}
