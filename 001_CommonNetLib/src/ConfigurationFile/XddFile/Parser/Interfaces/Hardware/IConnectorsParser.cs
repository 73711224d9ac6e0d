/*
 * Builds an IConnectors data object from a connectors XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware
{
    public interface IConnectorsParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware.IConnectors Parse(XmlNode connectorsNode);
    }
}
