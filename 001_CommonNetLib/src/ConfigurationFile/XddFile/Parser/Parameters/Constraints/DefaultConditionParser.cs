/*
 * Builds a DefaultCondition from one default-condition element. It scans the element's direct
 * children and hands each recognised kind to the matching parse helper inherited from
 * DataElementParser. The result pairs a parameter or structure-variable reference with a value
 * entry or an enumeration-entry reference. Which combinations are valid is left to
 * DefaultCondition and the code that uses it.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class DefaultConditionParser : DataElementParser, IDefaultConditionParser
    {
        #region Methods
        public IDefaultCondition Parse(XmlNode defaultConditionNode)
        {
            // Each slot starts null and stays null when its element is absent, so DefaultCondition
            // may receive any mix of nulls. With no recognised children, all four arguments are
            // null.
            IDataElementReference parameterReference = null;
            IDataElementReference structureVariableReference = null;
            IParameterValue parameterValue = null;
            IDataElementReference enumerationEntryReference = null;

            // Children whose names match none of the four constants, such as comments or unknown
            // elements, are skipped. If an element appears twice, the later one overwrites the
            // earlier one.
            foreach (XmlNode node in defaultConditionNode)
            {
                if (node.Name == Data.Definitions.XmlConstants.ElementParamIdRef)
                {
                    parameterReference = ParseParameterReference(node);
                }
                else if (node.Name == Data.Definitions.XmlConstants.ElementVarDeclarationIdRef)
                {
                    structureVariableReference = ParseStructureVariableReference(node);
                }
                else if (node.Name == Data.Definitions.XmlConstants.ElementValueEntry)
                {
                    parameterValue = ParseParameterValue(node);
                }
                else if (node.Name == Data.Definitions.XmlConstants.ElementEnumEntryIdRef)
                {
                    enumerationEntryReference = ParseEnumerationEntryReference(node);
                }
            }

            return new DefaultCondition(parameterReference, structureVariableReference, parameterValue, enumerationEntryReference);
        }
        #endregion Methods
    }
}
