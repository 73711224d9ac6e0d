/*
 * Parses a parameter group element into a ParameterGroup. Its attributes give the unique id, kind
 * of access and order. Its children supply labels, descriptions, parameter references and
 * parameter ranges, each parsed by helpers inherited from DataElementParser. Repeated children of
 * any of those four kinds append to their list in document order, and other child names are
 * ignored.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class ParameterGroupParser : DataElementParser, IParameterGroupParser
    {
        public IParameterGroup Parse(XmlNode parameterGroupNode)
        {
            List<ILabel> label = new List<ILabel>();
            List<ILabel> description = new List<ILabel>();
            List<IDataElementReference> parameterReference = new List<IDataElementReference>();
            List<IParameterRange> parameterRange = new List<IParameterRange>();

            string uniqueId = ReadNodeUniqueId(parameterGroupNode);

            string accessibilityString = ReadNodeAttributeValue(parameterGroupNode, XmlConstants.AttributeKindOfAccess);
            GroupAccessibility accessibility = ConvertStringToGroupAccessibility(accessibilityString);

            string orderString = ReadNodeAttributeValue(parameterGroupNode, XmlConstants.AttributeOrder);
            Order order = ConvertStringToOrder(orderString);

            // Children are matched by exact element name, so text, comment or unknown nodes fall
            // through every branch.
            foreach (XmlNode childNode in parameterGroupNode)
            {
                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    ILabel parsedLabel = ParseLabel(childNode);

                    label.Add(parsedLabel);
                }
                else if (childNode.Name == XmlConstants.ElementDescription)
                {
                    ILabel parsedDescription = ParseDescription(childNode);

                    description.Add(parsedDescription);
                }
                else if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    IDataElementReference reference = ParseParameterReference(childNode);

                    parameterReference.Add(reference);
                }
                else if (childNode.Name == XmlConstants.ElementParameterRange)
                {
                    IParameterRange range = ParseParameterRange(childNode);

                    parameterRange.Add(range);
                }
            }

            // All four lists are passed even when empty, so this method never hands the group a
            // null collection.
            return new ParameterGroup(uniqueId, accessibility, order, label, description, parameterReference, 
                parameterRange);
        }

        /// <summary>
        /// Maps "Filter", "AxisStartup" and "AxisTuning" exactly and case-sensitively. Anything
        /// else, null included, becomes Undefined, so "axisTuning" gives Undefined.
        /// </summary>
        private GroupAccessibility ConvertStringToGroupAccessibility(string value)
        {
            switch (value)
            {
                case "Filter":
                    return GroupAccessibility.Filter;

                case "AxisStartup":
                    return GroupAccessibility.AxisStartup;

                case "AxisTuning":
                    return GroupAccessibility.AxisTuning;

                default:
                    return GroupAccessibility.Undefined;
            }
        }

        /// <summary>
        /// Only the exact text "Fixed" means a fixed order. Every other value, such as "fixed", an
        /// empty string or null, falls to Undefined.
        /// </summary>
        private Order ConvertStringToOrder(string value)
        {
            if (value == "Fixed")
            {
                return Order.Fixed;
            }
            else
            {
                return Order.Undefined;
            }
        }
    }
}
