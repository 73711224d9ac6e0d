/*
 * Holds the connector groups of the device hardware.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware
{
    public interface IConnectorsList
    {
        List<IConnectors> Connectors { get; }
    }
}
