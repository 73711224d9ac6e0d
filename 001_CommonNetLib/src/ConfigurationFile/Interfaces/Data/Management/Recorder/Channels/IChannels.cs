/*
 * Wraps the recorder's list of IChannel entries.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels
{
    public interface IChannels
    {
        List<IChannel> ChannelList { get; }
    }
}
