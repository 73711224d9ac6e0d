/*
 * Lists the trigger groups of a data recorder. The caller's list is stored as it is, so an empty
 * list means the recorder has no groups.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerGroupSelection : ITriggerGroupSelection
	{
		public TriggerGroupSelection(List<ITriggerGroup> triggerGroups)
		{
			TriggerGroups = triggerGroups;
		}

		/// <inheritdoc />
		public List<ITriggerGroup> TriggerGroups { get; }
	}
}
