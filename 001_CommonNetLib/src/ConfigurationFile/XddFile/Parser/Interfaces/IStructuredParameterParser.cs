/*
 * Builds an IStructuredParameterEntry, a parameter with child entries, from an XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces
{
    public interface IStructuredParameterParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.IStructuredParameterEntry Parse(XmlNode structuredParameterNode);
    }
}
