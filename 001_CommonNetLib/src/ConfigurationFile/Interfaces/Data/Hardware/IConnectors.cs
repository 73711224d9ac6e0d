/*
 * A group of connectors under one unique id, with one accessibility value for the whole list.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware
{
    public interface IConnectors
    {
        string UniqueId { get; }
        ConnectorsAccessibility Accessibility { get; }
        List<IConnector> ConnectorList { get; }
    }
}
