/*
 * Bundles a channel selection reference and a parameter selection reference with the list of
 * triggers in a trigger group.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers
{
	public class TriggerSelection : ITriggerSelection
	{
		/// <summary>
		/// The two references use types from the recorder's Channels and Parameter interfaces. Each
		/// argument is stored without checks, and the triggers list is kept by reference, so an
		/// empty list gives a selection with no triggers.
		/// </summary>
		public TriggerSelection(IChannelSelectionReference channelSelectionReference, IParameterSelectionReference parameterSelectionReference, List<ITrigger> triggers)
		{
			ChannelSelectionReference = channelSelectionReference;
			ParameterSelectionReference = parameterSelectionReference;
			Triggers = triggers;
		}

		/// <inheritdoc />
		public IChannelSelectionReference ChannelSelectionReference { get; }

		/// <inheritdoc />
		public IParameterSelectionReference ParameterSelectionReference { get; }

		/// <inheritdoc />
		public List<ITrigger> Triggers { get; }
	}
}
