/*
 * Turns a unit reference element into a UnitReference holding the id from its unique-id-reference
 * attribute; apart from the resulting type it matches the physical-quantity and parameter
 * reference parsers.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units
{
    public class UnitReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode unitReferenceNode)
        {
            var uniqueId = ReadNodeAttributeValue(unitReferenceNode, XmlConstants.AttributeUniqueIdReference);

            return new UnitReference(uniqueId);
        }
    }
}
