/*
 * Builds an IConfigurationValue data object from one configuration-value XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common
{
    public interface IConfigurationValueParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Common.IConfigurationValue Parse(XmlNode configurationValueNode);
    }
}
