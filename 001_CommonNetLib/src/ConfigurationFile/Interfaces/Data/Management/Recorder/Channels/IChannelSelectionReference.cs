/*
 * Refers to a channel selection by unique id and carries the ITriggerModeSelection offered with
 * it.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels
{
    public interface IChannelSelectionReference
    {
        string UniqueId { get; }
        ITriggerModeSelection TriggerModeSelection { get; }
    }
}
