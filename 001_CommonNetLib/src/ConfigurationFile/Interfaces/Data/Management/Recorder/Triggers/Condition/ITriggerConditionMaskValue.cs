/*
 * Value side of the mask condition: an IIdReference to a trigger attribute and a concrete IValue.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition
{
    public interface ITriggerConditionMaskValue
    {
        IIdReference TriggerAttributeReference { get;  }
        IValue Value { get;  }
    }
}
