/*
 * Reads one CTO parameter element. Its enum text and numeric enum value come from attributes, and
 * two references come from child elements: one to a parameter and one to a structure variable
 * declaration, both parsed by the inherited reference helpers. All four values go into a
 * CtoParameter, and any piece that is not found stays empty, zero or null.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CTO
{
    public class CtoParameterParser : DataElementParser, ICtoParameterParser
    {
        public ICtoParameter Parse(XmlNode ctoParameterNode)
        {
            string enumText;
            int enumValue;
            ParseAttributes(ctoParameterNode, out enumText, out enumValue);

            // Both references stay null when their child is absent, and a repeated child
            // overwrites the earlier result.
            IDataElementReference paraIdRef = null;
            IDataElementReference varDeclarationIdRef = null;

            foreach (XmlNode childNode in ctoParameterNode)
            {
                if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    paraIdRef = ParseParameterReference(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementVarDeclarationIdRef)
                {
                    varDeclarationIdRef = ParseStructureVariableReference(childNode);
                }
            }

            return new CtoParameter(enumText, enumValue, paraIdRef, varDeclarationIdRef);
        }

        /// <summary>
        /// The defaults are assigned first because out parameters must be set on every path,
        /// including a null node or one without attributes.
        /// </summary>
        private void ParseAttributes(XmlNode allowedValuesNode, out string enumText, out int enumValue)
        {
            enumText = string.Empty;
            enumValue = 0;

            if (allowedValuesNode?.Attributes != null)
            {
                foreach (XmlAttribute attribute in allowedValuesNode.Attributes)
                {
                    // The typed read runs only when the attribute is actually present, so a
                    // missing attribute keeps its default; other attributes are ignored.
                    if (attribute.Name == XmlConstants.AttributeEnum)
                    {
                        ReadNodeAttributeValue(allowedValuesNode, XmlConstants.AttributeEnum, ref enumText);
                    }

                    else if (attribute.Name == XmlConstants.AttributeEnumValue)
                    {
                        ReadNodeAttributeValue(allowedValuesNode, XmlConstants.AttributeEnumValue, ref enumValue);
                    }
                }
            }
        }
    }
}
