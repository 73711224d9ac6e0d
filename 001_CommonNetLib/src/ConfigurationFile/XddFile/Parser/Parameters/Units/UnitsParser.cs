/*
 * Reads one units node. The unique ID comes from the node, and the kind-of-access attribute is
 * mapped to an accessibility value. Every direct physical quantity child is then parsed, in
 * document order, by a fresh parser from an overridable factory. The ID, the accessibility and the
 * collected quantities are combined into one units object.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units;
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units
{
    /// <summary>
    /// The parser can interpret an unit of an XDD file.
    /// </summary>
    public class UnitsParser : XmlParser, IUnitsParser
    {
        public IUnits Parse(XmlNode unitsNode)
        {
            string uniqueId = ReadNodeUniqueId(unitsNode);

            string accessibilityValue = ReadNodeAttributeValue(unitsNode, XmlConstants.AttributeKindOfAccess);
            UnitsAccessibility accessibility = ParseAccessibility(accessibilityValue);

            List<IPhysicalQuantity> physicalQuantities = new List<IPhysicalQuantity>();
            foreach (XmlNode node in unitsNode)
            {
                if (node.Name == XmlConstants.ElementUnitPhysicalQuantity)
                {
                    IPhysicalQuantity physicalQuantity = ParseUnitPhysicalQuantity(node);
                    physicalQuantities.Add(physicalQuantity);
                }
            }

            // The type is fully qualified because a bare Units inside this namespace would resolve
            // to the enclosing Units namespace instead of the data class.
            return new Data.Parameters.Units.Units(uniqueId, accessibility, physicalQuantities);
        }

        private UnitsAccessibility ParseAccessibility(string accessibility)
        {
            UnitsAccessibility result;
            // This is an exact match, and Controller and Axis are the only recognised values. Null
            // or any other text, such as axis in lower case, gives Undefined.
            switch (accessibility)
            {
                case "Controller":
                    result = UnitsAccessibility.Controller;
                    break;
                case "Axis":
                    result = UnitsAccessibility.Axis;
                    break;
                default:
                    result = UnitsAccessibility.Undefined;
                    break;
            }
            return result;
        }

        private IPhysicalQuantity ParseUnitPhysicalQuantity(XmlNode unitPhysicalQuantityNode)
        {
            return CreatePhysicalQuantityParser().Parse(unitPhysicalQuantityNode);
        }

        protected virtual IPhysicalQuantityParser CreatePhysicalQuantityParser()
        {
            return new PhysicalQuantityParser();
        }

    }
}
