/*
 * Analog output described by its unique id, id and label strings.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces
{
    public interface IAnalogOutputProxyCallback
    {
        string GetUniqueId();
        string GetId();
        string GetLabel();
    }
}
