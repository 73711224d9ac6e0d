/*
 * Declares the contract that converts one XML units node into an IUnits.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
    using System.Xml;

    public interface IUnitsParser
    {
        IUnits Parse(XmlNode unitsNode);

    }
}
