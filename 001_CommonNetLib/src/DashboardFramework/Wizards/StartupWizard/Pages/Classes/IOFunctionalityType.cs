/*
 * Lists I/O functionalities with every value written out, from Undefined = 0 to TouchProbe = 8, so
 * reordering members leaves their numbers unchanged.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Functionality perform by a I/O functionality.
    /// </summary>
    public enum IOFunctionalityType
    {
        Undefined = 0,
        NoneFunctionality = 1,
        NegativeLimitSwitch = 2,
        NegativeLimitSwitchWithoutErrors = 3,
        PositiveLimitSwitch = 4,
        PositiveLimitSwitchWithoutErrors = 5,
        GeneralPurposeA = 6,
        GeneralPurposeB = 7,
        TouchProbe = 8,
    }
}
