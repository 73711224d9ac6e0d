/*
 * Declares the contract that converts one XML data type node into an IDataType.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using System.Xml;

    public interface IDataTypeParser
    {
        IDataType Parse(XmlNode dataTypeNode);

    }
}
