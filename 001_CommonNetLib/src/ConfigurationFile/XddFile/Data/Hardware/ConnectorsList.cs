/*
 * Top of the connector hierarchy: wraps the list of Connectors groups that DeviceHardware exposes.
 * It keeps the given list by reference, without copying or checking it.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Hardware
{

    public class ConnectorsList : IConnectorsList
    {
        #region Properties
        public List<IConnectors> Connectors { get; }
        #endregion

        #region Life-cycle
        public ConnectorsList(List<IConnectors> connectors)
        {
            Connectors = connectors;
        }
        #endregion
    }

}
