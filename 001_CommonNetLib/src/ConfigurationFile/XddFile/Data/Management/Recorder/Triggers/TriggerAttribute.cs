/*
 * Describes a trigger attribute: a unique id, an optional type string, display labels and a
 * required value.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerAttribute : ITriggerAttribute
	{
		/// <summary>
		/// Only type is declared nullable. The other arguments are stored exactly as given, and the
		/// labels list is shared with the caller rather than copied.
		/// </summary>
		public TriggerAttribute(string uniqueId, string? type, List<ILabel> labels, IValue value)
		{
			UniqueId = uniqueId;
			Type = type;
			Labels = labels;
			Value = value;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public string? Type { get; }

		/// <inheritdoc />
		public List<ILabel> Labels { get; }

		/// <inheritdoc />
		public IValue Value { get; }
	}
}
