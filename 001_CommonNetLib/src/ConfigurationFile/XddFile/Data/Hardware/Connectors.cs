/*
 * Groups a list of connectors under one unique id and an accessibility value. ConnectorsList holds
 * several of these groups, and DeviceHardware holds that list.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Hardware
{

    public class Connectors : IConnectors
    {
        #region Properties
        public string UniqueId { get; }
        public ConnectorsAccessibility Accessibility { get; }
        public List<IConnector> ConnectorList { get; }
        #endregion

        #region Life-cycle
        public Connectors(string uniqueId, ConnectorsAccessibility accessibility, List<IConnector> connectorList)
        {
            UniqueId = uniqueId;
            Accessibility = accessibility;
            // The list is kept by reference and not checked; an empty or null list is stored as
            // is.
            ConnectorList = connectorList;
        }
        #endregion
    }

}
