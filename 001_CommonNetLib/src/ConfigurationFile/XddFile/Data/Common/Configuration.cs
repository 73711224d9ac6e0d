using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Common
{
    /// <summary>
    /// <see cref="Configuration"/> is a class containing the configuration of the field bus device.
    /// </summary>
    [Serializable]
    public class Configuration : IConfiguration
    {

        #region Constructor

        /// <summary>
        /// This class contains information about a certain setting.
        /// </summary>
        /// <param name="uniqueId">Object identification</param>
        /// <param name="labels">Short description of the configuration</param>
        /// <param name="configurationValues">A list of mathematical functions is used to calculate the value for the configuration</param>
        public Configuration(string uniqueId, List<ILabel> labels, List<IConfigurationValue> configurationValues)
        {
            // The lists are stored as given, not copied, so later changes by the caller show
            // through this object.
            UniqueId = uniqueId;
            Labels = labels;
            ConfigurationValues = configurationValues;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Object identification.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Short description of the configuration.
        /// </summary>
        public List<ILabel> Labels { get; }

        /// <summary>
        /// A list of mathematical functions is used to calculate the value for the configuration.
        /// </summary>
        public List<IConfigurationValue> ConfigurationValues { get; }

        #endregion
    }
}
