/*
 * Pairs a comparison operator with a parameter value to compare against; IOperator holds lists of
 * these.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IConditionValue
    {
        ConditionOperator ConditionOperator { get; }

        IParameterValue ParameterValue { get; }
    }
}
