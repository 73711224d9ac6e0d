/*
 * Root of the recorder model. An IDataRecorder, identified by a unique id, links the template
 * list, control parameters, buffer, channels, trigger group selection and configuration list, each
 * defined in its own sub-namespace imported here.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder
{
    public interface IDataRecorder
    {
        string UniqueId { get;  }
        /// <summary>
        /// Templates hold the channel selections, parameter selections, trigger attributes and
        /// trigger conditions. Trigger groups and condition references elsewhere in this model tie
        /// back to these entries through ids and references.
        /// </summary>
        IRecorderTemplateList RecorderTemplateList { get;  }
        IParameters Parameters { get;  }
        IBuffer Buffer { get;  }
        IChannels Channels { get;  }
        ITriggerGroupSelection TriggerGroupSelection { get;  }
        IRecorderConfigurationList RecorderConfigurationList { get; }
    }

    /// <summary>
    /// Wraps several recorders in one list.
    /// </summary>
    public interface IDataRecorderList
    {
        List<IDataRecorder> DataRecorders { get; }
    }
}
