using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Interfaces;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using ParameterDictionaryProxy = CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionaryProxy;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager
{
	/// <summary>
	/// Provides tuning functionailty.
	/// </summary>
	public class RegulationTuningManagerProxy : IInteropCallbackInit
	{
		#region fields
		// holds the reference to the DataRecorderManagerProxy
		private DataRecorderManagerProxy _dataRecorderManager = null;
		// callback interface to unmanaged code
		private IRegulationTuningManagerProxyCallback _proxyCallback = null;
		#endregion fields

		#region events
		/// <summary>
		/// Event, current manager state has changed.
		/// </summary>
		public event EventHandler<StateChangedEventArgs> StateChanged;

		/// <summary>
		/// Event, offers a possibility to prevent current system identification from changing state.
		/// </summary>
		public event EventHandler<IdentificationStateChangingEventArgs> SystemIdentificationStateChanging;

		/// <summary>
		/// Event, the system identification state has changed.
		/// </summary>
		public event EventHandler<IdentificationStateChangedEventArgs> SystemIdentificationStateChanged;

		/// <summary>
		/// Event, offers a possibility to prevent current controller verification from changing state.
		/// </summary>
		public event EventHandler<VerificationStateChangingEventArgs> ControlLoopVerificationStateChanging;

		/// <summary>
		/// Event, the controller verification state has changed.
		/// </summary>
		public event EventHandler<VerificationStateChangedEventArgs> ControlLoopVerificationStateChanged;

		/// <summary>
		/// Event, offers a possibility to prevent current controller design from changing state.
		/// </summary>
		public event EventHandler<DesignStateChangingEventArgs> ControlLoopDesignStateChanging;

		/// <summary>
		/// Event, the controller design state has changed.
		/// </summary>
		public event EventHandler<DesignStateChangedEventArgs> ControlLoopDesignStateChanged;

		/// <summary>
		/// Event, current movement state of the selected controller verification has changed.
		/// </summary>
		public event EventHandler<MovementStateChangedEventArgs> MovementStateChanged;

		/// <summary>
		/// Event, offers a possibility to prevent current movement state of the selected controller verification from changing.
		/// </summary>
		public event EventHandler<MovementStateChangingEventArgs> MovementStateChanging;
		#endregion events

		#region IInteropCallbackInit Members
		/// <summary>
		/// This function can be called to initialize the callback interface implementation in the managed environment. The callback interface
		/// will be used to access the unmanaged module via the relevant unmanaged callback interface.
		/// </summary>
		/// <param name="callback">IInteropCallback object</param>
		/// <returns>True, if intialization was successful</returns>
		public bool InitCallbackInterface(IInteropCallback callback)
		{
			// Only a non-null callback is stored; a null argument returns false and keeps any
			// previously stored callback.
			bool success = false;

			IRegulationTuningManagerProxyCallback managerProxyCallback = callback as IRegulationTuningManagerProxyCallback;
			if (managerProxyCallback != null)
			{
				this._proxyCallback = managerProxyCallback;
				success = true;
			}

			return success;
		}

		/// <summary>
		/// This function can be called to reset callback interface implementation in the managed environment. This will disable further access to unmanaged modules.
		/// </summary>
		public void ResetCallbackInterface()
		{
			// After this call every forwarding method returns false, Undefined or the initial ref
			// values without calling native code.
			this._proxyCallback = null;
		}

		/// <summary>
		/// Returns a callback interface.
		/// </summary>
		/// <returns>A reference to the callback interface IInteropCallback or null if there is no callback interface.</returns>
		public IInteropCallback GetCallbackInterface()
		{
			// Returns null once the callback has been reset or was never set.
			return this._proxyCallback as IInteropCallback;
		}
		#endregion IInteropCallbackInit Members

		#region properties
		/// <summary>
		/// Data recorder manager proxy
		/// </summary>
		public DataRecorderManagerProxy DataRecorderManager
		{
			get
			{
				return this._dataRecorderManager;
			}
		}

		/// <summary>
		/// Current manager state.
		/// </summary>
		public RegulationTuningManagerState ManagerState
		{
			get
			{
				// Undefined is returned both when no callback is set and when the native query
				// reports failure, so callers cannot tell the two cases apart.
				RegulationTuningManagerState newValue = RegulationTuningManagerState.Undefined;
				if (null != this._proxyCallback)
				{
					// The native side writes into a separate local. The result is copied only on
					// success, so a partly written value from a failed call never reaches the
					// caller.
					RegulationTuningManagerState newValueTemplate = RegulationTuningManagerState.Undefined;
					if (this._proxyCallback.GetManagerState(ref newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}
		#endregion properties

		#region functions
		/// <summary>
		/// Initializes the data recorder manager proxy
		/// </summary>
		/// <param name="dataRecorderManager">data recorder manager proxy</param>
		/// <returns>success of initialization</returns>
		public bool InitDataRecorderManager(DataRecorderManagerProxy dataRecorderManager)
		{
			// A null argument is accepted and stored. Later calls to InitParameterDictionary then
			// do nothing.
			this._dataRecorderManager = dataRecorderManager;
			return true;
		}

		/// <summary>
		/// Initializes the parameter dictionary
		/// </summary>
		/// <param name="parameterDictionary">parameter dictionary</param>
		public void InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
		{
			// Call InitDataRecorderManager before this method. Otherwise the dictionary is dropped
			// without any error and nothing is returned to signal it.
			if (null != this._dataRecorderManager)
			{
				this._dataRecorderManager.InitParameterDictionary(parameterDictionary);
			}
		}

		/// <summary>
		/// Get all available system identification tuning parameters for given direction.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="direction">parameter direction</param>
		/// <param name="tuningParameters">list of the requested tuning parameters</param>
		/// <returns>success of action</returns>
		public bool GetSystemIdentificationParameters(int systemId, TuningParameterDirection direction, List<TuningParameterProxy> tuningParameters)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// The caller owns the list and the native side adds entries to it. Entries already
				// in the list are not cleared here.
				success = this._proxyCallback.GetSystemIdentificationParameters(systemId, direction, tuningParameters);
			}

			return success;
		}

		/// <summary>
		/// Get all available controller design tuning parameters for given direction.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="designId">design id</param>
		/// <param name="direction">parameter direction</param>
		/// <param name="tuningParameters">list of the requested tuning parameters</param>
		/// <returns>success of action</returns>
		public bool GetControllerDesignParameters(int systemId, int controllerId, int designId, TuningParameterDirection direction, List<TuningParameterProxy> tuningParameters)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.GetControllerDesignParameters(systemId, controllerId, designId, direction, tuningParameters);
			}

			return success;
		}

		/// <summary>
		/// Get the state of the current/last autotuning/system identification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <returns>system identification state or undefined if any error occurs</returns>
		public SystemIdentificationState GetSystemIdentificationState(int systemId)
		{
			// The same template pattern as ManagerState is used here. A failed native call yields
			// Undefined, never a stale value.
			SystemIdentificationState newValue = SystemIdentificationState.Undefined;
			if (null != this._proxyCallback)
			{
				SystemIdentificationState newValueTemplate = SystemIdentificationState.Undefined;
				if (this._proxyCallback.GetSystemIdentificationState(systemId, ref newValueTemplate))
				{
					newValue = newValueTemplate;
				}
			}
			return newValue;
		}

		/// <summary>
		/// Starts automated system identification and control design for the given system.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>success of action</returns>
		public bool StartAutoTune(int systemId, int controllerId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.StartAutoTune(systemId, controllerId);
			}

			return success;
		}

		/// <summary>
		/// Stops automated system identification and control design for the given system.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>success of action</returns>
		public bool StopAutoTune(int systemId, int controllerId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.StopAutoTune(systemId, controllerId);
			}

			return success;
		}

		/// <summary>
		/// Get the state of the controller verification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>controller verification state or undefined if any error occurs</returns>
		public ControlLoopVerificationState GetControlLoopVerificationState(int systemId, int controllerId)
		{
			ControlLoopVerificationState newValue = ControlLoopVerificationState.Undefined;
			if (null != this._proxyCallback)
			{
				ControlLoopVerificationState newValueTemplate = ControlLoopVerificationState.Undefined;
				if (this._proxyCallback.GetControlLoopVerificationState(systemId, controllerId, ref newValueTemplate))
				{
					newValue = newValueTemplate;
				}
			}
			return newValue;
		}

		/// <summary>
		/// Starts system identification for the given systemId.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>success of action</returns>
		public bool StartSystemIdentification(int systemId, int controllerId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.StartSystemIdentification(systemId, controllerId);
			}

			return success;
		}

		/// <summary>
		/// Stops system identification for the given systemId.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>success of action</returns>
		public bool StopSystemIdentification(int systemId, int controllerId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.StopSystemIdentification(systemId, controllerId);
			}

			return success;
		}

		/// <summary>
		/// Exports system identification data of the given loop.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="path">destination path</param>
		/// <param name="newFolderName">name of new folder with files</param>
		/// <returns>success of action</returns>
		public bool ExportSystemIdentification(int systemId, int controllerId, string path, ref string newFolderName)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// newFolderName is both input and output. Without a callback it comes back
				// unchanged.
				success = this._proxyCallback.ExportSystemIdentification(systemId, controllerId, path, ref newFolderName);
			}

			return success;
		}

		/// <summary>
		/// Sets or resets the given design to be manually dimensioned, which means during AutoTune CONTROL_DESIGN all coordinator and controller parameters of this design stay the same.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="designId">design id</param>
		/// <param name="enable">true, if the design shall be manually dimensioned (default)</param>
		/// <returns>success of action</returns>
		public bool EnableDesignManualDimension(int systemId, int controllerId, int designId, bool enable)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.EnableDesignManualDimension(systemId, controllerId, designId, enable);
			}

			return success;
		}

		/// <summary>
		/// Returns the current state of the given designId, whether it is manually dimensioned or not.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="designId">design id</param>
		/// <returns>true if manually dimensioned</returns>
		public bool IsDesignManuallyDimensioned(int systemId, int controllerId, int designId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// False here means either "not manually dimensioned" or "no callback set"; the two
				// cases look the same to the caller.
				success = this._proxyCallback.IsDesignManuallyDimensioned(systemId, controllerId, designId);
			}

			return success;
		}

		/// <summary>
		/// Get all available controller verification tuning parameters.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="signalTypeLabel">curve or parameter label</param>
		/// <param name="tuningParameters">list of the requested tuning parameters</param>
		/// <returns>success of action</returns>
		public bool GetControllerVerificationParameters(int systemId, int controllerId, string signalTypeLabel, List<TuningParameterProxy> tuningParameters)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.GetControllerVerificationParameters(systemId, controllerId, signalTypeLabel, tuningParameters);
			}

			return success;
		}

		/// <summary>
		/// Get all available controller verification signal type labels.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="signalTypeLabelList">list the available signal type labels are added to</param>
		/// <returns>success of action</returns>
		public bool GetControllerVerificationSignalTypeLabels(int systemId, int controllerId, List<string> signalTypeLabelList)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// The caller supplies the list, and the labels are appended by the native side.
				// Any of these labels can then be passed to
				// SelectControllerVerificationSignalTypeLabel.
				success = this._proxyCallback.GetControllerVerificationSignalTypeLabels(systemId, controllerId, signalTypeLabelList);
			}

			return success;
		}

		/// <summary>
		/// Selects one of available test signal types, which will be applied to the loop during controller verification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="signalTypeLabel">name of required signal type</param>
		/// <returns>success of action</returns>
		public bool SelectControllerVerificationSignalTypeLabel(int systemId, int controllerId, string signalTypeLabel)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.SelectControllerVerificationSignalTypeLabel(systemId, controllerId, signalTypeLabel);
			}

			return success;
		}

		/// <summary>
		/// Returns the label of currently used signal type.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="signalTypeLabel">string at which the required result is copied</param>
		/// <returns>success of action</returns>
		public bool GetSelectedControllerVerificationSignalTypeLabel(int systemId, int controllerId, ref string signalTypeLabel)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// signalTypeLabel keeps its incoming value unless the native call writes it.
				success = this._proxyCallback.GetSelectedControllerVerificationSignalTypeLabel(systemId, controllerId, ref signalTypeLabel);
			}

			return success;
		}

		/// <summary>
		/// Starts the apply of test signal for controller verification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>success of action</returns>
		public bool StartApplyTestSignal(int systemId, int controllerId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.StartApplyTestSignal(systemId, controllerId);
			}

			return success;
		}

		/// <summary>
		/// Stops the apply of test signal for controller verification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <returns>success of action</returns>
		public bool StopApplyTestSignal(int systemId, int controllerId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.StopApplyTestSignal(systemId, controllerId);
			}

			return success;
		}

		/// <summary>
		/// Returns a unique identifier of the recorder configuration used for the controller verification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="uniqueId">string where the result is copied to</param>
		/// <returns>success</returns>
		public bool GetControllerVerificationRecorderConfigurationId(int systemId, int controllerId, ref string uniqueId)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.GetControllerVerificationRecorderConfigurationId(systemId, controllerId, ref uniqueId);
			}

			return success;
		}

		/// <summary>
		/// Initializes the tuning data.
		/// </summary>
		/// <returns>success of action</returns>
		public bool InitTuningData()
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.InitTuningData();
			}

			return success;
		}

		/// <summary>
		/// Activates configuration of tuning parameters.
		/// </summary>
		/// <param name="errorMsg">error message out parameter</param>
		/// <param name="reasonMsg">reason message out parameter</param>
		/// <returns>success of action</returns>
		public bool ActivateTuningData(ref string errorMsg, ref string reasonMsg)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// errorMsg and reasonMsg pass through to native code. Without a callback they
				// return unchanged and success is false.
				success = this._proxyCallback.ActivateTuningData(ref errorMsg, ref reasonMsg);
			}

			return success;
		}

		/// <summary>
		/// Restores configuration of tuning parameters.
		/// </summary>
		/// <param name="errorMsg">error message out parameter</param>
		/// <param name="reasonMsg">reason message out parameter</param>
		/// <returns>success of action</returns>
		public bool RestoreTuningData(ref string errorMsg, ref string reasonMsg)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.RestoreTuningData(ref errorMsg, ref reasonMsg);
			}

			return success;
		}

		/// <summary>
		/// Returns error code, reason and solution of current/most recently executed tuning action.
		/// </summary>
		/// <param name="code">error code</param>
		/// <param name="reason">reason for error</param>
		/// <param name="solution">solution for error</param>
		/// <returns>success</returns>
		public bool GetTuningError(ref int code, ref string reason, ref string solution)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// code, reason and solution keep the caller's initial values whenever false is
				// returned before the native call.
				success = this._proxyCallback.GetTuningError(ref code, ref reason, ref solution);
			}

			return success;
		}
		#endregion functions

		#region event functions
		/// <summary>
		/// Event is fired when current manager state has changed.
		/// </summary>
		/// <param name="stateValue">new state value</param>
		public virtual void OnStateChanged(int stateValue)
		{
			// The delegate is copied to a local first, so a handler unsubscribing on another
			// thread between the null check and the call cannot cause a null invocation.
			EventHandler<StateChangedEventArgs> handler = this.StateChanged;
			if (null != handler)
			{
				// Native code sends states as raw ints, and the converter maps them to the managed
				// enum before listeners see them.
				handler(this, new StateChangedEventArgs(TuningStateConverter.FromIntValue(stateValue)));
			}
		}

		/// <summary>
		/// Event offers a possibility to prevent from changing current system identification state.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="stateValue">state value</param>
		/// <param name="allowChange">true to allow change</param>
		public virtual void OnSystemIdentificationStateChanging(int systemId, int stateValue, ref bool allowChange)
		{
			// This is a veto hook. With no subscribers, allowChange is returned exactly as native
			// code passed it in.
			EventHandler<IdentificationStateChangingEventArgs> handler = this.SystemIdentificationStateChanging;
			if (null != handler)
			{
				// The incoming allowChange seeds the args. With several subscribers they share one
				// args object, so the last handler that assigns AllowChange decides the result.
				IdentificationStateChangingEventArgs eventArgs = new IdentificationStateChangingEventArgs(systemId, IdentificationStateConverter.FromIntValue(stateValue), allowChange);
				handler(this, eventArgs);
				// The handlers' decision is written back through the ref parameter. This is how a
				// veto reaches native code.
				allowChange = eventArgs.AllowChange;
			}
		}

		/// <summary>
		/// Event is fired when current system identification state has changed.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="stateValue">state value</param>
		public virtual void OnSystemIdentificationStateChanged(int systemId, int stateValue)
		{
			EventHandler<IdentificationStateChangedEventArgs> handler = this.SystemIdentificationStateChanged;
			if (null != handler)
			{
				handler(this, new IdentificationStateChangedEventArgs(systemId, IdentificationStateConverter.FromIntValue(stateValue)));
			}
		}

		/// <summary>
		/// Event offers a possibility to prevent from changing current controller verification state.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="stateValue">state value</param>
		/// <param name="allowChange">true to allow change</param>
		public virtual void OnControlLoopVerificationStateChanging(int systemId, int controllerId, int stateValue, ref bool allowChange)
		{
			EventHandler<VerificationStateChangingEventArgs> handler = this.ControlLoopVerificationStateChanging;
			if (null != handler)
			{
				// The same veto flow as system identification applies, keyed by both systemId and
				// controllerId.
				VerificationStateChangingEventArgs eventArgs = new VerificationStateChangingEventArgs(systemId, controllerId, VerificationStateConverter.FromIntValue(stateValue), allowChange);
				handler(this, eventArgs);
				allowChange = eventArgs.AllowChange;
			}
		}

		/// <summary>
		/// Event offers a possibility to prevent from changing current control loop design state.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="stateValue">state value</param>
		/// <param name="allowChange">true to allow change</param>
		public virtual void OnControlLoopDesignStateChanging(int systemId, int controllerId, int stateValue, ref bool allowChange)
		{
			EventHandler<DesignStateChangingEventArgs> handler = this.ControlLoopDesignStateChanging;
			if (null != handler)
			{
				// Handlers may set AllowChange to false to block the design state change. The
				// value is copied back below.
				DesignStateChangingEventArgs eventArgs = new DesignStateChangingEventArgs(systemId, controllerId, DesignStateConverter.FromIntValue(stateValue), allowChange);
				handler(this, eventArgs);
				allowChange = eventArgs.AllowChange;
			}
		}

		/// <summary>
		/// Event is fired when current controller verification state has changed.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="stateValue">state value</param>
		public virtual void OnControlLoopVerificationStateChanged(int systemId, int controllerId, int stateValue)
		{
			EventHandler<VerificationStateChangedEventArgs> handler = this.ControlLoopVerificationStateChanged;
			if (null != handler)
			{
				handler(this, new VerificationStateChangedEventArgs(systemId, controllerId, VerificationStateConverter.FromIntValue(stateValue)));
			}
		}

		/// <summary>
		/// Event is fired when current control loop design state has changed.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="stateValue">state value</param>
		public virtual void OnControlLoopDesignStateChanged(int systemId, int controllerId, int stateValue)
		{
			EventHandler<DesignStateChangedEventArgs> handler = this.ControlLoopDesignStateChanged;
			if (null != handler)
			{
				handler(this, new DesignStateChangedEventArgs(systemId, controllerId, DesignStateConverter.FromIntValue(stateValue)));
			}
		}

		/// <summary>
		/// Event is fired current movement state of the selected controller verification has changed.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="stateValue">state value</param>
		public virtual void OnMovementStateChanged(int systemId, int controllerId, int stateValue)
		{
			EventHandler<MovementStateChangedEventArgs> handler = this.MovementStateChanged;
			if (null != handler)
			{
				handler(this, new MovementStateChangedEventArgs(systemId, controllerId, MovementStateConverter.FromIntValue(stateValue)));
			}
		}

		/// <summary>
		/// Event offers a possibility to prevent from changing current movement state of the selected controller verification.
		/// </summary>
		/// <param name="systemId">system id</param>
		/// <param name="controllerId">controller id</param>
		/// <param name="stateValue">state value</param>
		/// <param name="stageValue">the calling party</param>
		/// <param name="allowChange">true to allow change</param>
		public virtual void OnMovementStateChanging(int systemId, int controllerId, int stateValue, int stageValue, ref bool allowChange)
		{
			EventHandler<MovementStateChangingEventArgs> handler = this.MovementStateChanging;
			if (null != handler)
			{
				// stageValue identifies the calling party and is converted separately from the
				// movement state, so listeners can veto per stage.
				MovementStateChangingEventArgs eventArgs = new MovementStateChangingEventArgs(systemId, controllerId, MovementStateConverter.FromIntValue(stateValue), TuningStageConverter.FromIntValue(stageValue), allowChange);
				handler(this, eventArgs);
				// Without this copy back, a veto set by a handler would never reach the caller.
				allowChange = eventArgs.AllowChange;
			}
		}
		#endregion event functions
	}
}
