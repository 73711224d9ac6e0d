/*
 * Declares the contract that converts one XML enumeration entry node into an IEnumerationEntry
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
    using System.Xml;

    public interface IEnumerationEntryParser
    {
        IEnumerationEntry Parse(XmlNode enumEntryNode);

    }
}
