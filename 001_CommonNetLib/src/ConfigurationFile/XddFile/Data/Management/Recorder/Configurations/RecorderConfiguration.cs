/*
 * Holds one recorder configuration as an identifier, its labels, its configuration values and an
 * acquisition mode, all set once in the constructor and read through get-only properties.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

using System.Collections.Generic;

using IIRRecorderConfiguration = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations.IRecorderConfiguration;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Configurations
{
    public class RecorderConfiguration : IIRRecorderConfiguration
    {
        /// <summary>
        /// Each argument is stored as given, with no null or empty check; both lists are kept by
        /// reference, so later changes the caller makes to them show through the properties.
        /// </summary>
        public RecorderConfiguration(string uniqueId, List<ILabel> labels, List<IConfigurationValue> configurationValues, AcquisitionMode acquisitionMode)
        {
            this.UniqueId = uniqueId;
            this.Labels = labels;
            this.ConfigurationValues = configurationValues;
            this.AcquisitionMode = acquisitionMode;
        }

        public string UniqueId { get; }

        public List<ILabel> Labels { get; }

        public List<IConfigurationValue> ConfigurationValues { get; }

        public AcquisitionMode AcquisitionMode { get; }
    }
}
