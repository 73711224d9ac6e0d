/*
 * Builds an IDataElementReference from the XML node passed as dataTypeNode.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common
{
    public interface IDataElementReferenceParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Common.IDataElementReference Parse(XmlNode dataTypeNode);
    }
}
