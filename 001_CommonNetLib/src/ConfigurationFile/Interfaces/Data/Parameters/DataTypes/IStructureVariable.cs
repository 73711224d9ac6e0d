/*
 * One structure member with id, name and labels; it carries both a data type and a data-type
 * reference.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IStructureVariable
    {
        string UniqueId { get; }

        string Name { get; }

        IDataType DataType { get; }

        Common.IDataElementReference DataTypeReference { get; }

        List<Common.ILabel> Labels { get; }
    }
}
