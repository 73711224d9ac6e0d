using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    /// <summary>
    /// Configuration of the value based on zero or more conditions.
    /// </summary>
    [Serializable]
    public class DefaultValueConfiguration : IDefaultValueConfiguration
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this default value configuration in the project file in external elements.</param>
        /// <param name="defaultConditions">Possible conditions to select the right default value configuration.</param>
        public DefaultValueConfiguration(string uniqueId, List<IDefaultCondition> defaultConditions)
        {
            // The conditions list may be empty, which the class summary allows as zero conditions.
            // The list is shared with the caller.
            UniqueId = uniqueId;
            DefaultConditions = defaultConditions;
        }

        #region Implementation of IDefaultValueConfiguration

        /// <summary>
        /// Unique string identifier to reference this default value configuration in the project file in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Possible Conditions to select the right default value configuration.
        /// </summary>
        public List<IDefaultCondition> DefaultConditions { get; }
        #endregion
    }
}
