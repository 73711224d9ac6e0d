/*
 * Builds an IConnectorsList from the XML node holding the connectors list.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware
{
    public interface IConnectorsListParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware.IConnectorsList Parse(XmlNode connectorsListNode);
    }
}
