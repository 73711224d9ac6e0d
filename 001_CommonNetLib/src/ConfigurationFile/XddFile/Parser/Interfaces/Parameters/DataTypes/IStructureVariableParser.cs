/*
 * Declares the contract that converts one XML variable declaration node into an IStructureVariable
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using System.Xml;

    public interface IStructureVariableParser
    {
        IStructureVariable Parse(XmlNode varDeclarationNode);

    }
}
