/*
 * Holds the comparisons of a condition, split into value comparisons and enumeration-entry
 * comparisons.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IOperator
    {
        List<IConditionValue> ParameterConditionValues { get; }

        List<IConditionEnumEntry> ParameterConditionEnumEntries { get; }
    }
}
