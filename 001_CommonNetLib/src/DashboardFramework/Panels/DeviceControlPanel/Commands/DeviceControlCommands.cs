/*
 * Sends CiA 402 device control commands to one axis through its control word parameter. Initialize
 * connects the control word, and each command method passes its bit pattern to Write. Write reads
 * the current word and replaces only the bits in CommandMask. Release disconnects.
 */
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands
{
   /// <summary>
   /// The device control commands of CiA 402, written to the axis's control word. Bits 0-3 and 7
   /// carry the command; the mode specific bits keep their value.
   /// </summary>
   public sealed class DeviceControlCommands
   {
      /// <summary>
      /// 0x008F covers bits 0, 1, 2, 3 and 7; every bit outside it is carried over from the value
      /// that was read.
      /// </summary>
      private const long CommandMask = 0x008F;

      private readonly AxisProxy _axisProxy;
      private readonly ParameterViewConnectionManagerProxy _connectionManager;
      private ViewConnectedParameterProxy _controlword;

      public DeviceControlCommands(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
      {
         _axisProxy = axisProxy;
         _connectionManager = connectionManager;
      }

      public bool Initialize()
      {
         if (_controlword != null)
         {
            return true;
         }
         if (_axisProxy == null || _connectionManager == null)
         {
            return false;
         }
         var controlWord = _axisProxy.AxisInfo.DcsCanOpenDrive.ControlWord;
         return _connectionManager.ConnectParameter(controlWord.Index, controlWord.SubIndex, out _controlword) && _controlword != null;
      }

      public bool Release()
      {
         if (_controlword == null)
         {
            return true;
         }
         var result = _connectionManager.DisconnectParameter(_controlword);
         _controlword = null;
         return result;
      }

      public bool Shutdown() => Write(0x0006);

      public bool SwitchOn() => Write(0x0007);

      public bool DisableVoltage() => Write(0x0000);

      public bool QuickStop() => Write(0x0002);

      /// <summary>
      /// Writes the same pattern as SwitchOn, so the drive's current state decides which transition
      /// it causes.
      /// </summary>
      public bool DisableOperation() => Write(0x0007);

      public bool EnableOperation() => Write(0x000F);

      public bool FaultReset() => Write(0x0080);

      private bool Write(long command)
      {
         if (_controlword == null)
         {
            return false;
         }
         long value = 0;
         var unit = string.Empty;
         // If the read fails, value stays 0 and the write carries only the command bits.
         _controlword.GetValue(ref value, ref unit);
         // CiA 402 resets a fault on the 0->1 edge of bit 7: a bit 7 still set by the last reset is
         // written cleared first.
         if ((command & value & 0x0080) != 0 && !_controlword.SetValue(value & ~0x0080L))
         {
            return false;
         }
         // Example: value 0x0170 with EnableOperation gives (0x0170 & ~0x008F) | 0x000F = 0x017F.
         // For a fault reset after value 0x0080, the first write gives 0x0000 and this one gives
         // 0x0080.
         return _controlword.SetValue((value & ~CommandMask) | command);
      }
   }
}
