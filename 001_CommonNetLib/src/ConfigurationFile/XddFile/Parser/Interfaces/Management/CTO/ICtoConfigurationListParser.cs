/*
 * Builds an ICtoConfigurationList from the XML node that lists CTO configurations.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO
{
    public interface ICtoConfigurationListParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO.ICtoConfigurationList Parse(XmlNode ctoConfigurationListNode);
    }
}
