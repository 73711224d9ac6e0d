/*
 * Builds a Unit from one unit node. Attributes supply an optional unique ID and an optional
 * variable reference. Direct children then fill in the scaling values, a configuration,
 * conditional support data and labels, and anything not present is left at zero, null or empty.
 * Number reading, label parsing and conditional support parsing come from the base parser classes.
 * The configuration child is handed to a parser made by an overridable factory.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units
{
    /// <summary>
    /// The parser can interpret a unit.
    /// </summary>
    public class UnitParser : DataElementParser, IUnitParser
    {
        public IUnit Parse(XmlNode unitNode)
        {
            string uniqueId;
            IDataElementReference variableReference;
            ParseAttributes(unitNode, out uniqueId, out variableReference);

            // Zero is the value kept when a child is absent, so a unit with no multiplier child
            // carries a multiplier of 0.0, not 1.0.
            double multiplier = 0.0;
            double offset = 0.0;
            int decimalPlaces = 0;
            double roundingIncrement = 0.0;

            IConfiguration configuration = null;
            IConditionalSupport conditionalSupport = null;
            IDataElementReference conditionalSupportReference = null;
            List<ILabel> labels = new List<ILabel>();
            // Children with other names are skipped. A repeated single-valued child overwrites the
            // earlier value, while every label child is appended in order.
            foreach (XmlNode node in unitNode)
            {
                if (node.Name == XmlConstants.ElementMultiplier)
                {
                    // The local is passed by ref, so the reader writes into it in place instead of
                    // returning the number.
                    ReadNodeContent(node, XmlConstants.ElementMultiplier, ref multiplier);
                }
                else if (node.Name == XmlConstants.ElementOffset)
                {
                    ReadNodeContent(node, XmlConstants.ElementOffset, ref offset);
                }
                else if (node.Name == XmlConstants.ElementDecimalPlaces)
                {
                    ReadNodeContent(node, XmlConstants.ElementDecimalPlaces, ref decimalPlaces);
                }
                else if (node.Name == XmlConstants.ElementRoundingIncrement)
                {
                    ReadNodeContent(node, XmlConstants.ElementRoundingIncrement, ref roundingIncrement);
                }
                else if (node.Name == XmlConstants.ElementConfiguration)
                {
                    configuration = ParseConfiguration(node);
                }
                else if (node.Name == XmlConstants.ElementConditionalSupport)
                {
                    conditionalSupport = ParseConditionalSupport(node);
                }
                else if (node.Name == XmlConstants.ElementConditionalSupportIdRef)
                {
                    conditionalSupportReference = ParseConditionalSupportReference(node);
                }
                else if (node.Name == XmlConstants.ElementLabel)
                {
                    ILabel label = ParseLabel(node);
                    labels.Add(label);
                }
            }

            return new Unit(uniqueId, variableReference, multiplier, offset, decimalPlaces, roundingIncrement, configuration, conditionalSupport, conditionalSupportReference, labels);
        }

        private void ParseAttributes(XmlNode unitNode, out string uniqueId, out IDataElementReference variableReference)
        {
            uniqueId = string.Empty;
            variableReference = null;
            // The null-conditional check also covers a null node. Either way the ID stays empty
            // and the variable reference stays null.
            if (unitNode?.Attributes != null)
            {
                // Only attributes that are present are acted on, so a node without the unique ID
                // attribute keeps the empty-string ID and the ID reader is never called.
                foreach (XmlAttribute attribute in unitNode.Attributes)
                {
                    if (attribute.Name == XmlConstants.AttributeUniqueId)
                    {
                        uniqueId = ReadNodeUniqueId(unitNode);
                    }
                    else if (attribute.Name == XmlConstants.AttributeVarDeclarationReference)
                    {
                        string structureVariableReferenceValue = ReadNodeAttributeValue(unitNode, XmlConstants.AttributeVarDeclarationReference);
                        // The declaration reference is wrapped as a StructureVariableReference
                        // holding the raw attribute value; it is not resolved here.
                        variableReference = new StructureVariableReference(structureVariableReferenceValue);
                    }
                }
            }
        }

        private IConfiguration ParseConfiguration(XmlNode configurationNode)
        {
            return CreateConfigurationParser().Parse(configurationNode);
        }

        /// <summary>
        /// Called once per configuration child, so each child gets a fresh parser. A subclass can
        /// override this to supply a different implementation.
        /// </summary>
        protected virtual IConfigurationParser CreateConfigurationParser()
        {
            return new ConfigurationParser();
        }


    }
}
