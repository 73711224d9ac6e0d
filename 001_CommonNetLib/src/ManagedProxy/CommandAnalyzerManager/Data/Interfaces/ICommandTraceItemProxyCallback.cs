/*
 * One entry of a command trace, giving its command, index, absolute time and duration, plus child
 * trace items gathered into a caller-supplied list.
 */
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces
{
    public interface ICommandTraceItemProxyCallback
    {
        bool GetCommandTraceItems(List<CommandTraceItemProxy> commandTraceItems);
        bool GetCommand(ref AnalyzerCommandProxy command);
        bool GetIndex(ref uint index);
        bool GetAbsoluteTime(ref long absoluteTime);
        bool GetDuration(ref uint duration);
    }
}
