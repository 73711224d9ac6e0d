/*
 * Defines a trigger condition as five parts under one unique id: the parameter, the mode, and the
 * high, low and mask settings. The high, low and mask parts each pair a data element reference
 * with a default value. TriggerConditionReference holds the matching value-side objects for the
 * same five parts.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerCondition : ITriggerCondition
	{
		/// <summary>
		/// Every part is required by its parameter type. The constructor stores each one unchanged
		/// in a get-only property, so a built condition cannot be altered through this class.
		/// </summary>
		public TriggerCondition(string uniqueId, ITriggerConditionParameter triggerConditionParameter, ITriggerConditionMode triggerConditionMode, ITriggerConditionHigh triggerConditionHigh, ITriggerConditionLow triggerConditionLow, ITriggerConditionMask triggerConditionMask)
		{
			UniqueId = uniqueId;
			TriggerConditionParameter = triggerConditionParameter;
			TriggerConditionMode = triggerConditionMode;
			TriggerConditionHigh = triggerConditionHigh;
			TriggerConditionLow = triggerConditionLow;
			TriggerConditionMask = triggerConditionMask;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public ITriggerConditionParameter TriggerConditionParameter { get; }

		/// <inheritdoc />
		public ITriggerConditionMode TriggerConditionMode { get; }

		/// <inheritdoc />
		public ITriggerConditionHigh TriggerConditionHigh { get; }

		/// <inheritdoc />
		public ITriggerConditionLow TriggerConditionLow { get; }

		/// <inheritdoc />
		public ITriggerConditionMask TriggerConditionMask { get; }
	}
}
