/*
 * Lists sensor mapping items numbered from Sensor1Type = 0 through AnalogIncrementalEncoderIndex =
 * 5 in declaration order.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Sensor mapping type.
    /// </summary>
    public enum SensorMappingType
    {
        Sensor1Type = 0,
        Sensor2Type,
        Sensor3Type,
        MainSensor,
        IncrementalEncoderIndex,
        AnalogIncrementalEncoderIndex,
    }
}
