/*
 * Wraps a list of recorder configurations behind the list interface.
 */
using System.Collections.Generic;

using IRecorderConfiguration = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations.IRecorderConfiguration;
using IRecorderConfigurationList = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations.IRecorderConfigurationList;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Configurations
{
    public class RecorderConfigurationList : IRecorderConfigurationList
    {
        /// <summary>
        /// The caller's list is kept itself rather than copied, so adding or removing entries
        /// through either reference changes what RecorderConfigurations returns; a null argument is
        /// stored as null.
        /// </summary>
        public RecorderConfigurationList(List<IRecorderConfiguration> recorderConfigurations)
        {
            this.RecorderConfigurations = recorderConfigurations;
        }

        public List<IRecorderConfiguration> RecorderConfigurations { get; }
    }
}
