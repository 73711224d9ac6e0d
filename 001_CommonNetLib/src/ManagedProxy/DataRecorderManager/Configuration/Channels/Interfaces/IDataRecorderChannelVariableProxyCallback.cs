/*
 * A channel variable sets and reads its label, its recorded parameter as an index and sub-index
 * pair, and its active unit as multiplier, offset and unit text. Each getter fills ref parameters.
 */
using System;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels.Interfaces
{
    public interface IDataRecorderChannelVariableProxyCallback
    {
        bool SetLabel(String uniqueId);
        bool GetLabel(ref String uniqueId);

        bool SetVariable(UInt16 index, Byte subIndex);
        bool GetVariable(ref UInt16 index, ref Byte subIndex);

        bool SetActiveUnit(Double multiplier, Double offset, String unit);
        bool GetActiveUnit(ref Double multiplier, ref Double offset, ref String unit);

        bool IsActive(ref Boolean active);

        bool ResetVariableParameter();
    }
}
