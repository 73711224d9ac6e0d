/*
 * Declares the contract that converts one XML data type node into an IDataTypeList object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using System.Xml;

    public interface IDataTypeListParser
    {
        IDataTypeList Parse(XmlNode dataTypeNode);

    }
}
