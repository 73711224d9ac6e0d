/*
 * Pairs a data-type kind, taken from DataType through the ParameterType alias, with its size.
 */
using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes
{
    public interface IDataType
    {
        ISize Size { get; }

        ParameterType Type { get; }
    }
}
