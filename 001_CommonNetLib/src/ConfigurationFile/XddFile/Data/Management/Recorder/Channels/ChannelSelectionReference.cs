/*
 * Ties a UniqueId to a trigger mode selection. Among these files, it is the only type that links
 * the channel types to the trigger types.
 */
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Channels
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class ChannelSelectionReference : IChannelSelectionReference
    {
        /// <summary>
        /// Both values are stored unchanged, and nothing checks that the id matches any other
        /// element.
        /// </summary>
        public ChannelSelectionReference(string uniqueId, ITriggerModeSelection triggerModeSelection)
        {
            this.UniqueId = uniqueId;
            this.TriggerModeSelection = triggerModeSelection;
        }

        #region IChannelSelectionReference Members

        public string UniqueId { get; private set; }

        public ITriggerModeSelection TriggerModeSelection { get; private set; }

        #endregion
    }
}
