/*
 * Follows the CiA 402 drive state of one axis by watching its status word parameter. Initialize
 * connects the status word through the connection manager, subscribes to its changes and computes
 * a first state. StartUpdate and StopUpdate turn the parameter's automatic polling on and off, and
 * Release unsubscribes and disconnects. Each status word change goes through UpdateState and
 * GetStateOfDrive, and Changed fires only when the mapped state differs from State.
 */
using System;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands
{
   /// <summary>
   /// State of the drive (CiA 402), read from the axis's status word. Changed is raised when a new
   /// status word value maps to another state.
   /// </summary>
   public sealed class Cia402StateOfDrive
   {
      private readonly AxisProxy _axisProxy;
      private readonly ParameterViewConnectionManagerProxy _connectionManager;
      private ViewConnectedParameterProxy _statusword;

      public Cia402StateOfDrive(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
      {
         _axisProxy = axisProxy;
         _connectionManager = connectionManager;
      }

      public EStateOfDrive State { get; private set; }

      public event EventHandler<GenericEventArgs<EStateOfDrive>> Changed;

      /// <summary>
      /// Returns true at once when already connected, so repeated calls connect only once. The
      /// first state is computed here without waiting for polling, and StartUpdate must turn
      /// polling on afterwards.
      /// </summary>
      public bool Initialize()
      {
         if (_statusword != null)
         {
            return true;
         }
         if (_axisProxy == null || _connectionManager == null)
         {
            return false;
         }
         var statusWord = _axisProxy.AxisInfo.DcsCanOpenDrive.StatusWord;
         if (!_connectionManager.ConnectParameter(statusWord.Index, statusWord.SubIndex, out _statusword) || _statusword == null)
         {
            return false;
         }
         _statusword.Changed += OnStatuswordChanged;
         UpdateState();
         return true;
      }

      public bool Release()
      {
         if (_statusword == null)
         {
            return true;
         }
         // The handler is removed before disconnecting so that no late change reaches UpdateState.
         // _statusword is cleared even when the disconnect fails, so a later Initialize connects
         // again.
         _statusword.Changed -= OnStatuswordChanged;
         var result = _connectionManager.DisconnectParameter(_statusword);
         _statusword = null;
         return result;
      }

      public bool StartUpdate()
      {
         return _statusword != null && _statusword.StartAutoUpdate(ViewConnectedParameterPriority.Low);
      }

      public bool StopUpdate()
      {
         return _statusword != null && _statusword.StopAutoUpdate();
      }

      /// <summary>
      /// Maps a status word onto the drive state by the CiA 402 bit patterns (bits 0-3, 5 and 6).
      /// </summary>
      public static EStateOfDrive GetStateOfDrive(long statusword)
      {
         // Mask 0x4F keeps bits 0-3 and 6 and drops bit 5, so these four states match whatever bit
         // 5 holds; the second switch adds bit 5 with 0x6F. Example: 0x0237 gives 0x07 here and
         // 0x27 below, because both masks drop every bit above 6.
         switch ((StatuswordBits)(statusword & 0x4F))
         {
            case StatuswordBits.NotReadyToSwitchOn: return EStateOfDrive.NotReadyToSwitchOn;
            case StatuswordBits.SwitchOnDisabled: return EStateOfDrive.SwitchOnDisabled;
            case StatuswordBits.FaultReactionActive: return EStateOfDrive.FaultReactionActive;
            case StatuswordBits.Fault: return EStateOfDrive.Fault;
         }
         switch ((StatuswordBits)(statusword & 0x6F))
         {
            case StatuswordBits.ReadyToSwitchOn: return EStateOfDrive.ReadyToSwitchOn;
            case StatuswordBits.SwitchedOn: return EStateOfDrive.SwitchedOn;
            case StatuswordBits.OperationEnabled: return EStateOfDrive.OperationEnabled;
            case StatuswordBits.QuickStopActive: return EStateOfDrive.QuickStopActive;
         }
         // Any bit pattern that neither switch lists maps to Undefined.
         return EStateOfDrive.Undefined;
      }

      private void OnStatuswordChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
      {
         UpdateState();
      }

      private void UpdateState()
      {
         long value = 0;
         var unit = string.Empty;
         // A missing parameter or a failed read gives Undefined, which fires Changed if the
         // previous state was something else.
         var state = _statusword != null && _statusword.GetValue(ref value, ref unit) ? GetStateOfDrive(value) : EStateOfDrive.Undefined;
         if (state != State)
         {
            State = state;
            Changed?.Invoke(this, new GenericEventArgs<EStateOfDrive>(state));
         }
      }
   }
}
