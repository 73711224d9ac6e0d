/*
 * Lists the parameter references that make up a channel's sub-buffers, one IDataElementReference
 * each.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels
{
    public interface IChannelSubBuffers
    {
        List<IDataElementReference> ParameterReferences { get; }       
    }
}
