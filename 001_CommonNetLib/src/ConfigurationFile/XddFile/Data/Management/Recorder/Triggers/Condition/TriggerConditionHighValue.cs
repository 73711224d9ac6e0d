/*
 * Carries the high value of a trigger condition reference: an id reference to a trigger attribute
 * and a value, each of which may be null.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
	public class TriggerConditionHighValue : ITriggerConditionHighValue
	{
		/// <summary>
		/// Unlike TriggerConditionLowValue, the attribute reference here is nullable, so readers
		/// should test it before following it.
		/// </summary>
		public TriggerConditionHighValue(IIdReference? triggerAttributeReference, IValue? value)
		{
			TriggerAttributeReference = triggerAttributeReference;
			Value = value;
		}

		/// <inheritdoc />
		public IIdReference? TriggerAttributeReference { get; }

		/// <inheritdoc />
		public IValue? Value { get; }
	}
}
