/*
 * Lists analog incremental encoder settings, numbered from Undefined = 0 up to NumberOfIpoBits = 5
 * by declaration order.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Analog incremental encoder type.
    /// </summary>
    public enum AnalogIncrementalEncoderType
    {
        Undefined = 0,
        Index,
        Polarity,
        PeriodsPerRevolution,
        PeriodsPerTurn,
        NumberOfIpoBits,
    }
}
