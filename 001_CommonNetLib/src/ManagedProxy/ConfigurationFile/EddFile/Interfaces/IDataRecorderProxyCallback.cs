/*
 * Data recorder as a whole: linked to a parameter dictionary, it lists its general, buffer,
 * configuration, trigger and preceding-ratio parameters, counts active channels, and reads or
 * writes the selected trigger.
 */
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces
{
    public interface IDataRecorderProxyCallback
    {
        bool ConnectParameterDictionary(ParameterDictionaryProxy parameterDictionaryProxy);
        bool GetParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetBufferParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetConfigurationParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetTriggerParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetPrecedingSamplesRatioParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        int GetNbOfActiveChannels();
        /// <summary>
        /// The selected trigger is a triple of group, trigger and mode proxies; the getter fills
        /// all three by ref and the setter takes them in the same order.
        /// </summary>
        bool GetSelectedTrigger(ref TriggerGroupProxy triggerGroupProxy, ref TriggerBaseProxy triggerBaseProxy, ref TriggerModeProxy triggerModeProxy);
        bool SetSelectedTrigger(TriggerGroupProxy triggerGroupProxy, TriggerBaseProxy triggerBaseProxy, TriggerModeProxy triggerModeProxy);
    }
}
