/*
 * Builds an IIdReference from the XML node passed as dataTypeNode.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common
{
    public interface IIdReferenceParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Common.IIdReference Parse(XmlNode dataTypeNode);
    }
}
