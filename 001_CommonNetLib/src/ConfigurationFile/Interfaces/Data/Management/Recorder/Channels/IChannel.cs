/*
 * One recorder channel: unique id, labels, a parameter reference, a list of parameter selection
 * IIdReference links, and an IChannelBuffer.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels
{
    public interface IChannel
    {
        string UniqueId { get; }
        List<ILabel> Labels { get; }
        IDataElementReference ParameterReference { get; }
        List<IIdReference> ParameterSelectionReferences { get; }
        IChannelBuffer ChannelBuffer { get; }
    }
}
