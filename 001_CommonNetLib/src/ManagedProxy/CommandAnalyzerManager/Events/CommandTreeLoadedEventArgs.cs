/*
 * Event data carrying the command group of a loaded command tree, set in the constructor and
 * read-only outside.
 */
using System;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events
{
    public class CommandTreeLoadedEventArgs : EventArgs
    {
        public CommandTreeLoadedEventArgs(CommandGroupProxy commandGroup)
        {
            CommandGroup = commandGroup;
        }

        public CommandGroupProxy CommandGroup { get; private set; }
    }
}
