/*
 * Lists motor types with explicit, non-contiguous values: 0, 1, 10 and 11.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Definitions
{
    /// <summary>
    /// Motor types.
    /// </summary>
    public enum MotorType
    {
        Unknown = 0,
        DcMotor = 1,
        EcMotorSinusCommutated = 10,
        EcMotorBlockCommutated = 11,
    }
}
