/*
 * Turns an enumeration entry reference node into an EnumerationEntryReference that holds only the
 * value of its unique-ID-reference attribute. No enumeration entry is looked up here, so the
 * result is just the ID string wrapped in the reference type.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    /// <summary>
    /// The parser can interpret an enumeration entry reference of an XDD file.
    /// </summary>
    public class EnumerationEntryReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode enumEntryReferenceNode)
        {
            return new EnumerationEntryReference(ReadNodeAttributeValue(enumEntryReferenceNode, XmlConstants.AttributeUniqueIdReference));
        }
    }
}
