/*
 * Declares the contract that converts one XML unit node into an IUnit.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
    using System.Xml;

    public interface IUnitParser
    {
        IUnit Parse(XmlNode unitNode);

    }
}
