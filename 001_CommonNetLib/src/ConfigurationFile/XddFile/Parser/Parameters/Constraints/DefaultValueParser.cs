/*
 * Reads a default-value element in one of two shapes. When the element holds nothing but a single
 * text node, that text becomes a ParameterValue directly. Otherwise each child element is routed
 * by name to an inherited DataElementParser helper. The helpers fill slots for a value, a
 * parameter or enumeration-entry reference, a math function, and an inline or referenced
 * conditional support. All six slots then go to DefaultValue, with null for any that were not
 * found.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class DefaultValueParser : DataElementParser, IDefaultValueParser
    {
        #region Methods
        public IDefaultValue Parse(XmlNode defaultValueNode)
        {
            // In the text shape only value is set; the other five slots stay null.
            IValue value = null;
            IDataElementReference enumerationEntryReference = null;
            IDataElementReference parameterReference = null;

            IMathFunction mathFunction = null;
            IConditionalSupport conditionalsupport = null;
            IDataElementReference conditionalSupportIdRef = null;

            // The count is checked before FirstChild is read, so an element with no children at all
            // falls through to the loop below and yields an empty default value.
            if (defaultValueNode.ChildNodes.Count == 1 && defaultValueNode.FirstChild.NodeType == XmlNodeType.Text)
            {
                value = ParseNodeContent(defaultValueNode);
            }
            else
            {
                // Unrecognised children are ignored, and a repeated element replaces the one read
                // before it. Inline and referenced conditional support are kept in separate slots,
                // so both may be non-null.
                foreach (XmlNode node in defaultValueNode)
                {
                    if (node.Name == XmlConstants.ElementValue)
                    {
                        value = ParseValue(node);
                    }
                    else if (node.Name == XmlConstants.ElementParamIdRef)
                    {
                        parameterReference = ParseParameterReference(node);
                    }
                    else if (node.Name == XmlConstants.ElementEnumEntryIdRef)
                    {
                        enumerationEntryReference = ParseEnumerationEntryReference(node);
                    }
                    else if (node.Name == XmlConstants.ElementMathFunction)
                    {
                        mathFunction = ParseMathFunction(node);
                    }
                    else if (node.Name == XmlConstants.ElementConditionalSupport)
                    {
                        conditionalsupport = ParseConditionalSupport(node);
                    }
                    else if (node.Name == XmlConstants.ElementConditionalSupportIdRef)
                    {
                        conditionalSupportIdRef = ParseConditionalSupportReference(node);
                    }
                }
            }

            return new DefaultValue(value, enumerationEntryReference, parameterReference, mathFunction, conditionalsupport, conditionalSupportIdRef);
        }
        #endregion Methods

        #region Private Methods
        /// <summary>
        /// Used only for the text-only shape. It wraps whatever ReadNodeContent returns for the
        /// element in a ParameterValue, with null as the second constructor argument.
        /// </summary>
        private IValue ParseNodeContent(XmlNode defaultValueNode)
        {
            var value = ReadNodeContent(defaultValueNode, XmlConstants.ElementDefaultValue);

            return new ParameterValue(value, null);
        }
        #endregion Private Methods
    }
}
