/*
 * Declares the contract that converts one XML value range node into an IValueRange object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IValueRangeParser
    {
        IValueRange Parse(XmlNode valueRangeNode);

    }
}
