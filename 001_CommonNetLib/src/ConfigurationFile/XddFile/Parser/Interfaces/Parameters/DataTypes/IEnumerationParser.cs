/*
 * Declares the contract that converts one XML enumeration node into an IEnumeration.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using System.Xml;

    public interface IEnumerationParser
    {
        IEnumeration Parse(XmlNode enumNode);

    }
}
