/*
 * Definition of a trigger condition in five parts: parameter, mode, high, low and mask. Each part
 * holds a parameter reference, and high, low and mask also carry default values.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerCondition
    {
        string UniqueId { get; }
        ITriggerConditionParameter TriggerConditionParameter { get; }
        ITriggerConditionMode TriggerConditionMode { get; }
        ITriggerConditionHigh TriggerConditionHigh { get; }
        ITriggerConditionLow TriggerConditionLow { get; }
        ITriggerConditionMask TriggerConditionMask { get; }
    }
}
