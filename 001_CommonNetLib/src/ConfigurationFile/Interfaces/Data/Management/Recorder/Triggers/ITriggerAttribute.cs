/*
 * Trigger attribute with a unique id, a free-form Type string, labels and an IValue. The high, low
 * and mask value types point at attributes through IIdReference.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerAttribute
    {
        string UniqueId { get; }
        string Type { get; }
        List<ILabel> Labels { get; }
        IValue Value { get; }

    }
}
