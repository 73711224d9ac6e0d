/*
 * Carries the low value of a trigger condition reference: an id reference to a trigger attribute
 * and an optional value.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
	public class TriggerConditionLowValue : ITriggerConditionLowValue
	{
		/// <summary>
		/// The attribute reference is declared non-nullable here, unlike in
		/// TriggerConditionHighValue, while Value may still be null.
		/// </summary>
		public TriggerConditionLowValue(IIdReference triggerAttributeReference, IValue? value)
		{
			TriggerAttributeReference = triggerAttributeReference;
			Value = value;
		}

		/// <inheritdoc />
		public IIdReference TriggerAttributeReference { get; }

		/// <inheritdoc />
		public IValue? Value { get; }
	}
}
