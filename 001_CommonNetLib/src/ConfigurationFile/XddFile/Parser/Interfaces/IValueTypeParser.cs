/*
 * Builds the richer IParameterValue from a value node, unlike IValueParser.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces
{
    public interface IValueTypeParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.IParameterValue Parse(XmlNode valueNode);
    }
}
