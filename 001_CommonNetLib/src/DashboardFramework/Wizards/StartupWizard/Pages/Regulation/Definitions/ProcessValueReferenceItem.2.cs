namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions
{
    /// <summary>
    /// Process value reference items.
    /// </summary>
    public enum ProcessValueReferenceItem
    {
        /// <summary>
        /// Undefined is -1 so that OnMotor keeps the value 0 and the others follow as 1 and 2.
        /// </summary>
        Undefined = -1,
        OnMotor,
        OnGear,
        OnLinearUnit,
    }
}
