/*
 * Declares the contract that converts one XML parameter range node into an IParameterRange object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IParameterRangeParser
    {
        IParameterRange Parse(XmlNode parameterRangeNode);

    }
}
