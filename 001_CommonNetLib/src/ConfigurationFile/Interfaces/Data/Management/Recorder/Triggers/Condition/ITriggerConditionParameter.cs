/*
 * Parameter part of a trigger condition: a single IDataElementReference to the parameter it names.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition
{
    public interface ITriggerConditionParameter
    {
        IDataElementReference ParameterReference { get; }
    }
}
