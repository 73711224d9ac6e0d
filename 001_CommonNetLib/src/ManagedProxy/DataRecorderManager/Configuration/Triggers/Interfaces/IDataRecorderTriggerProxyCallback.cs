/*
 * A trigger proxy uses this callback for its preceding time and preceding-samples ratio, and for
 * three selections: trigger group, trigger and trigger mode. Each selection is an active name with
 * a getter, a setter and a method that fills a caller-owned list of selectable names.
 * GetAttributeList fills a caller-owned list of attribute proxies.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers.Interfaces
{
    public interface IDataRecorderTriggerProxyCallback
    {
        bool GetPrecedingTime(ref Double precedingTime, ref String unit, ref UInt32 decimalPlaces);
        bool GetPrecedingTimeRange(ref Double minPrecedingTime, ref Double maxPrecedingTime);
        bool SetPrecedingTime(Double precedingTime, String unit, UInt32 decimalPlaces);
        bool SetPrecedingTime(Double precedingTime);

        bool GetPrecedingSamplesRatio(ref Double precedingSamplesRatio);
        bool SetPrecedingSamplesRatio(Double precedingSamplesRatio);

        bool GetActiveTriggerGroup(ref String triggerGroup);
        bool SetActiveTriggerGroup(String triggerGroup);
        bool GetTriggerGroupSelection(List<String> triggerGroupList);

        bool GetActiveTrigger(ref String trigger);
        bool SetActiveTrigger(String trigger);
        bool GetTriggerSelection(List<String> triggerList);
        /// <summary>
        /// The trigger name is passed in explicitly, and its description comes back through a ref
        /// string.
        /// </summary>
        bool GetTriggerDescription(String p_name, ref String description);

        bool GetActiveTriggerMode(ref String triggerMode);
        bool SetActiveTriggerMode(String triggerMode);
        bool GetTriggerModeSelection(List<String> triggerModeList);

        bool GetAttributeList(List<DataRecorderTriggerAttributeProxy> attributeList);

        bool UpdateAttributes();
    }
}
