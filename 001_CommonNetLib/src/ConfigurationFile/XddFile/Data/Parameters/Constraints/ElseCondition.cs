using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Defines an else condition.
    /// </summary>
    [Serializable]
    public class ElseCondition : IElseCondition
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameterReference">Parameter referenced by the condition.</param>
        /// <param name="structureVariableReference">Structure variable of the referenced parameter.</param>
        public ElseCondition(IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            // Both references may be null, and nothing requires the structure variable to belong
            // to the referenced parameter.
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }

        #region Implementation of IElseCondition

        /// <summary>
        /// Parameter referenced by the condition.
        /// </summary>
        public IDataElementReference ParameterReference { get; }

        /// <summary>
        /// Structure variable of the referenced parameter.
        /// </summary>
        public IDataElementReference StructureVariableReference { get; }
        #endregion
    }
}
