/*
 * Kind of a hardware connector, with Unknown as the zero default.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware.Definitions
{
    public enum ConnectorType
    {
        Unknown = 0,
        General = 1,
        Sensor = 2
    }
}
