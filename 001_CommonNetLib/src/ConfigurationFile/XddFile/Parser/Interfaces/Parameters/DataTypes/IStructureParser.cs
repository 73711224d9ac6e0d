/*
 * Declares the contract that converts one XML structure node into an IStructure.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using System.Xml;

    public interface IStructureParser
    {
        IStructure Parse(XmlNode structNode);

    }
}
