/*
 * Inputs and outputs collection that is linked to a parameter dictionary proxy through one
 * bool-returning call.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces
{
    public interface IInputsOutputsProxyCallback
    {
        bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy);
    }
}
