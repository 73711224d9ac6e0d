/*
 * Parses a value-range element into a ValueRange made of lists of minimum and maximum values plus
 * an inline or referenced conditional support. Child elements are routed by name to inherited
 * DataElementParser helpers.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ValueRangeParser : DataElementParser, IValueRangeParser
    {
        #region Methods
        public IValueRange Parse(XmlNode valueRangeNode)
        {
            var order = ReadNodeAttributeValue(valueRangeNode, "order");

            if (order != null)
            {
                throw new NotImplementedException();
            }

            // Minimum and maximum values are held in separate lists in document order and are not
            // paired or compared here, so the lists may differ in length. For example, two min
            // elements and one max element give counts of 2 and 1.
            var minValues = new List<IParameterValue>();
            var maxValues = new List<IParameterValue>();

            // Both support slots start null. Each keeps the last matching element, and both can be
            // set at once.
            IConditionalSupport conditionalSupport = null;
            IDataElementReference conditionalSupportReference = null;

            // Children other than the four recognised names are ignored.
            foreach (XmlNode node in valueRangeNode)
            {
                if (node.Name == XmlConstants.ElementMinValue)
                {
                    var minValue = ParseParameterValue(node);
                    minValues.Add(minValue);
                }
                else if (node.Name == XmlConstants.ElementMaxValue)
                {
                    var maxValue = ParseParameterValue(node);
                    maxValues.Add(maxValue);
                }
                else if (node.Name == XmlConstants.ElementConditionalSupport)
                {
                    conditionalSupport = ParseConditionalSupport(node);
                }
                else if (node.Name == XmlConstants.ElementConditionalSupportIdRef)
                {
                    conditionalSupportReference = ParseConditionalSupportReference(node);
                }
            }

            return new ValueRange(minValues, maxValues, conditionalSupport, conditionalSupportReference);
        }
        #endregion Methods
    }
}
