using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Condition(s) to be checked to select the right configuration.
    /// </summary>
    [Serializable]
    public class DefaultCondition : IDefaultCondition
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameterReference">Parameter referenced by the condition.</param>
        /// <param name="structureVariableReference">Structure variable of the referenced parameter.</param>
        /// <param name="parameterValue">Conditional value.</param>
        /// <param name="enumerationEntryReference">Reference to the enumeration entry of the value used in conditions.</param>
        public DefaultCondition(IDataElementReference parameterReference, IDataElementReference structureVariableReference,
            IParameterValue parameterValue, IDataElementReference enumerationEntryReference)
        {
            // Both the parameter value and the enumeration entry reference may be set or null
            // together, and nothing here chooses between them.
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
            ParameterValue = parameterValue;
            EnumerationEntryReference = enumerationEntryReference;
        }

        #region Implementation of IDefaultCondition

        /// <summary>
        /// Parameter referenced by the condition.
        /// </summary>
        public IDataElementReference ParameterReference { get; }

        /// <summary>
        /// Structure variable of the referenced parameter.
        /// </summary>
        public IDataElementReference StructureVariableReference { get; }

        /// <summary>
        /// Conditional value.
        /// </summary>
        public IParameterValue ParameterValue { get; }

        /// <summary>
        /// Reference to the enumeration entry of the value used in conditions.
        /// </summary>
        public IDataElementReference EnumerationEntryReference { get; }
        #endregion
    }
}
