/*
 * Wraps the list of conditions that make up one support case, kept as the same list instance the
 * caller passed.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    [Serializable]
    public class SupportCase : ISupportCase
    {
        public SupportCase(List<ICondition> conditions)
        {
            this.Conditions = conditions;
        }

        public List<ICondition> Conditions { get; }
    }
}
