/*
 * Declares the contract that converts one XML physical quantity node into an IPhysicalQuantity
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
    using System.Xml;

    public interface IPhysicalQuantityParser
    {
        IPhysicalQuantity Parse(XmlNode unitPhysicalQuantityNode);

    }
}
