/*
 * Turns a structure variable reference node into a StructureVariableReference that holds only the
 * value of its unique-ID-reference attribute. The structure variable itself is not looked up or
 * checked here; the result just carries the raw ID string taken from the node.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    /// <summary>
    /// The parser can interpret a structure variable reference of an XDD file.
    /// </summary>
    public class StructureVariableReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode structuredVariableReferenceNode)
        {
            return new StructureVariableReference(ReadNodeAttributeValue(structuredVariableReferenceNode, XmlConstants.AttributeUniqueIdReference));
        }
    }
}
