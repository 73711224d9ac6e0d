/*
 * Wraps the recorder's channel list as a single IChannels value, storing the list as given.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class Channels : IChannels
    {
        /// <summary>
        /// No copy is taken, so changes made to channelList after construction show through
        /// ChannelList.
        /// </summary>
        public Channels(List<IChannel> channelList)
        {
            this.ChannelList = channelList;
        }

        #region IChannels Members

        public List<IChannel> ChannelList { get; private set; }

        #endregion
    }
}
