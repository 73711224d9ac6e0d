/*
 * Mode value expressed as a reference to one enumeration entry, with no free value.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition
{
    public interface ITriggerConditionModeValue
    {
        IDataElementReference EnumerationEntryReference { get;  }
    }
}
