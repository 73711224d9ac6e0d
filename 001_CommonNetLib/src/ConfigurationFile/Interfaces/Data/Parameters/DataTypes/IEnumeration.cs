/*
 * Describes an enumeration by id and name, with its underlying data type and its entries.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IEnumeration
    {
        string UniqueId { get; }

        string Name { get; }

        IDataType DataType { get; }

        List<IEnumerationEntry> Entries { get; }
    }
}
