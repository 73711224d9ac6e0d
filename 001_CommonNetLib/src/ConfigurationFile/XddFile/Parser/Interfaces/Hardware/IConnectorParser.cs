/*
 * Builds one IConnector data object from a connector XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware
{
    public interface IConnectorParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware.IConnector Parse(XmlNode connectorNode);
    }
}
