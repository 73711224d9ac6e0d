/*
 * Concrete values for a trigger condition, matching ITriggerCondition part for part: parameter
 * choice flags, a mode enumeration entry, and high, low and mask values tied to trigger
 * attributes.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerConditionReference
    {
        string UniqueId { get; }
        ITriggerConditionParameterValue TriggerConditionParameterValue { get;  }
        ITriggerConditionModeValue TriggerConditionModeValue { get;  }
        ITriggerConditionHighValue TriggerConditionHighValue { get;  }
        ITriggerConditionLowValue TriggerConditionLowValue { get; }
        ITriggerConditionMaskValue TriggerConditionMaskValue { get; }
    }
}
