/*
 * Lists velocity control structures; Undefined is -1, so None becomes 0, the low-pass filter
 * variant 1 and the observer variant 2.
 */
namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Velocity control structure.
    /// </summary>
    public enum VelocityControlStructure
    {
        Undefined = -1,
        None,
        VelocityControlWithLowPassFilter,
        VelocityControlWithObserver,
    }
}
