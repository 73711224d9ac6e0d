/*
 * Named selection of channels: a unique id plus IIdReference links to the chosen channels.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels
{
    public interface IChannelSelection
    {
        string UniqueId { get; }
        List<IIdReference> ChannelReferences { get; }
    }
}
