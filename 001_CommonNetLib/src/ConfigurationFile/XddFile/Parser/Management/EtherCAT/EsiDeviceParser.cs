/*
 * Parses one ESI device element into an EsiDevice. The unique id and the physics attribute are
 * read directly, while invisible and crc32 are optional attributes with defaults. The direct
 * children supply one type, one eeprom and lists of fmmu and sm entries. Each child kind goes to a
 * sub-parser from its own virtual factory. The pieces are passed to the EsiDevice constructor in
 * an order that differs from the order in which they are read.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT.Device;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT
{
    public class EsiDeviceParser : XmlParser, IEsiDeviceParser
    {
        public IEsiDevice Parse(XmlNode esiDeviceNode)
        {
            string uniqueId = ReadNodeUniqueId(esiDeviceNode);
            // Physics is read unconditionally. Invisible and crc32, in contrast, are read only
            // when their attribute exists.
            string physics = ReadNodeAttributeValue(esiDeviceNode, XmlConstants.AttributePhysics);

            ParseOptionalAttributes(esiDeviceNode, out var invisible, out var crc32);

            // Type and eeprom stay null when absent and are overwritten if repeated. Fmmus and
            // syncManagers start empty and gain one item per element, in document order.
            IType type = null;
            var fmmus = new List<IFmmu>();
            var syncManagers = new List<ISyncManager>();
            IEeprom eeprom = null;

            foreach (XmlNode childNode in esiDeviceNode)
            {
                // ElementTypeEsi names this child element and is also the name TypeParser passes
                // when reading the content.
                if (childNode.Name == XmlConstants.ElementTypeEsi)
                {
                    type = ParseType(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementFmmu)
                {
                    var fmmu = ParseFmmu(childNode);
                    fmmus.Add(fmmu);
                }
                else if (childNode.Name == XmlConstants.ElementSm)
                {
                    var syncManager = ParseSyncManager(childNode);
                    syncManagers.Add(syncManager);
                }
                else if (childNode.Name == XmlConstants.ElementEeprom)
                {
                    eeprom = ParseEeprom(childNode);
                }
            }

            // The argument order is uniqueId, invisible, physics, crc32. Physics and crc32 are
            // both strings, so swapping them would still compile.
            return new EsiDevice(uniqueId, invisible, physics, crc32, type, fmmus, syncManagers, eeprom);
        }

        /// <summary>
        /// Invisible defaults to true and crc32 to an empty string. Those defaults reach EsiDevice
        /// when an attribute is missing, or when the node or its attributes are null.
        /// </summary>
        private void ParseOptionalAttributes(XmlNode esiDeviceNode, out bool invisible, out string crc32)
        {
            invisible = true;
            crc32 = string.Empty;

            if (esiDeviceNode?.Attributes != null)
            {
                foreach (XmlAttribute attribute in esiDeviceNode.Attributes)
                {
                    if (attribute.Name == XmlConstants.AttributeInvisible)
                    {
                        ReadNodeAttributeValue(esiDeviceNode, XmlConstants.AttributeInvisible, ref invisible);
                    }
                    else if (attribute.Name == XmlConstants.AttributeCrc32)
                    {
                        ReadNodeAttributeValue(esiDeviceNode, XmlConstants.AttributeCrc32, ref crc32);
                    }
                }
            }
        }

        /// <summary>
        /// These helpers create a new sub-parser for every child, so a factory override applies to
        /// each element.
        /// </summary>
        private IType ParseType(XmlNode typeNode)
        {
            var typeParser = CreateTypeParser();
            return typeParser.Parse(typeNode);
        }

        private IFmmu ParseFmmu(XmlNode fmmuNode)
        {
            var fmmuParser = CreateFmmuParser();
            return fmmuParser.Parse(fmmuNode);
        }

        private ISyncManager ParseSyncManager(XmlNode syncManagerNode)
        {
            var syncManagerParser = CreateSyncManagerParser();
            return syncManagerParser.Parse(syncManagerNode);
        }
        private IEeprom ParseEeprom(XmlNode eepromNode)
        {
            var eepromParser = CreateEepromParser();
            return eepromParser.Parse(eepromNode);
        }

        /// <summary>
        /// Overriding one factory replaces the parser for that child kind only; the other three
        /// keep their defaults.
        /// </summary>
        protected virtual ITypeParser CreateTypeParser()
        {
            return new TypeParser();
        }

        protected virtual IFmmuParser CreateFmmuParser()
        {
            return new FmmuParser();
        }

        protected virtual ISyncManagerParser CreateSyncManagerParser()
        {
            return new SyncManagerParser();
        }

        protected virtual IEepromParser CreateEepromParser()
        {
            return new EepromParser();
        }
    }
}
