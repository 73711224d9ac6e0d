/*
 * Reads one parameter flags node into a ParameterFlags object. The unique ID and name come from
 * the node itself. Every other value starts at a default and is overwritten only when a direct
 * child with the matching element name appears. Each such child goes to a small helper that maps
 * its text or attributes onto an enum, a bool or a flag object. Values are compared as exact
 * strings, and anything a helper does not recognise leaves that helper's default in place rather
 * than failing.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Flags;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Flags
{
    /// <summary>
    /// The parser can interpret an XDD flag.
    /// </summary>
    public class FlagsParser : XmlParser, IFlagsParser
    {
        public IParameterFlags Parse(XmlNode flagsNode)
        {
            string uniqueId = ReadNodeUniqueId(flagsNode);
            string name = ReadNodeName(flagsNode);

            // These starting values are what the result carries for any child element that is
            // absent: Unknown access, Undefined PDO mapping, false for the three switches, and
            // null for the three fieldbus entries and the controller entry.
            ParameterAccess access = ParameterAccess.Unknown;
            ParameterPdoMapping pdoMapping = ParameterPdoMapping.Undefined;
            bool backup = false;
            bool setting = false;
            IFieldbus cancia402 = null;
            IFieldbus ethercat301 = null;
            IFieldbus ethercat402 = null;
            IController controller1 = null;
            bool ctoParameter = false;

            // Children with other names are ignored. If the same element occurs twice, the later
            // one overwrites the earlier value, so two access children reading ro then rw give
            // ReadWrite.
            foreach (XmlNode node in flagsNode)
            {
                if (node.Name == XmlConstants.ElementAccess)
                {
                    access = ParseAccess(node);
                }
                else if (node.Name == XmlConstants.ElementPdoMapping)
                {
                    pdoMapping = ParsePdoMapping(node);
                }
                else if (node.Name == XmlConstants.ElementBackup)
                {
                    backup = ParseBackup(node);
                }
                else if (node.Name == XmlConstants.ElementSetting)
                {
                    setting = ParseSetting(node);
                }
                else if (node.Name == XmlConstants.ElementFieldbus0)
                {
                    cancia402 = ParseFieldbus(node);
                }
                else if (node.Name == XmlConstants.ElementFieldbus1)
                {
                    ethercat301 = ParseFieldbus(node);
                }
                else if (node.Name == XmlConstants.ElementFieldbus2)
                {
                    ethercat402 = ParseFieldbus(node);
                }
                else if (node.Name == XmlConstants.ElementController1)
                {
                    controller1 = ParseController(node);
                }
                else if (node.Name == XmlConstants.ElementCtoParameterFlag)
                {
                    ctoParameter = ParseCtoParameter(node);
                }
            }
            // All eleven values are passed positionally, so their order here must match the
            // ParameterFlags constructor.
            return new ParameterFlags(uniqueId, name, access, pdoMapping, backup, setting, cancia402, ethercat301, ethercat402, controller1, ctoParameter);
        }

        private ParameterAccess ParseAccess(XmlNode accessNode)
        {
            ParameterAccess access = ParameterAccess.Unknown;
            string value = ReadNodeContent(accessNode, XmlConstants.ElementAccess);
            // Matching is case-sensitive and exact: ro, rw and wo map to their access values,
            // while RO or an empty text leaves access at Unknown.
            switch (value)
            {
                case "ro":
                    access = ParameterAccess.ReadOnly;
                    break;
                case "rw":
                    access = ParameterAccess.ReadWrite;
                    break;
                case "wo":
                    access = ParameterAccess.WriteOnly;
                    break;
            }
            return access;
        }

        private ParameterPdoMapping ParsePdoMapping(XmlNode pdoMappingNode)
        {
            ParameterPdoMapping pdo = ParameterPdoMapping.Undefined;
            string value = ReadNodeContent(pdoMappingNode, XmlConstants.ElementPdoMapping);
            // Unlike access, the text is lowercased first, so T and t both give Transmit. tr and
            // rt are kept as two distinct values, and any other text leaves the mapping Undefined.
            switch (value.ToLower())
            {
                case "t":
                    pdo = ParameterPdoMapping.Transmit;
                    break;
                case "r":
                    pdo = ParameterPdoMapping.Receive;
                    break;
                case "tr":
                    pdo = ParameterPdoMapping.TransmitReceive;
                    break;
                case "rt":
                    pdo = ParameterPdoMapping.ReceiveTransmit;
                    break;
            }
            return pdo;
        }

        private bool ParseBackup(XmlNode backupNode)
        {
            bool result = false;
            string value = ReadNodeContent(backupNode, XmlConstants.ElementBackup);
            // Only the exact text 1 counts as set, so 0, true or yes all give false. ParseSetting
            // and ParseCtoParameter follow the same rule.
            if (value == "1")
            {
                result = true;
            }
            return result;
        }

        private bool ParseSetting(XmlNode settingNode)
        {
            bool result = false;
            string value = ReadNodeContent(settingNode, XmlConstants.ElementSetting);
            if (value == "1")
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Shared by the three fieldbus children. Each call builds a separate FieldbusFlag from
        /// that child's own attributes.
        /// </summary>
        private IFieldbus ParseFieldbus(XmlNode fieldbusNode)
        {
            FieldbusType fieldbusType = FieldbusType.None;
            Restriction restrictions = Restriction.None;

            // Both values come from attributes, not from element text. A type value the switch
            // does not list stays None, and so does an unlisted restriction, so such a node maps
            // to the same flag as one that says None explicitly.
            string fieldbusTypeValue = ReadNodeAttributeValue(fieldbusNode, XmlConstants.AttributeType);
            string restrictionsValue = ReadNodeAttributeValue(fieldbusNode, XmlConstants.AttributeRestrictions);

            switch (fieldbusTypeValue)
            {
                case "None":
                    fieldbusType = FieldbusType.None;
                    break;
                case "CAN":
                    fieldbusType = FieldbusType.CAN;
                    break;
                case "EtherCAT":
                    fieldbusType = FieldbusType.EtherCAT;
                    break;
            }
            switch (restrictionsValue)
            {
                case "None":
                    restrictions = Restriction.None;
                    break;
                case "NotAvailable":
                    restrictions = Restriction.NotAvailable;
                    break;
            }

            return new FieldbusFlag(fieldbusType, restrictions);
        }

        private IController ParseController(XmlNode controllerNode)
        {
            // Positioning is the starting value, so a controller node with an unlisted type value
            // cannot be told apart from one that says Positioning. Only Servo changes it.
            ControllerType controllerType = ControllerType.Positioning;
            Restriction restrictions = Restriction.None;

            string controllerTypeValue = ReadNodeAttributeValue(controllerNode, XmlConstants.AttributeType);
            string restrictionsValue = ReadNodeAttributeValue(controllerNode, XmlConstants.AttributeRestrictions);

            switch (controllerTypeValue)
            {
                case "Positioning":
                    controllerType = ControllerType.Positioning;
                    break;
                case "Servo":
                    controllerType = ControllerType.Servo;
                    break;
            }
            switch (restrictionsValue)
            {
                case "None":
                    restrictions = Restriction.None;
                    break;
                case "NotAvailable":
                    restrictions = Restriction.NotAvailable;
                    break;
            }
            return new ControllerFlag(controllerType, restrictions);
        }

        private bool ParseCtoParameter(XmlNode ctoParameterNode)
        {
            bool result = false;
            string value = ReadNodeContent(ctoParameterNode, XmlConstants.ElementCtoParameterFlag);
            if (value == "1")
            {
                result = true;
            }
            return result;
        }

    }
}
