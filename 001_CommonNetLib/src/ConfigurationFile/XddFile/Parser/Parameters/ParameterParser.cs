/*
 * Reads one parameter element into a Parameter in a single pass over its direct children,
 * dispatching on each child's name to the matching reader inherited from DataElementParser.
 * Single-valued parts such as index, sub-index, data type, flags, actual value, conditional
 * support, user levels, display format and spinner mode are overwritten by each occurrence, so the
 * last one wins. Labels, descriptions, default values, units, unit and physical-quantity
 * references and allowed values instead collect every occurrence in document order. Children with
 * unrecognized names are ignored.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class ParameterParser : DataElementParser, IParameterParser
    {
        public IParameterEntry Parse(XmlNode parameterNode)
        {
            // The unique id and debug-only flag come from attributes of the element itself, before
            // any child is read.
            ParseAttributes(parameterNode, out var uniqueId, out var debugOnly);

            // These are the values a parameter keeps when the matching child is absent: index and
            // sub-index 0, object flags 0, an empty actual value, Undefined display format and
            // null for each single reference or object. ParameterListParser sets the sub-index of
            // range-expanded clones itself, so the 0 here stays only for elements that carry
            // neither a SubIndex nor a range.
            ushort index = 0;
            byte subIndex = 0;
            var labels = new List<ILabel>();
            var descriptions = new List<ILabel>();
            // An inline data type and a data type reference are kept in separate variables, and
            // both are passed on even if both are present.
            IDataType dataType = null;
            IDataElementReference dataTypeReference = null;
            IDataElementReference parameterFlagsReference = null;
            var objectFlags = 0;
            var defaultValues = new List<IDefaultValue>();
            var actualValue = string.Empty;
            var units = new List<IUnit>();
            var unitReferences = new List<IDataElementReference>();
            var unitPhysicalQuantityReferences = new List<IDataElementReference>();
            var allowedValues = new List<IAllowedValues>();
            var allowedValuesReferences = new List<IDataElementReference>();
            IConditionalSupport conditionalSupport = null;
            IDataElementReference conditionalSupportReference = null;
            IUserLevels userLevels = null;
            DisplayFormat displayFormat = DisplayFormat.Undefined;
            ISpinnerMode spinnerMode = null;

            foreach (XmlNode childNode in parameterNode)
            {
                if (childNode.Name == XmlConstants.ElementIndex)
                {
                    // Index is read into a ushort and sub-index into a byte through the ref
                    // overload of ReadNodeContent, matching the types the Parameter constructor
                    // takes.
                    ReadNodeContent(childNode, XmlConstants.ElementIndex, ref index);
                }
                else if (childNode.Name == XmlConstants.ElementSubIndex)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementSubIndex, ref subIndex);
                }
                else if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                }
                else if (childNode.Name == XmlConstants.ElementDescription)
                {
                    var description = ParseDescription(childNode);
                    descriptions.Add(description);
                }
                else if (childNode.Name == XmlConstants.ElementDataType)
                {
                    dataType = ParseDataType(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementDataTypeReference)
                {
                    dataTypeReference = ParseDataTypeReference(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementFlagsReference)
                {
                    parameterFlagsReference = ParseParameterFlagsReference(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementObjectFlags)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementObjectFlags, ref objectFlags);
                }
                else if (childNode.Name == XmlConstants.ElementDefaultValue)
                {
                    var defaultValue = ParseDefaultValue(childNode);
                    defaultValues.Add(defaultValue);
                }
                else if (childNode.Name == XmlConstants.ElementActualValue)
                {
                    // Unlike the numeric fields, the actual value uses the string-returning
                    // overload, and a later ActualValue element replaces an earlier one.
                    actualValue = ReadNodeContent(childNode, XmlConstants.ElementActualValue);
                }
                else if (childNode.Name == XmlConstants.ElementUnit)
                {
                    var unit = ParseUnit(childNode);
                    units.Add(unit);
                }
                else if (childNode.Name == XmlConstants.ElementUnitIdRef)
                {
                    var unitReference = ParseUnitReference(childNode);
                    unitReferences.Add(unitReference);
                }
                else if (childNode.Name == XmlConstants.ElementUnitPhysicalQuantityIdRef)
                {
                    var physicalQuantityReference = ParsePhysicalQuantityReference(childNode);
                    unitPhysicalQuantityReferences.Add(physicalQuantityReference);
                }
                else if (childNode.Name == XmlConstants.ElementAllowedValues)
                {
                    // Inline allowed-value sets and references to shared sets are collected
                    // separately, as units are, so a parameter can carry both.
                    var allowedValue = ParseAllowedValues(childNode);
                    allowedValues.Add(allowedValue);
                }
                else if (childNode.Name == XmlConstants.ElementAllowedValuesIdRef)
                {
                    var allowedValuesReference = ParseAllowedValuesReference(childNode);
                    allowedValuesReferences.Add(allowedValuesReference);
                }
                else if (childNode.Name == XmlConstants.ElementConditionalSupport)
                {
                    conditionalSupport = ParseConditionalSupport(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementConditionalSupportIdRef)
                {
                    conditionalSupportReference = ParseConditionalSupportReference(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementUserLevels)
                {
                    userLevels = ParseUserLevels(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementDisplayFormat)
                {
                    displayFormat = ParseDisplayFormat(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementSpinnerMode)
                {
                    spinnerMode = ParseSpinnerMode(childNode);
                }
            }
            // The constructor arguments are positional, so adding a field means keeping this call
            // in the same order as the Parameter constructor.
            return new Parameter(uniqueId, debugOnly, index, subIndex, labels, descriptions, dataType, dataTypeReference, parameterFlagsReference, objectFlags, defaultValues, actualValue,
                units, unitReferences, unitPhysicalQuantityReferences, allowedValues, allowedValuesReferences, conditionalSupport, conditionalSupportReference, userLevels, displayFormat, spinnerMode);
        }

        private void ParseAttributes(XmlNode parameterNode, out string uniqueId, out bool debugOnly)
        {
            uniqueId = ReadNodeUniqueId(parameterNode);
            // debugOnly has to be assigned here because an out parameter cannot be passed by ref
            // until it has a value; false is the starting value before the attribute is read.
            debugOnly = false;
            ReadNodeAttributeValue(parameterNode, XmlConstants.AttributeDebugOnly, ref debugOnly);
        }
    }
}
