/*
 * Connector collection that is linked to a parameter dictionary proxy through one bool-returning
 * call.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces
{
    public interface IConnectorsProxyCallback
    {
        bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy);
    }
}
