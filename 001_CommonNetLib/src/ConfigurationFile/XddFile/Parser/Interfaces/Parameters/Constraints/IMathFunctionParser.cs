/*
 * Declares the contract that converts one XML math function node into an IMathFunction object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IMathFunctionParser
    {
        IMathFunction Parse(XmlNode mathFunctionNode);

    }
}
