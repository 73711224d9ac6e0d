/*
 * Builds a SyncManager from one sm element. It reads six optional integer attributes first and
 * then the element's own content. Each attribute is read through the base ReadNodeAttributeValue
 * only when it is present, so a missing attribute stays 0. The seven values are passed to the
 * constructor by position.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT.Device
{
    public class SyncManagerParser : XmlParser, ISyncManagerParser
    {
        public ISyncManager Parse(XmlNode syncManagerNode)
        {
            // Out parameters return all six values from one call. Their order must match the order
            // of the SyncManager constructor arguments.
            ParseOptionalAttributes(syncManagerNode, out var minSize, out var maxSize, out var defaultSize, out var startAddress, out var controlByte, out var enable);
            var sm = ReadNodeContent(syncManagerNode, XmlConstants.ElementSm);

            return new SyncManager(minSize, maxSize, defaultSize, startAddress, controlByte, enable, sm);
        }

        /// <summary>
        /// Every out value is set to 0 first. C# requires each out parameter to be assigned, and 0
        /// is also the result for a missing attribute.
        /// </summary>
        private void ParseOptionalAttributes(XmlNode syncManagerNode, out int minSize, out int maxSize, out int defaultSize, out int startAddress, out int controlByte, out int enable)
        {
            minSize = 0;
            maxSize = 0;
            defaultSize = 0;
            startAddress = 0;
            controlByte = 0;
            enable = 0;

            // For a null node, or a node with no attribute collection, the null-conditional check
            // leaves all six values at 0.
            if (syncManagerNode?.Attributes != null)
            {
                // The attributes that actually exist decide which helper calls happen. The helper
                // then looks the value up on the node by name. Unknown attributes are skipped.
                foreach (XmlAttribute attribute in syncManagerNode.Attributes)
                {
                    if (attribute.Name == XmlConstants.AttributeMinSize)
                    {
                        ReadNodeAttributeValue(syncManagerNode, XmlConstants.AttributeMinSize, ref minSize);
                    }
                    else if (attribute.Name == XmlConstants.AttributeMaxSize)
                    {
                        ReadNodeAttributeValue(syncManagerNode, XmlConstants.AttributeMaxSize, ref maxSize);
                    }
                    else if (attribute.Name == XmlConstants.AttributeDefaultSize)
                    {
                        ReadNodeAttributeValue(syncManagerNode, XmlConstants.AttributeDefaultSize, ref defaultSize);
                    }
                    else if (attribute.Name == XmlConstants.AttributeStartAddress)
                    {
                        ReadNodeAttributeValue(syncManagerNode, XmlConstants.AttributeStartAddress, ref startAddress);
                    }
                    else if (attribute.Name == XmlConstants.AttributeControlByte)
                    {
                        ReadNodeAttributeValue(syncManagerNode, XmlConstants.AttributeControlByte, ref controlByte);
                    }
                    else if (attribute.Name == XmlConstants.AttributeEnable)
                    {
                        ReadNodeAttributeValue(syncManagerNode, XmlConstants.AttributeEnable, ref enable);
                    }
                }
            }
        }
    }
}
