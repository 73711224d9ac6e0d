/*
 * Refers to a parameter selection by unique id and carries its ITriggerModeSelection, mirroring
 * IChannelSelectionReference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter
{
    public interface IParameterSelectionReference
    {
        string UniqueId { get;  }
        ITriggerModeSelection TriggerModeSelection { get;  }
    }
}
