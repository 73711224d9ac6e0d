/*
 * Gathers every ESI device child of the slave-information element into an
 * EtherCatSlaveInformation. Each child is parsed by a parser from the virtual
 * CreateEsiDeviceParser. Other children are ignored, and the list keeps document order.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT
{
    public class EtherCatSlaveInformationParser : IEtherCatSlaveInformationParser
    {
        public IEtherCatSlaveInformation Parse(XmlNode etherCatSlaveInformationNode)
        {
            // When there are no device children, the result holds an empty list rather than null.
            var esiDevices = new List<IEsiDevice>();

            foreach (XmlNode childNode in etherCatSlaveInformationNode)
            {
                if (childNode.Name == XmlConstants.ElementEsiDevice)
                {
                    var esiDevice = ParseEsiDevice(childNode);
                    esiDevices.Add(esiDevice);
                }
            }

            return new EtherCatSlaveInformation(esiDevices);
        }

        private IEsiDevice ParseEsiDevice(XmlNode esiDeviceNode)
        {
            var esiDeviceParser = CreateEsiDeviceParser();
            return esiDeviceParser.Parse(esiDeviceNode);
        }

        /// <summary>
        /// This is called once per device element, so an override can return a different parser
        /// each time.
        /// </summary>
        protected virtual IEsiDeviceParser CreateEsiDeviceParser()
        {
            return new EsiDeviceParser();
        }
    }
}
