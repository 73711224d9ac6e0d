/*
 * Wraps a device's data recorders in a list. The constructor keeps the caller's List instance, so
 * later additions or removals on it show through DataRecorders.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder
{
	public class DataRecorderList : IDataRecorderList
	{
		public DataRecorderList(List<IDataRecorder> dataRecorders)
		{
			DataRecorders = dataRecorders;
		}

		/// <inheritdoc />
		public List<IDataRecorder> DataRecorders { get; }
	}
}
