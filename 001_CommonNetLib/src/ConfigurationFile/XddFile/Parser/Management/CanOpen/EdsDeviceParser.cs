/*
 * Builds an EdsDevice from one XML element by reading the element's unique id and scanning its
 * direct children for a device-info element and a dummy-usage element. Each of those children goes
 * to its own sub-parser. The sub-parsers come from virtual factory methods, so a subclass can
 * replace either one without changing the scan.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen;
using System.Xml;
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CanOpen
{
    public class EdsDeviceParser : XmlParser, IEdsDeviceParser
    {
        public IEdsDevice Parse(XmlNode edsDeviceNode)
        {
            string uniqueId = ReadNodeUniqueId(edsDeviceNode);

            // Both stay null when their element is absent, and EdsDevice receives that null. If an
            // element appears more than once, the last one wins.
            IEdsDeviceInfo edsDeviceInfo = null;
            IEdsDummyUsage edsDummyUsage = null;

            // Any child with another name is skipped, including comment and whitespace nodes.
            foreach (XmlNode childNode in edsDeviceNode)
            {
                if (childNode.Name == XmlConstants.ElementEdsDeviceInfo)
                {
                    edsDeviceInfo = ParseEdsDeviceInfo(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementEdsDummyUsage)
                {
                    edsDummyUsage = ParseEdsDummyUsage(childNode);
                }
            }

            return new EdsDevice(uniqueId, edsDeviceInfo, edsDummyUsage);
        }

        private IEdsDeviceInfo ParseEdsDeviceInfo(XmlNode edsDeviceInfoNode)
        {
            var deviceInfoParser = CreateEdsDeviceInfoParser();
            return deviceInfoParser.Parse(edsDeviceInfoNode);
        }

        private IEdsDummyUsage ParseEdsDummyUsage(XmlNode edsDummyUsageNode)
        {
            var dummyUsageParser = CreateEdsDummyUsageParser();
            return dummyUsageParser.Parse(edsDummyUsageNode);
        }

        protected virtual IEdsDeviceInfoParser CreateEdsDeviceInfoParser()
        {
            return new EdsDeviceInfoParser();
        }

        protected virtual IEdsDummyUsageParser CreateEdsDummyUsageParser()
        {
            return new EdsDummyUsageParser();
        }
    }
}
