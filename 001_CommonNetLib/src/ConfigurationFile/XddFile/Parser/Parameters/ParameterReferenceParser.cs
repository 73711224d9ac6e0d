/*
 * Turns a parameter-reference element into a ParameterReference carrying the id from its
 * unique-id-reference attribute; child elements and other attributes are not read.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class ParameterReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode parameterReferenceNode)
        {
            var uniqueId = ReadNodeAttributeValue(parameterReferenceNode, XmlConstants.AttributeUniqueIdReference);
            return new ParameterReference(uniqueId);
        }
    }
}
