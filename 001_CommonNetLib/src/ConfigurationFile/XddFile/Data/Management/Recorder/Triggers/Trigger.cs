/*
 * Describes one recorder trigger: a unique id, display labels, the modes it can run in, the
 * condition values it uses, and a data element reference for conditional support. TriggerSelection
 * holds a list of these triggers, and each one leads on to its modes and its condition reference.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class Trigger : ITrigger
	{
		/// <summary>
		/// All five parameters are non-nullable and are stored without checks. The labels list is
		/// kept by reference, not copied.
		/// </summary>
		public Trigger(string uniqueId, List<ILabel> labels, ITriggerModeSelection triggerModeSelection, ITriggerConditionReference triggerConditionReference, IDataElementReference conditionalSupportReference)
		{
			UniqueId = uniqueId;
			Labels = labels;
			TriggerModeSelection = triggerModeSelection;
			TriggerConditionReference = triggerConditionReference;
			ConditionalSupportReference = conditionalSupportReference;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public List<ILabel> Labels { get; }

		/// <inheritdoc />
		public ITriggerModeSelection TriggerModeSelection { get; }

		/// <inheritdoc />
		public ITriggerConditionReference TriggerConditionReference { get; }

		/// <inheritdoc />
		public IDataElementReference ConditionalSupportReference { get; }
	}
}
