/*
 * Event data giving the index of a deleted command item, fixed at construction.
 */
using System;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events
{
    public class CommandItemDeletedEventArgs : EventArgs
    {
        public CommandItemDeletedEventArgs(uint index)
        {
            Index = index;
        }

        public uint Index { get; private set; }
    }
}
