/*
 * Names a selection of channels: a UniqueId plus a list of channel references, stored as given.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class ChannelSelection : IChannelSelection
    {
        /// <summary>
        /// The list is held by reference, so the selection changes if the caller later edits it.
        /// Duplicate references are not filtered out.
        /// </summary>
        public ChannelSelection(string uniqueId, List<IIdReference> channelReferences)
        {
            this.UniqueId = uniqueId;
            this.ChannelReferences = channelReferences;
        }

        #region IChannelSelection Members

        public string UniqueId { get; private set; }

        public List<IIdReference> ChannelReferences { get; private set; }

        #endregion
    }
}
