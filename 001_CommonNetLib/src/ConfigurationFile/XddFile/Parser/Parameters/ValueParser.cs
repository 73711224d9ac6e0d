/*
 * Reads a value element into a ParameterValue from its encoding attribute and text content, with a
 * fixed multiplier of 1, an offset of 0 and no user message attached.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class ValueParser : XmlParser, IValueParser
    {
        public IValue Parse(XmlNode valueNode)
        {
            var encoding = ReadNodeAttributeValue(valueNode, XmlConstants.AttributeEncoding);
            var hexValue = ReadNodeContent(valueNode, XmlConstants.ElementValue);
            return new ParameterValue(hexValue, encoding, 1, 0, null);
        }
    }
}
