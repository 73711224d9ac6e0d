/*
 * Event data carrying the trace item of an executed command; it is set in the constructor and
 * read-only outside.
 */
using System;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events
{
    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(CommandTraceItemProxy commandTraceItem)
        {
            CommandTraceItem = commandTraceItem;
        }

        public CommandTraceItemProxy CommandTraceItem { get; private set; }
    }
}
