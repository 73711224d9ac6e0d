/*
 * One connector's ids, kind, index and label; called through this interface, GetType returns
 * ConnectorType rather than System.Type.
 */
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware.Definitions;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Hardware.Interfaces
{
    public interface IConnectorProxyCallback
    {
        string GetUniqueId();
        string GetId();
        ConnectorType GetType();
        int GetIndex();
        string GetLabel();
    }
}
