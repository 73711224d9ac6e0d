/*
 * Lists SSI encoding settings, numbered Undefined = 0 through CheckFrame = 4 by order.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// SSI encoding type.
    /// </summary>
    public enum SsiEncodingType
    {
        Undefined = 0,
        EncodingType,
        Polarity,
        ReferenceReset,
        CheckFrame,
    }
}
