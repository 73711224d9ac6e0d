/*
 * Builds a ValueConfigurationSetReference from the unique-id-reference attribute of the given
 * element.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using DataElementReference = CommonNetLib.ConfigurationFile.XddFile.Data.Common.DataElementReference;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ValueConfigurationSetReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode valueConfigurationSetReferenceNode)
        {
            // Only the one attribute is read. Child nodes and other attributes of the element play
            // no part in the result.
            return new ValueConfigurationSetReference( ReadNodeAttributeValue( valueConfigurationSetReferenceNode,  XmlConstants.AttributeUniqueIdReference ));
        }
    }
}
