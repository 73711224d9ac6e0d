/*
 * Parses a math-function element into a MathFunction made of an operation type, a rounding mode
 * and an ordered list of operand values. The type and mode come from two attributes, each mapped
 * through an exact, case-sensitive string switch. Every child node becomes one operand through a
 * value-type parser from the inherited CreateValueTypeParser.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class MathFunctionParser : DataElementParser, IMathFunctionParser
    {
        public IMathFunction Parse(XmlNode mathFunctionNode)
        {
            var rawMathFunctionType = ReadNodeAttributeValue(mathFunctionNode, XmlConstants.AttributeType);
            MathFunctionType mathFunctionType = ConvertToMathFunctionType(rawMathFunctionType);

            var rawMathFunctionMode = ReadNodeAttributeValue(mathFunctionNode, XmlConstants.AttributeMode);
            MathFunctionMode mathFunctionMode = ConvertToMathFunctionMode(rawMathFunctionMode);

            var parameterValues = new List<IParameterValue>();
            // ChildNodes is walked with no name check, so every child node, whatever its kind, is
            // handed to the value-type parser. Operand order follows the document.
            foreach (XmlNode parameterChildNode in mathFunctionNode.ChildNodes)
            {
                IParameterValue parameterValue = ParseValueType(parameterChildNode);
                parameterValues.Add(parameterValue);
            }

            return new MathFunction(parameterValues, mathFunctionType, mathFunctionMode);
        }
        
        #region Private Methods
        /// <summary>
        /// A new value-type parser is requested for each operand.
        /// </summary>
        private IParameterValue ParseValueType(XmlNode valueTypeNode)
        {
            return CreateValueTypeParser().Parse(valueTypeNode);
        } 

        /// <summary>
        /// Unmatched text yields Unknown rather than an exception. This includes a missing
        /// attribute and a different case, such as Addition.
        /// </summary>
        private MathFunctionType ConvertToMathFunctionType(string mathFunctionTypeAttribute)
        {
            MathFunctionType mathFuntionType = MathFunctionType.Unknown;

            switch (mathFunctionTypeAttribute)
            {
                case "addition":
                    mathFuntionType = MathFunctionType.Addition;
                    break;
                case "subtraction":
                    mathFuntionType = MathFunctionType.Subtraction;
                    break;
                case "multiplication":
                    mathFuntionType = MathFunctionType.Multiplication;
                    break;
                case "division":
                    mathFuntionType = MathFunctionType.Division;
                    break;
                case "exp2":
                    mathFuntionType = MathFunctionType.Exp2;
                    break;
                case "log2":
                    mathFuntionType = MathFunctionType.Log2;
                    break;
                default:
                    break;
            }
            return mathFuntionType;
        }

        /// <summary>
        /// Only floor and ceiling are recognised. Any other text gives Round, and so does a missing
        /// attribute, because a null string falls to default. For example, type division with no
        /// mode attribute produces Division with Round.
        /// </summary>
        private MathFunctionMode ConvertToMathFunctionMode(string mathFunctionModeAttribute)
        {
            MathFunctionMode mathFuntionModeType;

            switch (mathFunctionModeAttribute)
            {
                case "floor":
                    mathFuntionModeType = MathFunctionMode.Floor;
                    break;
                case "ceiling":
                    mathFuntionModeType = MathFunctionMode.Ceiling;
                    break;
                default:
                    mathFuntionModeType = MathFunctionMode.Round;
                    break;
            }

            return mathFuntionModeType;
        }
        #endregion Private Methods
    }
}
