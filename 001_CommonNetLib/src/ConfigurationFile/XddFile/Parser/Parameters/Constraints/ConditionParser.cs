/*
 * Parses a condition element into a Condition object. It makes one pass over the children and
 * fills five optional slots: a parameter reference, a structure-variable reference, an operator, a
 * value-configuration-set reference and a value-configuration reference. The last three are
 * delegated to parsers that come from virtual factory methods, and the rest go to helpers
 * inherited from DataElementParser. Any slot with no matching child stays null.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;

using ValueConfigurationReference = CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints.ValueConfigurationReference;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ConditionParser : DataElementParser, IConditionParser
    {
        public ICondition Parse(XmlNode conditionNode)
        {
            IDataElementReference parameterReference = null;
            IDataElementReference structureReference = null;
            IOperator func = null;
            IDataElementReference valueSetReference = null;
            IDataElementReference configurationReference = null;

            // Children are matched by exact name. A repeated kind overwrites the earlier one, so
            // the last occurrence wins, and names that match nothing are skipped.
            foreach (XmlNode node in conditionNode)
            {
                if (node.Name == XmlConstants.ElementParamIdRef)
                    parameterReference = ParseParameterReference(node);
                else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
                    structureReference = ParseStructureVariableReference(node);
                else if (node.Name == XmlConstants.ElementOperator)
                    func = ParseOperator(node);
                else if (node.Name == XmlConstants.ElementValueConfigurationSetIdRef)
                    valueSetReference = ParseValueConfigurationSetReference(node);
                else if (node.Name == XmlConstants.ElementValueConfigurationIdRef)
                    configurationReference = ParseValueConfigurationReference(node);
            }

            // The constructor receives every slot, including nulls. It is up to Condition and its
            // consumers to decide which combinations are valid.
            return new Condition(parameterReference, structureReference, func, valueSetReference, configurationReference);
        }

        /// <summary>
        /// A fresh reference parser is created for each call, so no parser state carries over from
        /// one node to the next.
        /// </summary>
        private IDataElementReference ParseValueConfigurationReference(XmlNode referenceNode)
        {
            return CreateValueConfigurationReferenceParser().Parse(referenceNode);
        }

        private IOperator ParseOperator(XmlNode operatorNode)
        {
            return CreateOperatorParser().Parse(operatorNode);
        }

        /// <summary>
        /// Virtual so that a subclass or a test can substitute another parser. The default reads
        /// the unique-id-reference attribute into a ValueConfigurationReference.
        /// </summary>
        protected virtual IDataElementReferenceParser CreateValueConfigurationReferenceParser()
        {
            return new ValueConfigurationReferenceParser();
        }

        /// <summary>
        /// Overriding this changes how every operator child of a condition is parsed.
        /// </summary>
        protected virtual IOperatorParser CreateOperatorParser()
        {
            return new OperatorParser();
        }
    }
}
