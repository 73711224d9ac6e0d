/*
 * One enumeration member: id, name, the value it stands for, and its labels.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IEnumerationEntry
    {
        string UniqueId { get; }

        string Name { get; }

        IValue Value { get; }

        List<Common.ILabel> Labels { get; }
    }
}
