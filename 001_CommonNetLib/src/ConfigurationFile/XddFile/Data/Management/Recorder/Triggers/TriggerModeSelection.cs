/*
 * Lists the modes a trigger offers. The caller's list object is stored directly, not copied.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerModeSelection : ITriggerModeSelection
	{
		public TriggerModeSelection(List<ITriggerMode> triggerModes)
		{
			TriggerModes = triggerModes;
		}

		/// <inheritdoc />
		public List<ITriggerMode> TriggerModes { get; }
	}
}
