using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Condition for an enumeration entry.
    /// </summary>
    [Serializable]
    public class ConditionEnumEntry : IConditionEnumEntry
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conditionOperator">Condition operator.</param>
        /// <param name="enumerationEntryReference">Reference to an enumeration entry.</param>
        public ConditionEnumEntry(ConditionOperator conditionOperator, IDataElementReference enumerationEntryReference)
        {
            // The operator is a value type. The enumeration entry reference may be null, and it is
            // not resolved here.
            ConditionOperator = conditionOperator;
            EnumerationEntryReference = enumerationEntryReference;
        }

        #region Implementation of IConditionEnumEntry

        /// <summary>
        /// Condition operator.
        /// </summary>
        public ConditionOperator ConditionOperator { get; }

        /// <summary>
        /// Reference to an enumeration entry.
        /// </summary>
        public IDataElementReference EnumerationEntryReference { get; }
        #endregion
    }
}
