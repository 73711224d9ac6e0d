/*
 * Builds an ISyncManager data object from an EtherCAT sync-manager XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device
{
    public interface ISyncManagerParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device.ISyncManager Parse(XmlNode syncManagerNode);
    }
}
