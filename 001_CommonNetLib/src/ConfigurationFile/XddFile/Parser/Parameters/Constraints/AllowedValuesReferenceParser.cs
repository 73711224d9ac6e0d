/*
 * Turns a reference element into an AllowedValuesReference by reading its unique-id-reference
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
    public class AllowedValuesReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode allowedValueReferenceNode)
        {
            // The attribute text is wrapped as it stands, and the target is not resolved here.
            // AllowedValuesReference is the type returned, so callers receive this specific
            // reference kind through the general interface.
            return new AllowedValuesReference( ReadNodeAttributeValue( allowedValueReferenceNode, XmlConstants.AttributeUniqueIdReference ) );
        }
    }
}
