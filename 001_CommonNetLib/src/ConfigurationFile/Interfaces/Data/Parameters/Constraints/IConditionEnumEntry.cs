/*
 * Pairs a comparison operator with an enumeration-entry reference; IOperator holds lists of these.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IConditionEnumEntry
    {
        ConditionOperator ConditionOperator { get; }

        Common.IDataElementReference EnumerationEntryReference { get; }
    }
}
