/*
 * Produces a ConditionalSupportReference holding the text of the node's unique-id-reference
 * attribute.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using DataElementReference = CommonNetLib.ConfigurationFile.XddFile.Data.Common.DataElementReference;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ConditionalSupportReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode conditionalSupportReferenceNode)
        {
            // This is the same attribute-to-reference pattern as the other reference parsers here.
            // Only the returned reference type differs, which tells consumers which kind of
            // element the id names.
            return new ConditionalSupportReference( ReadNodeAttributeValue( conditionalSupportReferenceNode,  XmlConstants.AttributeUniqueIdReference ));
        }
    }
}
