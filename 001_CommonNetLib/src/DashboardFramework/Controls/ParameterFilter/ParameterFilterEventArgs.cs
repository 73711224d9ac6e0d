using System;

namespace CommonNetLib.DashboardFramework.Controls.ParameterFilter
{
	/// <summary>
	/// The class ParameterFilterEventArgs gets send for parameter filter event handling
	/// </summary>
	public class ParameterFilterEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterFilterEventArgs"/> class.
		/// </summary>
		/// <param name="name">name.</param>
		/// <param name="status">the status that is send with the event.</param>
		public ParameterFilterEventArgs(string name, ParameterFilterEventStatus status)
		{
			// Both values are stored as given. A null name is not rejected.
			Name = name;
			Status = status;
		}

		/// <summary>
		/// Gets the name. The name is used to get the currently selected (clicked) parameter
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the status that is send with the event.
		/// </summary>
		public ParameterFilterEventStatus Status { get; }
	}
}
