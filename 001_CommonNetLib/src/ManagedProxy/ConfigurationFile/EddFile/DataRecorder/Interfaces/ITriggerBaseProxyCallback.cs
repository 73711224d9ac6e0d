/*
 * Minimal trigger callback that exposes only the trigger's name.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface ITriggerBaseProxyCallback
    {
        string GetName();
    }
}
