/*
 * Lists mounting positions; Undefined is -1, so OnMotor is 0, OnGear 1 and OnLinearUnit 2.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions
{
    /// <summary>
    /// Mounting position items.
    /// </summary>
    public enum MountingPositionItem
    {
        Undefined = -1,
        OnMotor,
        OnGear,
        OnLinearUnit,
    }
}
