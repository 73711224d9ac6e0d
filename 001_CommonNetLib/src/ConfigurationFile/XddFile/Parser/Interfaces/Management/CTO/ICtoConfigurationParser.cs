/*
 * Builds one ICtoConfiguration data object from a CTO configuration node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO
{
    public interface ICtoConfigurationParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO.ICtoConfiguration Parse(XmlNode ctoConfigurationNode);
    }
}
