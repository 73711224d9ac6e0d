/*
 * Declares the contract that converts one XML allowed values node into an IAllowedValues object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IAllowedValuesParser
    {
        IAllowedValues Parse(XmlNode allowedValuesNode);

    }
}
