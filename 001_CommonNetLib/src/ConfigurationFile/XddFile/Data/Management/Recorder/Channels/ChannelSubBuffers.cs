/*
 * Holds the list of data-element references that make up a channel's sub-buffers, passed in once
 * through the constructor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class ChannelSubBuffers : IChannelSubBuffers
    {
        /// <summary>
        /// The list is kept by reference, so its order and any duplicates stay exactly as the
        /// caller built them.
        /// </summary>
        public ChannelSubBuffers(List<IDataElementReference> parameterReferences )
        {
            this.ParameterReferences = parameterReferences;
        }

        #region IChannelSubBuffers Members

        public List<IDataElementReference> ParameterReferences { get; private set; }

        #endregion
    }
}
