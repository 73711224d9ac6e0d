/*
 * Wraps the unique-id-reference attribute of a value-configuration reference element in a
 * ValueConfigurationReference. ConditionParser uses it by default for such children.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using DataElementReference = CommonNetLib.ConfigurationFile.XddFile.Data.Common.DataElementReference;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ValueConfigurationReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode valueConfigurationReferenceNode)
        {
            // The value is stored unresolved. Lookup of the referenced configuration, if any,
            // happens wherever these references are consumed.
            return new ValueConfigurationReference( ReadNodeAttributeValue( valueConfigurationReferenceNode,  XmlConstants.AttributeUniqueIdReference ));
        }
    }
}
