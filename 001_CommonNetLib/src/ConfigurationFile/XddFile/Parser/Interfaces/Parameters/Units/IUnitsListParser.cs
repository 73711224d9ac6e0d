/*
 * Declares the contract that converts one XML units list node into an IUnitsList.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
    using System.Xml;

    public interface IUnitsListParser
    {
        IUnitsList Parse(XmlNode unitsListNode);

    }
}
