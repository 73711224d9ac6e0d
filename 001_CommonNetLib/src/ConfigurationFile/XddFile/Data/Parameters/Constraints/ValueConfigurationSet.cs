using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Configuration of values based on zero or more conditions.
    /// </summary>
    [Serializable]
    public class ValueConfigurationSet : IValueConfigurationSet
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this value configuration set in the project file in external elements.</param>
        /// <param name="valueConfiguration">Possible Conditions to select the right value configuration set.</param>
        public ValueConfigurationSet(string uniqueId, List<IValueConfiguration> valueConfiguration)
        {
            // The list of value configurations is kept by reference, and an empty list is
            // accepted.
            UniqueId = uniqueId;
            ValueConfigurations = valueConfiguration;
        }

        #region Implementation of IValueConfigurationSet

        /// <summary>
        /// Unique string identifier to reference this value configuration set in the project file in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Possible Conditions to select the right value configuration.
        /// </summary>
        public List<IValueConfiguration> ValueConfigurations { get; }
        #endregion
    }
}
