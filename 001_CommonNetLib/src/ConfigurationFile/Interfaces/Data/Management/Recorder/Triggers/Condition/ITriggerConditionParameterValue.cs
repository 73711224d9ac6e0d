/*
 * Parameter choice inside a condition reference: ChannelSelection and ParameterSelection flags
 * plus a parameter reference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition
{
    public interface ITriggerConditionParameterValue
    {
        bool ChannelSelection { get; }
        bool ParameterSelection { get; }
        IDataElementReference ParameterReference { get; }
    }
}
