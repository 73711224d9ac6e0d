/*
 * Describes one mode a trigger can use: a unique id, labels, and a reference to the condition
 * values that apply in that mode.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerMode : ITriggerMode
	{
		/// <summary>
		/// All three arguments are stored without checks. The labels list is shared with the
		/// caller.
		/// </summary>
		public TriggerMode(string uniqueId, List<ILabel> labels, ITriggerConditionReference triggerConditionReference)
		{
			UniqueId = uniqueId;
			Labels = labels;
			TriggerConditionReference = triggerConditionReference;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public List<ILabel> Labels { get; }

		/// <inheritdoc />
		public ITriggerConditionReference TriggerConditionReference { get; }
	}
}
