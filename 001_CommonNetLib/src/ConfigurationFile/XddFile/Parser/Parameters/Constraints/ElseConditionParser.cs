/*
 * Parses an else-condition element. It keeps only a parameter reference and a structure-variable
 * reference, and both are read through inherited helpers. Unlike ConditionParser, it looks for no
 * operator or value-configuration children, so any such children are ignored.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ElseConditionParser : DataElementParser, IElseConditionParser
    {
        public IElseCondition Parse(XmlNode elseConditionNode)
        {
            IDataElementReference parameterReference = null;
            IDataElementReference structureReference = null;

            // Either reference stays null when its child is absent. If a child kind repeats, the
            // last one wins.
            foreach (XmlNode node in elseConditionNode)
            {
                if (node.Name == XmlConstants.ElementParamIdRef)
                    parameterReference = ParseParameterReference(node);
                else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
                    structureReference = ParseStructureVariableReference(node);
            }

            return new ElseCondition(parameterReference, structureReference);
        }
    }
}
