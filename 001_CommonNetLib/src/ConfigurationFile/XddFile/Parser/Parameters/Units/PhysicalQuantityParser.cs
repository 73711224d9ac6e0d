/*
 * Builds a PhysicalQuantity from one node. An optional unique ID and a type come from the node's
 * attributes. Then the direct label and unit children are collected in document order, each
 * through parsing methods inherited from DataElementParser. Attribute values the code does not
 * recognise fall back to an empty ID or an Undefined type instead of failing.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units
{
    /// <summary>
    /// The parser can interpret a physical quantity of a unit.
    /// </summary>
    public class PhysicalQuantityParser : DataElementParser, IPhysicalQuantityParser
    {
        public IPhysicalQuantity Parse(XmlNode unitPhysicalQuantityNode)
        {
            string uniqueId;
            PhysicalQuantityType type;
            ParseAttributes(unitPhysicalQuantityNode, out uniqueId, out type);

            List<ILabel> labels = new List<ILabel>();
            List<IUnit> units = new List<IUnit>();
            // Other child names are skipped, and a node with no label or unit children still
            // yields a quantity with two empty lists.
            foreach (XmlNode node in unitPhysicalQuantityNode)
            {
                if (node.Name == XmlConstants.ElementLabel)
                {
                    ILabel label = ParseLabel(node);
                    labels.Add(label);
                }
                else if (node.Name == XmlConstants.ElementUnit)
                {
                    IUnit unit = ParseUnit(node);
                    units.Add(unit);
                }
            }

            return new PhysicalQuantity(uniqueId, type, labels, units);
        }

        private void ParseAttributes(XmlNode unitPhysicalQuantityNode, out string uniqueId, out PhysicalQuantityType type)
        {
            uniqueId = string.Empty;
            type = PhysicalQuantityType.Undefined;
            // Attributes is null for nodes that are not elements. In that case the ID stays empty
            // and the type stays Undefined, and no attribute is read.
            if (unitPhysicalQuantityNode.Attributes != null)
            {
                ParseOptionalUniqueId(unitPhysicalQuantityNode, out uniqueId);
                ParsePhysicalQuantityType(unitPhysicalQuantityNode, out type);
            }
        }

        private void ParseOptionalUniqueId(XmlNode unitPhysicalQuantityNode, out string uniqueId)
        {
            // A null ID from the reader becomes an empty string, so the resulting quantity carries
            // an empty ID rather than null.
            uniqueId = ReadNodeUniqueId(unitPhysicalQuantityNode) ?? string.Empty;
        }

        private void ParsePhysicalQuantityType(XmlNode unitPhysicalQuantityNode, out PhysicalQuantityType type)
        {
            // The type is read from an attribute, not from child text.
            string value = ReadNodeAttributeValue(unitPhysicalQuantityNode, XmlConstants.AttributeType);
            type = ConvertStringToPhysicalQuantityType(value);
        }

        private PhysicalQuantityType ConvertStringToPhysicalQuantityType(string physicalQuantityType)
        {
            PhysicalQuantityType type;
            // This is an exact, case-sensitive match on the type attribute. A null value,
            // different casing such as current, or any unlisted name falls through to Undefined.
            switch (physicalQuantityType)
            {
                case "Current":
                    type = PhysicalQuantityType.Current;
                    break;
                case "Torque":
                    type = PhysicalQuantityType.Torque;
                    break;
                case "Acceleration":
                    type = PhysicalQuantityType.Acceleration;
                    break;
                case "Velocity":
                    type = PhysicalQuantityType.Velocity;
                    break;
                case "Position":
                    type = PhysicalQuantityType.Position;
                    break;
                default:
                    type = PhysicalQuantityType.Undefined;
                    break;
            }
            return type;
        }

    }
}
