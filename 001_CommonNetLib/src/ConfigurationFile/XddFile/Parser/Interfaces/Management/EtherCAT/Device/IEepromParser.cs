/*
 * Builds an IEeprom data object from an EtherCAT device EEPROM node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device
{
    public interface IEepromParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device.IEeprom Parse(XmlNode eepromNode);
    }
}
