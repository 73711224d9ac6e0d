/*
 * Turns a physical-quantity reference element into a PhysicalQuantityReference that holds only the
 * id read from its unique-id-reference attribute, read the same way as in the unit and parameter
 * reference parsers.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units
{
    public class PhysicalQuantityReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode physicalQuantityReferenceNode)
        {
            var uniqueId = ReadNodeAttributeValue(physicalQuantityReferenceNode, XmlConstants.AttributeUniqueIdReference);
            return new PhysicalQuantityReference(uniqueId);
        }
    }
}
