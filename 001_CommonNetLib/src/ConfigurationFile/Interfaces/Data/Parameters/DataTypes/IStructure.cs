/*
 * Describes a structure by id and name as a list of variables.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IStructure
    {
        string UniqueId { get; }

        string Name { get; }

        List<IStructureVariable> Variables { get; }
    }
}
