/*
 * Mode part of a trigger condition, given only by its parameter reference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition
{
    public interface ITriggerConditionMode
    {
        IDataElementReference ParameterReference { get;}
    }
}
