using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Configuration of the value based on zero or more conditions.
    /// </summary>
    [Serializable]
    public class ValueConfiguration : IValueConfiguration
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this value configuration in the project file in external elements.</param>
        /// <param name="conditions">Possible Conditions to select the right value configuration.</param>
        /// <param name="elseCondition">Condition to be used if no condition is matching.</param>
        /// <param name="valueConfigurations">Possible Conditions to select the right value configuration.</param>
        /// <param name="defaultValueConfigurations">Possible Conditions to select the right default value configuration.</param>
        public ValueConfiguration(string uniqueId, List<ICondition> conditions, IElseCondition elseCondition, List<IValueConfiguration> valueConfigurations,
            List<IDefaultValueConfiguration> defaultValueConfigurations)
        {
            // Conditions, the else branch and the nested lists are stored as passed and may be
            // null. Nested value configurations can form deep or cyclic graphs, and nothing here
            // detects a cycle.
            UniqueId = uniqueId;
            Conditions = conditions;
            ElseCondition = elseCondition;
            ValueConfigurations = valueConfigurations;
            DefaultValueConfigurations = defaultValueConfigurations;
        }

        #region Implementation of IValueConfiguration

        /// <summary>
        /// Unique string identifier to reference this value configuration in the project file in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Possible Conditions to select the right value configuration.
        /// </summary>
        public List<ICondition> Conditions { get; }

        /// <summary>
        /// Condition to be used if no condition is matching.
        /// </summary>
        public IElseCondition ElseCondition { get; }

        /// <summary>
        /// Possible Conditions to select the right value configuration.
        /// </summary>
        public List<IValueConfiguration> ValueConfigurations { get; }

        /// <summary>
        /// Possible Conditions to select the right default value configuration.
        /// </summary>
        public List<IDefaultValueConfiguration> DefaultValueConfigurations { get; }
        #endregion
    }
}
