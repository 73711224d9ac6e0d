/*
 * Hardware section of a device profile: its connector groups and its potentiometer groups.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware
{
    public interface IDeviceHardware
    {
        IConnectorsList ConnectorsList { get; }
        List<IPotentiometers> Potentiometers { get; }
    }
}
