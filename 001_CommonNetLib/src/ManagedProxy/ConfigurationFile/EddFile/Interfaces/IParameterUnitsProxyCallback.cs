/*
 * Parameter units collection that is linked to a parameter dictionary proxy through one
 * bool-returning call.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces
{
    public interface IParameterUnitsProxyCallback
    {
        bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy);
    }
}
