/*
 * High part of a trigger condition: the parameter it applies to and an IDefaultValue constraint
 * for it.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition
{
    public interface ITriggerConditionHigh
    {
        IDataElementReference ParameterReference { get; }
        IDefaultValue DefaultValue { get;  }
    }
}
