/*
 * Lists SSI bit count settings numbered in declaration order from Undefined = 0 up to
 * NumberOfMultiturnPositionBits = 7; inserting a member renumbers those after it.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// SSI number of bits type.
    /// </summary>
    public enum SsiNumberOfBitsType
    {
        Undefined = 0,
        NumberOfSpecialBits,
        NumberOfMultiturnBits,
        NumberOfSingleturnBits,
        NumberOfSpecialBitsLeading,
        NumberOfSpecialBitsTrailing,
        NumberOfSingleturnPositionBits,
        NumberOfMultiturnPositionBits,
    }
}
