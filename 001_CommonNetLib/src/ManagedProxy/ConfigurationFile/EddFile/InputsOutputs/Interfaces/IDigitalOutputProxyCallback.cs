/*
 * Digital output described by its unique id, id and label strings, the same shape as the input.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs.Interfaces
{
    public interface IDigitalOutputProxyCallback
    {
        string GetUniqueId();
        string GetId();
        string GetLabel();
    }
}
