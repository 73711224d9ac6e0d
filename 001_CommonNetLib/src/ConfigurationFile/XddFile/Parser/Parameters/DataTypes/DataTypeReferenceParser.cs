/*
 * Turns a data type reference node into a DataTypeReference that holds only the value of the
 * node's unique-ID-reference attribute. The referenced data type is not looked up or checked here;
 * the reference just carries the ID string exactly as read from the node.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    /// <summary>
    /// The parser can interpret a data type reference of an XDD file.
    /// </summary>
    public class DataTypeReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode dataTypeReferenceNode)
        {
            return new DataTypeReference(ReadNodeAttributeValue(dataTypeReferenceNode, XmlConstants.AttributeUniqueIdReference));
        }
    }
}
