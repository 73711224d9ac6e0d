/*
 * Builds an IFmmu data object from an EtherCAT device XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device
{
    public interface IFmmuParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device.IFmmu Parse(XmlNode fmmuNode);
    }
}
