/*
 * Names one enumeration entry, through a data element reference, as the mode value of a trigger
 * condition; the reference is set once in the constructor, with no null check.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

using ICITriggerConditionModeValue = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition.ITriggerConditionModeValue;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
    public class TriggerConditionModeValue : ICITriggerConditionModeValue
    {
        public TriggerConditionModeValue(IDataElementReference enumerationEntryReference)
        {
            this.EnumerationEntryReference = enumerationEntryReference;
        }

        public IDataElementReference EnumerationEntryReference { get; }
    }
}
