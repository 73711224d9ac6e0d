/*
 * Channel buffer built from one IParameterBuffer and an IChannelSubBuffers that lists the
 * sub-buffer parameter references.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels
{
    public interface IChannelBuffer
    {
        IParameterBuffer ParameterBuffer { get;  }
        IChannelSubBuffers ChannelSubBuffers { get;  }
    }
}
