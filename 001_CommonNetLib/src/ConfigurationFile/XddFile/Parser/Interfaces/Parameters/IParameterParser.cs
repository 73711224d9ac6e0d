/*
 * Declares the contract that converts one XML parameter node into an IParameterEntry.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
    using System.Xml;

    public interface IParameterParser
    {
        IParameterEntry Parse(XmlNode parameterNode);

    }
}
