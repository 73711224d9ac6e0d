/*
 * Lists predefined sensor functionalities with explicit values from None = 0 to HallSensors = 6,
 * matching their declaration order.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions
{
    /// <summary>
    /// Predefined sensor functionality.
    /// </summary>
    public enum SensorPredefinedFunctionality
    {
        None = 0,
        IncrementalEncoder = 1,
        AnalogIncrementalEncoder = 2,
        SsiEncoder = 3,
        BissEncoder = 4,
        EnDatEncoder = 5,
        HallSensors = 6,
    }
}
