/*
 * Turns a flags reference node into a ParameterFlagsReference that holds only the value of its
 * unique-ID-reference attribute. No flags are parsed or looked up here; the reference just carries
 * the ID string as read from the node.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Flags
{
    /// <summary>
    /// The parser can interpreter a parameter flag in an XDD file.
    /// </summary>
    public class FlagsReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode flagsReferenceNode)
        {
            return new ParameterFlagsReference(ReadNodeAttributeValue(flagsReferenceNode, XmlConstants.AttributeUniqueIdReference));
        }
    }
}
