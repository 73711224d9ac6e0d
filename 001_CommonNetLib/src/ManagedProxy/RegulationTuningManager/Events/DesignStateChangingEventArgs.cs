using System;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Events
{
	/// <summary>
	/// Offers a possibility to prevent the current controller design from changing.
	/// </summary>
	public class DesignStateChangingEventArgs : EventArgs
	{
		#region constructors
		/// <summary>
		/// Constructs a new instance of DesignStateChangingEventArgs.
		/// </summary>
		/// <param name="systemId">state system id</param>
		/// <param name="controllerId">state controllerLoop id</param>
		/// <param name="state">state value</param>
		/// <param name="allowChange">true to allow change</param>
		public DesignStateChangingEventArgs(int systemId, int controllerId, ControlLoopDesignState state, bool allowChange)
			: base()
		{
			// AllowChange starts as the value native code proposed. Only this property is writable
			// afterwards, so handlers can change the verdict but not the identifying data.
			this.SystemId = systemId;
			this.ControllerId = controllerId;
			this.State = state;
			this.AllowChange = allowChange;
		}
		#endregion constructors

		#region properties
		/// <summary>
		/// state value
		/// </summary>
		public ControlLoopDesignState State
		{
			get;
			private set;
		}

		/// <summary>
		/// systemId value
		/// </summary>
		public int SystemId
		{
			get;
			private set;
		}

		/// <summary>
		/// controllerId value
		/// </summary>
		public int ControllerId
		{
			get;
			private set;
		}

		/// <summary>
		/// true to allow change
		/// </summary>
		public bool AllowChange
		{
			// A public setter, because a handler sets this to false to veto the design state
			// change.
			get;
			set;
		}
		#endregion properties
	}
}
