/*
 * Turns an element into a Reference that holds the text of its unique-id-reference attribute. The
 * element's children and content are not read, and the same parser serves the several reference
 * wrappers handled further down.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Common
{
    public class ReferenceParser : XmlParser, IIdReferenceParser
    {
        public IIdReference Parse(XmlNode dataTypeReferenceNode) { return new Reference(ReadNodeAttributeValue(dataTypeReferenceNode, XmlConstants.AttributeUniqueIdReference)); }
    }
}
