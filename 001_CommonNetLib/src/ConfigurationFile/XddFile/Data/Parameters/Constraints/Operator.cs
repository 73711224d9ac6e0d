/*
 * Holds what a condition's operator works with: a list of condition values and a list of condition
 * enum entries, both stored as passed.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    [Serializable]
    public class Operator : IOperator
    {
        /// <summary>
        /// Neither list is checked for null, so the constructor accepts either one empty or null.
        /// </summary>
        public Operator(List<IConditionValue> parameterConditionValues, List<IConditionEnumEntry> parameterConditionEnumEntries)
        {
            this.ParameterConditionValues = parameterConditionValues;
            this.ParameterConditionEnumEntries = parameterConditionEnumEntries;
        }

        public List<IConditionValue> ParameterConditionValues { get; }
        public List<IConditionEnumEntry> ParameterConditionEnumEntries { get; }
    }
}
