/*
 * Joins a channel's parameter buffer with its sub-buffers, which are a list of data-element
 * references held in an IChannelSubBuffers. Both values are set once by the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class ChannelBuffer : IChannelBuffer
    {
        /// <summary>
        /// Neither argument is checked, so either property can be null if the caller passes null.
        /// </summary>
        public ChannelBuffer(IParameterBuffer parameterBuffer, IChannelSubBuffers channelSubBuffers)
        {
            this.ParameterBuffer = parameterBuffer;
            this.ChannelSubBuffers = channelSubBuffers;
        }

        #region IChannelBuffer Members

        public IParameterBuffer ParameterBuffer { get; private set; }

        public IChannelSubBuffers ChannelSubBuffers { get; private set; }

        #endregion
    }
}
