/*
 * Reads an eeprom element's byte size, config data and any number of boot-strap entries through
 * the base ReadNodeContent helpers, and wraps them in an Eeprom.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT.Device
{
    public class EepromParser : XmlParser, IEepromParser
    {
        public IEeprom Parse(XmlNode eepromNode)
        {
            // Eeprom receives 0 and an empty string when the matching child is missing. A repeated
            // byte-size or config-data child overwrites the earlier value.
            int byteSize = 0;
            string configData = string.Empty;
            var bootStrapList = new List<string>();

            foreach (XmlNode childNode in eepromNode)
            {
                if (childNode.Name == XmlConstants.ElementByteSize)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementByteSize, ref byteSize);
                }
                else if (childNode.Name == XmlConstants.ElementConfigData)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementConfigData, ref configData);
                }
                else if (childNode.Name == XmlConstants.ElementBootStrap)
                {
                    // Each boot-strap element gets a new local that starts empty. This adds one
                    // list item per element, in document order.
                    var bootStrap = string.Empty;
                    ReadNodeContent(childNode, XmlConstants.ElementBootStrap, ref bootStrap);
                    bootStrapList.Add(bootStrap);
                }
            }

            return new Eeprom(byteSize, configData, bootStrapList);
        }
    }
}
