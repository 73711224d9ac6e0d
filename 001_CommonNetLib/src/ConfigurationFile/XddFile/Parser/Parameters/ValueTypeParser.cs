/*
 * Reads a value-type element into a ParameterValue whose content comes from one of three sources:
 * a literal value, a parameter reference optionally paired with a variable reference, or a math
 * function. Multiplier, offset and user message are read alongside and handed to whichever
 * constructor is chosen.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class ValueTypeParser : DataElementParser, IValueTypeParser
    {
        public IParameterValue Parse(XmlNode valueTypeNode)
        {
            IValue value = null;
            IDataElementReference parameterReference = null;
            IDataElementReference variableReference = null;
            IMathFunction function = null;
            // Multiplier 1.0 and offset 0.0 are used when the matching children are missing.
            var multiplier = 1.0;
            var offset = 0.0;
            IUserMessage userMessage = null;
            foreach (XmlNode childNode in valueTypeNode)
            {
                if (childNode.Name == XmlConstants.ElementValue)
                {
                    value = ParseValue(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    parameterReference = ParseParameterReference(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementVarDeclarationIdRef)
                {
                    variableReference = ParseStructureVariableReference(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementMathFunction)
                {
                    function = ParseMathFunction(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementMultiplier)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementMultiplier, ref multiplier);
                }
                else if (childNode.Name == XmlConstants.ElementOffset)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementOffset, ref offset);
                }
                else if (childNode.Name == XmlConstants.ElementUserMessage)
                {
                    userMessage = ParseUserMessage(childNode);
                }
            }

            IParameterValue parameterValue = null;
            // The source is picked by fixed precedence, not by document order: a literal value
            // beats a parameter reference, which beats a function. An element carrying both a
            // Value and a MathFunction therefore yields a value-based result and the function is
            // dropped.
            if (value != null)
            {
                parameterValue = new ParameterValue(value.Content, value.Encoding, multiplier, offset, userMessage);
            }
            else if (parameterReference != null)
            {
                // The variable reference is passed only together with a parameter reference; on
                // its own it is ignored.
                parameterValue = new ParameterValue(parameterReference, variableReference, multiplier, offset, userMessage);
            }
            else if (function != null)
            {
                parameterValue = new ParameterValue(function, multiplier, offset, userMessage);
            }

            // If none of the three sources was present the result is null, even when multiplier,
            // offset or user message were read.
            return parameterValue;
        }
    }
}
