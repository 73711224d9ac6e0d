/*
 * Bundles a group's channel selection reference, parameter selection reference and trigger list.
 * Both references, like each trigger, carry their own ITriggerModeSelection, so trigger modes can
 * appear at several levels.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerSelection
    {
        IChannelSelectionReference ChannelSelectionReference { get; }
        IParameterSelectionReference ParameterSelectionReference { get; }
        List<ITrigger> Triggers { get; }
    }
}
