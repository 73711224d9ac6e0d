/*
 * Names a group of triggers with a unique id and labels. Its TriggerSelection holds the triggers
 * together with channel and parameter selection references.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerGroup : ITriggerGroup
	{
		/// <summary>
		/// The labels list is kept by reference, not copied.
		/// </summary>
		public TriggerGroup(string uniqueId, List<ILabel> labels, ITriggerSelection triggerSelection)
		{
			UniqueId = uniqueId;
			Labels = labels;
			TriggerSelection = triggerSelection;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public List<ILabel> Labels { get; }

		/// <inheritdoc />
		public ITriggerSelection TriggerSelection { get; }
	}
}
