/*
 * Builds an IEsiDevice data object from the matching EtherCAT XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT
{
    public interface IEsiDeviceParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.IEsiDevice Parse(XmlNode esiDeviceNode);
    }
}
