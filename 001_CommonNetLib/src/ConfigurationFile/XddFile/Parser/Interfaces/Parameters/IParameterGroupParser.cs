/*
 * Declares the contract that converts one XML parameter group node into an IParameterGroup.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
    using System.Xml;

    public interface IParameterGroupParser
    {
        IParameterGroup Parse(XmlNode parameterGroupNode);

    }
}
