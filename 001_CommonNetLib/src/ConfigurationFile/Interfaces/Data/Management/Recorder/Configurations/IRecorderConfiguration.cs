/*
 * One recorder configuration: unique id, labels, a list of configuration values, and an
 * AcquisitionMode enum from the Definitions namespace.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations
{
    public interface IRecorderConfiguration
    {
        string UniqueId { get;  }
        List<ILabel> Labels { get;  }
        List<IConfigurationValue> ConfigurationValues { get;  }
        AcquisitionMode AcquisitionMode { get; }
    }

    /// <summary>
    /// Holds every recorder configuration as a plain list.
    /// </summary>
    public interface IRecorderConfigurationList
    {
        List<IRecorderConfiguration> RecorderConfigurations { get; }
    }
}
