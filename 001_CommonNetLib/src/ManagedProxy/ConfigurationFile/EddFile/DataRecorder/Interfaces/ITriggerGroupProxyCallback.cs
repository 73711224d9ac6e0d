/*
 * Trigger group with identity and a selected trigger, which is read and written as a pair of
 * trigger and mode proxies.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface ITriggerGroupProxyCallback
    {
        string GetUniqueId();
        string GetName();
        bool GetSelectedTrigger(ref TriggerBaseProxy triggerBaseProxy, ref TriggerModeProxy triggerModeProxy);
        bool SetSelectedTrigger(TriggerBaseProxy triggerBaseProxy, TriggerModeProxy triggerModeProxy);
    }
}
