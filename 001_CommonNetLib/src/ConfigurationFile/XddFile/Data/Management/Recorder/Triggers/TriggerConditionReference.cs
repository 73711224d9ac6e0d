/*
 * Holds the concrete values for a trigger condition under its own unique id: one value object each
 * for parameter, mode, high, low and mask, matching the five parts of TriggerCondition. Trigger
 * and TriggerMode each keep one of these. The condition values can therefore be reached from a
 * trigger directly or through any of its modes.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerConditionReference : ITriggerConditionReference
	{
		/// <summary>
		/// Arguments are stored as given. Nothing here checks that they line up with any
		/// TriggerCondition or that the ids are unique.
		/// </summary>
		public TriggerConditionReference(string uniqueId, ITriggerConditionParameterValue triggerConditionParameterValue, ITriggerConditionModeValue triggerConditionModeValue, ITriggerConditionHighValue triggerConditionHighValue, ITriggerConditionLowValue triggerConditionLowValue, ITriggerConditionMaskValue triggerConditionMaskValue)
		{
			UniqueId = uniqueId;
			TriggerConditionParameterValue = triggerConditionParameterValue;
			TriggerConditionModeValue = triggerConditionModeValue;
			TriggerConditionHighValue = triggerConditionHighValue;
			TriggerConditionLowValue = triggerConditionLowValue;
			TriggerConditionMaskValue = triggerConditionMaskValue;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public ITriggerConditionParameterValue TriggerConditionParameterValue { get; }

		/// <inheritdoc />
		public ITriggerConditionModeValue TriggerConditionModeValue { get; }

		/// <inheritdoc />
		public ITriggerConditionHighValue TriggerConditionHighValue { get; }

		/// <inheritdoc />
		public ITriggerConditionLowValue TriggerConditionLowValue { get; }

		/// <inheritdoc />
		public ITriggerConditionMaskValue TriggerConditionMaskValue { get; }
	}
}
