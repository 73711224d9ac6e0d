/*
 * Describes the low part of a trigger condition as a data element reference plus a default value.
 * Both are optional and stay null when they are absent.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
	public class TriggerConditionLow : ITriggerConditionLow
	{
		/// <summary>
		/// Mirrors TriggerConditionHigh field for field. Both arguments are stored exactly as
		/// given, with no checks.
		/// </summary>
		public TriggerConditionLow(IDataElementReference? parameterReference, IDefaultValue? defaultValue)
		{
			ParameterReference = parameterReference;
			DefaultValue = defaultValue;
		}

		/// <inheritdoc />
		public IDataElementReference? ParameterReference { get; }

		/// <inheritdoc />
		public IDefaultValue? DefaultValue { get; }
	}
}
