/*
 * Builds an IConfiguration data object from one configuration XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common
{
    public interface IConfigurationParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Common.IConfiguration Parse(XmlNode configurationNode);
    }
}
