/*
 * Maps the text of a condition operator, such as "greaterEqual", to the matching ConditionOperator
 * value. Any other text yields Undefined instead of throwing, and that includes null and a
 * different letter case like "Equal".
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Converters
{
    public static class ConditionOperatorConverter
    {
        public static ConditionOperator Convert(string conditionOperator)
        {
            // The string switch compares ordinally and case-sensitively, so "inrange" falls to the
            // default branch.
            switch (conditionOperator)
            {
                case "equal":
                    return ConditionOperator.Equal;

                case "greater":
                    return ConditionOperator.Greater;

                case "greaterEqual":
                    return ConditionOperator.GreaterEqual;

                case "less":
                    return ConditionOperator.Less;

                case "lessEqual":
                    return ConditionOperator.LessEqual;

                case "unequal":
                    return ConditionOperator.Unequal;

                case "inRange":
                    return ConditionOperator.InRange;

                default:
                    return ConditionOperator.Undefined;
            }
        }
    }
}
