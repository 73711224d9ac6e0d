/*
 * Trigger mode callback that gives only its unique id and name.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface ITriggerModeProxyCallback
    {
        string GetUniqueId();
        string GetName();
    }
}
