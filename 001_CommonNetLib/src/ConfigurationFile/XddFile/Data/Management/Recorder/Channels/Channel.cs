/*
 * Holds one recorder channel: its id and labels, a parameter reference, a list of parameter
 * selection references, and an IChannelBuffer that describes its buffer. Each value is stored
 * exactly as the constructor receives it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class Channel : IChannel
    {
        /// <summary>
        /// Nothing is validated here, so a null argument stays null in the matching property.
        /// </summary>
        public Channel(string uniqueId, List<ILabel> labels, IDataElementReference parameterReference, List<IIdReference> parameterSelectionReferences, IChannelBuffer channelBuffer)
        {
            this.UniqueId = uniqueId;
            this.Labels = labels;
            this.ParameterReference = parameterReference;
            this.ParameterSelectionReferences = parameterSelectionReferences;
            this.ChannelBuffer = channelBuffer;
        }

        #region IChannel Members

        public string UniqueId { get; private set; }

        public List<ILabel> Labels { get; private set; }

        public IDataElementReference ParameterReference { get; private set; }

        /// <summary>
        /// The caller's list instance is kept. Its length is not constrained, so it may be empty.
        /// </summary>
        public List<IIdReference> ParameterSelectionReferences { get; private set; }

        public IChannelBuffer ChannelBuffer { get; private set; }

        #endregion
    }
}
