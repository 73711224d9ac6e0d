/*
 * Analog input functionality state reduced to a single integer selection value.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces
{
    public interface IAnalogInputFunctionalityStateProxyCallback
    {
        int GetSelectionValue();
    }
}
