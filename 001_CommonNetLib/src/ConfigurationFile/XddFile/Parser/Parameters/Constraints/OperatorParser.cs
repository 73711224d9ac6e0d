/*
 * Parses an operator element into an Operator that holds condition values and condition
 * enumeration entries. The operator kind is read once from the type attribute through
 * ConditionOperatorConverter. It is then copied into every entry, because Operator itself receives
 * only the two lists.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Converters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class OperatorParser : DataElementParser, IOperatorParser
    {
        #region Methods
        public IOperator Parse(XmlNode operatorNode)
        {
            var @operator = ConditionOperatorConverter.Convert(ReadNodeAttributeValue(operatorNode, XmlConstants.AttributeType));

            var conditionValues = new List<IConditionValue>();
            var conditionEnumEntries = new List<IConditionEnumEntry>();

            // Value entries and enumeration-entry references go into separate lists, each in
            // document order, and other children are ignored. For example, two value entries and
            // one enumeration reference under one operator give two ConditionValue items and one
            // ConditionEnumEntry, all carrying the same operator.
            foreach (XmlNode node in operatorNode)
            {
                if (node.Name == XmlConstants.ElementValueEntry)
                {
                    var conditionValue = ParseValueEntry(node, @operator);
                    conditionValues.Add(conditionValue);
                }
                else if (node.Name == XmlConstants.ElementEnumEntryIdRef)
                {
                    var conditionEnumEntry = ParseEnumEntryIdRef(node, @operator);
                    conditionEnumEntries.Add(conditionEnumEntry);
                }
            }

            return new Operator(conditionValues, conditionEnumEntries);
        }
        #endregion Methods

        #region Private Methods
        /// <summary>
        /// Each value entry gets its own parser from the inherited CreateValueTypeParser.
        /// </summary>
        private IConditionValue ParseValueEntry(XmlNode valueEntryNode, ConditionOperator conditionOperator)
        {
            var value = CreateValueTypeParser().Parse(valueEntryNode);

            return new ConditionValue(conditionOperator, value);
        }

        private IConditionEnumEntry ParseEnumEntryIdRef(XmlNode enumEntryIdRefNode, ConditionOperator conditionOperator)
        {
            var reference = ParseEnumerationEntryReference(enumEntryIdRefNode);

            return new ConditionEnumEntry(conditionOperator, reference);
        }
        #endregion Private Methods
    }
}
