using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Condition for a parameter value.
    /// </summary>
    [Serializable]
    public class ConditionValue : IConditionValue
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conditionOperator">Condition operator.</param>
        /// <param name="parameterValue">Parameter value.</param>
        public ConditionValue(ConditionOperator conditionOperator, IParameterValue parameterValue)
        {
            // The parameter value is not checked against the operator, so an operator may be
            // paired with any value.
            ConditionOperator = conditionOperator;
            ParameterValue = parameterValue;
        }

        #region Implementation of IConditionValue

        /// <summary>
        /// Condition operator.
        /// </summary>
        public ConditionOperator ConditionOperator { get; }

        /// <summary>
        /// Parameter value.
        /// </summary>
        public IParameterValue ParameterValue { get; }
        #endregion
    }
}
