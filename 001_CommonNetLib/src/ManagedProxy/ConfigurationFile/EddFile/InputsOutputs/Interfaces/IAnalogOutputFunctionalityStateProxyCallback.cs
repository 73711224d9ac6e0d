/*
 * Analog output functionality state reduced to a single integer selection value.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces
{
    public interface IAnalogOutputFunctionalityStateProxyCallback
    {
        int GetSelectionValue();
    }
}
