/*
 * Assembles a DeviceHardware from a device-hardware node by routing its connectors-list child and
 * its potentiometers children to dedicated parsers made by overridable factories. Each
 * potentiometers element adds its own entry, while only a single connectors list is kept.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware
{
    public class DeviceHardwareParser : IDeviceHardwareParser
    {
        public IDeviceHardware Parse(XmlNode deviceHardwareNode)
        {
            List<IPotentiometers> potentiometers = new List<IPotentiometers>();
            // This stays null when the node has no connectors-list child, and that null is passed
            // into DeviceHardware.
            IConnectorsList connectorsList = null;

            foreach (XmlNode childNode in deviceHardwareNode)
            {
                if (childNode.Name == XmlConstants.ElementConnectorsList)
                {
                    // A later connectors-list element replaces an earlier one, so only the last
                    // one survives.
                    connectorsList = ParseConnectorsList(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementPotentiometers)
                {
                    // Each potentiometers element yields its own entry, so two such elements give
                    // a list of two.
                    IPotentiometers potentiometerAccess = ParsePotentiometers(childNode);

                    potentiometers.Add(potentiometerAccess);
                }
            }

            return new DeviceHardware(connectorsList, potentiometers);
        }

        private IConnectorsList ParseConnectorsList(XmlNode connectorsListNode)
        {
            IConnectorsListParser connectorsListParser = CreateConnectorsListParser();

            return connectorsListParser.Parse(connectorsListNode);
        }

        private IPotentiometers ParsePotentiometers(XmlNode potentiometersNode)
        {
            IPotentiometersParser potentiometersParser = CreatePotentiometersParser();

            return potentiometersParser.Parse(potentiometersNode);
        }

        protected virtual IConnectorsListParser CreateConnectorsListParser()
        {
            return new ConnectorsListParser();
        }

        /// <summary>
        /// This factory is virtual so a subclass can return a different potentiometers parser.
        /// </summary>
        protected virtual IPotentiometersParser CreatePotentiometersParser()
        {
            return new PotentiometersParser();
        }
    }
}
