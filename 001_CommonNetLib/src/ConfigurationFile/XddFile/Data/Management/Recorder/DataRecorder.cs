/*
 * Holds one data recorder definition: its unique id plus the templates, parameters, buffer,
 * channels, trigger groups and recorder configurations that describe it. The trigger side starts
 * at TriggerGroupSelection, which leads down through groups, selections, triggers and modes to
 * condition references.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder
{
	public class DataRecorder : IDataRecorder
	{
		/// <summary>
		/// Each argument goes unchanged into a get-only property. uniqueId is not checked for null,
		/// empty or duplicate values, so this type does not enforce uniqueness across the recorders
		/// of a DataRecorderList.
		/// </summary>
		public DataRecorder(string uniqueId, IRecorderTemplateList recorderTemplateList, IParameters parameters, IBuffer buffer, IChannels channels, ITriggerGroupSelection triggerGroupSelection, IRecorderConfigurationList recorderConfigurationList)
		{
			UniqueId = uniqueId;
			RecorderTemplateList = recorderTemplateList;
			Parameters = parameters;
			Buffer = buffer;
			Channels = channels;
			TriggerGroupSelection = triggerGroupSelection;
			RecorderConfigurationList = recorderConfigurationList;
		}

		/// <inheritdoc />
		public string UniqueId { get; }

		/// <inheritdoc />
		public IRecorderTemplateList RecorderTemplateList { get; }

		/// <inheritdoc />
		public IParameters Parameters { get; }

		/// <inheritdoc />
		public IBuffer Buffer { get; }

		/// <inheritdoc />
		public IChannels Channels { get; }

		/// <inheritdoc />
		public ITriggerGroupSelection TriggerGroupSelection { get; }

		/// <inheritdoc />
		public IRecorderConfigurationList RecorderConfigurationList { get; }
	}
}
