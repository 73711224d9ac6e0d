/*
 * Holds the enumerations and structures declared as data types.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IDataTypeList
    {
        List<IEnumeration> Enums { get; }

        List<IStructure> Structs { get; }
    }
}
